using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.Bitmap;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The render-to-bitmap service (what 100's FullPageCache asks for a page's image): a page, or a
    // frame of it, is rendered on the render service's queue into a surface of its own made at the
    // request's scale, and handed back with the draw result.
    public class RenderToBitmapJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "to-bitmap-" + Guid.NewGuid().ToString("N"));

        public RenderToBitmapJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void AFrameOfAPageIsRenderedIntoItsOwnBitmapAtTheRequestedScale()
        {
            // One page, 200 x 100 points, a red rectangle from (10, 10) to (60, 40).
            string path = SamplePdf.Write(Path.Combine(m_sDir, "frame.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);

            var request = new RenderToBitmapRequest
            {
                Page = doc.Pages[0],
                Scale = 2f,
                Frame = new BBRectangleF(0, 0, 100, 50),
                DrawParams = new DrawParams(),
                GraphicsFactory = PDFFactory.Worker.GetActiveGraphicsFactory(),
                RequestType = RenderRequestType.PageThumbnail,
            };
            var done = new TaskCompletionSource<RenderToBitmapResponse>();
            new RenderToBitmapService(new RenderService()).QueueRenderRequest(request, response => done.SetResult(response));
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)));

            using (RenderToBitmapResponse response = done.Task.Result)
            {
                Assert.Same(request, response.Request);
                Assert.Equal(DrawResult.Success, response.Result);
                Bitmap bitmap = ((PDFBitmapGDI)response.RenderSurface).Bitmap;
                // The lower left quarter of the page at 200%: the rectangle lands at x 20..120, y 20..80.
                Assert.Equal(new Size(200, 100), bitmap.Size);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(70, 50).ToArgb());
                Assert.NotEqual(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(150, 50).ToArgb());
            }
        }
    }
}
