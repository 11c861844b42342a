using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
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

        /// <summary>
        /// A white fill of pixels 2 to 4 of a 1bpp image sets those bits only, although both edges
        /// of the span fall in the same byte.
        /// </summary>
        [Fact]
        public void OneBitFillWhoseEdgesShareAByteStaysInsideItsRectangle()
        {
            var bitmap = new PDFBitmap(16, 1, PDFPixelFormat.Format1bppIndexed);

            bitmap.FillRectangle(BBColor.White, new BBRectangle(2, 0, 3, 1));

            Assert.Equal(0x38, bitmap.GetBytes()[0]);
            Assert.Equal(0x00, bitmap.GetBytes()[1]);
        }

        /// <summary>
        /// An 8bpp fill whose colour is not in the palette takes the nearest palette entry: a
        /// near-red fill over a black, white and red palette writes index 2.
        /// </summary>
        [Fact]
        public void EightBitFillWithAColourNotInThePaletteTakesTheNearestEntry()
        {
            var palette = new[] { unchecked((int)0xFF000000), unchecked((int)0xFFFFFFFF), unchecked((int)0xFFFF0000) };
            var bitmap = new PDFBitmap(4, 1, PDFPixelFormat.Format8bppIndexed, palette, new byte[4]);

            bitmap.FillRectangle(BBColor.FromArgb(255, 250, 0, 0), new BBRectangle(0, 0, 4, 1));

            Assert.Equal(new byte[] { 2, 2, 2, 2 }, bitmap.GetBytes());
        }

        /// <summary>
        /// A 1bpp fill takes the palette entry nearest its grey level, red weighing 0.30 and blue
        /// 0.11: orange (255, 128, 0) is light grey, so it sets the white bits.
        /// </summary>
        [Fact]
        public void OneBitFillTakesTheEntryNearestItsGreyLevel()
        {
            var bitmap = new PDFBitmap(8, 1, PDFPixelFormat.Format1bppIndexed);

            bitmap.FillRectangle(BBColor.FromArgb(255, 255, 128, 0), new BBRectangle(0, 0, 8, 1));

            Assert.Equal(0xFF, bitmap.GetBytes()[0]);
        }
    }
}
