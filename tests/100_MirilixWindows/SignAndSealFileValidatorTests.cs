extern alias revu100;
using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class SignAndSealFileValidatorTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-signvalidator-" + Guid.NewGuid().ToString("N"));

        public SignAndSealFileValidatorTests()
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

        private static BaseEditActionFileValidator NewValidator()
        {
            // The batch sign-and-seal file list's validator is internal to its part.
            Type type = typeof(BaseEditActionFileValidator).Assembly.GetType("Mirilix.Windows.Dialogs.BatchSign.SignAndSealFileValidator", true);
            return (BaseEditActionFileValidator)Activator.CreateInstance(type, BatchOperationEnu.SignSeal);
        }

        /// <summary>
        /// The batch sign-and-seal file check: an unprotected document takes signatures and form
        /// fill, so it is accepted; once it has unsaved changes it is turned away.
        /// </summary>
        [Fact]
        public void AnUnprotectedDocumentIsAcceptedUntilItHasUnsavedChanges()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            BaseEditActionFileValidator validator = NewValidator();
            Assert.True(validator.Validate(doc));
            Assert.Null(validator.ErrorMessage);

            doc.IsDirty = true;
            Assert.False(validator.Validate(doc));
            Assert.NotNull(validator.ErrorMessage);
        }
    }
}
