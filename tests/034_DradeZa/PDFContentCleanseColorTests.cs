using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PDFContentCleanseColorTests
    {
        /// <summary>
        /// The colour process reads a page that fills with a pattern over a free-form mesh shading
        /// and collects the colours drawn after it.
        /// </summary>
        [Fact]
        public void AColourProcessReadsAPageFilledWithAMeshShadingPattern()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "colour-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string content = "/Pattern cs /P0 scn 0 0 100 100 re f 0 0 1 rg 120 0 50 50 re f";
                // One red, green and blue triangle: a flag, x, y and r g b byte for each vertex.
                string mesh = "\u0000\u0000\u0000\u00FF\u0000\u0000" + "\u0000\u00FF\u0000\u0000\u00FF\u0000" + "\u0000\u0000\u00FF\u0000\u0000\u00FF";
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(dir, "mesh.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /Pattern << /P0 << /PatternType 2 /Shading 5 0 R >> >> >> >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                    "<< /ShadingType 4 /ColorSpace /DeviceRGB /BitsPerCoordinate 8 /BitsPerComponent 8 /BitsPerFlag 8 /Decode [0 100 0 100 0 1 0 1 0 1] /Length "
                        + mesh.Length + " >>\nstream\n" + mesh + "\nendstream",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

                PDFCleanseColorProcess process = doc.Pages[0].ProcessColorBegin(-1);

                Assert.NotNull(process);
                Assert.Contains(BBColor.Blue.ToArgb(), process.ColorDictionary.Keys);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
