using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Extensions;
using Mirilix.Windows.Utilities.UI.Support;
using Xunit;

namespace Mirilix.Tests.WindowsUtilities
{
    // 044's small helpers as their callers use them: scaling a rectangle, shortening a file name to a
    // narrow control, and comparing two folder paths.
    public class WindowsUtilitiesJobs
    {
        [Fact]
        public void ScaleAtCenterDoublesTheSizeAroundTheSameCenter()
        {
            var scaled = new RectangleF(0, 0, 10, 20).ScaleAtCenter(2);

            Assert.Equal(new RectangleF(-5, -10, 20, 40), scaled);
        }

        [Fact]
        public void TruncatedEllipsesStringFitsALongNameToANarrowControl()
        {
            using (var label = new Label { Width = 10 })
            {
                Assert.Equal("...", FormsUtil.TruncatedEllipsesString(@"C:\Projects\Plans\Level 1.pdf", label, 1f, 0));
            }
        }

        [Fact]
        public void ComparePathsTreatsForwardAndBackSlashesAlike()
        {
            Assert.True(Win32Util.ComparePaths("C:/Projects/Plans", @"c:\projects\plans"));
        }

        // Job: a sink for sensor arrival handed to ISensorManager.SetEventSink is asked for as
        // ISensorManagerEvents, under that interface's own id (sensorsapi.h), not the manager's.
        [Fact]
        public void SensorManagerEventsCarriesItsOwnInterfaceId()
        {
            var events = typeof(Win32Util).Assembly.GetType("Mirilix.Windows.Utilities.SensorAPI.ISensorManagerEvents", true);

            Assert.Equal(new System.Guid("9B3B0B86-266A-4AAD-B21F-FDE5501001B7"), events.GUID);
        }
    }
}
