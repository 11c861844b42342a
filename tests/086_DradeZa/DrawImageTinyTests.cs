using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class DrawImageTinyTests
    {
        /// <summary>
        /// The page drawer copies a cached image before it draws it; an 8bpp image made without a
        /// palette is copied too, and the copy has no palette either.
        /// </summary>
        [Fact]
        public void CopyOfAnIndexedImageWithoutAPaletteHasNoPalette()
        {
            var image = new DrawImageTiny(2, 2, PDFPixelFormat.Format8bppIndexed, null, new byte[8]);

            DrawImageTiny copy = image.Clone();

            Assert.Null(copy.PaletteEntries);
            Assert.Equal(PDFPixelFormat.Format8bppIndexed, copy.PDFPixelFormat);
        }

        /// <summary>
        /// A 24bpp row packs to 1bpp from the start of its own row: the second row of a 3-pixel
        /// white image gives its three white pixels in the top bits.
        /// </summary>
        [Fact]
        public void A24BitRowPacksToOneBitFromTheStartOfItsRow()
        {
            var data = new byte[24];
            for (int i = 12; i < 21; i++) data[i] = 255;
            var image = new DrawImageTiny(3, 2, PDFPixelFormat.Format24bppRgb, null, data);

            byte[] row = image.ConvertPixelFormatRow(null, PDFPixelFormat.Format1bppIndexed, 1);

            Assert.Equal(0xE0, row[0]);
        }

        /// <summary>
        /// A white 24bpp image 10 pixels wide converts to 1bpp with its last two pixels in the top
        /// bits of the second byte.
        /// </summary>
        [Fact]
        public void A24BitImageConvertsToOneBitWithTheLastPartialByteAlignedLeft()
        {
            var data = new byte[32];
            for (int i = 0; i < data.Length; i++) data[i] = 0xFF;
            var image = new DrawImageTiny(10, 1, PDFPixelFormat.Format24bppRgb, null, data);

            Assert.True(image.ConvertPixelFormat(PDFPixelFormat.Format1bppIndexed));

            byte[] bytes = image.LockBitsByteArr();
            Assert.Equal(0xFF, bytes[0]);
            Assert.Equal(0xC0, bytes[1]);
        }
    }
}
