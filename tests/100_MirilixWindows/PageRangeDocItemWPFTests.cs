extern alias revu100;
using System;
using System.IO;
using DradeZa;
using Mirilix.Tests.Framework;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // A document's page range in a page-selection list (the print dialog's list): asked to show
    // the current view where its choices have none, the item keeps a choice it has.
    [Collection("Redline.Core")]
    public class PageRangeDocItemWPFTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-pagerange-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public PageRangeDocItemWPFTests()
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
        public void In_a_multiselection_the_current_view_falls_back_to_all_pages()
        {
            string file = SamplePdf.Write(Path.Combine(m_sDir, "doc.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] >>",
            });
            Document doc = m_oHost.Load(file).Document;
            var item = new PageRangeDocItemWPF(doc, RangeGroups.Default | PageRangeFlags.CurrentView);
            item.InMultiselection = true;

            item.ResetPageRangeChoices(true);

            Assert.Equal(PageRangeFlags.All, item.SelectedPageRangeOption.Value);
        }
    }
}
