using System;
using System.IO;
using Mirilix.Brewery;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Brewery
{
    // The Brewery document's outline (PDFMark/Bookmarks) as a plug-in fills it through the document:
    // pages of zero or less count from the pages already added plus the page offset.
    public class BreweryDocumentTests : IDisposable
    {
        private readonly string _ps = Path.Combine(Path.GetTempPath(), "brew-" + Guid.NewGuid().ToString("N") + ".ps");

        public BreweryDocumentTests()
        {
            WinUtilitiesFactory.Create(true);   // the engine's PDFUtil, which writes the pdfmark strings, logs through it
            File.WriteAllText(_ps, "%!PS\n");
        }

        public void Dispose() { File.Delete(_ps); }

        private static string Written(PsDoc doc)
        {
            using (var ms = new MemoryStream())
            using (var w = new StreamWriter(ms))
            {
                doc.GetBookmarks().AppendBookmarks(w);
                w.Flush();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        [Fact]
        public void Bookmarks_RelativePagesCountFromAddedPagesAndOffset()
        {
            var doc = new PsDoc(null, null);
            Assert.Equal((int)pbAddPsFileResultEnu.Success, doc.DoAddPsFileEx(_ps, 3, new JobOptions(), (int)PbPsFileTypeEnu.GenericPsFile, null));
            doc.PageOffset = 2;

            doc.GetBookmarks().AddJumpToPage("Intro", 0, 0, 0, 0);   // relative: 0 + 3 pages + offset 2
            doc.GetBookmarks().AddJumpToPage("Plan", 0, 0, 0, 4);    // absolute
            string marks = Written(doc);
            Assert.Contains("/Page 5", marks);
            Assert.Contains("/Page 4", marks);
            Assert.Contains("/OUT pdfmark", marks);

            doc.GetBookmarks().Clear();
            Assert.Equal("", Written(doc));
        }
    }
}
