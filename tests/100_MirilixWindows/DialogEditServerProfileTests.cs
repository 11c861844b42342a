extern alias revu100;
using System.Windows.Forms;
using DradeZa;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration server profile editor (DialogEditServerProfile, shown from the server profile list).
    /// </summary>
    public class DialogEditServerProfileTests
    {
        private static TextBox Box(Form pDialog, string pName)
        {
            return (TextBox)pDialog.Controls.Find(pName, true)[0];
        }

        [Fact]
        public void A_new_profiles_server_email_and_password_are_read_back_after_OK()
        {
            using (var dialog = new DialogEditServerProfile("", "", ""))
            {
                bool serverBoxEnabled = false;
                dialog.Shown += (s, e) =>
                {
                    serverBoxEnabled = Box(dialog, "textBoxServer").Enabled;
                    Box(dialog, "textBoxServer").Text = "studio.example";
                    Box(dialog, "textBoxEmail").Text = "me@x.com";
                    Box(dialog, "textBoxPassword").Text = "secret";
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());

                Assert.True(serverBoxEnabled);
                Assert.Equal(("studio.example", "me@x.com", "secret"), (dialog.URL, dialog.Email, dialog.Password));
            }
        }

        [Fact]
        public void The_products_own_server_profile_opens_locked_whatever_the_case_of_its_address()
        {
            using (var dialog = new DialogEditServerProfile(APreferences.Keg.StudioURL.ToUpperInvariant(), "me@x.com", "secret"))
            {
                Assert.False(Box(dialog, "textBoxServer").Enabled);
                Assert.False(Box(dialog, "textBoxEmail").Enabled);
                Assert.False(Box(dialog, "textBoxPassword").Enabled);
            }
        }
    }
}
