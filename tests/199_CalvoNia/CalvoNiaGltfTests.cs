using System;
using System.IO;
using System.Linq;
using CalvoNia.Utils;
using SharpGLTF.Schema2;
using Xunit;

namespace Mirilix.Tests.CalvoNia
{
    public class CalvoNiaGltfTests
    {
        // The 3D model's glTF file: each saved geometry becomes a node holding its triangles, in its
        // color, with the Revit transparency turned into the glTF alpha.
        [Fact]
        public void WritesEachSavedGeometryAsAColoredTriangleMeshToTheGlbFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "g19-model-" + Guid.NewGuid().ToString("N") + ".glb");
            try
            {
                var translator = new RvtTranslator_glTF_Cpp();
                translator.SetGltfFile(file, file.Length);
                translator.SaveGeometry("wall-1", 3, new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 }, 3, new[] { 0, 1, 2 }, 1, 0, 0, 0.25f);
                // no points: nothing is handed to the writer
                translator.SaveGeometry("empty", 0, new float[0], 0, new int[0], 0, 1, 0, 0);
                translator.WriteGltfFile();

                ModelRoot model = ModelRoot.Load(file);
                Node node = model.LogicalNodes.Single();
                Assert.Equal("wall-1", node.Name);
                MeshPrimitive primitive = node.Mesh.Primitives.Single();
                Assert.Equal(new[] { 0f, 1f, 0f }, primitive.GetVertexAccessor("POSITION").AsVector3Array()[2].ToArray3());
                var color = primitive.Material.FindChannel("BaseColor").Value.Parameter;
                Assert.Equal(1f, color.X);
                Assert.Equal(0.75f, color.W, 3);
            }
            finally { File.Delete(file); }
        }
    }

    static class VectorExtensions
    {
        public static float[] ToArray3(this System.Numerics.Vector3 v) => new[] { v.X, v.Y, v.Z };
    }
}
