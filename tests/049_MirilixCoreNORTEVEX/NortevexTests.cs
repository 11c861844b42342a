using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.U3D;
using Xunit;

namespace Mirilix.Tests.Nortevex
{
    public class NortevexTests
    {
        private const double Eps = 1e-9;

        private static void Near(BBVector3 expected, BBVector3 actual)
        {
            Assert.InRange(actual.X, expected.X - Eps, expected.X + Eps);
            Assert.InRange(actual.Y, expected.Y - Eps, expected.Y + Eps);
            Assert.InRange(actual.Z, expected.Z - Eps, expected.Z + Eps);
        }

        // Job: place a part in the scene (matrix math): rotate then translate a point, and undo it
        // with the inverse.
        [Fact]
        public void Matrix_TransformsAPointAndItsInverseUndoesIt()
        {
            BBMatrix44 m = BBMatrix44.RotationZ(Math.PI / 2) * BBMatrix44.Translation(10, 0, 0);
            BBVector3 p = BBVector3.TransformCoordinate(new BBVector3(1, 0, 0), m);
            Near(new BBVector3(10, 1, 0), p);

            BBVector3 back = BBVector3.TransformCoordinate(p, BBMatrix44.Invert(m));
            Near(new BBVector3(1, 0, 0), back);

            // A normal ignores the translation part.
            Near(new BBVector3(0, 1, 0), BBVector3.TransformNormal(new BBVector3(1, 0, 0), m));
        }

        // Job: clip and section with planes: which side a point lies on, where a segment crosses,
        // and how a box lies against the plane.
        [Fact]
        public void Plane_SidesSegmentCrossingAndBoxClassification()
        {
            var plane = new BBPlane(new BBVector3(0, 0, 5), new BBVector3(0, 0, 1)); // z = 5
            Assert.True(BBPlane.DotCoordinate(plane, new BBVector3(0, 0, 7)) > 0);
            Assert.True(BBPlane.DotCoordinate(plane, new BBVector3(0, 0, 2)) < 0);

            Assert.True(BBPlane.Intersects(plane, new BBVector3(1, 1, 0), new BBVector3(1, 1, 10), out BBVector3 hit));
            Near(new BBVector3(1, 1, 5), hit);
            Assert.False(BBPlane.Intersects(plane, new BBVector3(0, 0, 0), new BBVector3(0, 0, 4), out _));

            Assert.Equal(PlaneIntersectionType.Intersecting, BBPlane.Intersects(plane, new BBBoundingBox(new BBVector3(0, 0, 0), new BBVector3(1, 1, 10))));
            Assert.Equal(PlaneIntersectionType.Front, BBPlane.Intersects(plane, new BBBoundingBox(new BBVector3(0, 0, 6), new BBVector3(1, 1, 7))));
            Assert.Equal(PlaneIntersectionType.Back, BBPlane.Intersects(plane, new BBBoundingBox(new BBVector3(0, 0, 0), new BBVector3(1, 1, 1))));
        }

        // Job: bounding boxes of parts (zoom to fit, picking): built from points, grown by union,
        // and tested for containment.
        [Fact]
        public void BoundingBox_FromPointsUnionAndContainment()
        {
            var box = BBBoundingBox.FromPoints(new[] { new BBVector3(1, 2, 3), new BBVector3(-1, 5, 0), new BBVector3(0, 0, 1) });
            Near(new BBVector3(-1, 0, 0), box.Minimum);
            Near(new BBVector3(1, 5, 3), box.Maximum);
            Assert.True(box.Contains(new BBVector3(0, 1, 1)));
            Assert.False(box.Contains(new BBVector3(0, 6, 1)));

            var inner = new BBBoundingBox(new BBVector3(0, 1, 1), new BBVector3(0.5, 2, 2));
            // Contains(a, b) answers whether a lies inside b.
            Assert.Equal(ContainmentType.Contains, BBBoundingBox.Contains(inner, box));
            Assert.Equal(ContainmentType.Disjoint, BBBoundingBox.Contains(box, new BBBoundingBox(new BBVector3(5, 5, 5), new BBVector3(6, 6, 6))));

            box.Union(new BBVector3(4, -2, 0));
            Near(new BBVector3(-1, -2, 0), box.Minimum);
            Near(new BBVector3(4, 5, 3), box.Maximum);
        }

        private sealed class P : ITriangulationVertex
        {
            public P(double x, double y) { Position = new BBVector2(x, y); }
            public BBVector2 Position { get; }
        }

        // Job: meshing a trimmed face: the Delaunay triangulator covers a convex outline with
        // triangles whose areas add up to the outline's area.
        [Fact]
        public void Triangulator_CoversASquareWithTwoTriangles()
        {
            var pts = new List<ITriangulationVertex> { new P(0, 0), new P(1, 0), new P(1, 1), new P(0, 1) };
            var tri = new DelaunayTriangulator(true, pts);
            List<int> idx = tri.Triangulate();

            Assert.Equal(6, idx.Count);
            Assert.All(idx, i => Assert.InRange(i, 0, 3));
            double area = 0;
            for (int t = 0; t < idx.Count; t += 3)
            {
                BBVector2 a = pts[idx[t]].Position, b = pts[idx[t + 1]].Position, c = pts[idx[t + 2]].Position;
                area += Math.Abs(BBVector2.Cross(b - a, c - a)) / 2;
            }
            Assert.InRange(area, 1 - Eps, 1 + Eps);
        }

        // Job: PRC stream I/O: the bit writer's compressed unsigned integers and strings are read
        // back by the reader in the same order.
        [Fact]
        public void Prc_WriterOutputIsReadBackByReader()
        {
            var ms = new MemoryStream();
            var w = new PRCWriter(ms);
            w.WriteUnsignedInteger(0);
            w.WriteUnsignedInteger(1);
            w.WriteUnsignedInteger(300);
            w.WriteUnsignedInteger(uint.MaxValue);
            w.WriteString("Part 1");
            w.WriteString(null);
            w.WriteUncompressedUnsignedInteger(8137);
            w.Close();

            var r = new PRCReader(ms.ToArray());
            Assert.Equal(0u, r.ReadUnsignedInteger());
            Assert.Equal(1u, r.ReadUnsignedInteger());
            Assert.Equal(300u, r.ReadUnsignedInteger());
            Assert.Equal(uint.MaxValue, r.ReadUnsignedInteger());
            Assert.Equal("Part 1", r.ReadString());
            Assert.Null(r.ReadString());
            Assert.Equal(8137u, r.ReadUncompressedUnsignedInteger());
        }

        // Job: U3D export/import: an empty scene is written to a stream and parsed back with its
        // default resources.
        [Fact]
        public void U3d_EmptySceneRoundTripsThroughAStream()
        {
            var scene = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            var ms = new MemoryStream();
            scene.WriteToStream(ms);
            byte[] bytes = ms.ToArray();
            Assert.True(bytes.Length > 4);

            bool cancel = false;
            var read = new U3DFile(new MemoryStream(bytes), ref cancel);
            Assert.True(read.MaterialResourcePalette.ContainsKey(string.Empty));
            Assert.True(read.LitTextureShaderResourcePalette.ContainsKey(string.Empty));
            // The file held no nodes: only the parser's default scene root is there, under both keys.
            Assert.Equal(new[] { "", "PDF3D Scene" }, read.NodePalette.Keys.OrderBy(k => k).ToArray());
            Assert.Same(read.NodePalette[""], read.NodePalette["PDF3D Scene"]);
        }

        // Job: U3D export: part metadata that is not well formed (an item without a value) is
        // written back as it was read, while an edited entry is written with the edit.
        [Fact]
        public void U3d_MetadataThatDoesNotParseIsWrittenBackUnchanged()
        {
            const string original = "<namespace><item name=\"Part\" value=\"A1\"/><item name=\"Note\"/></namespace>";
            var scene = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            var group = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockGroupNode("Solids");
            group.AddMetaData(new U3DMetaData(original));
            var edited = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockGroupNode("Lines");
            var added = new U3DMetaData(new U3DMetaData.RHAdobeMetaDataDict(""));
            added.RHAdobeMetaData["Layer"] = "Red";
            edited.AddMetaData(added);
            scene.NodePalette.Add("Solids", group);
            scene.NodePalette.Add("Lines", edited);

            var ms = new MemoryStream();
            scene.WriteToStream(ms);
            string text = System.Text.Encoding.UTF8.GetString(ms.ToArray());

            Assert.Contains(original, text);
            Assert.Contains("name=\"Layer\" value=\"Red\"", text);

            // The file reads back from its header on, nodes included.
            bool cancel = false;
            var read = new U3DFile(new MemoryStream(ms.ToArray()), ref cancel);
            Assert.True(read.NodePalette.ContainsKey("Solids"));
        }

        // Job: U3D export/import of a view: a three-point perspective view with the screen-units
        // flag set keeps its field of view through a write and a parse.
        [Fact]
        public void U3d_PerspectiveViewWithScreenUnitsKeepsItsFieldOfView()
        {
            var scene = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            scene.ViewNodePalette.Add("View", new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockViewNode("View", "Resource")
            {
                Attributes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockViewNode.ATTRIB_SCREEN_POS_UNITS,
                FieldOFView = 30,
            });
            var ms = new MemoryStream();
            scene.WriteToStream(ms);

            bool cancel = false;
            var read = new U3DFile(new MemoryStream(ms.ToArray()), ref cancel);
            Assert.Equal(30f, read.ViewNodePalette["View"].FieldOFView);
        }

        // Job: U3D export of a light: a light resource made by GetDefault and only named is written
        // and read back, with no attenuation (constant 1, linear and quadratic 0).
        [Fact]
        public void U3d_DefaultLightResourceIsWrittenAndReadBack()
        {
            var scene = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            var light = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLightResource.GetDefault(scene);
            light.SetName("Lamp");
            scene.LightResourcePalette.Add("Lamp", light);
            var ms = new MemoryStream();
            scene.WriteToStream(ms);

            bool cancel = false;
            var read = new U3DFile(new MemoryStream(ms.ToArray()), ref cancel);
            var attenuation = ((Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLightResource)read.LightResourcePalette["Lamp"]).Attenuation;
            Assert.Equal(new[] { 1f, 0f, 0f }, new[] { attenuation.Constant, attenuation.LinearFactor, attenuation.QuadraticFactor });
        }

        // Rule: a cancelled load reads nothing and leaves the scene without palettes.
        [Fact]
        public void U3d_CancelledLoadReadsNothing()
        {
            bool cancel = true;
            var read = new U3DFile(new MemoryStream(new byte[] { 1, 2, 3 }), ref cancel);
            Assert.Null(read.MaterialResourcePalette);
        }

        // Error paths: a singular matrix (a projection flattening z) is refused rather than
        // inverted; a segment lying in the plane has no single crossing point.
        [Fact]
        public void Math_DegenerateCases()
        {
            BBMatrix44 flat = BBMatrix44.Scaling(1, 1, 0);
            Assert.Throws<Exception>(() => BBMatrix44.Invert(flat));

            var plane = new BBPlane(new BBVector3(0, 0, 0), new BBVector3(0, 0, 1));
            Assert.False(BBPlane.Intersects(plane, new BBVector3(0, 0, 0), new BBVector3(1, 0, 0), out _));
        }

        // Job: compare floats at a chosen tolerance: a coarse comparer made for one caller does not
        // loosen the shared comparison every other caller uses.
        [Fact]
        public void FloatComparer_EachKeepsItsOwnPrecision()
        {
            Assert.False(FloatUtil.Equals(1f, 1.5f));
            var coarse = new FloatComparer(1f);
            Assert.True(coarse.Equals(1f, 1.5f));
            Assert.False(FloatUtil.Equals(1f, 1.5f));
        }

        private static double Volume(IList<BBVector3> v, IList<int> idx)
        {
            double sum = 0;
            for (int i = 0; i < idx.Count; i += 3)
            {
                sum += BBVector3.Dot(v[idx[i]], BBVector3.Cross(v[idx[i + 1]], v[idx[i + 2]]));
            }
            return sum / 6;
        }

        // Job: extrude a profile with a hole (IFC extruded solids): a 3 by 3 outline with a 1 by 1
        // hole, extruded by 1, encloses 8, also when the hole is listed before the outline.
        [Fact]
        public void PlaneBuilder_ExtrudedProfileWithItsHoleListedFirst()
        {
            BBVector3 V(double x, double y, double z) => new BBVector3(x, y, z);
            var hole = new List<BBVector3> { V(1, 2, 0), V(2, 2, 0), V(2, 1, 0), V(1, 1, 0) };
            var outline = new List<BBVector3> { V(0, 0, 0), V(3, 0, 0), V(3, 3, 0), V(0, 3, 0) };

            PlaneBuilder.TriangulateExtrudedPlane(new List<List<BBVector3>> { hole, outline }, V(0, 0, 1), 1f, false, out var verts, out var idx);

            Assert.InRange(Volume(verts, idx), 8 - 1e-6, 8 + 1e-6);
        }

        // Job: cross-section a model (the 3D view's cut, Part3DMesh): the boolean operations cut a
        // closed mesh by a half-space and close the cut with a cap; subtracting a solid leaves the
        // rest; a plane that misses the mesh keeps it whole.
        [Fact]
        public void BooleanOps_CutByAPlaneAndSubtractASolid()
        {
            BBVector3 V(double x, double y, double z) => new BBVector3(x, y, z);
            var cube = new[] { V(0, 0, 0), V(1, 0, 0), V(1, 1, 0), V(0, 1, 0), V(0, 0, 1), V(1, 0, 1), V(1, 1, 1), V(0, 1, 1) };
            var tris = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 2, 3, 7, 2, 7, 6, 1, 2, 6, 1, 6, 5, 0, 4, 7, 0, 7, 3 };
            var none = new List<BBVector3[]>();
            var noneIdx = new List<int[]>();

            Mirilix.Core.NORTEVEX.BooleanOps.Context.Subtract(cube, tris, none, noneIdx, new List<BBPlane> { new BBPlane(V(0.5, 0, 0), V(1, 0, 0)) }, out var verts, out var idx);
            Assert.InRange(Volume(verts, idx), 0.5 - 1e-6, 0.5 + 1e-6);

            Mirilix.Core.NORTEVEX.BooleanOps.Context.Subtract(cube, tris, none, noneIdx, new List<BBPlane> { new BBPlane(V(-1, 0, 0), V(1, 0, 0)) }, out verts, out idx);
            Assert.InRange(Volume(verts, idx), 1 - 1e-6, 1 + 1e-6);

            var corner = cube.Select(v => V(v.X + 0.5, v.Y + 0.5, v.Z + 0.5)).ToArray();
            Mirilix.Core.NORTEVEX.BooleanOps.Context.Subtract(cube, tris, new List<BBVector3[]> { corner }, new List<int[]> { tris }, out verts, out idx);
            Assert.InRange(Volume(verts, idx), 0.875 - 1e-6, 0.875 + 1e-6);
        }

        // Job: combine two solids (boolean union and intersection): solids that lie apart keep
        // both in the union, and their intersection is empty.
        [Fact]
        public void BooleanOps_UnionAndIntersectOfSolidsThatLieApart()
        {
            BBVector3 V(double x, double y, double z) => new BBVector3(x, y, z);
            var cube = new[] { V(0, 0, 0), V(1, 0, 0), V(1, 1, 0), V(0, 1, 0), V(0, 0, 1), V(1, 0, 1), V(1, 1, 1), V(0, 1, 1) };
            var tris = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 2, 3, 7, 2, 7, 6, 1, 2, 6, 1, 6, 5, 0, 4, 7, 0, 7, 3 };
            var far = cube.Select(v => V(v.X + 5, v.Y, v.Z)).ToArray();

            var verts = cube;
            var idx = tris;
            Assert.True(Mirilix.Core.NORTEVEX.BooleanOps.MeshUtility.Union(ref verts, ref idx, far, tris));
            Assert.InRange(Volume(verts, idx), 2 - 1e-6, 2 + 1e-6);

            verts = cube;
            idx = tris;
            Mirilix.Core.NORTEVEX.BooleanOps.MeshUtility.Intersect(ref verts, ref idx, far, tris);
            Assert.Empty(idx);
        }

        // Job: orient the 3D camera (quaternion math): a quaternion times its inverse is the
        // identity, also when it is not of unit length.
        [Fact]
        public void Quaternion_TimesItsInverseIsTheIdentity()
        {
            var q = new BBQuaternion(1, 2, 3, 4);
            var inverse = q;
            inverse.Invert();
            BBQuaternion product = BBQuaternion.Multiply(q, inverse);
            Assert.InRange(product.W, 1 - Eps, 1 + Eps);
            Assert.InRange(product.X, -Eps, Eps);
            Assert.InRange(product.Y, -Eps, Eps);
            Assert.InRange(product.Z, -Eps, Eps);
        }

        // Job: pick the nearest part under the cursor (ray casting): a box behind the ray's origin
        // is a miss at distance double.MaxValue, and a vector compared with another kind of
        // object is simply not equal.
        [Fact]
        public void Ray_BoxBehindTheOriginIsAMissAndVectorEqualsOtherTypes()
        {
            var ray = new BBRay(new BBVector3(0, 0, 0), new BBVector3(1, 0, 0));
            Assert.False(ray.Intersect(new BBBoundingBox(new BBVector3(-5, -1, -1), new BBVector3(-3, 1, 1)), out double distance));
            Assert.Equal(double.MaxValue, distance);

            Assert.False(new BBVector3(1, 2, 3).Equals((object)"1, 2, 3"));
        }

        // Job: shade a PRC cone face: on a cone of radius 1 at v = 0 and half-angle 30 degrees,
        // the normal at u = 0, v = 1 is perpendicular to the slant and points away from the axis.
        [Fact]
        public void PrcCone_NormalIsPerpendicularToTheSlantAndPointsOutward()
        {
            var uv = new PRCSurfaceUVParameterization();
            typeof(PRCSurfaceUVParameterization).GetProperty("ParameterizationOnUCoeffA").SetValue(uv, 1.0);
            typeof(PRCSurfaceUVParameterization).GetProperty("ParameterizationOnVCoeffA").SetValue(uv, 1.0);
            var cone = new PRCSurfaceCone();
            typeof(PRCSurfaceCone).GetProperty("Transform").SetValue(cone, new PRCSurfaceTransformation());
            typeof(PRCSurfaceCone).GetProperty("UVParameterization").SetValue(cone, uv);
            typeof(PRCSurfaceCone).GetProperty("BottomRadius").SetValue(cone, 1.0);
            typeof(PRCSurfaceCone).GetProperty("SemiAngle").SetValue(cone, Math.PI / 6);

            var normal = (BBVector3)Internals.Call(cone, "GetNormal", 0.0, 1.0);

            Near(new BBVector3(Math.Cos(Math.PI / 6), 0, -0.5), normal);
        }
    }
}
