using System.Windows.Forms;
using Mirilix.Redline.Dialogs;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older framework's two-value input box (040 Mirilix.Redline.Dialogs.DialogInputBox2) on the built
    // input box (136 Mirilix.Framework.Dialogs.DialogInputBox): shown, typed into, closed with OK.
    public class InputBox2Jobs
    {
        [Fact]
        public void BothTypedValuesAreReadBackAfterOK()
        {
            using (DialogInputBox2 dialog = new DialogInputBox2(null, "Sign In", "Enter the account to use.", "User:", "Password:", false, true, true))
            {
                TextBox second = (TextBox)dialog.Controls.Find("textBoxPrompt2", true)[0];
                dialog.Shown += (s, e) =>
                {
                    dialog.TextBox.Text = "jsmith";
                    second.Text = "s3cret";
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("jsmith", dialog.Value);
                Assert.Equal("s3cret", dialog.Value2);
                Assert.Equal("Password:", dialog.Prompt2);
                Assert.True(second.UseSystemPasswordChar);
                // The second row lies under the first and above the buttons.
                Assert.True(second.Top >= dialog.TextBox.Bottom);
                Assert.True(dialog.TextBox.Left >= 0 && second.Bottom <= ((Button)dialog.Controls.Find("buttonOK", true)[0]).Top);
            }
        }
    }
}
