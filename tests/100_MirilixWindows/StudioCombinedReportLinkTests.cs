extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StudioCombinedReportLinkTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-combinedreport-" + Guid.NewGuid().ToString("N"));

        public StudioCombinedReportLinkTests()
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

        /// <summary>
        /// A combined session report's link to a document without a page position goes to the first
        /// page of that document inside the summary (its page offset); a document the summary does
        /// not hold gets no link.
        /// </summary>
        [Fact]
        public void A_link_to_a_document_goes_to_its_first_page_in_the_summary_and_an_unknown_one_gets_none()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "summary.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R] /Count 4 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document summary = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            var provider = new CombinedReportHyperlinkActionProvider(new Dictionary<string, int> { { "101", 0 }, { "102", 2 } }, summary);

            var action = Assert.IsType<ActionGoTo>(provider.CreateAction(null, summary, "102", null));
            Assert.Same(summary.DocCatalog.Pages[2], action.Destination.Page);
            Assert.Null(provider.CreateAction(null, summary, "103", null));
        }
    }
}
