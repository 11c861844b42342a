extern alias revu100;
using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Printing;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PrintFileValidatorTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-printvalidator-" + Guid.NewGuid().ToString("N"));

        public PrintFileValidatorTests()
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
        /// The batch print's file check: an open document whose security allows printing is
        /// accepted.
        /// </summary>
        [Fact]
        public void AnOpenDocumentThatMayBePrintedIsAccepted()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Assert.True(doc.DocSecurityFlags.CanPrint);

            var validator = new PrintFileValidator();

            Assert.True(validator.Validate(doc));
            Assert.Null(validator.ErrorMessage);
        }
    }
}
