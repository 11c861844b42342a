using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Changes the signed-in account's password: the current password, the new one typed twice.
    /// OK sends the change through the studio client; a refusal shows the client's last error and
    /// keeps the dialog open. The saved credentials take the new password once the server accepts it.
    /// </summary>
    public class DialogChangePassword : Dialog
    {
        private Label labelCurrentPassword;
        private TextBox textBoxCurrentPassword;
        private Label labelNewPassword;
        private TextBox textBoxNewPassword;
        private Label labelConfirmPassword;
        private TextBox textBoxConfirmPassword;

        public DialogChangePassword()
        {
            InitializeComponent();
            buttonOK.Click += buttonOK_Click;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxCurrentPassword.Text) || string.IsNullOrEmpty(textBoxNewPassword.Text))
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage(Resources.StrPasswordRequired);
                DialogResult = DialogResult.None;
                return;
            }
            if (textBoxNewPassword.Text != textBoxConfirmPassword.Text)
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage(Resources.StrPasswordDoesNotMatch);
                DialogResult = DialogResult.None;
                return;
            }

            if (StudioManager.Client.ChangePassword(textBoxNewPassword.Text, textBoxCurrentPassword.Text) != 0)
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage(StudioManager.Client.LastError);
                DialogResult = DialogResult.None;
                return;
            }

            StudioManager.Credentials.UpdateCredentials(StudioManager.Credentials.Email, textBoxNewPassword.Text);
        }

        private static TextBox PasswordBox(string pName, int pTop)
        {
            return new TextBox { Name = pName, Location = new Point(12, pTop), Size = new Size(300, 20), UseSystemPasswordChar = true };
        }

        private static Label Caption(string pName, string pText, int pTop)
        {
            return new Label { Name = pName, AutoSize = true, Location = new Point(12, pTop), Text = pText };
        }

        private void InitializeComponent()
        {
            labelCurrentPassword = Caption("labelCurrentPassword", Resources.StrCurrentPassword, 15);
            textBoxCurrentPassword = PasswordBox("textBoxCurrentPassword", 36);
            labelNewPassword = Caption("labelNewPassword", Resources.StrNewPassword, 66);
            textBoxNewPassword = PasswordBox("textBoxNewPassword", 87);
            labelConfirmPassword = Caption("labelConfirmPassword", Resources.StrConfirmNewPassword, 117);
            textBoxConfirmPassword = PasswordBox("textBoxConfirmPassword", 138);
            SuspendLayout();

            buttonOK.Location = new Point(156, 172);
            buttonCancel.Location = new Point(237, 172);

            ClientSize = new Size(324, 207);
            Controls.Add(labelCurrentPassword);
            Controls.Add(textBoxCurrentPassword);
            Controls.Add(labelNewPassword);
            Controls.Add(textBoxNewPassword);
            Controls.Add(labelConfirmPassword);
            Controls.Add(textBoxConfirmPassword);
            Name = "DialogChangePassword";
            Text = Resources.StrChangePassword;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
