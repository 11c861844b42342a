using System;
using System.IO;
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
    }
}
