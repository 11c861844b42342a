using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class PDFBitmapTests
    {
        /// <summary>
        /// The last row of a two-colour 8bpp image 12 pixels wide packs to 1bpp without reading
        /// past the end of the data.
        /// </summary>
        [Fact]
        public void TwoColourRowPacksToOneBitWhenWidthIsNotAMultipleOfEight()
        {
            var palette = new[] { unchecked((int)0xFF000000), unchecked((int)0xFFFFFFFF) };
            var data = new byte[] { 1, 0, 0, 0, 0, 0, 0, 1, 1, 0, 1, 1 };
            var bitmap = new PDFBitmap(12, 1, PDFPixelFormat.Format8bppIndexed, palette, data);

            byte[] row = bitmap.ConvertPixelFormatRow(null, PDFPixelFormat.Format1bppIndexed, 0);

            Assert.Equal(0x81, row[0]);
            Assert.Equal(0xB0, row[1]);
        }
    }
}
