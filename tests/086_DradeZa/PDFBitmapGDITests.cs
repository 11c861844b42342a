using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class PDFBitmapGDITests
    {
        /// <summary>
        /// A copy of an 8bpp palette bitmap keeps its format, so its bytes read back as the
        /// original indices.
        /// </summary>
        [Fact]
        public void CloneOfAnIndexedBitmapKeepsItsFormatAndPixels()
        {
            var palette = new[] { unchecked((int)0xFF000000), unchecked((int)0xFFFF0000) };
            var data = new byte[] { 0, 1, 1, 0, 1, 0, 0, 1 };
            using (var bitmap = new PDFBitmapGDI(4, 2, PDFPixelFormat.Format8bppIndexed, data, palette))
            using (var copy = bitmap.Clone())
            {
                Assert.Equal(PDFPixelFormat.Format8bppIndexed, copy.PDFPixelFormat);
                Assert.Equal(data, copy.LockBitsByteArr());
            }
        }
    }
}
