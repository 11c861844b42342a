/*
 * Wraps a WinForms CheckBox whose checked state moves to and from the results as a JavaScript
 * boolean. Each change calls the script function named by its ID, unless the change comes from
 * loading results.
 */
using System;
using System.Windows.Forms;

using Mirilix.JavaScript;
using DradeZa.JavaScript;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogCheckBoxElement : DialogControlElement
    {
        #region Constructor

        public DialogCheckBoxElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        #endregion

        #region Methods

        protected override Control ConstructControl()
        {
            CheckBox ctrl = new CheckBox();

            ctrl.Text = m_sName ?? String.Empty;
            ctrl.Name = m_sID ?? String.Empty;
            ctrl.AutoSize = true;
            ctrl.Margin = new Padding(6, 3, 3, 3);

            ctrl.CheckedChanged += new EventHandler(oCheckBox_CheckedChanged);

            return ctrl;
        }

        /// <summary>
        /// In addition to the base attachment, hooks the form's Load event so the width can be
        /// checked once the form is about to show.
        /// </summary>
        internal override void AttachForm(Form pForm)
        {
            base.AttachForm(pForm);
            pForm.Load += new EventHandler(pForm_Load);
        }

        /// <summary>
        /// Widens the box to its preferred width when it is narrower and never narrows it; for
        /// example, an explicit width of 50 with a preferred width of 80 ends at 80.
        /// </summary>
        void pForm_Load(object sender, EventArgs e)
        {
            CheckBox cb = m_oControl as CheckBox;
            if (cb.Width < cb.PreferredSize.Width)
            {
                cb.Width = cb.PreferredSize.Width;
            }
        }

        /// <summary>
        /// AutoSize is turned off so the explicit width is kept; SetHeight does the same for the
        /// height.
        /// </summary>
        protected override void SetWidth(int pWidth)
        {
            (m_oControl as CheckBox).AutoSize = false;
            base.SetWidth(pWidth);
        }

        protected override void SetHeight(int pHeight)
        {
            (m_oControl as CheckBox).AutoSize = false;
            base.SetHeight(pHeight);
        }

        /// <summary>
        /// m_bLoading is true between StartLoad and StopLoad, so setting Checked in Load does not
        /// run the callback.
        /// </summary>
        void oCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            if (!String.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// A non-boolean value returns false and leaves Checked unchanged.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            if (JavaScriptEngine.JSVAL_IS_BOOLEAN(pVal) == false)
                return false;

            var val = JavaScriptEngine.JSVAL_TO_BOOLEAN(pVal);

            (m_oControl as CheckBox).Checked = val;
            return true;
        }

        internal override bool TryStore(out IntPtr pVal)
        {
            pVal = JavaScriptEngine.BOOLEAN_TO_JSVAL((m_oControl as CheckBox).Checked);
            return true;
        }

        #endregion
    }
}
