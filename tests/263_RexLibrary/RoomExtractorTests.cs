using System.IO;
using RexLibrary;
using Xunit;

namespace Mirilix.Tests.RexLibrary
{
    public class RoomExtractorTests
    {
        [Fact]
        public void RefusesToStartWithoutItsNativeLibraries()
        {
            // OpenCV is looked for first, before the room-extraction library itself.
            var e = Assert.Throws<FileNotFoundException>(() => new RoomExtractor(new SettingsStruct(3, 5, true, 1f)));
            Assert.StartsWith("OpenCV not found: ", e.Message);
        }
    }
}
