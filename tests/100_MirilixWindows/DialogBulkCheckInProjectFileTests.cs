extern alias revu100;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The comment prompt of the collaboration tab's bulk check-in (DialogBulkCheckInProjectFile).
    /// </summary>
    public class DialogBulkCheckInProjectFileTests
    {
        [Fact]
        public void The_comment_and_a_major_revision_are_read_back_after_OK_with_no_file_path_shown()
        {
            using (var dialog = new DialogBulkCheckInProjectFile())
            {
                dialog.IsMajorMinorVisible = true;
                dialog.Shown += (s, e) =>
                {
                    ((TextBox)dialog.Controls.Find("textBoxComment", true)[0]).Text = "Issued for tender";
                    ((RadioButton)dialog.Controls.Find("radioButtonMajor", true)[0]).Checked = true;
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Issued for tender", dialog.Comment);
                Assert.True(dialog.IsMajor);
                Assert.Empty(dialog.Controls.Find("textBoxPath", true));
            }
        }
    }
}
