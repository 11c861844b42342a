/*
 * Owns the modal WinForms dialog for a script-defined dialog and turns its outcome into a result
 * string. TryShowDialog builds the form from the child elements and runs the script's initialize
 * callback. It then shows the form modally, switching to the owner's thread when needed, and maps
 * the DialogResult to ok, cancel or the stored other result. It runs destroy last, and the form is
 * disposed on every path. _OnCloseButtonPressed is how script code closes the dialog; OK requests
 * from that path and from the accept button both go through _HandleOKRequest, which consults the
 * script's validate callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogRootElement : ADialogElement
    {
        /// <summary>
        /// Set by TryShowDialog; _OnCloseButtonPressed does nothing while it is null.
        /// </summary>
        private Form _dialog;
        /// <summary>
        /// Result string reported when the form closes with DialogResult.Abort; written by
        /// _OnCloseButtonPressed.
        /// </summary>
        private String _other_result;

        public DialogRootElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
            _dialog = null;
            _other_result = null;
        }
        
        public bool TryShowDialog(IntPtr cx, IntPtr pMonPtr, Control pOwner, out string pResult)
        {
            // Starts as cancel so a failed initialize or destroy still leaves a defined value
            // behind the false return.
            pResult = "cancel";
            try
            {
                _dialog = _ConstructForm();

                if (!TryExecuteFunction("initialize"))
                    return false;

                // Attaching to the accept button sends both Enter and a click on OK through
                // validation. A failed check resets DialogResult to None, which keeps the form
                // open.
                EventHandler accept_handler = null;
                Button acceptButton = _dialog.AcceptButton as Button;
                if (acceptButton != null)
                {
                    acceptButton.Click += (accept_handler ?? (accept_handler = _OnAcceptListener));
                }

                DialogResult result;
                if (pOwner != null)
                {
                    if (pOwner.InvokeRequired)
                    {
                        // When called off the owner's UI thread, ShowDialog runs on that thread
                        // through Invoke, and the boxed DialogResult comes back as Invoke's return
                        // value.
                        result = (DialogResult)pOwner.Invoke(new ShowFormHandler(_dialog.ShowDialog), pOwner);
                    }
                    else
                    {
                        result = _dialog.ShowDialog(pOwner);
                    }
                }
                else
                {
                    result = _dialog.ShowDialog();
                }

                // Abort is the code _OnCloseButtonPressed uses for results that are neither ok nor
                // cancel. Any other code, such as Yes or Retry, also reports ok.
                switch (result)
                {
                    case DialogResult.OK:
                        pResult = "ok";
                        break;

                    case DialogResult.Cancel:
                        pResult = "cancel";
                        break;

                    case DialogResult.Abort:
                        pResult = _other_result;
                        break;

                    default:
                        pResult = "ok";
                        break;
                }

                // destroy runs only after the form has closed. If it fails, the method returns
                // false although pResult is already set.
                if (!TryExecuteFunction("destroy"))
                    return false;
            }
            finally
            {
                // Runs on every path, including the early returns after a failed callback.
                _dialog.Dispose();
            }

            return true;
        }


        #region Methods
        /// <summary>
        /// A null or empty name cancels and clears the other result. An ok name closes the form
        /// only if validation passes. Assigning DialogResult on a modal form closes it.
        /// </summary>
        internal void _OnCloseButtonPressed(string pButtonPressed)
        {
            if (_dialog == null)
                return;

            if (String.IsNullOrEmpty(pButtonPressed))
            {
                _other_result = null;
                _dialog.DialogResult = DialogResult.Cancel;
                return;
            }

            switch (pButtonPressed)
            {
                case "ok":
                    if (!_HandleOKRequest())
                    {
                        return;
                    }

                    _dialog.DialogResult = DialogResult.OK;
                    break;

                case "cancel":
                    _dialog.DialogResult = DialogResult.Cancel;
                    break;

                case "other":      
                    _other_result = pButtonPressed;

                    _dialog.DialogResult = DialogResult.Abort;
                    break;

                default:
                    // Any other name keeps only its first four characters, and names shorter than
                    // four become empty. For example, "later" gives "late" and "yes" gives "".
                    _other_result = pButtonPressed;
                    if (_other_result.Length > 4)
                        _other_result = _other_result.Substring(0, 4);
                    else if (_other_result.Length < 4)
                        _other_result = String.Empty;

                    _dialog.DialogResult = DialogResult.Abort;
                    break;
            }
        }

        /// <summary>
        /// Blocks when validate fails while running or explicitly returns false; a missing
        /// validate callback, or a non-boolean return, lets the dialog close.
        /// </summary>
        internal bool _HandleOKRequest()
        {
            bool result;
            IJSValue vp;
            if (!TryExecuteFunction("validate", out result, out vp))
                return !result;

            if (result && vp.IsBoolean && !vp.ToBoolean)
                return false;

            return true;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the form around a single table. A red reminder label fills the first cell,
        /// followed by each child's control in order. Children are stacked in rows unless they are
        /// aligned as a row or distributed, in which case they form one row of columns. Each child
        /// attaches to the form as it is placed, which is how the result buttons become the accept
        /// and cancel buttons.
        /// </summary>
        private Form _ConstructForm()
        {
            Form dialog = new Form();
            dialog.SuspendLayout();

            dialog.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            dialog.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            dialog.Padding = new Padding(8, 8, 8, 8);
            dialog.ShowInTaskbar = false;
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.Text = m_sName ?? "JavaScript Window";

            if (m_oChildren != null)
            {
                TableLayoutPanel panel = new TableLayoutPanel();
                if (ADialogElement.SHOW_DEBUG_GUIDLINES)
                    panel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

                panel.AutoSize = true;
                panel.Padding = new Padding(5, 5, 5, 5);
                panel.Margin = new Padding(0, 3, 0, 3);
                bool use_rows = true;
                if (m_eAlignChildren.HasValue)
                {
                    switch (m_eAlignChildren.Value)
                    {
                        case DialogAlignmentEnum.align_distribute:
                        case DialogAlignmentEnum.align_row:
                            {
                                panel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                                use_rows = false;
                                break;
                            }
                    }
                }

                int childIndex = 0;
                Label titleBarReminder = new Label();
                titleBarReminder.Text = "JavaScript Window";
                titleBarReminder.ForeColor = System.Drawing.Color.Red;
                titleBarReminder.AutoSize = true;
                titleBarReminder.Anchor = AnchorStyles.Top;
                titleBarReminder.Margin = new Padding(3, 3, 3, 3);

                if (use_rows)
                {
                    panel.Controls.Add(titleBarReminder, 0, childIndex++);
                }
                else
                {
                    panel.Controls.Add(titleBarReminder, childIndex++, 0);
                }

                if (m_oChildren != null)
                {
                    foreach (DialogControlElement child in m_oChildren)
                    {
                        var element_control = child.Control;

                        if (use_rows)
                        {
                            panel.Controls.Add(element_control, 0, childIndex++);
                        }
                        else
                        {
                            panel.Controls.Add(element_control, childIndex++, 0);
                        }

                        child.AttachForm(dialog);
                    }
                }

                dialog.Controls.Add(panel);
                // Scaling comes first so the preferred size is measured at the final font scale.
                // The client area then fits the panel, and the script's width and height can
                // enlarge it but never shrink it. With a preferred size of 300 by 200 and a script
                // width of 250 and height of 260, the client size is 300 by 260.
                dialog.PerformAutoScale();
                Size constraint = panel.PreferredSize;
                panel.Size = constraint;

                if (m_iWidth > 0)
                {
                    if (m_iWidth > constraint.Width)
                        constraint.Width = m_iWidth;
                }

                if (m_iHeight > 0)
                {
                    if (m_iHeight > constraint.Height)
                        constraint.Height = m_iHeight;
                }
                
                dialog.ClientSize = constraint;
            }

            dialog.ResumeLayout(false);

            return dialog;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Matches Form.ShowDialog(IWin32Window) so it can be called through Control.Invoke.
        /// </summary>
        private delegate DialogResult ShowFormHandler(IWin32Window pOwner);

        /// <summary>
        /// The button sets the form's DialogResult to OK before raising Click, so resetting it to
        /// None here stops that close.
        /// </summary>
        private void _OnAcceptListener(object sender, EventArgs e)
        {
            if (!_HandleOKRequest())
                _dialog.DialogResult = DialogResult.None;
        }
        #endregion
	}
}
