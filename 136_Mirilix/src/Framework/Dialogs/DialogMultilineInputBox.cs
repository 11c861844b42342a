using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Resources;

using Mirilix.Utilities;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Input box.
    /// </summary>
    public class DialogMultilineInputBox : Dialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxInput;
        protected System.Windows.Forms.Label labelStatement;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMultilineInputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor with caption and statement.
        /// </summary>
        public DialogMultilineInputBox(string pCaption, string pStatement)
        {
            // The caption and statement are applied after InitializeComponent, so they override
            // the text set from resources.
            InitializeComponent();

            this.Text = pCaption;
            Statement = pStatement;
        }

        #region Properties
        /// <summary>
        /// Get/set message to display.
        /// </summary>
        public string Statement
        {
            get { return this.labelStatement.Text; }

            set
            {
                this.labelStatement.Text = value;
            }
        }

        /// <summary>
        /// Get/set value.
        /// </summary>
        public string Value
        {
            // The text box accepts Return, so the value can hold line breaks and Enter does not
            // press the default button.
            get { return this.textBoxInput.Text; }

            set
            {
                this.textBoxInput.Text = value;
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle when the form is loaded.
        /// </summary>
        private void DialogInputBox_Load(object sender, EventArgs e)
        {

        }

        #endregion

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
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogMultilineInputBox));
            this.textBoxInput = new System.Windows.Forms.TextBox();
            this.labelStatement = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxInput
            // 
            this.textBoxInput.AcceptsReturn = true;
            componentResourceManager.ApplyResources(this.textBoxInput, "textBoxInput");
            this.textBoxInput.Name = "textBoxInput";
            // 
            // labelStatement
            // 
            componentResourceManager.ApplyResources(this.labelStatement, "labelStatement");
            this.labelStatement.Name = "labelStatement";
            // 
            // DialogMultilineInputBox
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add(this.labelStatement);
            this.Controls.Add(this.textBoxInput);
            this.Name = "DialogMultilineInputBox";
            this.Load += new System.EventHandler(this.DialogInputBox_Load);
            this.Controls.SetChildIndex(this.textBoxInput, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelStatement, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
