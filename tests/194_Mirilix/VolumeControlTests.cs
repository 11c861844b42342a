using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.MediaFoundation;
using Xunit;

namespace Mirilix.Tests.Utilities
{
    // The volume button and popup drawn over a media preview; the owner passes its mouse events on.
    public class VolumeControlTests
    {
        // While the popup is hidden, a click where it would show is left to the preview underneath.
        [Fact]
        public void AClickWhereTheHiddenPopupWouldBeIsNotConsumed()
        {
            var control = new VolumeControl(null, new Rectangle(10, 200, 16, 16), new Size(20, 10),
                new Point(6, 110), new Size(24, 80), 7);

            Assert.False(control.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, 18, 150, 0), true));
        }
    }
}
