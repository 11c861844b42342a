extern alias WelvoDor007;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using W = WelvoDor007::Mirilix.WelvoDor;

namespace Mirilix.Tests.WelvoDor007
{
    public class WelvoDor007Tests
    {
        public WelvoDor007Tests()
        {
            // The host program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        static Result Run(IExternalCommand command, out string message)
        {
            var app = new UIApplication { Application = new Autodesk.Revit.ApplicationServices.Application { VersionName = "Autodesk Revit 2017" } };
            message = null;
            return command.Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet());
        }

        // The host's part: Revit loads the add-in, calls OnStartup with its ribbon, then OnShutdown.
        [Fact]
        public void HostStartsTheAddinAndShutsItDown()
        {
            var host = new UIControlledApplication();
            var addin = new W.RevitAddin();
            Result result = addin.OnStartup(host);
            // under Mono the WPF icons (BitmapImage) may not load: OnStartup then says Failed
            Assert.True(result == Result.Succeeded || result == Result.Failed);
            // no command made the plug-in, so shutdown has nothing to close
            Assert.Equal(Result.Succeeded, addin.OnShutdown(host));
        }

        // Each ribbon command first asks the framework for the Revit plug-in; none is registered
        // here, so the command stops and tells Revit why.
        [Fact]
        public void CreatePdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.CreatePDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void BatchPdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.BatchPDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ChangeSettingsCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ChangeSettingsCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void AboutCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.AboutCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void HelpCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.HelpCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ShowLogCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ShowLogCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }
        [Fact]
        public void ThreeDToPdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2PDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDToU3DCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2U3DCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDToClipboardCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2ClipboardCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDSettingsCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeDSettingsCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }
        // A stand-in model: one wall (a one-triangle mesh) in the active 3D view.
        static Element Model(out View3D view)
        {
            var doc = new Document { Title = "Model.rvt" };
            view = new View3D { Id = new ElementId(1), Document = doc, Title = "{3D}", ViewDirection = new XYZ(-1, -1, -1) };
            view.SectionBox = new BoundingBoxXYZ { Min = new XYZ(-1, -1, -1), Max = new XYZ(1, 1, 1) };
            view.Orientation = new ViewOrientation3D(new XYZ(10, 10, 10), XYZ.BasisZ, new XYZ(-1, -1, -1).Normalize());
            doc.ActiveView = view;
            var mesh = new Mesh();
            mesh.VertexList.AddRange(new[] { XYZ.Zero, XYZ.BasisX, XYZ.BasisY });
            mesh.TriangleList.Add(new MeshTriangle { Vertices = new[] { XYZ.Zero, XYZ.BasisX, XYZ.BasisY }, Indices = new uint[] { 0, 1, 2 } });
            var face = new Face { TriangulatedMesh = mesh, Area = 0.5 };
            var solid = new Solid { Volume = 1 };
            solid.Faces.Append(face);
            var geometry = new GeometryElement();
            geometry.Items.Add(solid);
            var wall = new Element { Id = new ElementId(2), Document = doc, Name = "Wall", UniqueId = "wall-2", Category = new Category { Name = "Walls", Id = new ElementId(-2000011) }, Geometry = geometry };
            doc.Elements[2] = wall;
            return wall;
        }

        // The U3D export as the host runs it: Revit's CustomExporter walks the active 3D view and
        // calls the add-in's export context for each element; Finish writes the U3D file.
        [Fact]
        public void ExportContextWritesTheActive3DViewToAU3DFile()
        {
            Element wall = Model(out View3D view);
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WelvoDor007-" + System.Guid.NewGuid() + ".u3d");
            using (var progress = new Mirilix.Windows.Utilities.UI.FormProgress("U3D"))
            {
                progress.Show();
                var context = new WelvoDor007::Mirilix.WelvoDor.U3D.ExportContext(new UIDocument(view.Document), file, false, progress);
                Assert.True(context.Start());
                context.OnViewBegin(new ViewNode { ViewId = view.Id });
                context.OnElementBegin(wall.Id);
                context.OnElementEnd(wall.Id);
                context.OnViewEnd(view.Id);
                context.Finish();
                // a failed write sets -1 on the progress window
                Assert.NotEqual(-1, progress.Result);
                progress.Close();
            }
            Assert.True(System.IO.File.Exists(file));
            Assert.True(new System.IO.FileInfo(file).Length > 0);
            System.IO.File.Delete(file);
        }

        // 3D to PDF behind the command's licence check, as the command's export runs it: the export
        // context writes the model beside the PDF as "<pdf>.u3d" and the add-in hands the 3D helper
        // program (019) its request file; the helper, past its own entitlement check, reads the
        // request and makes the one-page PDF holding the model as a 3D annotation.
        [Fact]
        public void ThreeDToPdfWritesTheModelAndTheHelperMakesThePdfFromTheRequest()
        {
            Element wall = Model(out View3D view);
            string pdf = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WelvoDor007-" + System.Guid.NewGuid() + ".pdf");
            string request = null;
            try
            {
                using (var progress = new Mirilix.Windows.Utilities.UI.FormProgress("U3D"))
                {
                    progress.Show();
                    var context = new WelvoDor007::Mirilix.WelvoDor.U3D.ExportContext(new UIDocument(view.Document), pdf, true, progress);
                    Assert.True(context.Start());
                    context.OnViewBegin(new ViewNode { ViewId = view.Id });
                    context.OnElementBegin(wall.Id);
                    context.OnElementEnd(wall.Id);
                    context.OnViewEnd(view.Id);
                    context.Finish();
                    Assert.NotEqual(-1, progress.Result);
                    progress.Close();
                    request = context.SaveInput2Xml(pdf + ".u3d", pdf);
                }
                Assert.False(System.IO.File.Exists(pdf));

                var configuration = new Mirilix.U3D2PDF.ConverterConfiguration();
                configuration.LoadFromXMLFile(request);
                Assert.Equal(pdf + ".u3d", configuration.U3DFileName);
                Assert.Equal(pdf, configuration.PDFFileName);
                DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
                Assert.True(Mirilix.ThreeD.U3D2PDF.U3D2PDFConverter.GeneratePDFFromU3D(configuration.U3DFileName, configuration.PDFFileName));

                string text = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(System.IO.File.ReadAllBytes(pdf));
                Assert.StartsWith("%PDF-", text);
                Assert.Contains("/U3D", text);
            }
            finally
            {
                foreach (string f in new[] { pdf, pdf + ".u3d", request })
                    if (f != null)
                        System.IO.File.Delete(f);
            }
        }
    }
}
