using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.Models;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.Model.PDF.Core.Models;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // A view renders a page through its PageRenderAdapter: the page's content and markups loaded
    // once into an UpdatingPageDrawInfo, then drawn layer by layer onto the view's graphics.
    public class PageRenderAdapterJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pagerender-" + Guid.NewGuid().ToString("N"));

        public PageRenderAdapterJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A 200x100 page: a red rectangle in the content and one blue square markup with a 4 point border.
        private Page OpenSamplePage()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (first note) /C [0 0 1] /BS << /W 4 >> >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc.Pages[0];
        }

        private static UpdatingPageDrawInfo LoadDrawInfo(Page pPage, IPDFGraphicsFactory pFactory, Action<RefreshFlags> pInvalidate = null)
        {
            PageDrawInfo loaded = pPage.LoadPDFContentAndAnnotationsForDraw(pFactory, -1).Result;
            return new UpdatingPageDrawInfo(loaded, pFactory, -1, pInvalidate ?? (flags => { }));
        }

        private static Bitmap Render(PageRenderAdapter pAdapter, Func<GraphicsContext, bool> pDraw)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                var context = new GraphicsContext(g, null);
                Assert.True(pDraw(context));
                context.Dispose();
            }
            return ((PDFBitmapGDI)surface).Bitmap;
        }

        [Fact]
        public void APageIsRenderedThroughItsAdapter()
        {
            Page page = OpenSamplePage();
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            var adapter = new PageRenderAdapter(page, Task.FromResult(LoadDrawInfo(page, factory)), null);

            Bitmap bitmap = Render(adapter, g =>
            {
                bool drawn = adapter.DrawPageContent(g, BBRectangleF.Empty, CancellationToken.None, -1, 0, 1f, 1f, false);
                adapter.DrawBackgroundAnnotations(g, BBRectangleF.Empty, CancellationToken.None, -1, 0, 1f, 1f, false);
                return drawn;
            });

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());   // the content's red rectangle
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(102, 50).ToArgb());  // the square's left border
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(140, 50).ToArgb());
        }

        // Released content (the page was unloaded behind the view) is not drawn: the draw reports
        // nothing drawn and reloads, and once reloaded the page draws again.
        [Fact]
        public void ReleasedContentIsReloadedBeforeItIsDrawnAgain()
        {
            Page page = OpenSamplePage();
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            var reloaded = new ManualResetEventSlim();
            UpdatingPageDrawInfo drawInfo = LoadDrawInfo(page, factory, flags => { if (flags == RefreshFlags.All) reloaded.Set(); });
            var adapter = new PageRenderAdapter(page, Task.FromResult(drawInfo), null);
            page.ReleasePDFContentAndAnnotationInfos(factory.GetStringKey());

            Assert.True(drawInfo.Content.IsDisposed);
            var surface = factory.CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.False(adapter.DrawPageContent(new GraphicsContext(g, null), BBRectangleF.Empty, CancellationToken.None, -1, 0, 1f, 1f, false));
            }
            Assert.True(reloaded.Wait(10000));
            Assert.False(drawInfo.Content.IsDisposed);

            Bitmap bitmap = Render(adapter, g => adapter.DrawPageContent(g, BBRectangleF.Empty, CancellationToken.None, -1, 0, 1f, 1f, false));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());
        }
    }
}
