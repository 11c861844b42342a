using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The document properties' security page (065's DocumentSecurityViewModel): what an opened document allows.
    public class DocumentSecurityTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "docsecurity-" + Guid.NewGuid().ToString("N"));

        public DocumentSecurityTests()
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

        [Fact]
        public void A_document_without_security_allows_everything_and_no_document_restricts_everything()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "open.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            var open = new DocumentSecurityViewModel(doc, null);
            Assert.Equal("Allowed", open.PrintingLabel);
            Assert.Equal("Allowed", open.ChangingDocLabel);
            Assert.Equal("Allowed", open.CopyingLabel);

            var none = new DocumentSecurityViewModel(null, null);
            Assert.Equal("Restricted", none.PrintingLabel);
            Assert.Equal("Restricted", none.AddingMarkupsLabel);
        }
    }
}
