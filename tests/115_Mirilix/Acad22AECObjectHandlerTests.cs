using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Aec.DatabaseServices;
using Body = Autodesk.Aec.Modeler.Body;
using Face = Autodesk.Aec.Modeler.Face;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Xunit;

namespace Mirilix.Tests.Part115
{
    // The Acad22 release's AEC object handler (115's Acad23AECObjectHandler over 088's AECObjectHandler), loaded as the
    // Exporter loads a handler: "PbPDF for Acad 22 AECObjectHandler.dll" beside the add-in, given the host's AecBaseMgd.
    // It reads its exported types and property lists from its release's settings and names the properties from its own
    // resources (not the plug-in's translations).
    [Collection("AutoCAD host")]
    public class Acad22AECObjectHandlerTests
    {
        [Fact]
        public void AMassElementIsExportedWithThePropertyNamesOfTheReleasesOwnResources()
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(ACadAddin).Assembly.CodeBase).LocalPath);
            Assembly handlerDll = Assembly.LoadFrom(Path.Combine(folder, "PbPDF for Acad 22 AECObjectHandler.dll"));
            var handler = (IAECObjectHandler)Activator.CreateInstance(handlerDll.GetType("Mirilix.Acad22AECObjectHandler.Acad23AECObjectHandler"));
            handler.AecBaseMgdAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "AecBaseMgd");
            var db = new Database { Filename = "acad22.dwg" };
            ObjectId steel = db.AddObject(new Material { Name = "Steel" });
            ObjectId style = db.AddObject(new MassElementStyle { Name = "Column" });
            Application.DocumentManager.Add(db, "acad22.dwg");
            Point3d[] p =
            {
                new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0),
                new Point3d(0, 0, 3), new Point3d(1, 0, 3), new Point3d(1, 1, 3), new Point3d(0, 1, 3),
            };
            var mass = new MassElement
            {
                Body = new Body(new[]
                {
                    new Face(p[0], p[3], p[2], p[1]), new Face(p[4], p[5], p[6], p[7]), new Face(p[0], p[1], p[5], p[4]),
                    new Face(p[1], p[2], p[6], p[5]), new Face(p[2], p[3], p[7], p[6]), new Face(p[3], p[0], p[4], p[7]),
                }),
                Width = 1, Depth = 1, Height = 3, MaterialId = steel, Layer = "S-Cols", StyleId = style,
            };
            db.AddObject(mass);

            AECObject exported = handler.Process(mass);

            Assert.Equal(36, exported.TriangleFacesInfo.Indexes.Count);
            Assert.Equal("Steel", exported.MaterialName);
            Assert.Equal("Steel", exported.Metadata.Properties["Material"]);
            Assert.Equal("S-Cols", exported.Metadata.Properties["Layer"]);
            Assert.Equal("Column", exported.Metadata.Properties["Name"]);
            Assert.Equal("3", exported.Metadata.Properties["Volume"]);
            Assert.Equal("Box", exported.Metadata.Properties["Shape Type"]);
        }
    }
}
