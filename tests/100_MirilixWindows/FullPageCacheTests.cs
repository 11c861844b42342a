extern alias revu100;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View;
using SkiaSharp;
using Xunit;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // 100's FullPageCache, as the Skia rendering engine asks it while panning: a whole page is
    // rendered on the render service's queue into a Skia image of its own and kept per page, over
    // the framework's documents (Redline.Core.Documents) on the framework's test host.
    [Collection("Redline.Core")]
    public class FullPageCacheTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-fullpage-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;
        private readonly FullPageCache m_oCache;

        public FullPageCacheTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
            m_oCache = new FullPageCache(new RenderService());
        }

        public void Dispose()
        {
            m_oCache.Dispose();
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // One page, 200 x 100 points, a red rectangle from (10, 10) to (60, 40).
        private Page LoadPage()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            }));
            return ctx.Document.Pages[0];
        }

        private SKImage WaitFor(Func<SKImage, bool> pDone, Page pPage)
        {
            Stopwatch watch = Stopwatch.StartNew();
            SKImage image = m_oCache.TryGetFullPageRender(pPage);
            while (!pDone(image) && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(20);
                image = m_oCache.TryGetFullPageRender(pPage);
            }
            return image;
        }

        [Fact]
        public void APageAskedForIsRenderedWholeIntoItsOwnImage()
        {
            Page page = LoadPage();
            Assert.Null(m_oCache.TryGetFullPageRender(page));

            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.None, CancellationToken.None);
            SKImage image = WaitFor(i => i != null, page);

            Assert.NotNull(image);
            Assert.Equal(200, image.Width);
            Assert.Equal(100, image.Height);
            using (SKBitmap bitmap = SKBitmap.FromImage(image))
            {
                Assert.Equal(new SKColor(255, 0, 0), bitmap.GetPixel(30, 75));    // inside the rectangle (y flipped)
                Assert.Equal(SKColors.White, bitmap.GetPixel(150, 20));
            }

            // Asked again with no refresh, the kept image stands; a refresh renders a new one.
            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.None, CancellationToken.None);
            Assert.Same(image, m_oCache.TryGetFullPageRender(page));
            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.PageContent, CancellationToken.None);
            Assert.NotNull(WaitFor(i => i != null && !ReferenceEquals(i, image), page));
        }

        [Fact]
        public void ClosingTheDocumentDropsItsPageImages()
        {
            Page page = LoadPage();
            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.None, CancellationToken.None);
            Assert.NotNull(WaitFor(i => i != null, page));

            Redline.Core.Documents.Close(page.Document, false);

            Assert.Null(WaitFor(i => i == null, page));
        }

        [Fact]
        public void DisposingTheCacheDropsItsPageImages()
        {
            Page page = LoadPage();
            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.None, CancellationToken.None);
            Assert.NotNull(WaitFor(i => i != null, page));

            m_oCache.Dispose();

            Assert.Null(m_oCache.TryGetFullPageRender(page));
        }

        [Fact]
        public void TurningOffThePanningPreviewDropsEveryImage()
        {
            Page page = LoadPage();
            m_oCache.RequestPageHasValidCache(page, null, GraphicsUtil.RefreshFlags.None, CancellationToken.None);
            Assert.NotNull(WaitFor(i => i != null, page));

            // Updated preferences that keep the preview leave the image.
            APreferences.Keg.DoPreferencesUpdated();
            Assert.NotNull(m_oCache.TryGetFullPageRender(page));

            APreferences.Keg.EnableRenderPreviewWhenPanning = false;
            try
            {
                APreferences.Keg.DoPreferencesUpdated();
                Assert.Null(m_oCache.TryGetFullPageRender(page));
            }
            finally
            {
                APreferences.Keg.EnableRenderPreviewWhenPanning = true;
            }
        }
    }
}
