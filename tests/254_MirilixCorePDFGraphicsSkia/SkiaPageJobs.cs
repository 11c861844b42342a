using System;
using System.IO;
using System.Linq;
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

        private static readonly SKColor Red = new SKColor(255, 0, 0);
        private static readonly SKColor Blue = new SKColor(0, 0, 255);

        private static BBPointF[] Points(params float[] xy)
        {
            var points = new BBPointF[xy.Length / 2];
            for (int i = 0; i < points.Length; i++)
                points[i] = new BBPointF(xy[2 * i], xy[2 * i + 1]);
            return points;
        }

        // Draws on a white 200x100 Skia surface and reads the colours at the given (x, y) pairs.
        private static SKColor[] DrawAndRead(Action<APDFGraphics> draw, params int[] xy)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                g.Clear(BBColor.White);
                draw(g);
            }
            using (SKImage snapshot = ((RenderSurfaceSk)surface).Surface.Snapshot())
            using (SKBitmap bitmap = SKBitmap.FromImage(snapshot))
            {
                var colors = new SKColor[xy.Length / 2];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = bitmap.GetPixel(xy[2 * i], xy[2 * i + 1]);
                return colors;
            }
        }

        [Fact]
        public void APolygonIsClosedSoThatTheNextLinesStartAFigureOfTheirOwn()
        {
            var colors = DrawAndRead(g =>
            {
                IPDFGraphicsPath path = g.CreateGraphicsPath();
                path.AddPolygon(Points(10, 10, 50, 10, 50, 50, 10, 50));
                path.AddLines(Points(110, 10, 190, 10, 190, 90));
                g.FillPath(g.CreateBrush(BBColor.Red), path);
            }, 30, 30, 170, 30, 100, 20);
            // the square, the triangle, and a point between them
            Assert.Equal(new[] { Red, Red, SKColors.White }, colors);
        }

        [Fact]
        public void CloseAllFiguresClosesEveryOpenFigure()
        {
            var colors = DrawAndRead(g =>
            {
                IPDFGraphicsPath path = g.CreateGraphicsPath();
                path.AddLines(Points(10, 10, 90, 10, 90, 90));
                path.StartFigure();
                path.AddLines(Points(110, 10, 190, 10, 190, 90));
                path.CloseAllFigures();
                g.DrawPath(g.CreatePen(BBColor.Blue, 3f), path);
            }, 50, 50, 150, 50);
            // on the closing side of each figure
            Assert.Equal(new[] { Blue, Blue }, colors);
        }

        [Fact]
        public void AResetPathKeepsItsFillModeAndStartsItsNextFigureAfresh()
        {
            var colors = DrawAndRead(g =>
            {
                IPDFGraphicsPath path = g.CreateGraphicsPath();
                path.AddLines(Points(10, 90, 20, 90));
                path.Reset();
                path.AddLines(Points(60, 10, 100, 10, 100, 50));
                path.AddRectangle(new BBRectangleF(120, 10, 70, 80));
                path.AddRectangle(new BBRectangleF(140, 30, 30, 40));
                g.FillPath(g.CreateBrush(BBColor.Red), path);
            }, 90, 20, 130, 50, 30, 12, 155, 50);
            // the triangle, the frame, left of the triangle, and the frame's hole
            Assert.Equal(new[] { Red, Red, SKColors.White, SKColors.White }, colors);
        }

        [Fact]
        public void ASoftMaskedFillLandsInPlaceAfterTheGraphicsIsResized()
        {
            var colors = DrawAndRead(g =>
            {
                ((DradeZa.PDFGraphicsWin.PDFGraphicsSkia)g).Resize(100, 50);
                g.SMaskData = Enumerable.Repeat((byte)255, 100 * 50).ToArray();
                g.FillRectangle(g.CreateBrush(BBColor.Red), 10, 10, 10, 10);
            }, 15, 15, 15, 7);
            // inside the rectangle, and above it
            Assert.Equal(new[] { Red, SKColors.White }, colors);
        }
    }
}
