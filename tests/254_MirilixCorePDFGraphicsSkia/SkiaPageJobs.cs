using System;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.Skia;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using SkiaSharp;
using Xunit;

namespace Mirilix.Tests.PDFGraphicsSkia
{
    // 254's job, the engine's Skia back end, done by the copy the engine builds (DradeZa.Dependencies
    // .PDFGraphicsFactorySkia with DradeZa.PDFGraphicsWin.Skia; 254's own files are an older form of
    // these classes): with Skia chosen as the active graphics factory, a page of a small PDF is drawn
    // onto a Skia render surface.
    public class SkiaPageJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "skia-" + Guid.NewGuid().ToString("N"));

        public SkiaPageJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            PDFFactory.Worker.SetActiveGraphicsFactory(GraphicsFactory.Skia);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            PDFFactory.Worker.SetActiveGraphicsFactory(GraphicsFactory.GDI);
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void APageIsDrawnOnASkiaSurface()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.LoadPage(-1);
            var content = new PDFContent((IImageCache)null);
            Assert.True(new PDFContentParse(page.PageContentStream).ParsePage(content, null, page.CropBox, CancellationToken.None));
            PageDrawInfo info = page.GetPageDrawInfo(content);

            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            Assert.IsType<PDFGraphicsFactorySkia>(factory);
            IRenderSurface surface = factory.CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(info.Draw(g, BBRectangleF.Empty, CancellationToken.None, -1, 1f, 1f, new DrawParams { DrawAnnotations = false }));
            }

            using (SKImage snapshot = ((RenderSurfaceSk)surface).Surface.Snapshot())
            using (SKBitmap bitmap = SKBitmap.FromImage(snapshot))
            {
                Assert.Equal(new SKColor(255, 0, 0), bitmap.GetPixel(30, 75));    // inside the rectangle (y flipped)
                Assert.Equal(SKColors.White, bitmap.GetPixel(150, 20));           // the cleared page
            }
        }

        [Fact]
        public void ALineWithAnOddDashArrayIsStroked()
        {
            // A border dash array of an annotation reaches the pen as it is, e.g. [12 6 6], which
            // repeats as 12 on, 6 off, 6 on, 12 off, 6 on, 6 off.
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                g.Clear(BBColor.White);
                IPDFPen pen = g.CreatePen(BBColor.FromArgb(0, 0, 255), 4f);
                pen.SetDashPattern(new[] { 12f, 6f, 6f });
                g.DrawLine(pen, 10f, 50f, 190f, 50f);
            }

            using (SKImage snapshot = ((RenderSurfaceSk)surface).Surface.Snapshot())
            using (SKBitmap bitmap = SKBitmap.FromImage(snapshot))
            {
                Assert.Equal(new SKColor(0, 0, 255), bitmap.GetPixel(16, 50));    // inside the first dash
                Assert.Equal(SKColors.White, bitmap.GetPixel(25, 50));            // the first gap
                Assert.Equal(SKColors.White, bitmap.GetPixel(37, 50));            // the gap of the repeat
            }
        }
    }
}
