extern alias revu100;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The check-in comment prompt of the collaboration tab's check-in and update-server-copy
    /// workflows (DialogCheckInProjectFile).
    /// </summary>
    public class DialogCheckInProjectFileTests
    {
        [Fact]
        public void A_comment_typed_and_a_major_revision_picked_are_read_back_after_OK()
        {
            using (var dialog = new DialogCheckInProjectFile())
            {
                dialog.ProjectFilePath = "studio://host/123-456-789/Plans/A-101.pdf";
                dialog.IsMajorMinorVisible = true;
                dialog.IsMajorText = "Major (2)";
                dialog.IsMinorText = "Minor (1.1)";
                dialog.Shown += (s, e) =>
                {
                    ((TextBox)dialog.Controls.Find("textBoxComment", true)[0]).Text = "Revised grid lines";
                    ((RadioButton)dialog.Controls.Find("radioButtonMajor", true)[0]).Checked = true;
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Revised grid lines", dialog.Comment);
                Assert.True(dialog.IsMajor);
                Assert.Equal("studio://host/123-456-789/Plans/A-101.pdf", dialog.ProjectFilePath);
            }
        }

        [Fact]
        public void Without_the_major_and_minor_choice_the_revision_is_a_minor_one()
        {
            using (var dialog = new DialogCheckInProjectFile())
            {
                dialog.Shown += (s, e) => ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.False(dialog.IsMajorMinorVisible);
                Assert.False(dialog.IsMajor);
                Assert.Equal("", dialog.Comment);
            }
        }
    }
}
