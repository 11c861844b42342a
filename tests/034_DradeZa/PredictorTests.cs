using System.IO;
using DradeZa.PDFTypes.Filters.PNG;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The PDF engine reads image and object streams through its predictor streams: horizontal
    // differencing (TIFF predictor 2) is undone row by row, wrapping at the sample width.
    public class PredictorTests
    {
        [Fact]
        public void HorizontalDifferencesAreAddedBackPerRowAndAShortRowEndsTheStream()
        {
            byte[] encoded = { 1, 1, 1, 5, 250, 10, 7 };   // two rows of three 8-bit samples, then one stray byte
            using (var stream = new Type2PredictorDecodeStream(new MemoryStream(encoded), 3, 1, 8))
            {
                Assert.Equal(3, stream.RowSize);
                var row = new byte[3];
                Assert.False(stream.ReadRow(row));
                Assert.Equal(new byte[] { 1, 2, 3 }, row);
                Assert.False(stream.ReadRow(row));
                Assert.Equal(new byte[] { 5, 255, 9 }, row);
                Assert.True(stream.ReadRow(row));           // the stray byte is a partial row: end of file
                Assert.Equal(-1, stream.ReadByte());
            }
        }
    }
}
