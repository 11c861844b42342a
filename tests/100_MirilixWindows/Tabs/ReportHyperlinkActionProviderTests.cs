extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using Mirilix.Tests.Framework;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The links of a combined session report: a link to a session document goes to that
    /// document's pages inside the combined report (its page offset there, plus the page of the
    /// link's saved view); a document the report does not hold gets no link action.
    /// </summary>
    [Collection("Redline.Core")]
    public class ReportHyperlinkActionProviderTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-reportlinks-" + Guid.NewGuid().ToString("N"));

        public ReportHyperlinkActionProviderTests()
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

        private Document OpenReport(int pPageCount)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pPageCount).Select(i => (i + 3) + " 0 R")) + "] /Count " + pPageCount + " >>",
            };
            objects.AddRange(Enumerable.Range(0, pPageCount).Select(i => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>"));
            string path = SamplePdf.Write(Path.Combine(m_sDir, "report.pdf"), objects.ToArray());
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        [Fact]
        public void A_link_to_a_session_document_goes_to_its_pages_in_the_combined_report()
        {
            Document report = OpenReport(5);
            // the summary page first, then document 17 (pages 1 and 2), then document 23 (pages 3 and 4)
            var provider = new CombinedReportHyperlinkActionProvider(new Dictionary<string, int> { { "17", 1 }, { "23", 3 } }, report);

            // no saved view: the document's first page in the report, fitted
            var toDocument = Assert.IsType<ActionGoTo>(provider.CreateAction(null, report, "23", null));
            Assert.Equal(3, toDocument.Destination.Page.Index);

            // a saved view on the document's second page: that page in the report
            var toView = Assert.IsType<ActionGoTo>(provider.CreateAction(null, report, "17", "1|0|0|1|0|0|1|800|600|1"));
            Assert.Equal(2, toView.Destination.Page.Index);

            // a document the report does not hold
            Assert.Null(provider.CreateAction(null, report, "99", null));
        }
    }
}
