using System;
using System.IO;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.Forms;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class ActionFormatDateTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public ActionFormatDateTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A date format read from "AFDate_Format(2);" is written back as "AFDate_Format(2);".
        /// </summary>
        [Fact]
        public void AnIndexedDateFormatIsWrittenBackIndexed()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "date.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Outlines /First 5 0 R /Last 5 0 R /Count 1 >>",
                "<< /Title (Date) /Parent 4 0 R /A << /S /JavaScript /JS (AFDate_Format\\(2\\);) >> >>",
            }), true, out Documents.DocumentOpenResultEnu _);

            ActionFormatDate format = ActionFormatDate.CreateFromAction(Assert.IsType<ActionJavaScript>(doc.DocCatalog.Outline.First.Action));

            Assert.Equal("AFDate_Format(2);", format.ToString());
        }
    }
}
