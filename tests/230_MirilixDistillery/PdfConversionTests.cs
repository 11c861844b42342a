using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Distillery;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using Documents = DradeZa.Documents;

namespace Mirilix.Tests.Part230
{
    // 230's Util on PDFs: the converted office document joined and exported, and a PDF appended
    // or prepended to an existing one, read back with the PDF engine.
    public class PdfConversionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17-convert-" + Guid.NewGuid().ToString("N"));

        public PdfConversionTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private static int PageCount(string path)
        {
            var documents = new Documents();
            DradeZa.Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { return doc.Pages.Count; }
            finally { documents.Close(doc); }
        }

        private static float FirstPageWidth(string path)
        {
            var documents = new Documents();
            DradeZa.Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            try { return doc.Pages[0].CropBox.Width; }
            finally { documents.Close(doc); }
        }

        private string Pdf(string name, params int[] widths)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>" };
            var kids = new List<string>();
            for (int i = 0; i < widths.Length; i++)
                kids.Add((3 + i) + " 0 R");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + widths.Length + " >>");
            foreach (int width in widths)
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " 100] >>");
            return SamplePdf.Write(Path.Combine(m_sDir, name), objects.ToArray());
        }

        [Fact]
        public void ConvertedWordDocumentIsJoinedAndExportedAsPdf()
        {
            string docx = Path.Combine(m_sDir, "two-pages.docx");
            using (var word = WordprocessingDocument.Create(docx, WordprocessingDocumentType.Document))
            {
                var main = word.AddMainDocumentPart();
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new Body(
                    new Paragraph(new Run(new Text("Page one"))),
                    new Paragraph(new Run(new Break { Type = BreakValues.Page }, new Text("Page two")))));
            }
            string converted = Path.Combine(m_sDir, "two-pages.pdf");
            new Aspose.Words.Document(docx).Save(converted);

            string output = Path.Combine(m_sDir, "joined.pdf");
            var joined = Util.ConcatenatePdfs(new List<Aspose.Pdf.Document>
            {
                new Aspose.Pdf.Document(converted),
                new Aspose.Pdf.Document(Pdf("cover.pdf", 300))
            });
            Assert.Equal(DistilleryResult.Success, Util.ExportPdf(joined, Util.GetFileType(output), output));

            Assert.Equal(3, PageCount(output));
        }

        // Append adds the source after the target's pages, Prepend before them; Overwrite leaves
        // the target alone and reports that nothing was joined.
        [Fact]
        public void AppendAndPrependJoinPagesAndOverwriteLeavesTheTarget()
        {
            string source = Pdf("source.pdf", 300);

            string appended = Pdf("appended.pdf", 200, 200);
            Assert.True(Util.AppendPrepend(ConverterAppendMode.Append, appended, source, null));
            Assert.Equal(3, PageCount(appended));
            Assert.Equal(200f, FirstPageWidth(appended));

            string prepended = Pdf("prepended.pdf", 200, 200);
            Assert.True(Util.AppendPrepend(ConverterAppendMode.Prepend, prepended, source, null));
            Assert.Equal(3, PageCount(prepended));
            Assert.Equal(300f, FirstPageWidth(prepended));

            string kept = Pdf("kept.pdf", 200, 200);
            Assert.False(Util.AppendPrepend(ConverterAppendMode.Overwrite, kept, source, null));
            Assert.Equal(2, PageCount(kept));
        }

        // Monochrome turns the pages' colours to gray in the PDF itself (saved back) before the
        // pages are written as one TIFF page each.
        [Fact]
        public void MonochromeTiffExportGraysThePdfAndWritesOnePagePerPage()
        {
            string source = SamplePdf.Write(Path.Combine(m_sDir, "red.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 5 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
            });
            string output = Path.Combine(m_sDir, "pages.tif");
            using (var pdf = new Aspose.Pdf.Document(source))
                Assert.Equal(DistilleryResult.Success, Util.ExportPdf(pdf, Util.GetFileType(output), output, 72, ConverterColorDepth.cMonochrome));
            using (var tiff = new Bitmap(output))
            {
                Assert.Equal(2, tiff.GetFrameCount(FrameDimension.Page));
                Assert.Equal(200, tiff.Width);
            }

            // The saved PDF, exported again in full colour, shows the red rectangle in gray.
            string colour = Path.Combine(m_sDir, "colour.tif");
            using (var pdf = new Aspose.Pdf.Document(source))
                Util.ExportPdf(pdf, ConverterFileType.TIFF, colour, 72, ConverterColorDepth.Default);
            using (var tiff = new Bitmap(colour))
            {
                System.Drawing.Color rectangle = tiff.GetPixel(30, 75);
                Assert.True(rectangle.R == rectangle.G && rectangle.G == rectangle.B && rectangle.R < 200, rectangle.ToString());
            }
        }

        // Each page is rendered as TIFF into its target file, read back and rewritten as PNG.
        [Fact]
        public void PngExportWritesOneImagePerPage()
        {
            string output = Path.Combine(m_sDir, "page.png");
            using (var pdf = new Aspose.Pdf.Document(Pdf("two.pdf", 200, 300)))
                Assert.Equal(DistilleryResult.Success, Util.ExportPdf(pdf, Util.GetFileType(output), output, 72));
            using (var second = new Bitmap(Path.Combine(m_sDir, "page-2.png")))
            {
                Assert.Equal(ImageFormat.Png.Guid, second.RawFormat.Guid);
                Assert.Equal(300, second.Width);
            }
        }

        // The target's type comes from its extension, in any case; a name without one, or a type
        // Util cannot export, is refused.
        [Fact]
        public void TargetTypeComesFromTheExtension()
        {
            Assert.Equal(ConverterFileType.JPEG, Util.GetFileType(@"out\scan.JPE"));
            Assert.Equal(DistilleryResult.BadTargetFilename,
                Assert.Throws<DistilleryException>(() => Util.GetFileType("scan")).Result);
            Assert.Equal(DistilleryResult.UnsupportedFunctionality,
                Assert.Throws<DistilleryException>(() => Util.ExportPdf(null, ConverterFileType.EMF, "x.emf")).Result);
        }
    }
}
