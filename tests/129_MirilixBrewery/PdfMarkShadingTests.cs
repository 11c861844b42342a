using System.Drawing;
using System.IO;
using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Brewery
{
    // A pdfmark shading with its type-2 (exponential) function, written out as the engine writes marks:
    // the object declaration, then the /PUT of its dictionary with the function inline.
    public class PdfMarkShadingTests
    {
        [Fact]
        public void AxialShadingWithExponentialFunctionIsWrittenAsPdfmarks()
        {
            WinUtilitiesFactory.Create(true);
            var doc = new PsDoc(null, null);
            var shading = new Shading(doc, ApShadingTypeEnum.Axial, new PointF(0, 0), new PointF(100, 50));
            shading.SetExponentialFunction(new double[] { 0, 1 }, new double[] { 1, 0, 0 }, new double[] { 0, 0, 1 }, 1);

            string text;
            using (var ms = new MemoryStream())
            using (var w = new StreamWriter(ms))
            {
                shading.PutPDFMark(w);
                w.Flush();
                text = System.Text.Encoding.ASCII.GetString(ms.ToArray());
            }

            string name = shading.MarkName;
            Assert.Matches(@"^\{BBSHDNG\d+\}$", name);
            int decl = text.IndexOf("/_objdef " + name);
            int put = text.IndexOf("/PUT pdfmark");
            Assert.True(decl >= 0 && text.IndexOf("/OBJ pdfmark") > decl && put > decl, text);
            Assert.Contains("/ShadingType 2", text);
            Assert.Contains("/Coords [0 0 100 50]", text);
            Assert.Contains("/FunctionType 2", text);
            Assert.Contains("/Domain [0 1]", text);
            Assert.Contains("/C0 [1 0 0]", text);
            Assert.Contains("/C1 [0 0 1]", text);
            Assert.Contains("/N 1", text);
        }
    }
}
