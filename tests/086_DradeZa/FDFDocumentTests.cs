using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.FDF;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class FDFDocumentTests
    {
        /// <summary>
        /// A body line that starts with a number and a space but is shorter than " 0 obj", as an
        /// indirect reference on its own line in an array is, does not stop the file being read.
        /// </summary>
        [Fact]
        public void ShortNumberedLineIsRead()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string path = Path.Combine(Path.GetTempPath(), "fdf-" + Guid.NewGuid().ToString("N") + ".fdf");
            File.WriteAllText(path, "%FDF-1.2\n1 0 obj\n<< /FDF << /Fields [\n2 0 R\n] >> >>\nendobj\n"
                + "2 0 obj\n<< /T (a) /V (b) >>\nendobj\ntrailer\n<< /Root 1 0 R >>\n%%EOF\n");
            try
            {
                var fdf = new FDFDocument(path);

                Assert.Equal(1.2f, fdf.Version);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A document whose trailer has no ID, as a PDF written by hand often has, still exports its FDF.
        /// </summary>
        [Fact]
        public void DocumentWithoutTrailerIdIsExported()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "fdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var documents = new Documents();
                string error = null;
                documents.OnDocError += (d, message) => error = message;
                Document doc = documents.Open(SamplePdf.Write(Path.Combine(dir, "sample.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
                string path = Path.Combine(dir, "sample.fdf");

                bool exported = new FDFDocument(doc).Export(path, false, true);

                Assert.Null(error);
                Assert.True(exported);
                Assert.EndsWith("%%EOF", File.ReadAllText(path).TrimEnd());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
