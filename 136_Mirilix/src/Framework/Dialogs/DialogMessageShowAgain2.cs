using System;
using System.Windows.Forms;

using Mirilix.Utilities;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Message box with a checkbox to stop showing the message again
    /// </summary>
    public class DialogMessageShowAgain2 : DialogMessage
    {
        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxShowAgain;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMessageShowAgain2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMessageShowAgain2(DialogMessageEnum pDiaglogMsgType)
            : base(pDiaglogMsgType)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor to create a message dialog with the specified type, title and message.
        /// </summary>
        /// <param name="pDiaglogMsgType"></param>
        /// <param name="pTitle"></param>
        /// <param name="pStatement"></param>
        public DialogMessageShowAgain2(DialogMessageEnum pDiaglogMsgType, string pTitle, string pStatement)
            : base(pDiaglogMsgType, pStatement)
        {
            // The base constructor has already sized the form for the statement, but this class's
            // InitializeComponent re-applies resources. The statement is set again below for that
            // reason.
            InitializeComponent();
            this.Text = pTitle;
            int oldHeight = this.Height;
            this.Statement = pStatement;
            // The height never drops below the designer height, so the checkbox and buttons keep
            // their room when the message is short.
            if (this.Height < oldHeight)
            {
                this.Height = oldHeight;
            }
        }

        private void DialogMessageShowAgain2_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Return false when the box is checked, otherwise returns true
        /// </summary>
        public bool ShowAgain
        {
            // Inverted: a checked box means "don't show again", so this returns false.
            get { return !this.checkBoxShowAgain.Checked; }
        }

        

        /// <summary>
        /// Flag to indicate if we want to center the ok button when the cancel button is not shown
        /// </summary>
        protected override bool CenterOkButtonWithNoCancel
        {
            get
            {
                // Keeps OK right-aligned when Cancel is hidden, leaving room for the checkbox.
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMessageShowAgain2));
            this.checkBoxShowAgain = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // textBoxStatement
            // 
            resources.ApplyResources(this.textBoxStatement, "textBoxStatement");
            this.textBoxStatement.TabStop = false;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // checkBoxShowAgain
            // 
            resources.ApplyResources(this.checkBoxShowAgain, "checkBoxShowAgain");
            this.checkBoxShowAgain.Name = "checkBoxShowAgain";
            this.checkBoxShowAgain.UseVisualStyleBackColor = true;
            // 
            // DialogMessageShowAgain2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxShowAgain);
            this.EnableCancel = true;
            this.Name = "DialogMessageShowAgain2";
            this.Load += new System.EventHandler(this.DialogMessageShowAgain2_Load);
            this.Controls.SetChildIndex(this.checkBoxShowAgain, 0);
            this.Controls.SetChildIndex(this.textBoxStatement, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
