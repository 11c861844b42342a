/*
 * Wraps a WinForms Button as a dialog element: clicking it calls the script function named by the
 * element's ID, and Load sets its caption from a JavaScript string.
 */
using System;
using System.Windows.Forms;

using Mirilix.JavaScript;
using DradeZa.JavaScript;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogButtonElement : DialogControlElement
    {
        #region Constructor

        public DialogButtonElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        /// <summary>
        /// Wraps an existing Button instead of building one. Parse does not run on this path, so
        /// the name, size and alignment stay unset, and the click handler is attached here.
        /// </summary>
        public DialogButtonElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog,
            Button pButton, string pID)
            : base(cx, pMonObject, pDialog)
        {
            m_oControl = pButton;
            m_sID = pID;
            pButton.Click += new EventHandler(oButton_Click);
        }

        #endregion

        #region Methods

        protected override Control ConstructControl()
        {
            // create button
            Button ctrl = new Button();

            // The button is at least 75 by 28 pixels and grows with its text while AutoSize stays
            // on.
            ctrl.MinimumSize = new System.Drawing.Size( 75, 28 );
            ctrl.AutoSize = true;

            ctrl.Text = m_sName ?? String.Empty;
            ctrl.Name = m_sID ?? String.Empty;

            ctrl.Click += new EventHandler(oButton_Click);

            return ctrl;
        }

        /// <summary>
        /// AutoSize is turned off first; otherwise the button would size itself to its text and
        /// override the explicit width. SetHeight does the same.
        /// </summary>
        protected override void SetWidth(int pWidth)
        {
            (m_oControl as Button).AutoSize = false;
            base.SetWidth(pWidth);
        }

        protected override void SetHeight(int pHeight)
        {
            (m_oControl as Button).AutoSize = false;
            base.SetHeight(pHeight);
        }

        /// <summary>
        /// Without an ID there is no function name to call, and the callback's result is ignored.
        /// </summary>
        void oButton_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Only a JavaScript string is accepted, and it becomes the button text; any other value
        /// returns false, which stops SetFromResults.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            if (JavaScriptEngine.JSVAL_IS_STRING(pVal) == false)
                return false;

            IntPtr valueJSStr = JavaScriptEngine.JSVAL_TO_STRING(pVal);
            string value = JavaScriptEngine.JS_GetStringBytes(m_iCx, valueJSStr);

            (m_oControl as Button).Text = value;

            return true;
        }

        #endregion
    }
}
