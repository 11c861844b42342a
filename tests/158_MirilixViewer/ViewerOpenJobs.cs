using System;
using System.IO;
using System.Threading;
using DradeZa;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Mirilix.Viewer;
using Xunit;

namespace Mirilix.Tests.Part158
{
    using Redline = Mirilix.Framework.Redline;

    // The viewer's job on an open PDF as far as Mono runs it: its own container (View) stops in its
    // start (see the README), so the PDF is opened into the framework's context by the framework's
    // host, and the viewer's search manager searches the active document (its file properties).
    [Collection("Redline.Core")]
    public class ViewerOpenJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "viewer158-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public ViewerOpenJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_viewer_searches_the_open_PDF_for_a_word()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "two.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
                "<< /Title (Hello viewer world) /Author (Site office) >>",
            }, 0, " /Info 5 0 R");
            DocumentContext ctx = m_oHost.Load(path);
            m_oHost.Activate(ctx);
            Assert.Equal(2, Redline.Core.ActiveDocument.DocCatalog.Pages.Count);

            SearchManager search = new SearchManager();
            ManualResetEventSlim done = new ManualResetEventSlim();
            search.OnSearchComplete += done.Set;
            search.Search(new SearchManager.SearchModeItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentFile),
                "viewer", false, true, false, false, false, false, true);

            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            SearchManager.SearchResultDoc found = Assert.Single(search.Results);
            Assert.Same(ctx.Document, found.Document);
            Assert.Equal("(File) (Title) Hello viewer world", Assert.Single(found.Results).ResultString);
        }

        // Searching file names: the open PDF's own name holds the word.
        [Fact]
        public void The_viewer_finds_a_word_in_the_open_PDFs_file_name()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "tower-plans.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
            m_oHost.Activate(m_oHost.Load(path));

            SearchManager search = new SearchManager();
            ManualResetEventSlim done = new ManualResetEventSlim();
            search.OnSearchComplete += done.Set;
            search.Search(new SearchManager.SearchModeItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentFile),
                "plans", false, false, false, false, false, true, false);

            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("(File) tower-plans.pdf", Assert.Single(Assert.Single(search.Results).Results).ResultString);
        }
    }
}
