/*
 * Wraps a WinForms radio button in its own panel and makes radios that share a group ID mutually
 * exclusive through the JSDialog registry rather than through their container. Parse reads
 * group_id and registers the element with the dialog before the base parse runs. When a button
 * becomes checked, CheckedChanged unchecks every other member of its group and then, outside
 * loading, passes the element's ID to TryExecuteFunction. Load and TryStore move the checked state
 * as a bool, and the form's Load event widens the button to its preferred width.
 */
extern alias v8;
using System;
using System.Collections.Generic;
using v8::Mirilix.JavaScript;
using System.Drawing;
using Microsoft.ClearScript;


namespace Mirilix.Windows.JavaScript.ExecDialog
{
    class DialogRadioElement : DialogControlElement
    {
        private System.Windows.Forms.RadioButton m_oRadioButton;
        /// <summary>
        /// Key into the dialog's radio-group dictionary. An absent group_id yields the empty
        /// string, so all ungrouped radios share one group.
        /// </summary>
        private string m_sGroupID;

        public DialogRadioElement(ScriptObject pMonObject, JSDialog pDialog) : base(pMonObject, pDialog)
        {
        }

        #region Properties --------------------------------------------

        public bool Checked
        {
            get { return m_oRadioButton.Checked; }
            set { m_oRadioButton.Checked = value; }
        }

        #endregion Properties --------------------------------------------



        #region Public --------------------------------------------

        public override bool Parse(ScriptObject pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
        {
            // Only undefined means no group. Any other non-string value, null included, fails the
            // 'as string' test and throws a reflection JSError.
            object oVal = pObjPtr["group_id"];

            if (oVal is Microsoft.ClearScript.Undefined)
            {
                m_sGroupID = string.Empty;
            }
            else
            {
                string sVal = oVal as string;
                if (sVal == null)
                {
                    throw new JSError(JSErrorEnum.reflection);
                }
                else
                {
                    m_sGroupID = sVal;
                }
            }

            m_oDialog.AttachRadioButton(this, m_sGroupID);

            return base.Parse(pObjPtr, pParentAlignment);
        }

        #endregion Public --------------------------------------------



        #region Protected/Private --------------------------------------------

        protected override System.Windows.Forms.Control ConstructControl()
        {
            // Each radio sits alone in a panel, so WinForms' automatic unchecking of sibling
            // radios in one container never applies. Exclusivity comes only from
            // radioButton_CheckedChanged.
            System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
            m_oRadioButton = new System.Windows.Forms.RadioButton();
            m_oRadioButton.Text = m_sName ?? string.Empty;
            m_oRadioButton.Name = m_sID ?? string.Empty;
            m_oRadioButton.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            m_oRadioButton.AutoSize = true;

            panel.Controls.Add(m_oRadioButton);

            panel.Size = m_oRadioButton.Size;
            panel.AutoSize = true;

            return panel;
        }

        internal override void AttachForm(System.Windows.Forms.Form pForm)
        {
            base.AttachForm(pForm);
            pForm.Load += pForm_Load;
        }

        private void pForm_Load(object sender, EventArgs e)
        {
            // At form load the button is grown, never shrunk, to its preferred width, in case a
            // width set earlier is too small for its text.
            if (m_oRadioButton.Width < m_oRadioButton.PreferredSize.Width)
            {
                m_oRadioButton.Width = m_oRadioButton.PreferredSize.Width;
            }
        }

        protected override void SetWidth(int pWidth)
        {
            m_oRadioButton.AutoSize = false;

            // Requests below the preferred width are raised to it: asking for 50 when the text
            // needs 90 gives 90. SetHeight takes heights as given.
            Size preferredSize = m_oRadioButton.PreferredSize;
            if (preferredSize.Width > pWidth)
            {
                pWidth = preferredSize.Width;
            }

            m_oRadioButton.Width = pWidth;
        }

        protected override void SetHeight(int pHeight)
        {
            m_oRadioButton.AutoSize = false;
            m_oRadioButton.Height = pHeight;
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.RadioButton b = sender as System.Windows.Forms.RadioButton;
            // Unchecking a sibling below re-enters this handler for that sibling, which returns
            // here, so the group walk does not recurse.
            if (!b.Checked)
                return;

            List<DialogRadioElement> oLst;
            if (m_oDialog.TryGetRadioGroup(m_sGroupID, out oLst))
            {
                foreach (DialogRadioElement oRadio in oLst)
                {
                    if (oRadio != this)
                    {
                        if (oRadio.Checked)
                        {
                            oRadio.Checked = false;
                        }
                    }
                }
            }

            // The ID is the name passed to TryExecuteFunction, so radios without an ID never call
            // out.
            if (!m_bLoading && !string.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged, so loading true also unchecks the rest of the
        /// group. Non-bool values return false and leave the state unchanged.
        /// </summary>
        internal override bool Load(object pVal)
        {
            bool bVal;
            if (pVal is bool)
            {
                bVal = (bool)pVal;
            }
            else
            {
                return false;
            }

            m_oRadioButton.Checked = bVal;

            return true;
        }

        internal override bool TryStore(out object pVal)
        {
            pVal = m_oRadioButton.Checked;
            return true;
        }

        #endregion Protected/Private --------------------------------------------
    }
}
