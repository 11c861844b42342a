using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Xunit;

namespace Mirilix.Tests.MsgBox
{
    // The core message box (207): built from its .resx (layout and the four-image list) and filled from a
    // message string the way MsgBox does it, without showing the dialog.
    public class BBMsgBoxTests
    {
        private sealed class Box : BBMsgBox
        {
            public void Fill(string msg) => MsgBoxHelper(msg.Split(s_Delimiters, 10));
        }

        [Fact]
        public void MsgBox_ParsesMessageAndShowsTheIconOfEachKind()
        {
            using (var box = new Box())
            {
                var picture = box.Controls.OfType<PictureBox>().Single();
                var text = box.Controls.OfType<TextBox>().Single();

                foreach (var kind in new[] { "Error", "Warning", "Question", "Information" })
                {
                    picture.Image = null;
                    box.Fill("12+" + kind + "+OK+Disk {0}\\nfull");
                    Assert.NotNull(picture.Image);
                    Assert.Equal(32, picture.Image.Width);
                    Assert.Equal(32, picture.Image.Height);
                }
                Assert.Equal("Disk {0}\r\nfull", text.Text);
                // Width grows to the 368 minimum text width plus margins.
                Assert.Equal(text.Left + 368 + 32, box.Width);
            }
            // A message with no icon keyword shows no picture.
            using (var box = new Box())
            {
                box.Fill("7+OK+plain");
                Assert.Null(box.Controls.OfType<PictureBox>().Single().Image);
                Assert.Equal("Information", box.Text);
            }
        }
    }
}
