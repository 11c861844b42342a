using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DradeZa.Dependencies;
using Mirilix.Brewery;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Distillery;
using Mirilix.Distillery.Word;
using Mirilix.DistilleryMS;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using Documents = DradeZa.Documents;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;
using PageRangeSetting = Mirilix.Distillery.PageRangeSetting;

namespace Mirilix.Tests.Part230
{
    // A Word file converted to PDF without Word: DistilleryWordDoc reads it (through the Aspose
    // replacement's plain layout), and the PDF it writes is read back with the PDF engine.
    public class WordConversionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17d-word-" + Guid.NewGuid().ToString("N"));

        public WordConversionTests()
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

        // Three pages (two page breaks); each page starts with a heading of level 1 followed by one of level 2.
        private string MakeDocx()
        {
            string path = Path.Combine(m_sDir, "report.docx");
            var body = new Body();
            for (int page = 1; page <= 3; page++)
            {
                var heading = new Paragraph(new ParagraphProperties(new ParagraphStyleId { Val = "Heading1" }), new Run(new Text("Chapter " + page)));
                if (page > 1)
                    heading.PrependChild(new Run(new Break { Type = BreakValues.Page }));
                body.Append(heading);
                body.Append(new Paragraph(new ParagraphProperties(new ParagraphStyleId { Val = "Heading2" }), new Run(new Text("Part " + page + ".1"))));
                body.Append(new Paragraph(new Run(new Text("Text of page " + page))));
            }
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new Document(body);
            return path;
        }

        private static ConversionSettings Settings(bool transferBookmarks, int headingLevels)
        {
            var jobOptions = new JobOpts(new JobOptions()) { PDFVersion = (int)Mirilix.DistilleryMS.PDFVersion.v1_7 };
            return new ConversionSettings("Mirilix.Tests.Part230", jobOptions, null, false, false, false,
                transferBookmarks, false, transferBookmarks, false, headingLevels);
        }

        // The page text as written: the plain pages' content streams are not compressed.
        private static string Text(string path)
        {
            return File.ReadAllText(path, System.Text.Encoding.GetEncoding("iso-8859-1"));
        }

        private static void Read(string path, Action<DradeZa.Document> check)
        {
            var documents = new Documents();
            DradeZa.Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { check(doc); }
            finally { documents.Close(doc); }
        }

        // The conversion job as a Word add-in runs it: CreateWordDocOperation builds the document,
        // adds one page stub a page to the publication, and the publication's save writes the PDF.
        [Fact]
        public void WordFileIsConvertedPageByPage()
        {
            string docx = MakeDocx();
            var host = SettingsHost.Make("Word");
            var pages = new List<string>();
            host.OnAddPage += (pubDoc, sheet, silent, prefix) => pages.Add(sheet);
            var pub = new PubDoc();
            var operation = new CreateWordDocOperation(new DiskLogger(), pub, host, new JobOpts(new JobOptions()), null, docx);

            Assert.Equal(DistilleryResult.Success, operation.PerformOperation(null));

            Assert.Equal(new[] { "Page 1 Sec 1", "Page 2 Sec 1", "Page 3 Sec 1" }, pages);
            string target = Path.Combine(m_sDir, "report.pdf");
            Assert.Equal((int)DistilleryResult.Success, pub.DistilleryDocs.DoSaveAs(null, target, "Mirilix.Tests.Part230", false, true, false));
            Read(target, doc => Assert.Equal(3, doc.Pages.Count));
        }

        // A page range keeps only its pages: "2-3" of three pages writes two.
        [Fact]
        public void PageRangeKeepsItsPages()
        {
            string pdf = Path.Combine(m_sDir, "range.pdf");
            var word = new DistilleryWordDoc(pdf, MakeDocx(), Settings(false, 1), new PageRangeSetting("2-3", false));

            Assert.Equal(2, word.NumPages);
            Assert.True(word.WriteAsPdf(pdf));
            Read(pdf, doc => Assert.Equal(2, doc.Pages.Count));
        }

        // With bookmarks and Word headings transferred, the headings down to the level asked for
        // become the PDF's outline, each going to its page; deeper headings are left out.
        [Fact]
        public void HeadingsBecomeTheOutlineDownToTheirLevel()
        {
            string pdf = Path.Combine(m_sDir, "outline.pdf");
            var word = new DistilleryWordDoc(pdf, MakeDocx(), Settings(true, 1));

            Assert.True(word.WriteAsPdf(pdf));
            Read(pdf, doc =>
            {
                var titles = new List<string>();
                var targets = new List<int>();
                for (var item = doc.DocCatalog.Outline.First; item != null; item = item.Next)
                {
                    titles.Add(item.Title);
                    targets.Add(item.TargetPage.Index);
                    Assert.Null(item.First);
                }
                Assert.Equal(new[] { "Chapter 1", "Chapter 2", "Chapter 3" }, titles);
                Assert.Equal(new[] { 0, 1, 2 }, targets);
            });

            // The file-name bookmark a batch asks for is an outline entry even when the document's own bookmarks are not transferred.
            string named = Path.Combine(m_sDir, "named.pdf");
            Assert.True(new DistilleryWordDoc(named, MakeDocx(), Settings(false, 1), null, false, @"C:\in\report.docx").WriteAsPdf(named));
            Read(named, doc => Assert.Equal("report", doc.DocCatalog.Outline?.First?.Title));

            string plain = Path.Combine(m_sDir, "plain.pdf");
            Assert.True(new DistilleryWordDoc(plain, MakeDocx(), Settings(false, 1)).WriteAsPdf(plain));
            Read(plain, doc => Assert.Null(doc.DocCatalog.Outline?.First));
        }
    
        // With markup shown, tracked deletions are printed as they stand; with markup hidden the
        // revisions are accepted first, so the deleted words are gone and the inserted ones stay.
        [Fact]
        public void HiddenMarkupAcceptsTheRevisions()
        {
            string docx = Path.Combine(m_sDir, "revised.docx");
            using (var doc = WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(
                    new Run(new Text("Kept ") { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }),
                    new DeletedRun(new Run(new DeletedText("oldword "))) { Id = "1", Author = "A" },
                    new InsertedRun(new Run(new Text("newword"))) { Id = "2", Author = "A" })));

            string shown = Path.Combine(m_sDir, "shown.pdf");
            Assert.True(new DistilleryWordDoc(shown, docx, Settings(false, 1), null, true).WriteAsPdf(shown));
            string hidden = Path.Combine(m_sDir, "hidden.pdf");
            Assert.True(new DistilleryWordDoc(hidden, docx, Settings(false, 1), null, false).WriteAsPdf(hidden));

            Assert.Contains("oldword", Text(shown));
            Assert.Contains("newword", Text(shown));
            Assert.DoesNotContain("oldword", Text(hidden));
            Assert.Contains("newword", Text(hidden));
        }
    }
}
