using System.Windows.Forms;
using Mirilix.Utilities.DirectShow;
using Xunit;

namespace Mirilix.Tests.Utilities
{
    public class DirectShowCameraTests
    {
        // No camera here: the camera utility says so, picks the first device for an unknown name,
        // and its preview stays stopped (no graph is built).
        [Fact]
        public void NoCameraReportsNoneAndDoesNotStart()
        {
            Assert.False(DirectShowCamera.CameraDeviceExists);
            Assert.Equal(0, DirectShowCamera.CameraDeviceCount);

            using (var panel = new Panel())
            using (var camera = new DirectShowCamera(panel, "Integrated Camera"))
            {
                Assert.Equal(0, camera.ActiveCameraIndex);
                Assert.Equal("", camera.CameraDeviceName);

                camera.StartPreview();
                camera.NextCamera();

                Assert.Equal(DirectShowCamera.PlayState.Stopped, camera.CurrentPlayState);
                Assert.Equal(0, camera.Zoom);
                Assert.False(camera.GetZoomRange(out _, out _));
            }
        }
    }
}
