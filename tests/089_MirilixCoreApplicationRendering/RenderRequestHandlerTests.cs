using System;
using System.Drawing;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphicsWin.DrawImage;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The page request handler draws a frame of a page at a scale into a bitmap of the frame's size,
    // and refuses a frame that misses the page's crop box before making a surface.
    public class RenderRequestHandlerTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "frame-" + Guid.NewGuid().ToString("N"));
        private readonly Page m_oPage;

        public RenderRequestHandlerTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "frame.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            m_oPage = new Documents().Open(path, true, out _).Pages[0];
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private Tuple<DrawResult, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap> Draw(BBRectangleF pFrame, float pScale, int pDocRotation = 0)
        {
            var handler = new RenderRequestHandler(PDFFactory.Worker.GetActiveGraphicsFactory());
            var request = new PageRequest(m_oPage, pFrame, pScale, 1f, 0, false, -1, new DrawParams { DrawAnnotations = false, DocRotation = pDocRotation });
            return handler.TryDraw(request, new CancellationTokenSource());
        }

        [Fact]
        public void A_frame_is_drawn_at_the_requested_scale()
        {
            // The lower left quarter of the page at 200%: the rectangle lands at x 20..120, y 20..80.
            var drawn = Draw(new BBRectangleF(0, 0, 100, 50), 2f);
            Assert.Equal(DrawResult.Success, drawn.Item1);
            Bitmap bitmap = ((DrawImageTiny)drawn.Item2).GetNativeBitmap().Bitmap;
            Assert.Equal(new Size(200, 100), bitmap.Size);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(70, 50).ToArgb());
            Assert.NotEqual(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(150, 50).ToArgb());
        }

        [Fact]
        public void A_page_turned_a_quarter_by_the_view_is_drawn_into_a_bitmap_on_its_side()
        {
            var drawn = Draw(BBRectangleF.Empty, 1f, 90);
            Assert.Equal(DrawResult.Success, drawn.Item1);
            Bitmap bitmap = ((DrawImageTiny)drawn.Item2).GetNativeBitmap().Bitmap;
            Assert.Equal(new Size(100, 200), bitmap.Size);
        }

        [Fact]
        public void A_frame_outside_the_crop_box_is_refused()
        {
            var drawn = Draw(new BBRectangleF(300, 0, 50, 50), 1f);
            Assert.Equal(DrawResult.GenericFailure, drawn.Item1);
            Assert.Null(drawn.Item2);
        }
    }
}
