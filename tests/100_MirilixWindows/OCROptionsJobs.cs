extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.OCR;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The OCR command's options (OCRManager.OCR makes this view model; its window is 226's
    // DialogDocOCROptions) on an open document.
    [Collection("Redline.Core")]
    public class OCROptionsJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-ocroptions-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public OCROptionsJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// The options start on CAD drawings, which run for accuracy with the choice locked; text
        /// documents free the choice, and going back to CAD takes accuracy again. The open
        /// document is the file to read, so OK can run.
        /// </summary>
        [Fact]
        public void CadDrawingsLockTheOptimisationToAccuracy()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "scan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);

            var options = new DialogDocOCROptionsViewModel(ctx.Document, 0, new List<int> { 0 }, Redline.Core, Redline.Core.InputManager,
                (Mirilix.Windows.DMS.IWinDMSManager)Redline.Core.DMSManager);
            Assert.Equal(DocumentTypeItem.DocumentTypeEnum.Cad, options.SelectedDocumentType.DocType);
            Assert.Equal(OptimizeForItem.OptimizeForEnum.Accuracy, options.SelectedOptimizeFor.OptimizeFor);
            Assert.False(options.OptimizeForEnabled);
            Assert.Contains(options.SelectedLanguages, l => l.LangCode == "en");

            options.SelectedDocumentType = options.DocumentTypeItems.Single(i => i.DocType == DocumentTypeItem.DocumentTypeEnum.Text);
            Assert.True(options.OptimizeForEnabled);
            options.SelectedOptimizeFor = options.OptimizeForItems.Single(i => i.OptimizeFor == OptimizeForItem.OptimizeForEnum.Speed);

            options.SelectedDocumentType = options.DocumentTypeItems.Single(i => i.DocType == DocumentTypeItem.DocumentTypeEnum.Cad);
            Assert.Equal(OptimizeForItem.OptimizeForEnum.Accuracy, options.SelectedOptimizeFor.OptimizeFor);
            Assert.False(options.OptimizeForEnabled);

            Assert.Single(options.FilesViewModel.DocItems);
            Assert.True(options.OkCommand.CanExecute(null));
        }
    }
}
