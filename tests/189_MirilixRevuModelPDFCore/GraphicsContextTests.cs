using System.Drawing;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.PDF.Core.Models;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // The render layers draw through the model's graphics context: a clip pushed for one layer is
    // undone by its pop, so what is drawn after it is not clipped.
    public class GraphicsContextTests
    {
        [Fact]
        public void A_popped_clip_state_no_longer_clips()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var bitmap = new PDFBitmap(40, 20, PDFPixelFormat.Format32bppArgb);
            bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (APDFGraphics g) =>
            {
                var context = new GraphicsContext(g, null);
                context.Clear(BBColor.White);
                context.PushClipState();
                context.ClipPathIntersect(new BBRectangle(0, 0, 10, 20));
                context.FillRectangle(new BBRectangleF(0, 0, 40, 20), BBColor.Red);
                context.PopClipState();
                context.FillRectangle(new BBRectangleF(30, 0, 10, 20), BBColor.Blue);
                context.Dispose();
            });

            using (Bitmap result = bitmap.CopyToBitmap())
            {
                Assert.Equal(Color.Red.ToArgb(), result.GetPixel(5, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(20, 10).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(35, 10).ToArgb());
            }
            bitmap.Dispose();
        }
    }
}
