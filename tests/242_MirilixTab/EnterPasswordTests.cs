using System;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PDFEncryptionTab
{
    // The encryption tab's password prompt, driven without showing it: OK keeps the passwords only when
    // each enabled one is typed twice (its refusals show a message box, so they are not driven here).
    public class EnterPasswordTests
    {
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        static void ClickOk(Form f) =>
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Find<Button>(f, "buttonOk"), new object[] { EventArgs.Empty });

        [Fact]
        public void OkKeepsBothPasswordsTypedTwice()
        {
            using (var form = new EnterPassword(true, true, "perm-1", "open-1"))
            {
                Find<TextBox>(form, "textBoxPermissionsConfirm").Text = "perm-1";
                Find<TextBox>(form, "textBoxOwnerConfirm").Text = "open-1";
                ClickOk(form);
                Assert.Equal("perm-1", form.PermissionsPassword);
                Assert.Equal("open-1", form.OwnerPassword);
            }
        }

        [Fact]
        public void ADisabledPasswordIsNeitherCheckedNorKept()
        {
            using (var form = new EnterPassword(false, true, "", "open-2"))
            {
                Assert.False(Find<GroupBox>(form, "groupBoxPermissionsPassword").Enabled);
                Find<TextBox>(form, "textBoxOwnerConfirm").Text = "open-2";
                ClickOk(form);
                Assert.Equal("open-2", form.OwnerPassword);
                Assert.True(string.IsNullOrEmpty(form.PermissionsPassword));
            }
        }
    }
}
