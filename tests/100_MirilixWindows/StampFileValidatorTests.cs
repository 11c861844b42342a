extern alias revu100;
using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StampFileValidatorTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-stampvalidator-" + Guid.NewGuid().ToString("N"));

        public StampFileValidatorTests()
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

        private Document OpenOnePage()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        /// <summary>
        /// The batch stamp's file check: an open document that allows comments is accepted, one
        /// that did not open is refused with the reason the batch summary shows.
        /// </summary>
        [Fact]
        public void AnOpenDocumentIsStampedAndOneThatDidNotOpenIsRefused()
        {
            var validator = new StampFileValidator(BatchOperationEnu.Stamp);

            Assert.True(validator.Validate(OpenOnePage()));
            Assert.Null(validator.ErrorMessage);

            Assert.False(validator.Validate(null));
            Assert.Equal(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, validator.ErrorMessage);
        }

        /// <summary>
        /// The default check of a batch edit refuses a document with unsaved changes.
        /// </summary>
        [Fact]
        public void TheDefaultCheckRefusesADocumentWithUnsavedChanges()
        {
            Document doc = OpenOnePage();
            doc.IsDirty = true;
            var validator = new BaseEditActionFileValidator(BatchOperationEnu.RotatePages);

            Assert.False(validator.Validate(doc));
            Assert.Equal(CoreLoc.Translated.WarnStrBatchSummaryNewFiles, validator.ErrorMessage);
        }
    }
}
