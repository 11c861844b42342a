using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.Canvas;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The document view's canvas (the render service that 100's rendering engines draw through):
    // the pages' cached renders are laid on the view's surface over its background, each page
    // outlined, the active one in the link-border colour.
    public class CanvasRenderServiceJobs : IDisposable
    {
        private static readonly int Red = Color.FromArgb(255, 255, 0, 0).ToArgb();
        private static readonly int LinkBlue = Color.FromArgb(255, 0, 131, 219).ToArgb();
        private static readonly int Black = Color.FromArgb(255, 0, 0, 0).ToArgb();
        private static readonly int Background = Color.FromArgb(255, 128, 128, 128).ToArgb();

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "canvas-service-" + Guid.NewGuid().ToString("N"));

        public CanvasRenderServiceJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // Two pages of 100 x 100 points, each with a red rectangle from (10, 10) to (60, 40).
        private Document OpenSample()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "two.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 5 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] /Contents 4 0 R >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            return doc;
        }

        [Fact]
        public void PagesAreDrawnFromTheirCachesOntoTheViewWithTheActivePageOutlinedInTheLinkBorderColour()
        {
            Document doc = OpenSample();
            Page first = doc.Pages[0];
            Page second = doc.Pages[1];
            var views = new List<PageView>
            {
                new PageView(first, new BBPointF(20, 20), 1f, 0, true),
                new PageView(second, new BBPointF(140, 20), 1f, 0, false),
            };
            var screen = new BBRectangle(0, 0, 260, 140);
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();

            var service = new CanvasRenderService(new RenderService());
            Assert.False(service.HasPageBuffer(first));
            service.RequestPageViewsHaveValidCaches(views, screen, null, factory, CancellationToken.None);
            service.WaitForCacheToBeReady(new[] { first, second });
            Assert.True(service.HasPageBuffer(first) && service.HasPageBuffer(second));

            IRenderSurface surface = factory.CreateRenderSurface(260, 140);
            CanvasRenderResult result = service.ProcessRenderRequest(new CanvasRenderRequest
            {
                Surface = surface,
                PageViews = views,
                ScreenClipRect = screen,
                BackgroundColor = BBColor.FromArgb(128, 128, 128),
                BaseScale = 1f,
            });

            Assert.True(result.Success);
            Assert.True(result.AllPageContentDrawn);
            Bitmap bitmap = ((PDFBitmapGDI)surface).Bitmap;
            Assert.Equal(Background, bitmap.GetPixel(5, 5).ToArgb());
            Assert.Equal(Background, bitmap.GetPixel(130, 70).ToArgb());               // between the pages
            Assert.Equal(Red, bitmap.GetPixel(50, 95).ToArgb());                      // first page's rectangle (y flipped)
            Assert.Equal(Red, bitmap.GetPixel(170, 95).ToArgb());                     // second page's
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 40).ToArgb());    // page ground
            Assert.Equal(LinkBlue, bitmap.GetPixel(19, 70).ToArgb());                 // active page's outline
            Assert.Equal(Black, bitmap.GetPixel(139, 70).ToArgb());                   // the other page's
        }
    }
}
