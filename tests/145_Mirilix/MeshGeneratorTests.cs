using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The 3D export's mesh step (145's MeshGenerator): the exporter hands it the collected vertices and triangle
    // indexes of an entity, and it builds the U3D mesh resource that the scene writes.
    public class MeshGeneratorTests
    {
        private static readonly List<Point3d> Square = new List<Point3d>
            { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0), new Point3d(0, 2, 1) };

        [Fact]
        public void TwoTrianglesBecomeAMeshResourceThatTheSceneWrites()
        {
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            var mesh = new MeshGenerator().CreateU3dMesh(u3d, "Slab", Square, new List<int> { 0, 1, 2, 0, 2, 3 }, false,
                Matrix3d.Identity, new U3DShadingDescription());

            Assert.Equal("Slab", mesh.Name);
            Assert.Equal(new[] { 0.0, 2, 2, 0 }, mesh.Positions.Select(p => p.X).ToArray());
            Assert.Equal(new[] { 0.0, 0, 0, 1 }, mesh.Positions.Select(p => p.Z).ToArray());

            var empty = new MemoryStream();
            new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null).WriteToStream(empty);
            u3d.ModelResourcePalette.Add("Slab", mesh);
            var written = new MemoryStream();
            u3d.WriteToStream(written);
            Assert.True(written.Length > empty.Length);
        }

        // Indexes must hold whole triangles: a trailing partial one is read past the end of the list.
        [Fact]
        public void APartialTriangleIsRejected()
        {
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            Assert.Throws<ArgumentOutOfRangeException>(() => new MeshGenerator().CreateU3dMesh(u3d, "Bad", Square,
                new List<int> { 0, 1, 2, 0, 2, 3, 1 }, false, Matrix3d.Identity, new U3DShadingDescription()));
        }
    }
}
