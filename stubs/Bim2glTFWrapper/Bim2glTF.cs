// Stand-in for the Bim2glTF writer of Bim2glTFWrapper (the product's C++/CLI glTF writer): the members
// that 199's RvtTranslator_glTF_Cpp and RvtTranslator call. Each saved geometry is one triangle mesh in
// its color; each entity placement of it (SaveEntityGeometryId) is a node with its matrix, and a geometry
// placed nowhere is a node of its own. WriteglTFFile writes them with SharpGLTF (binary .glb when the file name says so, else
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

        class Placement
        {
            public string EntityId;
            public string GeometryId;
            public Matrix4x4 Matrix;
        }

        string fileName;
        readonly List<Geometry> geometries = new List<Geometry>();
        readonly List<Placement> placements = new List<Placement>();
        readonly List<string> rooms = new List<string>();

        /// <summary>
        /// Starts a new file: the name is an ASCII, zero-terminated string.
        /// </summary>
        public unsafe void Initialize(sbyte* filename)
        {
            fileName = Marshal.PtrToStringAnsi((IntPtr)filename);
            ClearData();
        }

        /// <summary>
        /// Drops the geometries, placements and rooms saved so far.
        /// </summary>
        public void ClearData()
        {
            geometries.Clear();
            placements.Clear();
            rooms.Clear();
        }

        public unsafe void AddRoom(sbyte* id)
        {
            rooms.Add(Marshal.PtrToStringAnsi((IntPtr)id));
        }

        /// <summary>
        /// Places a saved geometry in an entity with a column-major 4x4 matrix (translation in m12..m14).
        /// </summary>
        public unsafe void SaveEntityGeometryId(sbyte* entityid, sbyte* geomid,
            float m0, float m1, float m2, float m3, float m4, float m5, float m6, float m7,
            float m8, float m9, float m10, float m11, float m12, float m13, float m14, float m15)
        {
            placements.Add(new Placement
            {
                EntityId = Marshal.PtrToStringAnsi((IntPtr)entityid),
                GeometryId = Marshal.PtrToStringAnsi((IntPtr)geomid),
                Matrix = new Matrix4x4(m0, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10, m11, m12, m13, m14, m15)
            });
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

                List<Placement> placed = placements.FindAll(p => p.GeometryId == geometry.Id);
                if (placed.Count == 0)
                    scene.CreateNode(geometry.Id).Mesh = mesh;
                foreach (Placement placement in placed)
                {
                    Node node = scene.CreateNode(placement.EntityId);
                    node.Mesh = mesh;
                    node.LocalMatrix = placement.Matrix;
                }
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
