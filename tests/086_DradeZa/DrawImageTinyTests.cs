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
    }
}
