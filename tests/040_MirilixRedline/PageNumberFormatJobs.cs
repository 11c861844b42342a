using System.Linq;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's header/footer page number format dialog (040 Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter):
    // the header/footer dialog opens it on the current format and start number, the user picks a format and a start
    // number, and OK hands both back for the <<format#start>> token.
    public class PageNumberFormatJobs
    {
        private static T Find<T>(Control pDialog, string pName) where T : Control
        {
            return (T)pDialog.Controls.Find(pName, true).Single();
        }

        [Fact]
        public void ThePickedFormatAndStartNumberAreHandedBackOnOk()
        {
            using (DialogPageNumberFormat dialog = new DialogPageNumberFormat())
            {
                ListBox formats = Find<ListBox>(dialog, "listBoxDateFormat");
                Assert.Equal(new[] { "1", "1 of n", "1/n", "Page 1", "Page 1 of n" }, formats.Items.Cast<object>().Select(i => i.ToString()).ToArray());

                Assert.True(dialog.SetPageNumberFormat("1 of n"));
                dialog.SetStartPageNumber(5);
                Assert.Equal("1 of n", dialog.GetPageNumberFormat());

                dialog.Shown += (s, e) =>
                {
                    formats.SelectedIndex = 4;
                    Find<NumericUpDown>(dialog, "numericUpDownStartPageNumber").Value = 12;
                    Find<Button>(dialog, "buttonOK").PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Page 1 of n", dialog.GetPageNumberFormat());
                Assert.Equal(12, dialog.GetStartPageNumber());
            }
        }

        /// <summary>
        /// A format the list lacks, and a start number outside 0 to 1,000,000,000, leave what was set.
        /// </summary>
        [Fact]
        public void AnUnlistedFormatOrAStartOutOfRangeKeepsTheFormerValue()
        {
            using (DialogPageNumberFormat dialog = new DialogPageNumberFormat())
            {
                Assert.Null(dialog.GetPageNumberFormat());
                Assert.Equal(1, dialog.GetStartPageNumber());

                Assert.True(dialog.SetPageNumberFormat("1/n"));
                Assert.False(dialog.SetPageNumberFormat("Page n"));
                Assert.Equal("1/n", dialog.GetPageNumberFormat());

                dialog.SetStartPageNumber(-1);
                Assert.Equal(1, dialog.GetStartPageNumber());
            }
        }
    }
}
