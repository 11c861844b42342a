using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Signs in to Studio online with an email and password. The email starts as the stored one.
    /// Retry closes the dialog so the caller shows the create-account dialog instead.
    /// </summary>
    public class DialogLogin : Dialog
    {
        private Label labelEmail;
        private TextBox textBoxEmail;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private LinkLabel linkCreateAccount;

        public DialogLogin(ICredentialsProvider pCredentials)
        {
            InitializeComponent();

            if (pCredentials != null)
                textBoxEmail.Text = pCredentials.Email;
        }

        /// <summary>
        /// A failed sign-in shows the client's last error and keeps the dialog open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            StudioManager.Client.SignInOnline(textBoxEmail.Text, textBoxPassword.Text);

            if (!StudioManager.Client.SignedIn)
            {
                Redline.Core.DoErrorMessage(StudioManager.Client.LastError);
                DialogResult = DialogResult.None;
            }
        }

        private void linkCreateAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void InitializeComponent()
        {
            labelEmail = new Label();
            textBoxEmail = new TextBox();
            labelPassword = new Label();
            textBoxPassword = new TextBox();
            linkCreateAccount = new LinkLabel();
            SuspendLayout();

            labelEmail.AutoSize = true;
            labelEmail.Location = new Point(12, 15);
            labelEmail.Name = "labelEmail";
            labelEmail.Text = Properties.Resources.StrEmailColon;

            textBoxEmail.Location = new Point(100, 12);
            textBoxEmail.Name = "textBoxEmail";
            textBoxEmail.Size = new Size(212, 20);

            labelPassword.AutoSize = true;
            labelPassword.Location = new Point(12, 44);
            labelPassword.Name = "labelPassword";
            labelPassword.Text = Properties.Resources.StrPassword;

            textBoxPassword.Location = new Point(100, 41);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.Size = new Size(212, 20);
            textBoxPassword.UseSystemPasswordChar = true;

            linkCreateAccount.AutoSize = true;
            linkCreateAccount.Location = new Point(12, 78);
            linkCreateAccount.Name = "linkCreateAccount";
            linkCreateAccount.Text = Properties.Resources.StrUnregistered;
            linkCreateAccount.LinkClicked += linkCreateAccount_LinkClicked;

            buttonOK.Location = new Point(156, 100);
            buttonOK.Click += buttonOK_Click;
            buttonCancel.Location = new Point(237, 100);

            ClientSize = new Size(324, 135);
            Controls.Add(labelEmail);
            Controls.Add(textBoxEmail);
            Controls.Add(labelPassword);
            Controls.Add(textBoxPassword);
            Controls.Add(linkCreateAccount);
            Name = "DialogLogin";
            Text = Properties.Resources.StrLogin;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
