using System.Linq;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The header/footer dialog's Bates number format dialog (040 Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter),
    // on the built framework's dialog base: filled with the current format, edited as a user would, read back; not shown.
    public class BatesNumberFormatDialogJobs
    {
        [Fact]
        public void TheFormatTheUserEditsIsTheOneReadBack()
        {
            using (DialogBatesNumberFormat dialog = new DialogBatesNumberFormat())
            {
                dialog.BatesNumberOfDigits = 6;
                dialog.BatesStartNumber = 1;
                dialog.BatesPrefix = "AB";
                dialog.BatesSuffix = null;

                ((NumericUpDown)dialog.Controls.Find("numericUpDownStart", true).Single()).Value = 100;
                ((TextBox)dialog.Controls.Find("textBoxSuffix", true).Single()).Text = "-Z";

                Assert.Equal("Bates Number Format", dialog.Text);
                Assert.Equal(6, dialog.BatesNumberOfDigits);
                Assert.Equal(100, dialog.BatesStartNumber);
                Assert.Equal("AB", dialog.BatesPrefix);
                Assert.Equal("-Z", dialog.BatesSuffix);
            }
        }
    }
}
