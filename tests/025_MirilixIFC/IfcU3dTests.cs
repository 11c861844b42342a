using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.U3D;
using Mirilix.IFC.U3D.Geometry;
using Xunit;

namespace Mirilix.Tests.Ifc
{
    public class IfcU3dTests
    {
        private static List<IFCBasicObject> LoadObjects()
        {
            string path = SampleIfc.WriteTemp();
            try
            {
                var file = new IFCFile();
                file.LoadFromFile(path);
                return file.IFCObjects;
            }
            finally { File.Delete(path); }
        }

        // Job (026): turn the model into a U3D scene, as Ifc2U3DConverter.Convert does after loading
        // (Convert itself also asks the program's UtilitiesFactory.Worker for a file-source factory):
        // products become model nodes grouped by type, with a mesh and a material, and the scene is
        // written as a U3D stream.
        [Fact]
        public void Convert_WallBecomesAModelNodeWithMeshAndMaterial()
        {
            List<IFCBasicObject> objects = LoadObjects();
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            u3d.NodePalette.Add("All", new U3DBlockGroupNode("All"));
            var converter = new Ifc2U3DConverter();
            var processed = new List<IFCBasicObject>();
            converter.IfcObjectProcessed += (o, i, n) => processed.Add(o);

            converter.AddObjects(u3d, objects, "All");

            // Only products are processed (the site and the wall), and the list is emptied as it goes.
            Assert.Equal(new[] { typeof(IfcSite), typeof(IfcWallStandardCase) }, processed.Select(o => o.GetType()).ToArray());
            Assert.All(objects, Assert.Null);
            // The site has no shape: only the wall gets a node, under a group named after its type.
            Assert.Equal(new[] { "'Wall' - 24", "All", "WallStandardCase" }, u3d.NodePalette.Keys.OrderBy(k => k, System.StringComparer.Ordinal).ToArray());
            Assert.IsType<U3DBlockModelNode>(u3d.NodePalette["'Wall' - 24"]);
            Assert.IsType<U3DBlockRightHemisphere>(u3d.ModelResourcePalette["'Wall' - 24"]);
            Assert.True(u3d.MaterialResourcePalette.ContainsKey("material_0"));

            var ms = new MemoryStream();
            u3d.WriteToStream(ms);
            byte[] bytes = ms.ToArray();
            Assert.Equal(new byte[] { 0x55, 0x33, 0x44, 0x00 }, bytes.Take(4).ToArray()); // "U3D\0"
            var empty = new MemoryStream();
            new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null).WriteToStream(empty);
            Assert.True(bytes.Length > empty.Length + 200);

            // The whole job as the program runs it, once its utilities factory is started: an IFC file
            // in, a U3D file of the same scene out.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string ifcPath = SampleIfc.WriteTemp(), u3dPath = Path.GetTempFileName();
            try
            {
                new Ifc2U3DConverter().Convert(ifcPath, u3dPath);
                Assert.Equal(bytes, File.ReadAllBytes(u3dPath));
            }
            finally { File.Delete(ifcPath); File.Delete(u3dPath); }
        }

        // Rule the mesh rests on: the extruded rectangle becomes a closed box of the profile's size
        // (4000 x 200, centred on the profile's placement) and the extrusion depth (3000).
        [Fact]
        public void Geometry_ExtrudedRectangleGivesTheBox()
        {
            IfcWallStandardCase wall = LoadObjects().OfType<IfcWallStandardCase>().Single();
            // As the converter does: the representation's geometry tree, flattened to its meshes.
            GeometryElement geometry = GeometryElement.GetGeometryList(GeometryElement.GetGeometry(wall.Representation.Representations.Single())).Single();
            List<BBVector3> v = geometry.Vertices;
            Assert.NotEmpty(geometry.VertexIndices);
            Assert.Equal(0, geometry.VertexIndices.Count % 3);
            Assert.Equal(-2000, v.Min(p => p.X), 3);
            Assert.Equal(2000, v.Max(p => p.X), 3);
            Assert.Equal(-100, v.Min(p => p.Y), 3);
            Assert.Equal(100, v.Max(p => p.Y), 3);
            Assert.Equal(0, v.Min(p => p.Z), 3);
            Assert.Equal(3000, v.Max(p => p.Z), 3);
        }

        // A 2D placement becomes the matrix of its axes and location: ref direction (0,1) at (5,7)
        // gives X = (0,1), Y = (-1,0) and the translation (5,7).
        [Fact]
        public void Geometry_Axis2Placement2DGivesItsMatrix()
        {
            var placement = new IfcAxis2Placement2D { Location = new IfcCartesianPoint(5, 7), RefDirection = new IfcDirection { DirectionRatios = new List<double> { 0, 1 } } };
            BBMatrix44 m = PlacementProbe.Convert(placement);
            Assert.Equal(new double[] { 0, 1, -1, 0, 5, 7 }, new[] { m.M11, m.M12, m.M21, m.M22, m.M41, m.M42 });
        }

        private class PlacementProbe : Mirilix.IFC.U3D.Geometry.Builder.BoundFace
        {
            public static BBMatrix44 Convert(IfcAxis2Placement2D placement)
            {
                convertIfcAxis2Placement2D(placement, out BBMatrix44 matrix);
                return matrix;
            }
        }
    }
}
