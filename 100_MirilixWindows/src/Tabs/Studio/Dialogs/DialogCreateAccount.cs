using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Creates a Studio account and signs in with it. Retry closes the dialog so the caller shows
    /// the login dialog instead.
    /// </summary>
    public class DialogCreateAccount : Dialog
    {
        private Label labelEmail;
        private TextBox textBoxEmail;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private TextBox textBoxConfirm;
        private CheckBox checkBoxShowEmail;
        private LinkLabel linkLogin;

        public DialogCreateAccount()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two passwords must match. A status other than 0 from the client is shown and keeps
        /// the dialog open; on 0 the new account signs in.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.None;

            if (textBoxPassword.Text != textBoxConfirm.Text)
            {
                Redline.Core.DoErrorMessage(Properties.Resources.StrPasswordDoesNotMatch);
                return;
            }

            int status = StudioManager.Client.CreateAccount(textBoxEmail.Text, textBoxPassword.Text, textBoxName.Text, checkBoxShowEmail.Checked);
            if (status != 0)
            {
                Redline.Core.DoErrorMessage(string.IsNullOrEmpty(StudioManager.Client.LastError) ? CErrorCodes.Lookup(status) : StudioManager.Client.LastError);
                return;
            }

            StudioManager.Client.SignInOnline(textBoxEmail.Text, textBoxPassword.Text);
            DialogResult = DialogResult.OK;
        }

        private void linkLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void InitializeComponent()
        {
            labelEmail = new Label();
            textBoxEmail = new TextBox();
            labelName = new Label();
            textBoxName = new TextBox();
            labelPassword = new Label();
            textBoxPassword = new TextBox();
            textBoxConfirm = new TextBox();
            checkBoxShowEmail = new CheckBox();
            linkLogin = new LinkLabel();
            SuspendLayout();

            labelEmail.AutoSize = true;
            labelEmail.Location = new Point(12, 15);
            labelEmail.Name = "labelEmail";
            labelEmail.Text = Properties.Resources.StrEmailColon;

            textBoxEmail.Location = new Point(100, 12);
            textBoxEmail.Name = "textBoxEmail";
            textBoxEmail.Size = new Size(212, 20);

            labelName.AutoSize = true;
            labelName.Location = new Point(12, 44);
            labelName.Name = "labelName";
            labelName.Text = Properties.Resources.StrNameColon;

            textBoxName.Location = new Point(100, 41);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(212, 20);

            labelPassword.AutoSize = true;
            labelPassword.Location = new Point(12, 73);
            labelPassword.Name = "labelPassword";
            labelPassword.Text = Properties.Resources.StrPassword;

            textBoxPassword.Location = new Point(100, 70);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.Size = new Size(212, 20);
            textBoxPassword.UseSystemPasswordChar = true;

            textBoxConfirm.Location = new Point(100, 99);
            textBoxConfirm.Name = "textBoxConfirm";
            textBoxConfirm.Size = new Size(212, 20);
            textBoxConfirm.UseSystemPasswordChar = true;

            checkBoxShowEmail.AutoSize = true;
            checkBoxShowEmail.Location = new Point(100, 128);
            checkBoxShowEmail.Name = "checkBoxShowEmail";
            checkBoxShowEmail.Text = Properties.Resources.StrEmail;

            linkLogin.AutoSize = true;
            linkLogin.Location = new Point(12, 160);
            linkLogin.Name = "linkLogin";
            linkLogin.Text = Properties.Resources.StrLogin;
            linkLogin.LinkClicked += linkLogin_LinkClicked;

            buttonOK.Location = new Point(156, 182);
            buttonOK.Click += buttonOK_Click;
            buttonCancel.Location = new Point(237, 182);

            ClientSize = new Size(324, 217);
            Controls.Add(labelEmail);
            Controls.Add(textBoxEmail);
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Controls.Add(labelPassword);
            Controls.Add(textBoxPassword);
            Controls.Add(textBoxConfirm);
            Controls.Add(checkBoxShowEmail);
            Controls.Add(linkLogin);
            Name = "DialogCreateAccount";
            Text = Properties.Resources.StrUnregistered;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
