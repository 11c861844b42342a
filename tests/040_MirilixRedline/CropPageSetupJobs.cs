using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Redline.Dialogs.PagesManagement.CropPages;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The crop pages setup of the older program (040 Mirilix.Redline.Dialogs.PagesManagement.CropPages):
    // the boxes of the current page, as the crop dialog and its preview show them.
    public class CropPageSetupJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-croppages-" + Guid.NewGuid().ToString("N"));

        public CropPageSetupJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void TheCropBoxOfARotatedPageIsShownAtItsMediaBoxOrigin()
        {
            string pdf = SamplePdf.Write(Path.Combine(m_sDir, "rotated.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 100 612 892] /Rotate 90 >>",
            });
            Document doc = new Documents().Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            CropPageSetupItem setup = new CropPageSetupItem(new PageRangeDocItem(doc, new List<int> { 0 }, 0));

            Assert.Equal(new RectangleF(100, 0, 792, 612), setup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, doc.DocCatalog.Pages[0].Rotate, 1f));
        }
    }
}
