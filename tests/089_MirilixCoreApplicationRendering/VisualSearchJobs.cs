using System;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // Visual search: the user frames a mark on a page, the mark is rendered as a template and the
    // rendered page is searched for every place that looks like it.
    public class VisualSearchJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "vsearch-" + Guid.NewGuid().ToString("N"));

        public VisualSearchJobs()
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
        public void AFramedMarkIsFoundWhereverItStandsOnThePage()
        {
            // One page, 200 x 100 points: a black square at (20, 60) and another at (140, 20), 20 points each.
            string path = SamplePdf.Write(Path.Combine(m_sDir, "marks.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 38 >>\nstream\n0 g 20 60 20 20 re f 140 20 20 20 re f\nendstream",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);

            var search = new VisualSearch { RenderService = new RenderService() };
            byte[,] page = search.RenderPage(doc, 0, 72, null);
            Assert.Equal(200, page.GetLength(0));
            Assert.Equal(100, page.GetLength(1));

            BBRectangleF frame = new BBRectangleF(15, 55, 30, 30);
            var template = search.RenderTemplate(doc, 0, frame, 72, false, false, true, null, ref frame);
            var found = search.Search(new StringBuilder(), 5, page, template, null, p => { }, () => false);

            // Both squares, in the rendered page's pixels (y down): the first near (15, 15), the second near (135, 55).
            Assert.Equal(2, found.Count);
            var corners = found.Select(r => (X: (int)Math.Round(r.X), Y: (int)Math.Round(r.Y))).OrderBy(c => c.X).ToList();
            Assert.InRange(corners[0].X, 13, 17);
            Assert.InRange(corners[0].Y, 13, 17);
            Assert.InRange(corners[1].X, 133, 137);
            Assert.InRange(corners[1].Y, 53, 57);
        }
    }
}
