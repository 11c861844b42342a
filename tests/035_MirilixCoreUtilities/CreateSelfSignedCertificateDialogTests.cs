using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Xunit;

namespace Mirilix.Tests.CoreDialogs
{
    // The core's self-signed certificate dialog (not shown): a box left with a value the certificate
    // cannot take keeps the focus and is marked with an error.
    public class CreateSelfSignedCertificateDialogTests
    {
        [Fact]
        public void AFriendlyNameEndingInASpaceIsRefusedOnTheFriendlyNameBox()
        {
            using (var dialog = new CreateSelfSignedCertificateDialog())
            {
                TextBox name = (TextBox)dialog.Controls.Find("m_oFriendlyNameTextBox", true)[0];
                name.Text = "Web Server ";
                var leaving = new CancelEventArgs();

                Internals.Call(name, "OnValidating", leaving);

                var errors = (ErrorProvider)typeof(CreateSelfSignedCertificateDialog)
                    .GetField("m_oErrorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Assert.True(leaving.Cancel);
                Assert.NotEmpty(errors.GetError(name));
            }
        }
    }
}
