using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // The stamp properties dialog edits an open stamp file through PDFStampServiceAPI: subject,
    // author, blend mode, opacity and rotation are kept in the file's document info.
    public class StampServiceJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "stampservice-" + Guid.NewGuid().ToString("N"));

        public StampServiceJobs()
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
        public void StampPropertiesAreWrittenAndReadBack()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "stamp.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, false, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            var service = new PDFStampServiceAPI(doc);

            service.SetStampProperties("Approved", "QA", BlendModeEnum.Multiply, 75, 90);

            Dictionary<string, string> properties = service.GetStampProperties();
            Assert.Equal("Approved", properties["Title"]);
            Assert.Equal("QA", properties["Author"]);
            Assert.Equal("Multiply", properties["BlendMode"]);
            Assert.Equal("0.75", properties["Opacity"]);
            Assert.Equal("90", properties["Rotation"]);
        }
    }
}
