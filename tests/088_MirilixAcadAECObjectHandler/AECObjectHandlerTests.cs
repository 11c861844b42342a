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

namespace Mirilix.Tests.AcadAECObjectHandler
{
    // The AEC object handler (088's AECObjectHandler, here through 156's Acad242AECObjectHandler, which reads the
    // exported types and property lists from its settings): the 3D export hands it each AEC entity of model space and
    // writes the AECObject it returns. The Exporter loads it as "PbPDF for Acad {version} AECObjectHandler.dll" beside
    // the add-in, creates Mirilix.Acad{version}AECObjectHandler.Acad{version}AECObjectHandler and gives it the host's
    // AecBaseMgd assembly. The host's part: a drawing with a material and a mass element with its modeler body.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class AECObjectHandlerTests
    {
        private static IAECObjectHandler CreateHandler(int version)
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(ACadAddin).Assembly.CodeBase).LocalPath);   // beside the add-in (the test runner reads it from a shadow copy)
            Assembly handlerDll = Assembly.LoadFrom(Path.Combine(folder, string.Format("PbPDF for Acad {0} AECObjectHandler.dll", version)));
            var handler = (IAECObjectHandler)Activator.CreateInstance(handlerDll.GetType(string.Format("Mirilix.Acad{0}AECObjectHandler.Acad{0}AECObjectHandler", version)));
            handler.AecBaseMgdAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "AecBaseMgd");
            return handler;
        }

        private static Body Box(double x, double y, double z)
        {
            var p = new[]
            {
                new Point3d(0, 0, 0), new Point3d(x, 0, 0), new Point3d(x, y, 0), new Point3d(0, y, 0),
                new Point3d(0, 0, z), new Point3d(x, 0, z), new Point3d(x, y, z), new Point3d(0, y, z),
            };
            return new Body(new[]
            {
                new Face(p[0], p[3], p[2], p[1]), new Face(p[4], p[5], p[6], p[7]), new Face(p[0], p[1], p[5], p[4]),
                new Face(p[1], p[2], p[6], p[5]), new Face(p[2], p[3], p[7], p[6]), new Face(p[3], p[0], p[4], p[7]),
            });
        }

        // A mass element's body becomes one AECObject: its faces triangulated (a box: 8 corners, 12 triangles), placed by
        // the element's coordinate system, named after the material it was collected under, its layer kept, and its
        // metadata the settings' mass element properties, its style's, its layer and its material.
        [Fact]
        public void AMassElementsBodyIsTurnedIntoOneTriangulatedAECObjectWithItsMaterialAndProperties()
        {
            var db = new Database { Filename = "massing.dwg" };
            ObjectId concrete = db.AddObject(new Material { Name = "Concrete" });
            ObjectId style = db.AddObject(new MassElementStyle { Name = "Podium", Description = "Ground floor mass" });
            Application.DocumentManager.Add(db, "massing.dwg");
            var mass = new MassElement
            {
                Body = Box(2, 3, 4), Width = 2, Depth = 3, Height = 4, MaterialId = concrete, Layer = "A-Mass", StyleId = style,
                GeoEcs = new Matrix3d(new double[] { 1, 0, 0, 10, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }),
            };
            db.AddObject(mass);

            AECObject exported = CreateHandler(242).Process(mass);

            Assert.Equal(8, exported.TriangleFacesInfo.Vertices.Count);
            Assert.Equal(36, exported.TriangleFacesInfo.Indexes.Count);
            Assert.Equal(new Point3d(10, 0, 0), exported.TriangleFacesInfo.Vertices.First());
            Assert.Contains(new Point3d(12, 3, 4), exported.TriangleFacesInfo.Vertices);
            Assert.Equal("Concrete", exported.MaterialName);
            Assert.Equal("A-Mass", exported.LayerName);
            Assert.Equal("MassElement", exported.Name);
            Assert.Equal("Concrete", exported.Metadata.Properties["Material"]);
            Assert.Equal("A-Mass", exported.Metadata.Properties["Layer"]);
            Assert.Equal("Podium", exported.Metadata.Properties["Name"]);
            Assert.Equal("2", exported.Metadata.Properties["Width"]);
            Assert.Equal("24", exported.Metadata.Properties["Volume"]);
            Assert.Equal("Box", exported.Metadata.Properties["Shape type"]);
        }

        // A wall's bodies come through the AEC material stream under the drawing's standard display configuration, one
        // a material definition: each becomes a child AECObject named after its material, under one node that carries
        // the wall's properties.
        [Fact]
        public void AWallsBodiesByMaterialBecomeOneChildEachUnderTheWall()
        {
            var db = new Database { Filename = "walls.dwg" };
            var materials = new DBDictionary();
            db.MaterialDictionaryId = db.AddObject(materials);
            ObjectId concrete = db.AddObject(new Material { Name = "Concrete" });
            ObjectId brick = db.AddObject(new Material { Name = "Brick" });
            materials.SetAt("Concrete", concrete);
            materials.SetAt("Brick", brick);
            Application.DocumentManager.Add(db, "walls.dwg");
            var wall = new Autodesk.Aec.Arch.DatabaseServices.Wall { Length = 5, Width = 0.3, BaseHeight = 3 };
            wall.MaterialBodies.Add(concrete, Box(5, 0.2, 3));
            wall.MaterialBodies.Add(brick, Box(5, 0.1, 3));
            db.AddObject(wall);

            AECObject exported = CreateHandler(242).Process(wall);

            Assert.Equal(new[] { "Concrete", "Brick" }, exported.Children.Select(c => c.MaterialName).ToArray());
            Assert.All(exported.Children, c => Assert.Equal(36, c.TriangleFacesInfo.Indexes.Count));
            Assert.Equal("Brick", exported.Children[1].Metadata.Properties["Material"]);
            Assert.Equal("5", exported.Metadata.Properties["Length"]);
        }

        // A body without faces gives no triangles: its node is dropped, and with no child left nothing is exported.
        [Fact]
        public void AMassElementWithAnEmptyBodyExportsNothing()
        {
            var db = new Database { Filename = "empty.dwg" };
            Application.DocumentManager.Add(db, "empty.dwg");
            var mass = new MassElement { Body = new Body() };
            db.AddObject(mass);

            Assert.Null(CreateHandler(242).Process(mass));
        }

        // A multi-view block reference as AutoCAD Architecture gives it: its placement, its scale factors and the
        // blocks of its views. Its scale transform only scales: the block's geometry is not shifted.
        public class ScaleFactors
        {
            public Matrix3d Matrix { get; set; }
            public Matrix3d GetMatrix() { return Matrix; }
        }
        public class MultiViewBlock : DBObject
        {
            public Matrix3d GeoEcs { get; set; }
            public ScaleFactors Scale { get; set; }
            public object[] ViewInstances { get; set; } = new object[0];
        }

        [Fact]
        public void AMultiViewBlocksScaleTransformScalesWithoutMovingTheGeometry()
        {
            var block = new MultiViewBlock
            {
                GeoEcs = Matrix3d.Identity,
                Scale = new ScaleFactors { Matrix = new Matrix3d(new double[] { 2, 0, 0, 0, 0, 3, 0, 0, 0, 0, 4, 0, 0, 0, 0, 1 }) },
            };

            var attributes = new Mirilix.AcadAECObjectHandler.AECObjectHandler().ProcessMultiViewBlockreferences(block);

            Assert.Equal(new Point3d(0, 0, 0), Point3d.Origin.TransformBy(attributes.BlockScaleTransform));
            Assert.Equal(new Point3d(2, 6, 12), new Point3d(1, 2, 3).TransformBy(attributes.BlockScaleTransform));
        }
    }
}
