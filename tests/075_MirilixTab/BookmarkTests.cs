using System.IO;
using Mirilix.Brewery;
using Mirilix.Tab;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.BookmarksTab
{
    // The bookmarks tab's nodes write themselves into the document being published (151's PubDoc over the
    // engine document's bookmark list) as pdfmark entries; each node's type picks the kind of bookmark.
    public class BookmarkTests
    {
        public BookmarkTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        private static string Marks(PsDoc engine)
        {
            var sw = new StreamWriter(new MemoryStream());
            engine.GetBookmarks().AppendBookmarks(sw);
            sw.Flush();
            sw.BaseStream.Position = 0;
            return new StreamReader(sw.BaseStream).ReadToEnd();
        }

        [Fact]
        public void NodesAreWrittenAsBookmarksOfTheirType()
        {
            var engine = new PsDoc(null, null);
            var doc = new PubDoc(engine);

            var site = new BookmarkNode("Site", BookmarkType.Hyperlink, 2) { URL = "http://example.org/plans" };
            site.Nodes.Add(new BookmarkNode("Sheet A", BookmarkType.JumpToPage, 3));
            site.Nodes.Add(new BookmarkNode("Sheet B", BookmarkType.JumpToPage, 4));
            site.AddBookmark(doc, 0, 0, 0, 0);
            string marks = Marks(engine);
            Assert.Contains("/Title (Site)", marks);
            Assert.Contains("/Count 2", marks);                 // its two children
            Assert.Contains("/URI (http://example.org/plans)", marks);

            var file = new BookmarkNode("Specs", BookmarkType.LinkToFile, 1) { FileName = "specs.pdf", TextColor = System.Drawing.Color.Red.ToArgb() };
            file.AddBookmark(doc, 0, 0, 0, 0);
            marks = Marks(engine);
            Assert.Contains("/Action /Launch /File (specs.pdf)", marks);
            Assert.Contains("/C [1 0 0]", marks);

            // A type with no case of its own (a drawing root) is written as a jump to its page.
            new BookmarkNode("Root", BookmarkType.DrawingRoot, 5).AddBookmark(doc, 0, 0, 0, 0);
            Assert.Contains("/Title (Root) /Count 0 /C [0 0 0] /F 0 /Page 5 /View [/Fit]", Marks(engine));
        }

        [Fact]
        public void CloneKeepsTheBookmarkData()
        {
            var node = new BookmarkNode("View", BookmarkType.SnapshotView, 7) { X1 = 1, Y1 = 2, X2 = 3, Y2 = 4, Layout = "Layout1", Style = 1 };
            var copy = (BookmarkNode)node.Clone();
            Assert.Equal(BookmarkType.SnapshotView, copy.Type);
            Assert.Equal(7, copy.Page);
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, new[] { copy.X1, copy.Y1, copy.X2, copy.Y2 });
            Assert.Equal("Layout1", copy.Layout);
            Assert.Equal(1, copy.Style);
            Assert.Equal("View", copy.Title);
        }

        [Fact]
        public void CloneKeepsTheBookmarkNameAndHashKey()
        {
            var node = new BookmarkNode("Sheet A", BookmarkType.Layout, 2) { BookmarkName = "PlanSheet A", HashKey = "k1" };
            var copy = (BookmarkNode)node.Clone();
            Assert.Equal("PlanSheet A", copy.BookmarkName);
            Assert.Equal("k1", copy.HashKey);
        }
    }
}
