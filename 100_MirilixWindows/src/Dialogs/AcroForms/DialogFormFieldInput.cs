/*
 * A modal prompt that shows a caption, a message and an editable text value, and hands the edited
 * text back through GetValue after the caller has shown it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    public class DialogFormFieldInput : Mirilix.Framework.Dialogs.Dialog
    {
        public DialogFormFieldInput()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Caption, message and starting value are set only after InitializeComponent has created
        /// the controls, since those fields are null before it runs; Focus is requested before the
        /// form is visible, so it may not take effect until display.
        /// </summary>
        public DialogFormFieldInput(string title, string message, string value)
        {
            this.InitializeComponent();
            this.Text = title;
            this.labelMessage.Text = message;
            this.textBoxValue.Text = value;
            this.textBoxValue.Focus();
        }

        /// <summary>
        /// Reads the text box directly, so it returns whatever was typed whether OK or Cancel
        /// closed the dialog.
        /// </summary>
        public String GetValue()
        {
            return this.textBoxValue.Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFormFieldInput));
            this.textBoxValue = new TextBox();
            this.labelMessage = new Label();
            this.SuspendLayout();

            // buttonOk
            resources.ApplyResources(this.buttonOK, "buttonOK");

            // buttonCancel
            resources.ApplyResources(this.buttonCancel, "buttonCancel");

            // textBoxValue
            resources.ApplyResources(this.textBoxValue, "textBoxValue");
            this.textBoxValue.Name = "textBoxValue";

            // labelMessage
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";

            //--dialog box stuff
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.labelMessage);
            this.Name = "DialogFormFieldInput";
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.textBoxValue, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Variables

        private IContainer components;
        private System.Windows.Forms.TextBox textBoxValue;
        private Label labelMessage;
        #endregion
    }
}
