using System;
using System.Windows.Forms;

namespace Server_Wizard
{
    /// <summary>
    /// Dialog that adds a login account for the reporting site, or edits one when it is opened with
    /// the row's name and password; OK is usable only once a login name is typed.
    /// </summary>
    public partial class AddLoginForm : Form
    {
        public AddLoginForm(bool bEncrypt) : this(bEncrypt, "", "")
        {
        }

        public AddLoginForm(bool bEncrypt, string pLogin, string pPassword)
        {
            InitializeComponent();

            // Passwords that will be stored encrypted are also hidden while they are typed.
            textBoxPassword.UseSystemPasswordChar = bEncrypt;
            if (pLogin.Length > 0)
            {
                Text = "Edit Login";
            }
            textBoxLogin.Text = pLogin;
            textBoxPassword.Text = pPassword;
            buttonOK.Enabled = textBoxLogin.Text.Trim().Length > 0;
        }

        public string LoginName
        {
            get { return textBoxLogin.Text.Trim(); }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        private void textBoxLogin_TextChanged(object sender, EventArgs e)
        {
            buttonOK.Enabled = textBoxLogin.Text.Trim().Length > 0;
        }
    }
}
