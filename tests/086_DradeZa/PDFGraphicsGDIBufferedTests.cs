using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class PDFGraphicsGDIBufferedTests
    {
        /// <summary>
        /// A blended ellipse is composited over its whole stroke: the outer half of a 10-wide pen,
        /// outside the ellipse's own box, reaches the page too.
        /// </summary>
        [Fact]
        public void ABlendedEllipseIsCompositedOverTheWholeWidthOfItsStroke()
        {
            using (var page = new Bitmap(100, 100, PixelFormat.Format32bppArgb))
            {
                using (Graphics white = Graphics.FromImage(page))
                    white.Clear(Color.White);
                using (var graphics = new PDFGraphicsGDIBuffered(new PDFBitmapGDI(page), APDFGraphicsType.Normal))
                {
                    graphics.SetTransparencyState(BlendModeEnum.Multiply, 255, 255);
                    graphics.EnableBlendMode();
                    graphics.DrawEllipse(graphics.CreatePen(BBColor.Black, 10), new BBRectangleF(30, 30, 40, 40));
                }

                Assert.Equal(Color.Black.ToArgb(), page.GetPixel(26, 50).ToArgb());
            }
        }
    }
}
