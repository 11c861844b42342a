using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Framework.Dialogs;
using Xunit;

namespace Mirilix.Tests.CoreDialogs
{
    // The core's question dialog as a caller sets it up (not shown): which buttons stand, what they
    // read and which answer each gives; a shown checkbox takes room below the question.
    public class DialogQuestionTests
    {
        private static Button ButtonOf(Form dialog, string name) => (Button)dialog.Controls[name];

        [Fact]
        public void YesNoCancelPutsYesOnTheThirdButtonAndSizesForTheCheckbox()
        {
            using (var dialog = new DialogQuestionWinForms("Save Script", "Save the changes?\\r\\nThey are lost otherwise.",
                DialogQuestionWinForms.DialogQuestionEnum.Yes_No_Cancel))
            {
                Assert.Equal("Save Script", dialog.Text);
                Assert.Equal("Save the changes?\r\nThey are lost otherwise.", dialog.Statement);
                Assert.Equal(DialogResult.Yes, ButtonOf(dialog, "buttonYesToAll").DialogResult);
                Assert.Equal(DialogResult.No, ButtonOf(dialog, "buttonOK").DialogResult);
                Assert.Equal(DialogResult.Cancel, ButtonOf(dialog, "buttonCancel").DialogResult);
                Assert.Equal(dialog.CancelButton, ButtonOf(dialog, "buttonCancel"));

                int height = dialog.ClientSize.Height;
                dialog.CheckBoxVisible = true;
                Assert.True(dialog.ClientSize.Height > height);
                Assert.True(ButtonOf(dialog, "buttonOK").Top > dialog.Controls["checkBox"].Bottom);
            }
        }

        // OK alone: the one button left is the cancel slot, and it answers OK.
        [Fact]
        public void OkOnlyAnswersOkFromTheCancelSlot()
        {
            using (var dialog = new DialogQuestionWinForms("Done", "Finished.", DialogQuestionWinForms.DialogQuestionEnum.OK))
            {
                Assert.Equal(DialogResult.OK, ButtonOf(dialog, "buttonCancel").DialogResult);
                Assert.False(ButtonOf(dialog, "buttonOK").Visible);
            }
        }
    }
}
