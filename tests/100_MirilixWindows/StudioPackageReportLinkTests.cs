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
    // A packaged session report links to the documents it carries as file attachments: a link to
    // a carried document goes into that attachment, a link to a document it does not carry is none.
    public class StudioPackageReportLinkTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "packagereport-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments = new Documents();

        public StudioPackageReportLinkTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oDocuments.CloseAll();
            Directory.Delete(m_sDir, true);
        }

        private string Write(string pName)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
        }

        [Fact]
        public void A_link_to_a_carried_document_goes_into_its_attachment()
        {
            Document report = m_oDocuments.Open(Write("report.pdf"), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            FileAttachment attachment = report.DocCatalog.AddFileAttachment("plan.pdf", Write("plan.pdf"));
            var provider = new PackageReportHyperlinkActionProvider(new Dictionary<string, FileAttachment> { { "doc-7", attachment } });

            Assert.IsType<ActionGoToE>(provider.CreateAction(null, report, "doc-7", null));
            Assert.Null(provider.CreateAction(null, report, "doc-8", null));
        }
    }
}
