using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's save prompt and header/footer date format dialog (040 Mirilix.Redline.Dialogs),
    // on the built framework's dialog base (136 Mirilix.Framework.Dialogs.Dialog); created, filled and read, not shown.
    public class PromptSaveDialogJobs
    {
        private static string[][] Rows(DialogPromptSave pDialog)
        {
            ListView list = (ListView)pDialog.Controls.Find("listViewFiles", true).Single();
            return list.Items.Cast<ListViewItem>().Select(i => new[] { i.SubItems[0].Text, i.SubItems[1].Text }).ToArray();
        }

        [Fact]
        public void PromptListsEachUnsavedFileByNameAndLocation()
        {
            using (DialogPromptSave dialog = new DialogPromptSave(null, new[] { @"C:\plans\level1.pdf", "site:folder:sheet.pdf", "Untitled" }))
            {
                string[][] rows = Rows(dialog);
                // A backslash marks a local path (Mono may give its directory with forward slashes).
                Assert.Equal(new[] { "level1.pdf", Path.GetDirectoryName(@"C:\plans\level1.pdf") }, rows[0]);
                // Stored identifiers split at the last colon.
                Assert.Equal(new[] { "sheet.pdf", "site:folder" }, rows[1]);
                Assert.Equal(new[] { "Untitled", "" }, rows[2]);
                Assert.Equal(DialogResult.No, ((Button)dialog.Controls.Find("buttonNo", true).Single()).DialogResult);
            }
        }

        [Fact]
        public void DateFormatDialogSelectsOnlyListedFormats()
        {
            using (DialogDateFormat dialog = new DialogDateFormat())
            {
                Assert.Null(dialog.GetDateFormat());
                Assert.True(dialog.SetDateFormat("yyyy-MM-dd"));
                Assert.Equal("yyyy-MM-dd", dialog.GetDateFormat());
                Assert.False(dialog.SetDateFormat("YYYY-MM-DD"));
                Assert.Equal("yyyy-MM-dd", dialog.GetDateFormat());
            }
        }
    }
}
