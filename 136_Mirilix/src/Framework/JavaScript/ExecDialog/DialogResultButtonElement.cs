/*
 * Builds the row of buttons that close a script-defined dialog. Parse reads optional ok_name,
 * cancel_name and other_name strings from the script object, then runs the base parse.
 * ConstructControl calls _InitializeButtons to create the buttons for the type chosen at
 * construction and lays them out in one row. AttachForm later makes the OK and Cancel buttons the
 * form's accept and cancel buttons. AttachForm reads the fields that _InitializeButtons sets, so
 * it only has an effect after the control has been constructed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.JavaScript;
using Mirilix.Properties;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogResultButtonElement : DialogControlElement
    {

        /// <summary>
        /// Wrappers for the created buttons, each also added to m_oChildren. Cancel and other stay
        /// null when the result type does not call for them, and AttachForm checks for that.
        /// </summary>
        private DialogButtonElement _result_ok;
        private DialogButtonElement _result_cancel;
        private DialogButtonElement _result_other;

        /// <summary>
        /// Captions set by Parse. Null means the property was absent, null or undefined, and
        /// _InitializeButtons then falls back to a resource string, or to an empty caption for
        /// other.
        /// </summary>
        private string _ok_name;
        private string _cancel_name;
        private string _other_name;

        private DialogResultButtonTypes _result_type;


        /// <summary>
        /// Selects which buttons appear: OK is created for every value, OK_Cancel adds Cancel, and
        /// OK_Cancel_Other adds both Other and Cancel.
        /// </summary>
        public enum DialogResultButtonTypes
        {
            OK,
            OK_Cancel,
            OK_Cancel_Other
        }

        public DialogResultButtonElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog, DialogResultButtonTypes pButtons)
            : base(cx, pMonObject, pDialog)
        {
            _result_type = pButtons;
        }

        public override ADialogElement.DialogAlignmentEnum DefaultAlignment
        {
            get { return ADialogElement.DialogAlignmentEnum.align_right; }
        }

        /// <summary>
        /// All three captions are handled the same way. Null or undefined clears the field. A
        /// non-string raises a WRONG_TYPE script error and returns at once, so later properties and
        /// the base parse are skipped.
        /// </summary>
        public override bool Parse(IntPtr pObjPtr, DialogAlignmentEnum? pParentAlignment)
        {
            IntPtr vp = IntPtr.Zero;

            /* Look for the property and check its type. */
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "ok_name", ref vp);
            if (JavaScriptEngine.JSVAL_IS_NULL(vp) || JavaScriptEngine.JSVAL_IS_VOID(vp))
            {
                _ok_name = null;
            }
            else
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                {
                    return DradeZa.JavaScript.JSObject.ThrowError(m_iCx, DradeZa.JavaScript.JSObject.JSErrorEnum.WRONG_TYPE);
                }

                var str = JavaScriptEngine.JS_ValueToString(m_iCx, vp);

                _ok_name = JavaScriptEngine.JS_GetStringBytes(m_iCx, str);
            }

            /* Look for the property and check its type. */
            vp = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "cancel_name", ref vp);
            if (JavaScriptEngine.JSVAL_IS_NULL(vp) || JavaScriptEngine.JSVAL_IS_VOID(vp))
            {
                _cancel_name = null;
            }
            else
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                {
                    return DradeZa.JavaScript.JSObject.ThrowError(m_iCx, DradeZa.JavaScript.JSObject.JSErrorEnum.WRONG_TYPE);
                }

                var str = JavaScriptEngine.JS_ValueToString(m_iCx, vp);

                _cancel_name = JavaScriptEngine.JS_GetStringBytes(m_iCx, str);
            }

            /* Look for the property and check its type. */
            vp = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "other_name", ref vp);
            if (JavaScriptEngine.JSVAL_IS_NULL(vp) || JavaScriptEngine.JSVAL_IS_VOID(vp))
            {
                _other_name = null;
            }
            else
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                {
                    return DradeZa.JavaScript.JSObject.ThrowError(m_iCx, DradeZa.JavaScript.JSObject.JSErrorEnum.WRONG_TYPE);
                }

                var str = JavaScriptEngine.JS_ValueToString(m_iCx, vp);

                _other_name = JavaScriptEngine.JS_GetStringBytes(m_iCx, str);
            }

            // Base parsing runs only after all three captions have been accepted.
            return base.Parse(pObjPtr, pParentAlignment);
        }

        private List<Button> _InitializeButtons()
        {
            List<Button> buttons = new List<Button>();

            // OK button is always set
            bool create_cancel = false;
            bool create_other = false;
            // Only the two multi-button types set flags; OK leaves both flags false.
            switch (_result_type)
            {
                case DialogResultButtonTypes.OK_Cancel:
                    create_cancel = true;
                    break;

                case DialogResultButtonTypes.OK_Cancel_Other:
                    create_cancel = true;
                    create_other = true;
                    break;
            }

            var ok_button = new Button();
            ok_button.Text = _ok_name ?? Resources.StrOK;
            ok_button.DialogResult = DialogResult.OK;
            // This handler is subscribed while the form is being built, before TryShowDialog adds
            // its validation handler to the same button, so the script's commit function runs
            // first on each click.
            ok_button.Click += _HandleOKClicked;

            buttons.Add(ok_button);
            _result_ok = new DialogButtonElement(m_iCx, m_iMonPtr, m_oDialog, ok_button, "ok");
            m_oChildren.Add(_result_ok);

            // Other is added before Cancel, so OK_Cancel_Other gives the left-to-right order OK,
            // Other, Cancel. Other gets no DialogResult, so clicking it does not close the form by
            // itself.
            if (create_other)
            {
                var other_button = new Button();
                other_button.Text = _other_name ?? String.Empty;
                buttons.Add(other_button);

                _result_other = new DialogButtonElement(m_iCx, m_iMonPtr, m_oDialog, other_button, "other");
                m_oChildren.Add(_result_other);
            }

            if (create_cancel)
            {
                var cancel_button = new Button();
                cancel_button.Text = _cancel_name ?? Resources.StrCancel;
                cancel_button.DialogResult = DialogResult.Cancel;
                buttons.Add(cancel_button);

                _result_cancel = new DialogButtonElement(m_iCx, m_iMonPtr, m_oDialog, cancel_button, "cancel");
                m_oChildren.Add(_result_cancel);
            }

            return buttons;
        }

        private void _HandleOKClicked(object sender, EventArgs e)
        {
            base.TryExecuteFunction("commit");
        }

        /// <summary>
        /// Adding columns in list order produces a single horizontal row. Each button is at least
        /// 75 by 28 pixels and grows to fit its caption.
        /// </summary>
        protected override System.Windows.Forms.Control ConstructControl()
        {
            TableLayoutPanel panel = new TableLayoutPanel();

            if (ADialogElement.SHOW_DEBUG_GUIDLINES)
                panel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

            panel.AutoSize = true;
            panel.Margin = new Padding(0, 0, 0, 0);

            panel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            int columnIndex = 0;
            List<Button> buttons = _InitializeButtons();
            foreach (Button button in buttons)
            {
                button.MinimumSize = new System.Drawing.Size(75, 28);
                button.AutoSize = true;

                panel.Controls.Add(button, columnIndex++, 0);
            }

            return panel;
        }

        /// <summary>
        /// Maps Enter to OK and Escape to Cancel on the hosting form. With the OK-only type, no
        /// cancel button is assigned.
        /// </summary>
        internal override void AttachForm(Form pForm)
        {
            if (_result_ok != null)
            {
                pForm.AcceptButton = _result_ok.Control as IButtonControl;
            }

            if (_result_cancel != null)
            {
                pForm.CancelButton = _result_cancel.Control as IButtonControl;
            }
        }
    }
}
