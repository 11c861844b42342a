extern alias revu100;
using System;
using System.IO;
using DradeZa;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The bookmarks tab as the program's DockTabs loads it: 136's tab with the program's extender.
    [Collection("Redline.Core")]
    public class BookmarksTabJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-bookmarks-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public BookmarksTabJobs()
        {
            m_oHost = RedlineContainer.Host;
            // The program's features register the toolbar's "create bookmarks" command (Features.Document.cs).
            try
            {
                Assert.NotNull(Redline.Core.FeatureManager["Document.CreateBookmarks"]);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                Redline.Core.FeatureManager.Register("Document.CreateBookmarks", "Create Bookmarks", (s, e) => { });
            }
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// Adding a bookmark to a document without bookmarks makes its outline and writes the
        /// bookmark there, with its title, and a second one goes after the first.
        /// </summary>
        [Fact]
        public void AddBookmarkWritesItIntoTheDocumentsOutline()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            var extender = (DockTabBookmarksEx)Activator.CreateInstance(typeof(DockTabBookmarksEx), true);
            DockTab tab = extender.Create();
            tab.Initialize("Bookmarks", "Bookmarks", extender);

            extender.AddBookmark("Chapter 1");
            extender.AddBookmark("Chapter 2");

            Document doc = ctx.Document;
            Assert.NotNull(doc.DocCatalog.Outline);
            Assert.Equal(2, doc.DocCatalog.Outline.Count);
            Assert.Equal("Chapter 1", doc.DocCatalog.Outline.First.Title);
            Assert.Equal("Chapter 2", doc.DocCatalog.Outline.Last.Title);
        }

        /// <summary>
        /// Saving the collapse state counts a collapsed bookmark as one visible entry of its
        /// parent: an outline of a collapsed chapter with one section and a second chapter shows
        /// two entries, and the root's Count says so.
        /// </summary>
        [Fact]
        public void SaveCollapseStateCountsACollapsedBookmarkItself()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "outline.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
                "<< /Type /Outlines /First 5 0 R /Last 7 0 R /Count 2 >>",
                "<< /Title (Chapter 1) /Parent 4 0 R /First 6 0 R /Last 6 0 R /Count -1 /Next 7 0 R >>",
                "<< /Title (Section 1.1) /Parent 5 0 R >>",
                "<< /Title (Chapter 2) /Parent 4 0 R /Prev 5 0 R >>",
            }));
            m_oHost.Activate(ctx);
            var extender = (DockTabBookmarksEx)Activator.CreateInstance(typeof(DockTabBookmarksEx), true);
            DockTab tab = extender.Create();
            tab.Initialize("Bookmarks", "Bookmarks", extender);
            Assert.True(extender.DockTabBookmarks.TLView.Nodes[0].Collapsed);

            Internals.Call(extender, "SaveNodesExpansionToolStripButton_Click", null, EventArgs.Empty);

            Assert.Equal(2, ctx.Document.DocCatalog.Outline.Count);
        }
    }
}
