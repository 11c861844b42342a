/*
 * Owns the modal form for a script-defined dialog and turns its outcome into a result string.
 * TryShowDialog builds the form from the child elements, runs the script's initialize function,
 * hooks validation onto the accept button and shows the form modally on the owner's thread. It
 * then maps the closing DialogResult to ok, cancel or a custom string, runs destroy when the
 * monitor object defines it, and disposes the form in a finally block. While the form is open, End
 * lets script close it with a chosen result, and Validate asks the script's validate function
 * whether OK may proceed.
 */
extern alias v8;
using System;
using System.Windows.Forms;
using System.Drawing;
using v8::Mirilix.JavaScript;
using Microsoft.ClearScript;
using System.Linq;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    class DialogRootElement : ADialogElement
    {
        private Form m_oForm;
        /// <summary>
        /// Carries the result text for DialogResult.Abort, set by End for any result other than ok
        /// or cancel.
        /// </summary>
        private string m_sCustomResult;

        public DialogRootElement(ScriptObject pMonitor, JSDialog pDialog) : base(pMonitor, pDialog)
        {
            m_oForm = null;
            m_sCustomResult = null;
        }


        #region Public --------------------------------------------

        public bool TryShowDialog(ScriptObject pMonitor, Control pOwner, out string pResult)
        {
            // Stays cancel if initialize fails and the method returns false.
            pResult = "cancel";

            try
            {
                m_oForm = BuildForm();

                bool bRet = TryExecuteFunction("initialize");
                if (!bRet)
                {
                    return false;
                }

                Button acceptButton = m_oForm.AcceptButton as Button;
                if (acceptButton != null)
                {
                    // WinForms assigns the button's DialogResult to the form before raising Click.
                    // Resetting it to None here cancels the close and keeps the dialog open when
                    // validation fails.
                    acceptButton.Click += (sender, e) =>
                    {
                        if (!Validate())
                        {
                            m_oForm.DialogResult = DialogResult.None;
                        }
                    };
                }

                //because of JSEngine propgation from the main UI thread to the current thread
                //that was calling ShowDialog, we have to delegate showing the modal dialog back
                //to the thread we are owned by.  otherwise we will hang and never actually show
                //the dialog.
                DialogResult dRes;
                if (pOwner != null)
                {
                    if (pOwner.InvokeRequired)
                    {
                        // ShowFormHandler binds the ShowDialog(IWin32Window) overload, and the
                        // owner is passed as that argument. Invoke blocks until the dialog closes
                        // and returns its result boxed.
                        dRes = (DialogResult)pOwner.Invoke(new ShowFormHandler(m_oForm.ShowDialog), new object[] { pOwner });
                    }
                    else
                    {
                        dRes = m_oForm.ShowDialog(pOwner);
                    }
                }
                else
                {
                    dRes = m_oForm.ShowDialog();
                }

                // OK and any result not listed map to ok. Abort is what End sets for custom
                // results, so the text End stored is returned, which may be other, a shortened
                // string or empty.
                switch (dRes)
                {
                    case DialogResult.Cancel:
                        pResult = "cancel";
                        break;

                    case DialogResult.Abort:
                        pResult = m_sCustomResult;
                        break;

                    case DialogResult.OK:
                    default:
                        pResult = "ok";
                        break;
                }
                // destroy is optional and runs only when the monitor object has such a property.
                // If it fails, an already closed dialog still yields a false return.
                if (pMonitor.PropertyNames.Contains("destroy"))
                {
                    if (!TryExecuteFunction("destroy"))
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                m_oForm.Dispose();
            }
        }

        #endregion Public --------------------------------------------




        #region Internal --------------------------------------------

        /// <summary>
        /// Reached through JSDialog.end. A null or empty result cancels, and ok closes only if
        /// Validate passes, otherwise the form stays open. cancel cancels. other, and any other
        /// text, close with Abort and keep the text for TryShowDialog.
        /// </summary>
        internal void End(string pCustomResult)
        {
            if (m_oForm == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(pCustomResult))
            {
                m_sCustomResult = null;
                m_oForm.DialogResult = DialogResult.Cancel;
                return;
            }

            switch (pCustomResult)
            {
                case "ok":
                    if (!Validate())
                    {
                        return;
                    }
                    m_oForm.DialogResult = DialogResult.OK;
                    break;

                case "cancel":
                    m_oForm.DialogResult = DialogResult.Cancel;
                    break;

                case "other":
                    m_sCustomResult = pCustomResult;
                    m_oForm.DialogResult = DialogResult.Abort;
                    break;

                default:
                    // Custom results are cut to exactly four characters or dropped: retry becomes
                    // retr, save stays save, and yes becomes the empty string.
                    m_sCustomResult = pCustomResult;
                    if (m_sCustomResult.Length > 4)
                    {
                        m_sCustomResult = m_sCustomResult.Substring(0, 4);
                    }
                    else if (m_sCustomResult.Length < 4)
                    {
                        m_sCustomResult = string.Empty;
                    }
                    
                    m_oForm.DialogResult = DialogResult.Abort;
                    break;
            }
        }

        /// <summary>
        /// With no validate function the dialog always validates. When one exists, only a
        /// successful call that returns a real bool true passes; a failed call or a non-bool return
        /// counts as false.
        /// </summary>
        internal bool Validate()
        {
            bool hasFunc;
            object oVal;
            bool bRes = TryExecuteFunction("validate", out hasFunc, out oVal);
            if (hasFunc)
            {
                if (bRes && oVal is bool)
                {
                    bool b = (bool)oVal;
                    return b;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Internal --------------------------------------------




        #region Protected/Private

        private Form BuildForm()
        {
            Form oRet = new Form();
            oRet.SuspendLayout();
            // Font-based autoscaling against an 8 by 16 base, applied once by PerformAutoScale
            // after the table is added.
            oRet.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            oRet.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            oRet.StartPosition = FormStartPosition.CenterParent;
            oRet.FormBorderStyle = FormBorderStyle.FixedDialog;
            oRet.Padding = new Padding(8, 8, 8, 8);
            oRet.ShowInTaskbar = false;
            oRet.MaximizeBox = false;
            oRet.MinimizeBox = false;
            oRet.Text = m_sName ?? "JavaScript Window";

            if (m_oChildren != null)
            {
                System.Windows.Forms.TableLayoutPanel m_oTable = new TableLayoutPanel();
                if (SHOW_DEBUG_GUIDLINES)
                {
                    m_oTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                }

                m_oTable.AutoSize = true;
                m_oTable.Padding = new Padding(5, 5, 5, 5);
                m_oTable.Margin = new Padding(0, 3, 0, 3);
                // Left or right alignment lays children out in one row of columns, and any other
                // or missing alignment stacks them in one column. rowIdx then counts columns or
                // rows accordingly.
                bool bVertical = true; 
                if (m_eAlignChildren.HasValue)
                {
                    switch (m_eAlignChildren.Value)
                    {
                        case DialogAlignmentEnum.align_left:
                        case DialogAlignmentEnum.align_right:
                            m_oTable.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                            bVertical = false;
                            break;
                    }
                }

                int rowIdx = 0;
                // A red label is always placed in the first cell, ahead of every child.
                Label errorLbl = new Label();
                errorLbl.Text = "JavaScript Window";
                errorLbl.ForeColor = Color.Red;
           
                errorLbl.AutoSize = true;
                errorLbl.Anchor = AnchorStyles.Top;
                errorLbl.Margin = new Padding(3, 3, 3, 3);
                if (bVertical)
                {
                    m_oTable.Controls.Add(errorLbl, 0, rowIdx++);
                }
                else
                {
                    m_oTable.Controls.Add(errorLbl, rowIdx++, 0);
                }
                if (m_oChildren != null)
                {
                    foreach (var oChild in m_oChildren)
                    {
                        Control oCtrl = oChild.Control;
                        if (bVertical)
                        {
                            m_oTable.Controls.Add(oCtrl, 0, rowIdx++);
                        }
                        else
                        {
                            m_oTable.Controls.Add(oCtrl, rowIdx++, 0);
                        }
                        // Each child is given the form so it can hook form-level behaviour, such
                        // as accept and cancel buttons or a Load handler.
                        oChild.AttachForm(oRet);
                    }
                }
                oRet.Controls.Add(m_oTable);
                oRet.PerformAutoScale();

                // The client area fits the table but grows to the script's width and height when
                // those are larger. A preferred width of 300 with m_iWidth 400 gives 400, and with
                // m_iWidth 200 it stays 300; zero or negative means no request.
                Size preferredSize = m_oTable.PreferredSize;
                m_oTable.Size = preferredSize;

                if (m_iWidth > 0)
                {
                    if (m_iWidth > preferredSize.Width)
                    {
                        preferredSize.Width = m_iWidth;
                    }
                }

                if (m_iHeight > 0)
                {
                    if (m_iHeight > preferredSize.Height)
                    {
                        preferredSize.Height = m_iHeight;
                    }
                }

                oRet.ClientSize = preferredSize;
            }

            oRet.ResumeLayout(false);

            return oRet;
        }

        /// <summary>
        /// Matches Form.ShowDialog(IWin32Window) so that call can be marshalled with
        /// Control.Invoke.
        /// </summary>
        private delegate DialogResult ShowFormHandler(IWin32Window pOwner);

        #endregion Protected/Private
    }
}
