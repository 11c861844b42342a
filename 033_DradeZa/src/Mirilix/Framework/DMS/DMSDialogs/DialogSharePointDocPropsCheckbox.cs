/*
 * Shows a modal dialog with one checkbox, taking its caption and label from the two-string
 * constructor. Callers set BooleanValue before showing the dialog and read it back after it closes
 * with OK.
 */
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocPropsCheckbox : Mirilix.Framework.Dialogs.Dialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxBoolean;

        public DialogSharePointDocPropsCheckbox()
        {
            InitializeComponent();
        }

        public DialogSharePointDocPropsCheckbox(string pCaption, string pText)
        {
            InitializeComponent();
            this.Text = pCaption;
            checkBoxBoolean.Text = pText;
        }

        /// <summary>
        /// Reads and writes the checkbox itself, so no separate field holds the value.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                return checkBoxBoolean.Checked;
            }
            set
            {
                checkBoxBoolean.Checked = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsCheckbox));
            this.checkBoxBoolean = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // checkBoxBoolean
            // 
            resources.ApplyResources(this.checkBoxBoolean, "checkBoxBoolean");
            this.checkBoxBoolean.Name = "checkBoxBoolean";
            this.checkBoxBoolean.UseVisualStyleBackColor = true;
            // 
            // DialogSharePointDocPropsCheckbox
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxBoolean);
            this.Name = "DialogSharePointDocPropsCheckbox";
            this.Controls.SetChildIndex(this.checkBoxBoolean, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
