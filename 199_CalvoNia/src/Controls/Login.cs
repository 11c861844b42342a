using System;
using System.Windows.Forms;
using CalvoNia.Config;

namespace CalvoNia.Controls
{
    /// <summary>
    /// The add-in's sign-in dialog, as the plainest WinForms form with the members its callers use
    /// (the add-in names it as its own screen). Sign-in goes through the Brirario identity service,
    /// which is not reachable here: the dialog closes as Cancel as soon as it is shown and creates
    /// no session, so the caller finds the user still not signed in.
    /// </summary>
    public class Login : Form
    {
        public Login(PluginConfig pluginConfig)
        {
            this.Text = "Sign in";
            this.ClientSize = new System.Drawing.Size(400, 120);
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
