using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PDFInlineImageTests
    {
        /// <summary>
        /// An inline image whose EI is the last two bytes of the page's content is read: the
        /// content cleanse of that page succeeds.
        /// </summary>
        [Fact]
        public void AnInlineImageEndingTheContentIsRead()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "inline-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string content = "q 10 0 0 10 20 20 cm BI /W 1 /H 1 /BPC 8 /CS /G ID x\nEI";
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(dir, "inline.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

                Assert.True(doc.Pages[0].CleansContent(new PDFContentCleanseOptions(), new DocumentProcessReport(Path.Combine(dir, "report.txt")), -1));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
