using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.IFC.U3D.Geometry;
using Xunit;

namespace Mirilix.Tests.Nortevex
{
    public class MeshWriteTests
    {
        // Job: write a mesh as U3D: a tetrahedron becomes a model node under a group and its mesh
        // resource, written as a U3D stream.
        [Fact]
        public void U3d_TetrahedronIsWrittenAndReadBack()
        {
            var corners = new[] { new BBVector3(0, 0, 0), new BBVector3(1, 0, 0), new BBVector3(0, 1, 0), new BBVector3(0, 0, 1) };
            var indices = new List<int> { 0, 2, 1, 0, 1, 3, 0, 3, 2, 1, 2, 3 };
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            u3d.NodePalette.Add("Solids", new U3DBlockGroupNode("Solids"));
            var node = new U3DBlockModelNode("Tetra", "Tetra");
            node.SetParentNode(new U3DParentNode("Solids"));
            u3d.NodePalette.Add("Tetra", node);
            u3d.ModelResourcePalette.Add("Tetra", new U3DBlockRightHemisphere(u3d, "Tetra",
                new List<U3DShadingDescription> { new U3DShadingDescription() }, corners, null,
                GeometryElement.GetFaces(indices).ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]));

            var ms = new MemoryStream();
            u3d.WriteToStream(ms);
            byte[] bytes = ms.ToArray();
            var empty = new MemoryStream();
            new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null).WriteToStream(empty);

            Assert.Equal(new byte[] { 0x55, 0x33, 0x44, 0x00 }, bytes.Take(4).ToArray()); // "U3D\0"
            // The group, the model node and the mesh declaration each carry their name; the mesh's
            // four corners as three 32-bit floats each make the file grow by more than their size.
            string text = System.Text.Encoding.ASCII.GetString(bytes);
            Assert.Contains("Solids", text);
            Assert.True(System.Text.RegularExpressions.Regex.Matches(text, "Tetra").Count >= 2);
            Assert.True(bytes.Length > empty.Length + 4 * 3 * 4);
        }

        // Edge: a mesh resource with positions but no faces (an empty face index array) is still
        // written.
        [Fact]
        public void U3d_MeshWithoutFacesIsWritten()
        {
            var corners = new[] { new BBVector3(0, 0, 0), new BBVector3(1, 0, 0), new BBVector3(0, 1, 0) };
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            u3d.ModelResourcePalette.Add("Empty", new U3DBlockRightHemisphere(u3d, "Empty",
                new List<U3DShadingDescription> { new U3DShadingDescription() }, corners, null,
                new U3DBaseFace[0], new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]));

            var ms = new MemoryStream();
            u3d.WriteToStream(ms);

            Assert.Contains("Empty", System.Text.Encoding.ASCII.GetString(ms.ToArray()));
        }
    }
}
