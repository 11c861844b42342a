using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.Dependencies;
using DradeZa.Outlines;
using Mirilix.Brewery;
using Mirilix.DistilleryMS;
using Mirilix.DistilleryMS.Word;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using BBRegistryFactory = SelviDex.BBRegistryFactory;
using Documents = DradeZa.Documents;

namespace Mirilix.Tests.DistilleryMS
{
    // 104's save of an office document: the office program exports the PDF (here a file written
    // beforehand, as Word writes it with its heading bookmarks "hh__N"), and ADistilleryDoc.DoSaveAs
    // post-processes it (ProcessAndSaveDistillerDocOperation, PdfHelper) into the target file.
    public class OfficeDocumentSaveTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17e-save-" + Guid.NewGuid().ToString("N"));

        public OfficeDocumentSaveTests()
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

        // The document as the office program leaves it: its exported PDF and the headings it read.
        private class ExportedDoc : ADistilleryDoc
        {
            private readonly string m_sExported;

            public ExportedDoc(string pathPdf, string exported, ConversionSettings settings, params HeadingOutlineInfo[] headings)
                : base(pathPdf, settings)
            {
                m_sExported = exported;
                _headingOutlines.AddRange(headings);
            }

            public override bool WriteAsPdf(string pathDest)
            {
                File.Copy(m_sExported, pathDest, true);
                return true;
            }
        }

        // Two pages; the outline holds the heading bookmarks "hh__1" (page 1) and "hh__2" (page 2).
        private string WordExport()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "export.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 5 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] >>",
                "<< /Type /Outlines /First 6 0 R /Last 7 0 R /Count 2 >>",
                "<< /Title (hh__1) /Parent 5 0 R /Next 7 0 R /Dest [3 0 R /XYZ 0 300 0] >>",
                "<< /Title (hh__2) /Parent 5 0 R /Prev 6 0 R /Dest [4 0 R /XYZ 0 300 0] >>",
            });
        }

        private string PagesPdf(string name, int count, int size = 200)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>" };
            var kids = new List<string>();
            for (int i = 0; i < count; i++)
            {
                kids.Add((i + 3) + " 0 R");
            }
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + count + " >>");
            for (int i = 0; i < count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + size + " " + size + "] >>");
            }
            return SamplePdf.Write(Path.Combine(m_sDir, name), objects.ToArray());
        }

        private static ConversionSettings Settings()
        {
            return new ConversionSettings("Mirilix.Tests.DistilleryMS", new JobOpts(new JobOptions()) { PDFVersion = (int)PDFVersion.v1_7 },
                null, false, false, false, true, false, true, false, 2);
        }

        // The headings' bookmarks become the outline with the headings' titles, each under the
        // heading one level up.
        [Fact]
        public void HeadingBookmarksBecomeTheNestedOutline()
        {
            var doc = new ExportedDoc(Path.Combine(m_sDir, "temp.pdf"), WordExport(), Settings(),
                new HeadingOutlineInfo { Id = 1, Level = 0, Title = "Chapter" },
                new HeadingOutlineInfo { Id = 2, Level = 1, Title = "Section" });
            string target = Path.Combine(m_sDir, "letter.pdf");

            Assert.Equal((int)DistilleryResult.Success, doc.DoSaveAs(null, target, "Mirilix.Tests.DistilleryMS", false, true, false));

            var documents = new Documents();
            DradeZa.Document pdf = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try
            {
                Assert.Equal(2, pdf.Pages.Count);
                OutlineItem chapter = pdf.DocCatalog.Outline.First;
                Assert.Equal("Chapter", chapter.Title);
                Assert.Null(chapter.Next);
                Assert.Equal("Section", chapter.First.Title);
            }
            finally
            {
                documents.Close(pdf);
            }
        }

        // Several documents saved as one: each is post-processed into its temporary PDF, and the
        // batch joins them (Util.ConcatenatePdfs) into the target.
        [Fact]
        public void DocumentsOfABatchAreJoinedIntoOneFile()
        {
            ConversionSettings settings = Settings();
            var batch = new DistilleryDocuments(new ExportedDoc(Path.Combine(m_sDir, "a.pdf"), PagesPdf("one.pdf", 1), settings), settings);
            batch.AddDoc(new ExportedDoc(Path.Combine(m_sDir, "b.pdf"), PagesPdf("two.pdf", 2), settings));
            string target = Path.Combine(m_sDir, "binder.pdf");

            Assert.Equal((int)DistilleryResult.Success, batch.DoSaveAs(null, target, "Mirilix.Tests.DistilleryMS", false, true, false));

            var documents = new Documents();
            DradeZa.Document pdf = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try
            {
                Assert.Equal(3, pdf.Pages.Count);
            }
            finally
            {
                documents.Close(pdf);
            }
        }

        // The settings of a program whose append mode is "1" (append) or "2" (prepend), as the save-as
        // dialog stores it.
        private static ConversionSettings AppendingSettings(string app, string mode = "1")
        {
            BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(AppKey(app)).SetValue("AppendMode", mode);
            return new ConversionSettings(app, new JobOpts(new JobOptions()) { PDFVersion = (int)PDFVersion.v1_7 },
                null, false, false, false, false, false, false, false, 0);
        }

        private static string AppKey(string app)
        {
            return @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\" + app;
        }

        private static int PageCount(string path)
        {
            var documents = new Documents();
            DradeZa.Document pdf = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { return pdf.Pages.Count; }
            finally { documents.Close(pdf); }
        }

        // With the append mode set for the program, a saved document goes after the pages of the
        // target that is there already (Util.AppendPrepend) instead of replacing it.
        [Fact]
        public void AppendModeAddsThePagesToTheExistingTarget()
        {
            string app = "Mirilix.Tests.DistilleryMS." + Guid.NewGuid().ToString("N");
            try
            {
                ConversionSettings settings = AppendingSettings(app);
                string target = PagesPdf("binder.pdf", 2);
                var doc = new ExportedDoc(Path.Combine(m_sDir, "temp.pdf"), PagesPdf("one.pdf", 1), settings);

                Assert.Equal((int)DistilleryResult.Success, doc.DoSaveAs(null, target, app, false, true, false));
                Assert.Equal(3, PageCount(target));
            }
            finally
            {
                BBRegistryFactory.GetRegistry().CurrentUser.DeleteSubKeyTree(AppKey(app), false);
            }
        }

        // A batch saved into a target that is there already keeps the target's pages: prepend mode
        // puts them first, append mode last (FinalizeBatchConversionOperation).
        [Theory]
        [InlineData("1", new[] { 200, 200, 200, 100, 100 })]
        [InlineData("2", new[] { 100, 100, 200, 200, 200 })]
        public void BatchSavedIntoAnExistingTargetKeepsItsPagesOnTheSideTheModeNames(string mode, int[] widths)
        {
            string app = "Mirilix.Tests.DistilleryMS." + Guid.NewGuid().ToString("N");
            try
            {
                ConversionSettings settings = AppendingSettings(app, mode);
                string target = PagesPdf("binder.pdf", 2, 100);
                var batch = new DistilleryDocuments(new ExportedDoc(Path.Combine(m_sDir, "a.pdf"), PagesPdf("one.pdf", 1), settings), settings);
                batch.AddDoc(new ExportedDoc(Path.Combine(m_sDir, "b.pdf"), PagesPdf("two.pdf", 2), settings));

                Assert.Equal((int)DistilleryResult.Success, batch.DoSaveAs(null, target, app, false, true, false));

                var documents = new Documents();
                DradeZa.Document pdf = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
                try
                {
                    Assert.Equal(widths, pdf.Pages.Select(page => (int)page.Width).ToArray());
                }
                finally
                {
                    documents.Close(pdf);
                }
            }
            finally
            {
                BBRegistryFactory.GetRegistry().CurrentUser.DeleteSubKeyTree(AppKey(app), false);
            }
        }
    }
}
