using System;
using System.Drawing;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using PDFGraphicsModel = Mirilix.Revu.Model.PDF.Core.Models.PDFGraphicsModel;
using PDFPageModel = Mirilix.Revu.Model.PDF.Core.Models.PDFPageModel;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // A page is drawn as an image through its drawable model: a region of the page, at a zoom,
    // into a graphics model's bitmap that is then saved as a PNG.
    public class PageModelDrawJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pagemodel-" + Guid.NewGuid().ToString("N"));

        public PageModelDrawJobs()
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
        public void ARegionIsDrawnAtAZoomAndSaved()
        {
            // A 200x100 page: a red rectangle in the content and one blue square markup with a 4 point border.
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
            var page = new PDFPageModel(doc.Pages[0]);
            string png = Path.Combine(m_sDir, "region.png");

            // The square's region (x 100..180, y 20..80) at zoom 2: 160x120 pixels.
            using (var graphics = new PDFGraphicsModel(PDFFactory.Worker.GetActiveGraphicsFactory(), 80, 60, 2f))
            {
                page.Draw(graphics, new BBRectangleF(100, 20, 80, 60), BBMatrix.Identity, 2f, true);
                Assert.Equal(160, graphics.Width);
                graphics.SaveToPng(png);
            }

            using (var bitmap = new Bitmap(png))
            {
                Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(4, 60).ToArgb());   // the square's left border
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(80, 60).ToArgb());
            }
        }
    }
}
