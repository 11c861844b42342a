using System;
using System.Drawing;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The render service as the program asks it (PageSetItemImageCache, RoomExtractionManager): a
    // RenderServiceRequest for a page with the graphics of a bitmap, answered by ProcessRenderRequest
    // with a RenderServiceResponse once the service's queue has loaded, parsed and drawn the page.
    public class RenderServiceJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "render-" + Guid.NewGuid().ToString("N"));

        public RenderServiceJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // One page, 200 x 100 points: a red rectangle in the content and a blue square markup.
        private string WriteSample()
        {
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (note) /C [0 0 1] >>",
            };
            return SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), objects);
        }

        private static Bitmap Render(RenderService pService, Page pPage, bool pDrawAnnotations, out RenderServiceResponse pResponse)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                var request = new RenderServiceRequest(pPage)
                {
                    Graphics = g,
                    DrawParams = new DrawParams { DrawAnnotations = pDrawAnnotations },
                };
                pResponse = pService.ProcessRenderRequest(request);
            }
            return ((PDFBitmapGDI)surface).Bitmap;
        }

        [Fact]
        public void APageIsRenderedThroughTheServiceWithAndWithoutItsMarkups()
        {
            Document doc = new Documents().Open(WriteSample(), true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            var service = new RenderService();

            Bitmap withMarkups = Render(service, doc.Pages[0], true, out RenderServiceResponse response);
            Assert.Equal(DrawResult.Success, response.DrawResult);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), withMarkups.GetPixel(30, 75).ToArgb());   // the page's rectangle (y flipped)
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), withMarkups.GetPixel(100, 50).ToArgb());  // the square's left border
            Assert.Equal(Color.White.ToArgb(), withMarkups.GetPixel(140, 50).ToArgb());                     // inside the square: no fill

            // The second request is served from the service's content cache; the markup is left out.
            Bitmap pageOnly = Render(service, doc.Pages[0], false, out response);
            Assert.Equal(DrawResult.Success, response.DrawResult);
            Assert.False(response.IsFirstDraw);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), pageOnly.GetPixel(30, 75).ToArgb());
            Assert.Equal(Color.White.ToArgb(), pageOnly.GetPixel(100, 50).ToArgb());
        }
    }
}
