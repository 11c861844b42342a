using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Xunit;

namespace Mirilix.Tests.MsgBox
{
    // The message box with "do not show again" (035), shown as the Word add-in shows its protected-document warning:
    // the person ticks the box and answers OK.
    public class BBMsgBoxShowAgainTests
    {
        [Fact]
        public void TheTickedBoxIsReadOnceAndTheButtonsStandAtTheRightEdge()
        {
            using (var box = new BBMsgBoxShowAgain())
            {
                var buttons = box.Controls.OfType<Button>().ToDictionary(b => b.Name);
                box.Shown += (s, e) =>
                {
                    box.Controls.OfType<CheckBox>().Single().Checked = true;
                    buttons["button1"].PerformClick();
                };

                Assert.Equal(DialogResult.OK, box.MsgBox(null, "0+Warning+OKCancel+The document is protected."));

                Assert.True(box.DoNotShowAgain);
                Assert.False(box.DoNotShowAgain);
                // OK then Cancel, the last slot (button width + 12) ending 6 pixels inside the box.
                int slot = buttons["button1"].Width + 12;
                Assert.Equal(box.Width - 6 - slot, buttons["button2"].Left);
                Assert.Equal(buttons["button2"].Left - slot, buttons["button1"].Left);
                Assert.Equal(DialogResult.Cancel, buttons["button2"].DialogResult);
                Assert.False(buttons["button3"].Visible);
            }
        }
    }
}
