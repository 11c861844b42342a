using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using Mirilix.Tests.Part100;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PDFContentCleanseDataTests
    {
        /// <summary>
        /// The content cleanse of a page that strokes with a tiling pattern, then in a colour space
        /// missing from its resources, succeeds and keeps the pattern colour.
        /// </summary>
        [Fact]
        public void ACleanseOfPatternAndUnresolvedStrokeColoursSucceedsAndKeepsThePattern()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "cleanse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string content = "/Pattern CS /P1 SCN 0 0 50 50 re S /CS0 CS 1 SCN 0 0 20 20 re S";
                string tile = "0 0 5 5 re f";
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(dir, "pattern.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /Pattern << /P1 5 0 R >> >> >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                    "<< /Type /Pattern /PatternType 1 /PaintType 1 /TilingType 1 /BBox [0 0 10 10] /XStep 10 /YStep 10 /Resources << >> /Length " + tile.Length + " >>\nstream\n" + tile + "\nendstream",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

                Assert.True(doc.Pages[0].CleansContent(new PDFContentCleanseOptions(), new DocumentProcessReport(Path.Combine(dir, "report.txt")), -1));
                string saved = Path.Combine(dir, "saved.pdf");
                Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

                string savedContent = SavedPdf.Streams(saved);
                Assert.Contains("/P1 SCN", savedContent);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The content cleanse turns a solid green image into a green rectangle and then sets the
        /// fill colour in force before it back, red, green and blue in that order.
        /// </summary>
        [Fact]
        public void ASolidImageBecomesAFillAndTheFillColourIsRestored()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "cleanse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The cleanse looks at images placed after the content's first five commands.
                string content = "0 0 0 rg 0 0 5 5 re f 0.2 0.4 0.8 rg q 100 0 0 100 0 0 cm /Im0 Do Q 0 0 10 10 re f";
                string green = string.Concat(System.Linq.Enumerable.Repeat("\u0000\u00FF\u0000", 32 * 32));
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(dir, "solid.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /XObject << /Im0 5 0 R >> >> >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                    "<< /Type /XObject /Subtype /Image /Width 32 /Height 32 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length " + green.Length + " >>\nstream\n" + green + "\nendstream",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

                var options = new PDFContentCleanseOptions { OptimizeSolidColorImages = true };
                Assert.True(doc.Pages[0].CleansContent(options, new DocumentProcessReport(Path.Combine(dir, "report.txt")), -1));
                string saved = Path.Combine(dir, "saved.pdf");
                Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

                string savedContent = SavedPdf.Streams(saved);
                Assert.DoesNotContain("/Im0 Do", savedContent);
                Assert.Contains("0 1 0 rg", savedContent);
                Assert.Contains("0.2 0.4 0.8 rg", savedContent.Substring(savedContent.IndexOf("0 1 0 rg")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
