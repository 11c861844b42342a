/*
 * Builds the dialog's row of result buttons: OK alone, OK and Cancel, or OK, Other and Cancel,
 * chosen by the type given to the constructor. Parse reads optional captions for each button.
 * ConstructControl lays the buttons out left to right in a single-row table and wraps each in a
 * DialogButtonElement child with the ID ok, other or cancel. Clicking OK runs the commit function,
 * and AttachForm makes OK and Cancel the form's Enter and Escape buttons.
 */
extern alias v8;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using v8::Mirilix.JavaScript;
using System.Drawing;
using Microsoft.ClearScript;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    class DialogResultButtonElement : DialogControlElement
    {
        public enum DialogResultButtonTypes
        {
            OK,
            OK_Cancel,
            OK_Cancel_Other
        }

        /// <summary>
        /// Set only inside CreateButtons, which ConstructControl calls, so they stay null until the
        /// control exists. AttachForm checks for that.
        /// </summary>
        private DialogButtonElement m_oButtonOK;
        private DialogButtonElement m_oButtonCancel;
        private DialogButtonElement m_oButtonOther;

        /// <summary>
        /// Null means use the default caption: the localized OK or Cancel text, or an empty caption
        /// for Other.
        /// </summary>
        private string m_sOKText;
        private string m_sCancelText;
        private string m_sOtherText;
        private DialogResultButtonTypes m_eButtons;

        public DialogResultButtonElement(ScriptObject pMonObject, JSDialog pDialog, DialogResultButtonTypes pButtons) : base(pMonObject, pDialog)
        {
            m_eButtons = pButtons;
        }


        #region Properties --------------------------------------------

        public override ADialogElement.DialogAlignmentEnum DefaultAlignment
        {
            get { return DialogAlignmentEnum.align_right; }
        }

        #endregion Properties --------------------------------------------



        #region Public --------------------------------------------

        public override bool Parse(ScriptObject pObj, ADialogElement.DialogAlignmentEnum? pParentAlignment)
        {
            // Each name follows the same rule: undefined keeps the default caption, a string
            // replaces it, and anything else, null included, throws a reflection JSError before
            // the base parse runs.
            object oVal = pObj["ok_name"];
            if (oVal is Microsoft.ClearScript.Undefined)
            {
                m_sOKText = null;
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
                    m_sOKText = sVal;
                }
            }

            oVal = pObj["cancel_name"];
            if (oVal is Microsoft.ClearScript.Undefined)
            {
                m_sCancelText = null;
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
                    m_sCancelText = sVal;
                }
            }

            oVal = pObj["other_name"];
            if (oVal is Microsoft.ClearScript.Undefined)
            {
                m_sOtherText = null;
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
                    m_sOtherText = sVal;
                }
            }

            return base.Parse(pObj, pParentAlignment);
        }

        #endregion Public --------------------------------------------



        #region Protected/Private --------------------------------------------

        private List<System.Windows.Forms.Button> CreateButtons()
        {
            List<System.Windows.Forms.Button> oButtons = new List<System.Windows.Forms.Button>();

            bool cancel = false;
            bool other = false;
            // OK is always created. OK_Cancel adds Cancel, and OK_Cancel_Other adds both Other and
            // Cancel.
            switch (m_eButtons)
            {
                case DialogResultButtonTypes.OK_Cancel:
                    cancel = true;
                    break;
                case DialogResultButtonTypes.OK_Cancel_Other:
                    cancel = true;
                    other = true;
                    break;
            }

            System.Windows.Forms.Button okBtn = new System.Windows.Forms.Button();
            okBtn.Text = m_sOKText ?? CoreLoc.Translated.StrOK;
            // A button's DialogResult is copied to the form when clicked, which closes a modal
            // dialog. The Other button has none, so clicking it alone leaves the dialog open.
            okBtn.DialogResult = DialogResult.OK;
            okBtn.Click += m_oButtonOK_Click;
            oButtons.Add(okBtn);
            m_oButtonOK = new DialogButtonElement(_monitorObject, m_oDialog, okBtn, "ok");
            m_oChildren.Add(m_oButtonOK);

            // Other is added before Cancel, so the columns read OK, Other, Cancel.
            if (other)
            {
                System.Windows.Forms.Button otherBtn = new System.Windows.Forms.Button();
                otherBtn.Text = m_sOtherText ?? string.Empty;
                oButtons.Add(otherBtn);
                m_oButtonOther = new DialogButtonElement(_monitorObject, m_oDialog, otherBtn, "other");
                m_oChildren.Add(m_oButtonOther);
            }

            if (cancel)
            {
                System.Windows.Forms.Button cancelBtn = new System.Windows.Forms.Button();
                cancelBtn.Text = m_sCancelText ?? CoreLoc.Translated.StrCancel;
                cancelBtn.DialogResult = DialogResult.Cancel;
                oButtons.Add(cancelBtn);
                m_oButtonCancel = new DialogButtonElement(_monitorObject, m_oDialog, cancelBtn, "cancel");
                m_oChildren.Add(m_oButtonCancel);
            }

            return oButtons;
        }

        /// <summary>
        /// WinForms has already assigned DialogResult.OK to the form when this runs. The result of
        /// TryExecuteFunction is ignored here.
        /// </summary>
        private void m_oButtonOK_Click(object sender, EventArgs e)
        {
            TryExecuteFunction("commit");
        }

        protected override System.Windows.Forms.Control ConstructControl()
        {
            System.Windows.Forms.TableLayoutPanel table = new TableLayoutPanel();
            if (SHOW_DEBUG_GUIDLINES)
            {
                table.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            }

            table.AutoSize = true;
            table.Margin = new Padding(0, 0, 0, 0);
            // Cells are filled by explicit column index in row 0, so the buttons form one row. The
            // 75 by 28 minimum keeps short captions at a uniform size, while AutoSize lets long
            // ones grow.
            table.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            int colIdx = 0;
            foreach (System.Windows.Forms.Button oButton in CreateButtons())
            {
                oButton.MinimumSize = new Size(75, 28);
                oButton.AutoSize = true;
                table.Controls.Add(oButton, colIdx++, 0);
            }

            return table;
        }

        internal override void AttachForm(System.Windows.Forms.Form pForm)
        {
            if (m_oButtonOK != null)
            {
                // The root's TryShowDialog looks up AcceptButton to hook validation onto it. This
                // assignment is therefore what makes Enter and the OK button subject to the
                // script's validate function.
                pForm.AcceptButton = m_oButtonOK.Control as System.Windows.Forms.Button;
            }

            if (m_oButtonCancel != null)
            {
                pForm.CancelButton = m_oButtonCancel.Control as System.Windows.Forms.Button;
            }
        }

        #endregion Protected/Private --------------------------------------------
    }
}
