/*
 * Dialog base with OK and Cancel buttons whose captions come from the core localization strings.
 * Clicking either button sets the form's matching DialogResult.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    public partial class BaseOkCancelDialog : BaseButtonDialog
    {
        public BaseOkCancelDialog()
        {
            InitializeComponent();

            buttonOK.Text = CoreLoc.Translated.StrOK1;
            buttonCancel.Text = CoreLoc.Translated.StrCancel;
        }

        /// <summary>
        /// Overrides replace this assignment, and the button also has OK set as its DialogResult in
        /// the designer.
        /// </summary>
        protected virtual void OkButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected virtual void CancelButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
