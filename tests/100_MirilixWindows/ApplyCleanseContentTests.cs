extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class ApplyCleanseContentTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-cleanse-" + Guid.NewGuid().ToString("N"));

        public ApplyCleanseContentTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // One page whose content nests two clips wider than the page and holds an empty text
        // object: content the cleanse rewrites.
        private Document OpenSample(Documents pDocuments)
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 87 >>\nstream\nq 0 0 900 900 re W n q 0 0 800 800 re W n 1 0 0 rg 10 10 50 30 re f Q Q BT /F1 12 Tf ET\nendstream",
            });
            Document doc = pDocuments.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        /// <summary>
        /// The repair of the cleanse-content dialog: the chosen pages are cleansed with the
        /// dialog's options and their findings written to the repair report.
        /// </summary>
        [Fact]
        public void TheChosenPagesAreCleansedIntoTheReport()
        {
            var documents = new Documents();
            Document doc = OpenSample(documents);
            var report = new DocumentProcessReport(Path.Combine(m_sDir, "report.log"));
            report.StartReport("Repair", "pages");
            var options = new PDFContentCleanseOptions { CleanseContentStreams = true };

            bool done = ApplyCleanseContent.ApplyCleansePages(doc, new List<int> { 0 }, -1, withLM: true, withOC: true,
                pPDFCleanseOptions: options, report, CancellationToken.None, out string failure);
            string reportFile = report.EndReport();

            Assert.True(done, failure);
            Assert.Null(failure);
            Assert.Equal(1, options.HyperlinkMgr.CurrentPage);
            Assert.True(File.Exists(reportFile));
            Assert.True(doc.IsDirty);
        }
    }
}
