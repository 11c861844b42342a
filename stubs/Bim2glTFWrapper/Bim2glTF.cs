// Stand-in for the Bim2glTF writer of Bim2glTFWrapper (the product's C++/CLI glTF writer): the members
// that 199's RvtTranslator_glTF_Cpp calls. Each saved geometry becomes a node with one triangle mesh in
// its color; WriteglTFFile writes them with SharpGLTF (binary .glb when the file name says so, else
// .gltf with its buffer beside it).
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;
using SharpGLTF.Schema2;

namespace Bim2glTFWrapper
{
    public class Bim2glTF
    {
        class Geometry
        {
            public string Id;
            public Vector3[] Positions;
            public Vector4 Color;
        }

        string fileName;
        readonly List<Geometry> geometries = new List<Geometry>();

        /// <summary>
        /// Starts a new file: the name is an ASCII, zero-terminated string.
        /// </summary>
        public unsafe void Initialize(sbyte* filename)
        {
            fileName = Marshal.PtrToStringAnsi((IntPtr)filename);
            geometries.Clear();
        }

        /// <summary>
        /// Saves one geometry: tuplesize points (x, y, z floats), every three of them a triangle, in
        /// the color r, g, b with alpha a (1 opaque, 0 clear).
        /// </summary>
        public unsafe void SaveGeometry(sbyte* repguid, uint tuplesize, float* points, float r, float g, float b, float a)
        {
            var positions = new Vector3[tuplesize - tuplesize % 3];
            for (int i = 0; i < positions.Length; i++)
                positions[i] = new Vector3(points[3 * i], points[3 * i + 1], points[3 * i + 2]);
            geometries.Add(new Geometry { Id = Marshal.PtrToStringAnsi((IntPtr)repguid), Positions = positions, Color = new Vector4(r, g, b, a) });
        }

        public void WriteglTFFile()
        {
            ModelRoot model = ModelRoot.CreateModel();
            Scene scene = model.UseScene("default");
            foreach (Geometry geometry in geometries)
            {
                if (geometry.Positions.Length == 0)
                    continue;

                Material material = model.CreateMaterial(geometry.Id);
                material.InitializePBRMetallicRoughness();
                MaterialChannel baseColor = material.FindChannel("BaseColor").Value;
                baseColor.Parameter = geometry.Color;
                if (geometry.Color.W < 1)
                    material.Alpha = AlphaMode.BLEND;

                Mesh mesh = model.CreateMesh(geometry.Id);
                MeshPrimitive primitive = mesh.CreatePrimitive();
                Accessor positions = model.CreateAccessor();
                positions.SetVertexData(model.UseBufferView(ToBytes(geometry.Positions), 0, null, 0, BufferMode.ARRAY_BUFFER), 0, geometry.Positions.Length, DimensionType.VEC3, EncodingType.FLOAT, false);
                primitive.SetVertexAccessor("POSITION", positions);
                primitive.DrawPrimitiveType = PrimitiveType.TRIANGLES;
                primitive.Material = material;

                scene.CreateNode(geometry.Id).Mesh = mesh;
            }

            if (fileName.EndsWith(".glb", StringComparison.OrdinalIgnoreCase))
                model.SaveGLB(fileName);
            else
                model.SaveGLTF(fileName);
        }

        static byte[] ToBytes(Vector3[] positions)
        {
            var bytes = new byte[positions.Length * 12];
            for (int i = 0; i < positions.Length; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(positions[i].X), 0, bytes, i * 12, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(positions[i].Y), 0, bytes, i * 12 + 4, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(positions[i].Z), 0, bytes, i * 12 + 8, 4);
            }
            return bytes;
        }
    }
}
