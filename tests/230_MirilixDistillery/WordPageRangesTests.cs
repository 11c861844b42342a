using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Mirilix.Distillery;
using Mirilix.Distillery.Word;
using Xunit;

namespace Mirilix.Tests.Part230
{
    // The page ranges a user asks for in a Word document (page N of section S) mapped to the
    // document's page indices through its section table.
    public class WordPageRangesTests
    {
        // Two sections: the first two pages long (a page break), the second one page long and
        // restarting its page numbers at 1.
        private static string MakeDocx()
        {
            string path = Path.Combine(Path.GetTempPath(), "g17-sections-" + Path.GetRandomFileName() + ".docx");
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(
                    new Paragraph(new Run(new Text("First page of section one"))),
                    new Paragraph(new Run(new Break { Type = BreakValues.Page }, new Text("Second page of section one"))),
                    new Paragraph(new ParagraphProperties(new SectionProperties(new SectionType { Val = SectionMarkValues.NextPage }))),
                    new Paragraph(new Run(new Text("Section two"))),
                    new SectionProperties(new SectionType { Val = SectionMarkValues.NextPage }, new PageNumberType { Start = 1 })));
            }
            return path;
        }

        [Fact]
        public void PageOfSectionMapsToItsPageIndex()
        {
            string path = MakeDocx();
            try
            {
                var table = new DocSectionTable(new Aspose.Words.Document(path));

                var secondSection = new Pages(table, new PageRanges(new PageSpecifier(1, 2)));
                Assert.Equal(new[] { 3 }, secondSection.PageRangeIndices.SelectMany(r => r.PageIndices));
                // "s2" asks for the whole of section 2.
                var wholeSection = new Pages(table, new PageRanges(new PageRangesParser().Parse("s2")));
                Assert.Equal(new[] { 3 }, wholeSection.PageRangeIndices.SelectMany(r => r.PageIndices));

                var all = new Pages(table, new PageRanges());
                Assert.True(all.IsAllPages);
                Assert.Equal(new[] { 1, 2, 3 }, all.PageRangeIndices.SelectMany(r => r.PageIndices));
                Assert.Equal(2, all.PageSpecifiers.Last().Section);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A section the document lacks fails the whole request.
        [Fact]
        public void RangeInAMissingSectionIsRefused()
        {
            string path = MakeDocx();
            try
            {
                var table = new DocSectionTable(new Aspose.Words.Document(path));
                var ex = Assert.Throws<DistilleryException>(() => new Pages(table, new PageRanges(new PageSpecifier(1, 5))));
                Assert.Equal(DistilleryResult.InvalidPageRanges, ex.Result);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
