using System.IO;
using System.Linq;
using System.Text;
using Mirilix.IFC.U3D;
using Mirilix.Tests.Ifc;
using Mirilix.ThreeD.IFC;
using Mirilix.ThreeD.U3D2PDF;
using Mirilix.U3D2PDF;
using Xunit;

namespace Mirilix.Tests.Part019
{
    public class ThreeDProgramTests
    {
        // Job: the program's two conversions behind its entitlement check, as Main starts them: the
        // IFC file becomes a U3D file (the IFC dialog's worker), and the U3D file becomes a one-page
        // PDF holding the model as a 3D annotation (the progress dialog's worker).
        [Fact]
        public void IfcToU3dToPdf_ThePdfHoldsTheModel()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
            string ifcPath = SampleIfc.WriteTemp();
            string u3dPath = Path.ChangeExtension(ifcPath, ".u3d");
            string pdfPath = Path.ChangeExtension(ifcPath, ".pdf");
            try
            {
                new Ifc2U3DConverter().Convert(ifcPath, u3dPath);
                Assert.True(U3D2PDFConverter.GeneratePDFFromU3D(u3dPath, pdfPath));

                string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdfPath));
                Assert.StartsWith("%PDF-", pdf);
                Assert.Contains("/Subtype /3D", pdf.Replace("/Subtype/3D", "/Subtype /3D"));
                Assert.Contains("/U3D", pdf);
                Assert.True(new FileInfo(pdfPath).Length > new FileInfo(u3dPath).Length / 2);
            }
            finally
            {
                File.Delete(ifcPath); File.Delete(u3dPath); File.Delete(pdfPath);
            }
        }

        // Job (the IFC form of the command line): the conversion dialog, run as Main runs it, converts
        // on its worker once shown, reports Success once and closes itself.
        [Fact]
        public void IfcDialog_ConvertsAndReportsSuccess()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string ifcPath = SampleIfc.WriteTemp();
            string u3dPath = Path.ChangeExtension(ifcPath, ".u3d");
            try
            {
                var dialog = new IFCConversionDialog(ifcPath, u3dPath) { ParallelTokenizer = true };
                int success = 0, error = 0;
                dialog.Success += d => success++;
                dialog.Error += d => error++;
                System.Windows.Forms.Application.Run(dialog);
                Assert.Equal(1, success);
                Assert.Equal(0, error);
                Assert.Equal(new byte[] { 0x55, 0x33, 0x44, 0x00 }, File.ReadAllBytes(u3dPath).Take(4).ToArray());
            }
            finally { File.Delete(ifcPath); File.Delete(u3dPath); }
        }

        // Rule: the request XML names URL-encoded paths, and a request without its PDF name is
        // refused, keeping the source read so far and no destination.
        [Fact]
        public void Request_PathsAreDecodedAndAMissingElementStopsTheRead()
        {
            string xml = Path.GetTempFileName();
            try
            {
                File.WriteAllText(xml, "<Root><U3DFileName>C%3A%5Cin%20model.u3d</U3DFileName><PDFFileName>out.pdf</PDFFileName><APP>Revit</APP><ApplyBooleanOperation>0</ApplyBooleanOperation></Root>");
                var config = new ConverterConfiguration();
                config.LoadFromXMLFile(xml);
                Assert.Equal(@"C:\in model.u3d", config.U3DFileName);
                Assert.Equal("out.pdf", config.PDFFileName);
                Assert.Equal("Revit", config.Application);
                Assert.Equal("0", config.ApplyBooleanOperation);

                File.WriteAllText(xml, "<Root><U3DFileName>a.u3d</U3DFileName><APP>Navisworks</APP></Root>");
                config = new ConverterConfiguration();
                Assert.ThrowsAny<System.Exception>(() => config.LoadFromXMLFile(xml));
                Assert.Equal("a.u3d", config.U3DFileName);
                Assert.Equal(string.Empty, config.PDFFileName);
                Assert.Equal(string.Empty, config.Application);
            }
            finally { File.Delete(xml); }
        }
    }
}
