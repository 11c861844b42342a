using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.Canvas;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The document view's page cache: a page shown at a zoom is rendered only where it meets the
    // screen, into a surface of that region's size, on the cache's own task.
    public class CanvasRegionJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "canvas-" + Guid.NewGuid().ToString("N"));

        public CanvasRegionJobs()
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
        public void TheVisibleRegionOfAZoomedPageIsRenderedAtTheViewsScale()
        {
            // One page, 200 x 100 points, a red rectangle from (10, 10) to (60, 40).
            string path = SamplePdf.Write(Path.Combine(m_sDir, "zoom.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            Page page = doc.Pages[0];

            // At 200% the page spans 400 x 200 on screen; only its lower left quarter is visible.
            var view = new PageView(page, BBPointF.Empty, 2f, 0, true);
            var cache = new CanvasPageCache(new RenderService());
            cache.RequestPagesHaveValidCaches(new List<PageView> { view }, new BBRectangle(0, 100, 200, 100), null,
                PDFFactory.Worker.GetActiveGraphicsFactory(), CancellationToken.None);
            cache.WaitForPagesToHaveValidCaches(new[] { page });
            Assert.True(cache.HasPageBuffer(page));

            ICachedRender render = null;
            cache.ProcessActionWithCachedRender(page, r => render = r);
            Assert.Equal(2f, render.RenderedScale);
            Assert.Equal(new BBRectangleF(0, 0, 100, 50), render.PDFBounds);
            Bitmap bitmap = ((PDFBitmapGDI)render.Render).Bitmap;
            Assert.Equal(new Size(200, 100), bitmap.Size);
            // The rectangle lands at x 20..120, y 20..80 of the region; x 150 is past its right edge.
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(70, 50).ToArgb());
            Assert.NotEqual(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(150, 50).ToArgb());

            // Another view of the same region at the same zoom is served from the cache.
            cache.RequestPagesHaveValidCaches(new List<PageView> { view }, new BBRectangle(0, 100, 200, 100), null,
                PDFFactory.Worker.GetActiveGraphicsFactory(), CancellationToken.None);
            Assert.False(cache.HasPendingRenders());
        }

        [Fact]
        public void APageTurnedAfterItsRenderIsRenderedAgainInItsNewOrientation()
        {
            // A square page, 100 x 100 points, a red rectangle from (10, 10) to (60, 40).
            string path = SamplePdf.Write(Path.Combine(m_sDir, "turn.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            Page page = doc.Pages[0];
            var cache = new CanvasPageCache(new RenderService());
            var screen = new BBRectangle(0, 0, 100, 100);
            Bitmap Rendered()
            {
                cache.RequestPagesHaveValidCaches(new List<PageView> { new PageView(page, BBPointF.Empty, 1f, 0, true) }, screen, null,
                    PDFFactory.Worker.GetActiveGraphicsFactory(), CancellationToken.None);
                cache.WaitForPagesToHaveValidCaches(new[] { page });
                Bitmap render = null;
                cache.ProcessActionWithCachedRender(page, r => render = (Bitmap)((PDFBitmapGDI)r.Render).Bitmap.Clone());
                return render;
            }

            Bitmap before = Rendered();
            // Unturned, the rectangle covers x 10..60, y 60..90 of the render.
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), before.GetPixel(35, 75).ToArgb());

            page.RotateBy(90);
            Bitmap after = Rendered();
            // Turned a quarter, the rectangle stands upright elsewhere on the render.
            Assert.NotEqual(Color.FromArgb(255, 255, 0, 0).ToArgb(), after.GetPixel(35, 75).ToArgb());
        }
    }
}
