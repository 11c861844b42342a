using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CollectGeometry;
using CollectGeometry.Overrides;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The 3D export's geometry capture (258's GeometryCollector with its WorldDraw overrides, in the
    // Mirilix.AcadAddin project). The host's part: an AEC entity that draws its bodies as shells,
    // each body under its own material, as AutoCAD Architecture objects do in WorldDraw.
    public class AecDbMassElement : Entity
    {
        public (ObjectId material, Point3d[] points, int[] faces)[] Bodies = new (ObjectId, Point3d[], int[])[0];

        public override bool WorldDraw(WorldDraw wd)
        {
            foreach (var b in Bodies)
            {
                wd.SubEntityTraits.Material = b.material;
                var faces = new IntegerCollection(); faces.AddRange(b.faces);
                wd.Geometry.Shell(new Point3dCollection(b.points), faces, null, null, null, false);
            }
            return true;
        }
    }

    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide (185's tests open drawings too)
    public class GeometryCollectorTests
    {
        private static readonly Point3d[] Square = { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0) };

        private static (Database db, ObjectId brick, ObjectId glass) Drawing()
        {
            var db = new Database();
            var brick = db.AddObject(new Material { Name = "Brick" });
            var glass = db.AddObject(new Material { Name = "Glass" });
            Application.DocumentManager.Add(db, "house.dwg");
            return (db, brick, glass);
        }

        // As the exporter does: WorldDraw through the capture classes, then one AECObject.
        private static Mirilix.AcadAddin.AECObject Capture(Entity entity)
        {
            using (var collector = new GeometryCollector(entity))
            {
                entity.WorldDraw(new GeometryCaptureWorldDraw(collector));
                return collector.GetAECObject();
            }
        }

        [Fact]
        public void OneBody_BecomesOneObjectWithSharedVerticesAndMetadata()
        {
            var (db, brick, _) = Drawing();
            var wall = new AecDbMassElement { Layer = "A-WALL", MaterialId = brick, Color = Color.FromRgb(200, 10, 10) };
            db.AddObject(wall);
            // one quad (split into two triangles) and one triangle that reuses two corners
            wall.Bodies = new[] { (brick, Square, new[] { 4, 0, 1, 2, 3, 3, 0, 2, 1 }) };

            var obj = Capture(wall);

            Assert.NotNull(obj);
            Assert.Equal("MassElement", obj.Name);            // the "AecDb" prefix is cut from the type name
            Assert.Equal("Brick", obj.MaterialName);           // read from the drawing by the material's id
            Assert.Equal(4, obj.TriangleFacesInfo.Vertices.Count); // a corner met again is not added twice
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 2, 1 }, obj.TriangleFacesInfo.Indexes);
            Assert.Equal("A-WALL", obj.Metadata.Properties["Layer"]);
            Assert.Equal("Brick", obj.Metadata.Properties["Material"]);
            Assert.Empty(obj.Children);
            // the metadata written into the 3D PDF for this object
            Assert.Contains("<item name=\"Layer\" value=\"A-WALL\" />", obj.Metadata.GenerateMetadata());
        }

        [Fact]
        public void BodiesUnderTwoMaterials_BecomeChildren_AndEmptyOnesAreDropped()
        {
            var (db, brick, glass) = Drawing();
            var window = new AecDbMassElement { Layer = "A-GLAZ", MaterialId = brick, Color = Color.FromColorIndex(ColorMethod.ByLayer, 256) };
            db.AddObject(window);
            var pane = Square.Select(p => new Point3d(p.X, p.Y, 5)).ToArray();
            window.Bodies = new[]
            {
                (brick, Square, new[] { 3, 0, 1, 2 }),
                (glass, pane, new[] { 4, 0, 1, 2, 3 }),
                (brick, Square, new int[0]),                   // a body that draws nothing
            };

            var root = Capture(window);

            Assert.Equal("Brick", root.MaterialName);              // the parent carries the entity's own material
            Assert.Equal(new[] { "Brick", "Glass" }, root.Children.Select(c => c.MaterialName));
            Assert.Equal(3, root.Children[0].TriangleFacesInfo.Vertices.Count);
            Assert.Equal(6, root.Children[1].TriangleFacesInfo.Indexes.Count);
            Assert.Equal(5, root.Children[1].TriangleFacesInfo.Vertices[0].Z);
        }

        // A shell may mark a hole face with a negative vertex count: the hole adds no triangle, and the face after it is read.
        [Fact]
        public void AHoleFace_IsSkipped_AndTheFaceAfterItIsRead()
        {
            var (db, brick, _) = Drawing();
            var slab = new AecDbMassElement { MaterialId = brick };
            db.AddObject(slab);
            slab.Bodies = new[] { (brick, Square, new[] { -3, 0, 1, 2, 3, 0, 2, 3 }) };

            var obj = Capture(slab);

            Assert.Equal(new[] { Square[0], Square[2], Square[3] }, obj.TriangleFacesInfo.Vertices);
        }

        [Fact]
        public void Metadata_SkipsBlankValues_AndIsNullWithoutAny()
        {
            var data = new Mirilix.AcadAddin.ElementData { Properties = new System.Collections.Generic.Dictionary<string, string> { { "Layer", "A & B" }, { "Material", "" }, { "Color", null } } };
            Assert.Equal("<namespace name=\"Mirilix Autocad 3DPDF Plugin\"><item name=\"Layer\" value=\"A &amp; B\" /></namespace>", data.GenerateMetadata());
            data.Properties.Remove("Layer");
            Assert.Null(data.GenerateMetadata());
            Assert.Null(new Mirilix.AcadAddin.ElementData().GenerateMetadata());
        }

        [Fact]
        public void AnEntityWhoseOnlyBodyIsEmpty_GivesNoObject()
        {
            var (db, brick, _) = Drawing();
            var empty = new AecDbMassElement { MaterialId = brick, Bodies = new[] { (brick, Square, new int[0]) } };
            db.AddObject(empty);
            Assert.Null(Capture(empty));
        }
    }
}
