/*
 * Prompts the user for a name, using a message built from the StrSessionNameAlreadyExists resource
 * and the user name passed to Init. Init also fills the text box with the client's DefaultName.
 * Clicking OK with an empty box shows an error and keeps the dialog open. Callers read the
 * accepted text through iName. buttonOK and buttonCancel are inherited from Dialog and only get
 * their resources and click wiring here.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Services;
using Mirilix.Windows.Dependencies;
using Mirilix.Framework;
using Mirilix.Windows.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;
    public class DialogChooseName : Dialog
    {
        private System.ComponentModel.IContainer components;
        private Label labelMessage;
        private TextBox textBoxName;
        private Label labelName;

        public DialogChooseName()
        {
            InitializeComponent();
        }

        public void Init(string pUserName)
        {
            this.textBoxName.Text = StudioManager.Client.DefaultName;
            this.labelMessage.Text = string.Format(Properties.Resources.StrSessionNameAlreadyExists, pUserName);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(this.textBoxName.Text))
            {
                Redline.Core.DoErrorMessage(Properties.Resources.StrEnterDefaultUserName);
                // Setting DialogResult back to None cancels the close that the OK click would
                // otherwise cause, so the dialog stays up for the user to type a name.
                this.DialogResult = DialogResult.None;
            }
        }
        
        internal string iName { get { return this.textBoxName.Text; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogChooseName));
            this.labelMessage = new Label();
            this.textBoxName = new TextBox();
            this.labelName = new Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // DialogChooseName
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelMessage);
            this.Name = "DialogChooseName";
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
