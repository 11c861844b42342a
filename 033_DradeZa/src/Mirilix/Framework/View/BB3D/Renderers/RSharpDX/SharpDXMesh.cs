/*
 * Uploads per-vertex positions, normals, texture coordinates, diffuse and specular colours into
 * Direct3D 11 vertex and index buffers through SharpDX, then reads them back for drawing, export
 * to U3D face data, ray picking and outline drawing. Each public constructor fills an array of one
 * interleaved vertex struct and passes it to CreateAllBuffers, which groups triangles by
 * attribute, packs the referenced vertices and splits the data into containers that stay within
 * the renderer's per-buffer limits. Every GPU read copies a buffer into a CPU-readable staging
 * buffer and maps it while holding the renderer's sync object. The readers depend on
 * m_VertexStride and m_ShadingMode matching the struct the constructor chose. DrawOutlineBuffer
 * builds its line or adjacency buffers through BuildLineBuffers the first time it is called and
 * again whenever m_OutlineBuffer is false.
 */
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Util._3D.Processing;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
    /// <summary>
    /// A mesh whose geometry lives only in GPU buffers. It keeps no CPU copy of vertices or
    /// indices, so every query (GetIndices, GetBBVertices, Intersects, GetU3DFaces) reads the data
    /// back from the device and needs a live renderer Device and Context.
    /// </summary>
    public class SharpDXMesh : A3DMesh
    {
        public override A3DRenderer Renderer { get { return m_Renderer; } }

        /// <summary>
        /// Renderer that owns the Device, Context and sync object behind every buffer of this mesh.
        /// Each constructor sets it first, because the buffer creation methods read its Device and
        /// lock on its sync object.
        /// </summary>
        private SharpDXRenderer m_Renderer = null;
        /// <summary>
        /// Records which vertex struct the buffers hold. HasDiffuse, HasSpecular, HasTexture and
        /// GetU3DFaces switch on it, and Draw and DrawOutlineBuffer pass it to shader selection. A
        /// constructor that returns early leaves it at the enum's default value.
        /// </summary>
        private SharpDXShaderBank.ShaderType m_ShadingMode;
        /// <summary>
        /// One entry per vertex chunk built by CreateAllBuffers. It stays null when a constructor
        /// returns early or the Device is null. VertexCount, IndexCount, Draw and Dispose check for
        /// null; FaceCount, GetIndices, GetAttributes and the GetU3DFaces readers iterate it
        /// directly, so they expect a mesh whose buffers were built.
        /// </summary>
        private VertexBufferContainer[] m_VertexBuffers;

        // Line
        private int m_VertexStride;
        /// <summary>
        /// False after construction or cloning, set true only at the end of BuildLineBuffers. While
        /// it is false, DrawOutlineBuffer rebuilds the outline data before drawing.
        /// </summary>
        private bool m_OutlineBuffer;
        /// <summary>
        /// On feature level 9 this holds line-list vertex buffers; otherwise it holds a single
        /// index buffer of triangle-with-adjacency indices. BuildLineBuffers fills it and Dispose
        /// releases it.
        /// </summary>
        private List<SharpDX.Direct3D11.Buffer> m_LineVertexBuffers;
        /// <summary>
        /// Runs parallel to m_LineVertexBuffers: for each buffer, the vertex count passed to Draw
        /// on feature level 9, or the index count passed to DrawIndexed otherwise.
        /// </summary>
        private List<int> m_LineVertexLengths;
        /// <summary>
        /// Line colour baked into the feature-level-9 line vertices. DrawOutlineBuffer compares it
        /// with the current colour and rebuilds those vertices when the two differ.
        /// </summary>
        private int m_LastVertexLineColor;

        #region definitions

        /// <summary>
        /// A class rather than a struct, so Dispose and the clone constructor can change its fields
        /// through the array element or a foreach variable and the change persists.
        /// </summary>
        private class VertexBufferContainer
        {
            /// <summary>
            /// Default-usage GPU buffer; CPU reads of it go through a staging copy.
            /// </summary>
            public SharpDX.Direct3D11.Buffer VertexBuffer;
            /// <summary>
            /// Number of vertices in VertexBuffer. GetIndices adds the running sum of earlier
            /// containers' counts to turn the local indices into global ones.
            /// </summary>
            public int Count;
            /// <summary>
            /// Index buffers whose values are local to this container's VertexBuffer, starting at
            /// 0. CreateAllBuffers gives each buffer triangles of a single attribute.
            /// </summary>
            public IndexBufferContainer[] IndexBuffers;
        }

        /// <summary>
        /// Total vertices across all containers, or 0 before buffers exist. It sizes the arrays and
        /// capacities in GetBBVertices, GetCommonPoints and the GetU3DFaces readers.
        /// </summary>
        private int VertexCount { get { if (m_VertexBuffers != null) return m_VertexBuffers.Sum((a) => a.Count); else return 0; } }
        /// <summary>
        /// Total indices across all containers' index buffers; GetIndices sizes its result with it.
        /// </summary>
        private int IndexCount { get { if (m_VertexBuffers != null) return m_VertexBuffers.Sum((a) => a.IndexBuffers.Sum((b) => b.Count)); else return 0; } }

        /// <summary>
        /// A struct, so foreach loops over IndexBuffers get copies. The clone constructor therefore
        /// writes its fields through copy.IndexBuffers[j] on the array element itself.
        /// </summary>
        private struct IndexBufferContainer
        {
            public SharpDX.Direct3D11.Buffer IndexBuffer;
            /// <summary>
            /// R16_UInt on feature level 9_1, R32_UInt otherwise. Readers derive the element size
            /// from it: 2 bytes for R16_UInt, 4 for anything else.
            /// </summary>
            public SharpDX.DXGI.Format Format;
            /// <summary>
            /// Number of indices, three per triangle. FaceCount and GetAttributes divide or step it
            /// by 3.
            /// </summary>
            public int Count;
            /// <summary>
            /// Attribute key of every triangle in this buffer. Draw uses it to pick an entry of
            /// pShaders, and GetAttributes repeats it once per face.
            /// </summary>
            public int AttributeIndex;
        }

        /// <summary>
        /// The field order of these structs fixes the interleaved byte layout. The readback code
        /// reads fields in the same order (position, normal, texture coordinate, diffuse, specular)
        /// by sequential reads from each vertex's start, so reordering fields would misalign every
        /// reader.
        /// </summary>
        private struct VertexPN
        {
            public Vector3 Position;
            public Vector3 Normal;
        }

        /// <summary>
        /// Position and normal followed by a diffuse Color4, read back with ReadColor4 after the
        /// two Vector3 values.
        /// </summary>
        private struct VertexPND
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Color4 Diffuse;
        }

        /// <summary>
        /// Adds a specular Color4 after diffuse; GetU3DFacesPNDS reads the two colours in that
        /// order.
        /// </summary>
        private struct VertexPNDS
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Color4 Diffuse;
            public Color4 Specular;
        }

        /// <summary>
        /// The texture coordinate is a Vector2 right after the normal, so ParseU3DTexCoord must
        /// consume exactly two floats for later fields to line up.
        /// </summary>
        private struct VertexPNT
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TexCoord;
        }

        /// <summary>
        /// The diffuse colour follows the Vector2 texture coordinate, matching the read order in
        /// GetU3DFacesPNTD.
        /// </summary>
        private struct VertexPNTD
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TexCoord;
            public Color4 Diffuse;
        }

        /// <summary>
        /// Texture coordinate, diffuse and specular in that order, matching the reads in
        /// GetU3DFacesPNTDS.
        /// </summary>
        private struct VertexPNTDS
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TexCoord;
            public Color4 Diffuse;
            public Color4 Specular;
        };
        #endregion

        /// <summary>
        /// Copies the four channels one by one into SharpDX's Color4 in red, green, blue, alpha
        /// order.
        /// </summary>
        private static Color4 ToColor4(BBColor4 pColor)
        {
            return new Color4(pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha);
        }

        /// <summary>
        /// Builds a position-and-normal mesh. pIndexBuffer must be non-null and holds three indices
        /// per triangle; pAttributeBuffer, when its length equals the triangle count, assigns each
        /// triangle an attribute that later selects a shader.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;

            // Integer division drops a partial triangle from the count; 7 indices give 2
            // triangles.
            int triangleCount = pIndexBuffer.Length / 3;

            // With fewer than 3 vertices or no whole triangle, the constructor stops here. No
            // buffers are created, m_VertexBuffers stays null and the stride stays 0, so Draw
            // draws nothing for this mesh.
            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            // The stride must match the struct in the array passed to CreateAllBuffers below,
            // since Draw and every reader use it to step through the vertex buffer.
            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPN>();
            VertexPN[] v = null;
            if (pVertexBuffer.Count != pNormalBuffer.Count)
            {
                //The Mesh data has separate indexes for the position and normal, repack the vertex and normal into a single array
                List<BBVector3> repackedNormal;
                // FlatNormals takes the index buffer by reference and so may replace it. Its
                // output list is read below as interleaved pairs, entry 2i as the position and
                // 2i+1 as the normal of vertex i, so it must hold at least twice the vertex count.
                SharpDXFactory.FlatNormals(pVertexBuffer, ref pIndexBuffer, out repackedNormal);

                // The array keeps the original vertex count; the indices coming back from
                // FlatNormals must stay below it.
                v = new VertexPN[pVertexBuffer.Count];
                for (int i = 0; i < pVertexBuffer.Count; i++)
                {
                    v[i].Position = SharpDXRenderer.ToVector3(repackedNormal[2 * i]);
                    v[i].Normal = SharpDXRenderer.ToVector3(repackedNormal[2 * i + 1]);
                }
            }
            else
            {
                // Position and normal lists have equal length, so vertex i takes the entries with
                // the same index from both.
                v = new VertexPN[pVertexBuffer.Count];
                for (int i = 0; i < pVertexBuffer.Count; i++)
                {
                    v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
            }

            // The triangle count goes in as pMeshCount, which GetAttributeIndices compares with
            // the attribute buffer length to decide whether per-triangle attributes apply.
            CreateAllBuffers<VertexPN>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);

            // Reached only after CreateAllBuffers, so the mode is set only on the path that
            // attempts to build buffers.
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPN;
            m_OutlineBuffer = false;
        }

        /// <summary>
        /// Adds a per-vertex diffuse colour. Unlike the first constructor, a normal list whose
        /// length differs from the vertex list gives zero normals instead of repacking.
        /// pDiffuseBuffer needs at least one entry per vertex.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBColor4> pDiffuseBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;

            int triangleCount = pIndexBuffer.Length / 3;

            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPND>();
            VertexPND[] v = new VertexPND[pVertexBuffer.Count];
            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                // The normal list counts as usable only when its length matches the vertex list
                // exactly; otherwise every vertex gets Vector3.Zero rather than a partial copy.
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                {
                    v[i].Normal = Vector3.Zero;
                }
                else
                {
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
                // Indexed by vertex, so a diffuse list shorter than the vertex list throws here.
                v[i].Diffuse = ToColor4(pDiffuseBuffer[i]);
            }

            CreateAllBuffers<VertexPND>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPND;
            m_OutlineBuffer = false;
        }

        /// <summary>
        /// Position, normal, diffuse and specular per vertex. Both colour lists need one entry per
        /// vertex, and the normal rule is the same as the diffuse constructor's.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBColor4> pDiffuseBuffer, List<BBColor4> pSpecularBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;


            int triangleCount = pIndexBuffer.Length / 3;

            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            // VertexPNDS carries two Color4 fields after position and normal, which gives the
            // largest stride among the untextured layouts.
            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPNDS>();
            VertexPNDS[] v = new VertexPNDS[pVertexBuffer.Count];

            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                {
                    v[i].Normal = Vector3.Zero;
                }
                else
                {
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
                v[i].Diffuse = ToColor4(pDiffuseBuffer[i]);
                // Specular is read per vertex just like diffuse, so both lists must be at least as
                // long as the vertex list.
                v[i].Specular = ToColor4(pSpecularBuffer[i]);
            }

            CreateAllBuffers<VertexPNDS>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPNDS;
            m_OutlineBuffer = false;
        }


        /// <summary>
        /// Adds one texture coordinate per vertex; this overload differs from the diffuse one only
        /// by the list's element type, BBVector2 instead of BBColor4.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;

            int triangleCount = pIndexBuffer.Length / 3;

            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPNT>();
            VertexPNT[] v = new VertexPNT[pVertexBuffer.Count];
            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                {
                    v[i].Normal = Vector3.Zero;
                }
                else
                {
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
                // Only two components are stored per vertex, matching the Vector2 field of
                // VertexPNT.
                v[i].TexCoord = SharpDXRenderer.ToVector2(pTexCoords[i]);
            }

            CreateAllBuffers<VertexPNT>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPNT;
            m_OutlineBuffer = false;
        }

        /// <summary>
        /// Textured and diffuse-coloured layout. pTexCoords and pDiffuseBuffer both need one entry
        /// per vertex.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, List<BBColor4> pDiffuseBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;

            int triangleCount = pIndexBuffer.Length / 3;

            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPNTD>();
            VertexPNTD[] v = new VertexPNTD[pVertexBuffer.Count];

            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                {
                    v[i].Normal = Vector3.Zero;
                }
                else
                {
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
                // Texture coordinate first and diffuse second, in the same order as the struct
                // fields.
                v[i].TexCoord = SharpDXRenderer.ToVector2(pTexCoords[i]);
                v[i].Diffuse = ToColor4(pDiffuseBuffer[i]);
            }

            CreateAllBuffers<VertexPNTD>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPNTD;
            m_OutlineBuffer = false;
        }

        /// <summary>
        /// Layout with every per-vertex field: position, normal, texture coordinate, diffuse and
        /// specular.
        /// </summary>
        public SharpDXMesh(SharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, List<BBColor4> pDiffuseBuffer, List<BBColor4> pSpecularBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            m_Renderer = pRenderer;
            int triangleCount = pIndexBuffer.Length / 3;
            if (pVertexBuffer.Count < 3 || triangleCount < 1)
            {
                return;
            }

            m_VertexStride = SharpDX.Utilities.SizeOf<VertexPNTDS>();
            VertexPNTDS[] v = new VertexPNTDS[pVertexBuffer.Count];

            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                v[i].Position = SharpDXRenderer.ToVector3(pVertexBuffer[i]);
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                {
                    v[i].Normal = Vector3.Zero;
                }
                else
                {
                    v[i].Normal = SharpDXRenderer.ToVector3(pNormalBuffer[i]);
                }
                // Every per-vertex list is indexed by the vertex number, so each must be at least
                // as long as pVertexBuffer.
                v[i].TexCoord = SharpDXRenderer.ToVector2(pTexCoords[i]);
                v[i].Diffuse = ToColor4(pDiffuseBuffer[i]);
                v[i].Specular = ToColor4(pSpecularBuffer[i]);
            }

            CreateAllBuffers<VertexPNTDS>(pVertexBuffer.Count, triangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref v);
            m_ShadingMode = SharpDXShaderBank.ShaderType.ModelPNTDS;
            m_OutlineBuffer = false;
        }

        /// <summary>
        /// Clone the given mesh with a new renderer
        /// </summary>
        /// <param name="pRenderer"></param>
        /// <param name="pMesh"></param>
        private SharpDXMesh(SharpDXRenderer pRenderer, SharpDXMesh pMesh)
        {
            // Copies the source mesh's GPU data into buffers created on pRenderer by reading each
            // source buffer back to CPU memory. The source must have built buffers, since its
            // m_VertexBuffers is used without a null check.
            m_Renderer = pRenderer;
            m_VertexStride = pMesh.m_VertexStride;
            // The new array has the source's length. If a source lock check below returns early,
            // the remaining entries stay null.
            m_VertexBuffers = new VertexBufferContainer[pMesh.m_VertexBuffers.Length];
            for (int i = 0; i < pMesh.m_VertexBuffers.Length; i++)
            {
                VertexBufferContainer copy = new VertexBufferContainer();
                VertexBufferContainer container = pMesh.m_VertexBuffers[i];
                // Byte size of the source vertex buffer; 100 VertexPN vertices at 24 bytes each
                // give 2400.
                int length = container.Count * pMesh.m_VertexStride;
                byte[] vertexTemp = new byte[length];

                //Pull the data out of the vertex and index buffers
                lock (pMesh.Renderer.GetSync())
                {
                    // If the source renderer is disposed or lacks a device or context, the
                    // constructor returns with this and any later containers unset.
                    if (pMesh.Renderer.Disposed || pMesh.m_Renderer.Device == null || pMesh.m_Renderer.Context == null)
                    {
                        return;
                    }

                    // A default-usage GPU buffer cannot be mapped for reading, so its contents are
                    // copied into a staging buffer with CPU read access, which is then mapped.
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(pMesh.m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, pMesh.m_VertexStride);

                    // CopyResource needs source and destination of the same size; the staging
                    // buffer is sized as Count times stride for that reason.
                    pMesh.m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                    DataStream datav;
                    pMesh.m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out datav);
                    // The bytes are read, then the buffer is unmapped and the staging buffer
                    // disposed while the source lock is still held.
                    datav.Read(vertexTemp, 0, length);
                    pMesh.m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                    targetVertex.Dispose();
                }

                // The new buffer is created under the target renderer's lock; m_Renderer was set
                // to pRenderer above, so the two refer to the same renderer.
                lock (pRenderer.GetSync())
                {
                    if (pRenderer.Device != null)
                    {
                        // Reuses the source buffer's description, so size, usage and bind flags
                        // match the original.
                        copy.VertexBuffer = SharpDX.Direct3D11.Buffer.Create<byte>(m_Renderer.Device, vertexTemp, container.VertexBuffer.Description);
                    }
                }
                //We can pass the counts forward as they don't change
                copy.Count = container.Count;
                // One index container per source index buffer, in the same order, so each keeps
                // its local indexing into the copied vertex buffer.
                copy.IndexBuffers = new IndexBufferContainer[container.IndexBuffers.Length];
                for (int j = 0; j < container.IndexBuffers.Length; j++)
                {
                    IndexBufferContainer container2 = container.IndexBuffers[j];
                    // Element size follows the stored format; 300 R16_UInt indices need 600 bytes
                    // and 300 R32_UInt indices need 1200.
                    int indexSize = container2.Format == SharpDX.DXGI.Format.R16_UInt ? 2 : 4;
                    length = container2.Count * indexSize;
                    byte[] indexTemp = new byte[length];

                    lock (pMesh.Renderer.GetSync())
                    {
                        // Only the disposed flag is checked here, so this read assumes the device
                        // and context passed the vertex-buffer check above.
                        if (pMesh.Renderer.Disposed)
                        {
                            return;
                        }

                        SharpDX.Direct3D11.Buffer targetIndex = new SharpDX.Direct3D11.Buffer(pMesh.m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, indexSize);

                        pMesh.m_Renderer.Context.CopyResource(container2.IndexBuffer, targetIndex);

                        DataStream datai;
                        pMesh.m_Renderer.Context.MapSubresource(targetIndex, 0, MapMode.Read, MapFlags.None, out datai);
                        datai.Read(indexTemp, 0, length);
                        pMesh.m_Renderer.Context.UnmapSubresource(targetIndex, 0);
                        targetIndex.Dispose();
                    }

                    //Explicit copy
                    copy.IndexBuffers[j].Count = container2.Count;
                    copy.IndexBuffers[j].Format = container2.Format;
                    copy.IndexBuffers[j].AttributeIndex = container2.AttributeIndex;

                    // The index buffer is created under the target renderer's lock. If that
                    // renderer has no device, IndexBuffer stays null while Count, Format and
                    // AttributeIndex are already copied.
                    lock (m_Renderer.GetSync())
                    {
                        if (m_Renderer.Device != null)
                        {
                            copy.IndexBuffers[j].IndexBuffer = SharpDX.Direct3D11.Buffer.Create<byte>(m_Renderer.Device, indexTemp, container2.IndexBuffer.Description);
                        }
                    }
                }
                // The container is stored only after all of its index buffers are done.
                m_VertexBuffers[i] = copy;
            }
            //Explicit copy
            m_ShadingMode = pMesh.m_ShadingMode;
            // Outline buffers are not copied. With the flag false and m_LineVertexBuffers null,
            // the clone builds its own outline data on its first DrawOutlineBuffer call.
            m_OutlineBuffer = false;



        }

        #region Mesh definitions

        /// <summary>
        /// Groups index triples by the attribute of their triangle. For attributes [0, 1, 0] and 9
        /// indices, key 0 receives triangles 0 and 2 (6 indices) and key 1 receives triangle 1 (3
        /// indices).
        /// </summary>
        private Dictionary<uint, List<uint>> GetAttributeIndices(int pMeshCount, ref uint[] pIndexBuffer, ref uint[] pAttributeBuffer)
        {
            Dictionary<uint, List<uint>> attributableIndices = new Dictionary<uint, List<uint>>();
            // Per-triangle attributes apply only when there is exactly one per triangle; a buffer
            // of 4 attributes for 3 triangles is ignored and the whole mesh becomes one group.
            if (pAttributeBuffer != null && pAttributeBuffer.Length == pMeshCount)
            {
                //There is an object attribute association:
                //1 attribute per triangle   
                for (int i = 0; i < pMeshCount; i++)
                {
                    uint attr = pAttributeBuffer[i];
                    List<uint> objInfo = null;
                    if (!attributableIndices.TryGetValue(attr, out objInfo))
                    {
                        //Size initial vertex count for attribute
                        objInfo = new List<uint>(pIndexBuffer.Length);
                        attributableIndices.Add(attr, objInfo);
                    }
                    // Triangle i always takes indices 3i, 3i+1 and 3i+2, so index order inside a
                    // group keeps the original triangle order.
                    objInfo.Add(pIndexBuffer[3 * i]);
                    objInfo.Add(pIndexBuffer[3 * i + 1]);
                    objInfo.Add(pIndexBuffer[3 * i + 2]);
                }
            }
            else
            {
                //No attribute association, assume it's one object
                attributableIndices.Add(0, new List<uint>(pIndexBuffer));
            }

            return attributableIndices;
        }

        /// <summary>
        /// Entry point from the constructors. With no Device it returns before grouping, which
        /// leaves m_VertexBuffers null.
        /// </summary>
        private void CreateAllBuffers<T>(int pVertexCount, int pMeshCount, ref uint[] pIndexBuffer, ref uint[] pAttributeBuffer, ref T[] pVertices)
            where T : struct
        {
            // Checked here because the chunking below calls the buffer creators, and those only
            // create a GPU buffer when a device exists.
            if (m_Renderer.Device == null)
            {
                return;
            }
            // The ref parameters are passed through unchanged.
            Dictionary<uint, List<uint>> attributableIndices = GetAttributeIndices(pMeshCount, ref pIndexBuffer, ref pAttributeBuffer);

            CreateAllBuffers<T>(ref pVertices, ref attributableIndices);
        }

        /// <summary>
        /// Walks each attribute group's triangles and remaps original vertex indices to local ones
        /// through indexMap, so a vertex used by several triangles in one chunk is stored once and
        /// vertices no triangle uses are dropped. Index buffers are flushed when full or when a
        /// group ends; vertex chunks are flushed near the vertex limit, each taking the index
        /// buffers written since the previous flush.
        /// </summary>
        private void CreateAllBuffers<T>(ref T[] pVertices, ref Dictionary<uint, List<uint>> pIndexBuffers)
            where T : struct
        {
            // Despite its name, this is the vertex limit per vertex buffer, used in the chunk
            // check below.
            uint maxIndexCount = m_Renderer.MaxVertexCountPerBuffer;
            // Index limit per index buffer: three indices per primitive. With MaxPrimitiveCount
            // 1000, a buffer is flushed at 3000 indices.
            int maxMaxPrimitiveCount = m_Renderer.MaxPrimitiveCount * 3;

            List<T> packedVertices = new List<T>();
            // Maps an original vertex index to its position in packedVertices. It is reset only
            // when a vertex chunk is flushed, so attribute groups that share a chunk also share
            // packed vertices.
            Dictionary<uint, uint> indexMap = new Dictionary<uint, uint>();

            List<uint> indices = new List<uint>();
            List<VertexBufferContainer> containers = new List<VertexBufferContainer>();

            List<IndexBufferContainer> indexBuffers = new List<IndexBufferContainer>();
            // Declared outside the loop so the final flush after it can tag leftover indices with
            // the last group's key.
            uint attribute = 0;
            foreach (KeyValuePair<uint, List<uint>> pair in pIndexBuffers)
            {
                attribute = pair.Key;
                var ibList = pair.Value;

                for (int n = 0; n < ibList.Count; n += 3)
                {
                    uint v1 = ibList[n];
                    uint v2 = ibList[n + 1];
                    uint v3 = ibList[n + 2];

                    uint mapped = 0;

                    // Each corner reuses its local index if already packed, or appends the vertex
                    // and records the new one. Triangle (7, 3, 9) on an empty map gives local 0,
                    // 1, 2; a following triangle (3, 9, 12) gives 1, 2, 3 and adds one vertex.
                    if (!indexMap.TryGetValue(v1, out mapped))
                    {
                        mapped = (uint)packedVertices.Count;
                        // The original index reads the source array directly, so every index must
                        // be below the vertex array length.
                        packedVertices.Add(pVertices[v1]);
                        indexMap.Add(v1, mapped);
                    }
                    indices.Add(mapped);

                    if (!indexMap.TryGetValue(v2, out mapped))
                    {
                        mapped = (uint)packedVertices.Count;
                        packedVertices.Add(pVertices[v2]);
                        indexMap.Add(v2, mapped);
                    }
                    indices.Add(mapped);

                    if (!indexMap.TryGetValue(v3, out mapped))
                    {
                        mapped = (uint)packedVertices.Count;
                        packedVertices.Add(pVertices[v3]);
                        indexMap.Add(v3, mapped);
                    }
                    indices.Add(mapped);
                    //Check for array size 
                    if (indices.Count == maxMaxPrimitiveCount)
                    {
                        indexBuffers.Add(CreateIndexBuffer(indices.ToArray(), attribute));
                        indices = new List<uint>();
                    }

                    //Check if we've go too deep into memory limits:
                    // and leave room for extra data in the vertex buffer
                    if (packedVertices.Count > maxIndexCount - 3)
                    {
                        // Pending indices are flushed first, so this chunk's index buffers refer
                        // only to the vertices flushed with it.
                        if (indices.Count > 0)
                        {
                            indexBuffers.Add(CreateIndexBuffer(indices.ToArray(), attribute));
                            indices = new List<uint>();
                        }
                        containers.Add(CreateVertexBuffer(packedVertices.ToArray(), indexBuffers.ToArray()));

                        // The new list starts with a capacity of UInt16.MaxValue elements.
                        packedVertices = new List<T>(UInt16.MaxValue);
                        // A fresh map means vertices shared across the chunk boundary are packed
                        // again into the next chunk with new local indices.
                        indexMap = new Dictionary<uint, uint>();
                        indexBuffers = new List<IndexBufferContainer>();
                    }
                }

                //Collect any remaining index data into a buffer
                if (indices.Count > 0)
                {
                    indexBuffers.Add(CreateIndexBuffer(indices.ToArray(), attribute));
                    indices = new List<uint>();
                }
            }

            //Collect any remaining Data into a vertex buffer
            if (packedVertices.Count > 0)
            {
                if (indices.Count > 0)
                {
                    indexBuffers.Add(CreateIndexBuffer(indices.ToArray(), attribute));
                    indices = new List<uint>();
                }
                // Index buffers are flushed above before the container is made, so each container
                // receives only complete, single-attribute buffers.
                containers.Add(CreateVertexBuffer(packedVertices.ToArray(), indexBuffers.ToArray()));

                //Explicitly excise all 
                packedVertices = new List<T>(UInt16.MaxValue);
                indexMap = new Dictionary<uint, uint>();
                indexBuffers = new List<IndexBufferContainer>();
            }

            // Replaces the whole array at once; with no triangles in any group it becomes an empty
            // array rather than null.
            m_VertexBuffers = containers.ToArray();
        }

        /// <summary>
        /// Uploads one index buffer and records its count and attribute. With no Device the
        /// returned container has no GPU buffer but still carries Count and AttributeIndex.
        /// </summary>
        private IndexBufferContainer CreateIndexBuffer(uint[] pBuffer, uint pAttrIndex)
        {
            IndexBufferContainer temp = new IndexBufferContainer();
            lock (m_Renderer.GetSync())
            {
                if (m_Renderer.Device != null)
                {
                    // Only feature level 9_1 gets 16-bit indices; every other level uses 32-bit.
                    if (m_Renderer.Device.FeatureLevel == SharpDX.Direct3D.FeatureLevel.Level_9_1)
                    {
                        //16 bit indexed buffer
                        ushort[] _data = new ushort[pBuffer.Length];
                        int _i = 0;
                        foreach (uint i in pBuffer)
                        {
                            // The cast keeps only the low 16 bits, so on this level local indices
                            // must stay below 65536; CreateAllBuffers bounds them through
                            // MaxVertexCountPerBuffer.
                            _data[_i++] = (ushort)i;
                        }
                        temp.IndexBuffer = SharpDX.Direct3D11.Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, _data);
                        temp.Format = SharpDX.DXGI.Format.R16_UInt;
                    }
                    else
                    {
                        //32 bit indexed buffer
                        temp.IndexBuffer = SharpDX.Direct3D11.Buffer.Create<uint>(m_Renderer.Device, BindFlags.IndexBuffer, pBuffer);
                        temp.Format = SharpDX.DXGI.Format.R32_UInt;
                    }
                }
            }
            // Count and attribute are set outside the lock and even when no buffer was created.
            temp.Count = pBuffer.Length;
            temp.AttributeIndex = (int)pAttrIndex;
            return temp;
        }

        /// <summary>
        /// Uploads an array of the generic vertex struct as one vertex buffer; the buffer's size
        /// follows from the struct's size and the array length.
        /// </summary>
        private VertexBufferContainer CreateVertexBuffer<T>(T[] pVertices, IndexBufferContainer[] pIndexBuffer)
            where T : struct
        {
            VertexBufferContainer temp = new VertexBufferContainer();
            lock (m_Renderer.GetSync())
            {
                if (m_Renderer.Device != null)
                {
                    // Created only when a device exists; otherwise the container keeps a null
                    // buffer with a nonzero Count.
                    temp.VertexBuffer = SharpDX.Direct3D11.Buffer.Create(m_Renderer.Device, BindFlags.VertexBuffer, pVertices);
                }
            }
            temp.Count = pVertices.Length;
            // Copies the incoming array, so the caller can reset its list without affecting the
            // container.
            temp.IndexBuffers = pIndexBuffer.ToArray();
            return temp;
        }

        #endregion

        #region mesh functions
        /// <summary>
        /// Clone the mesh for the given renderer.
        /// </summary>
        /// <param name="pRenderer"></param>
        /// <returns></returns>
        public override A3DMesh Clone(A3DRenderer pRenderer)
        {
            // The cast yields null for a renderer of any other type, and the constructor locks on
            // the renderer it receives, so pRenderer must be a SharpDXRenderer.
            return new SharpDXMesh(pRenderer as SharpDXRenderer, this);
        }

        /// <summary>
        /// Releases every vertex, index and outline buffer and drops the references. A second call
        /// finds m_VertexBuffers and m_LineVertexBuffers null and only sets the disposed flag
        /// again.
        /// </summary>
        public override void Dispose()
        {
            if (m_VertexBuffers != null)
            {
                foreach (VertexBufferContainer container in m_VertexBuffers)
                {
                    if (container.VertexBuffer != null)
                    {
                        // VertexBufferContainer is a class, so clearing its field through the
                        // foreach variable persists, although the whole array is dropped below
                        // anyway.
                        container.VertexBuffer.Dispose();
                    }
                    container.VertexBuffer = null;
                    if (container.IndexBuffers != null)
                    {
                        foreach (IndexBufferContainer buffer in container.IndexBuffers)
                        {
                            if (buffer.IndexBuffer != null)
                            {
                                // The foreach variable is a struct copy; disposing through it
                                // works because IndexBuffer is a reference, but its field cannot
                                // be cleared here, so the array reference is dropped instead.
                                buffer.IndexBuffer.Dispose();
                            }
                        }
                    }
                    container.IndexBuffers = null;

                }
            }
            m_VertexBuffers = null;

            if (m_LineVertexBuffers != null)
            {
                foreach (SharpDX.Direct3D11.Buffer buffer in m_LineVertexBuffers)
                {
                    buffer.Dispose();
                }
                m_LineVertexBuffers.Clear();
            }
            m_LineVertexBuffers = null;
            // Set last, after all buffers have been released.
            m_bDisposed = true;
        }

        /// <summary>
        /// One face per three indices in each buffer; buffers of 6 and 3 indices give 3 faces. It
        /// reads m_VertexBuffers without a null check.
        /// </summary>
        public int FaceCount { get { return m_VertexBuffers.Sum((a) => a.IndexBuffers.Sum((b) => b.Count / 3)); } }

        /// <summary>
        /// True exactly for the four layouts that carry a diffuse colour; each matching case breaks
        /// to the shared return true.
        /// </summary>
        public override bool HasDiffuse
        {
            get
            {
                switch (m_ShadingMode)
                {
                    case SharpDXShaderBank.ShaderType.ModelPND: break;
                    case SharpDXShaderBank.ShaderType.ModelPNDS: break;
                    case SharpDXShaderBank.ShaderType.ModelPNTD: break;
                    case SharpDXShaderBank.ShaderType.ModelPNTDS: break;
                    default:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True only for the two layouts with a specular colour, ModelPNDS and ModelPNTDS.
        /// </summary>
        public override bool HasSpecular
        {
            get
            {
                switch (m_ShadingMode)
                {
                    case SharpDXShaderBank.ShaderType.ModelPNDS: break;
                    case SharpDXShaderBank.ShaderType.ModelPNTDS: break;
                    default:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True for the three layouts that carry a texture coordinate.
        /// </summary>
        public override bool HasTexture
        {
            get
            {
                switch (m_ShadingMode)
                {
                    case SharpDXShaderBank.ShaderType.ModelPNT: break;
                    case SharpDXShaderBank.ShaderType.ModelPNTD: break;
                    case SharpDXShaderBank.ShaderType.ModelPNTDS: break;
                    default:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Dispatches on the vertex layout to the matching reader. Only the textured readers use
        /// pCLODMesh, which supplies the texture-coordinate dimensions; outputs a layout does not
        /// carry stay null.
        /// </summary>
        public override U3DBaseFace[] GetU3DFaces(
            U3DBlockCLODMesh pCLODMesh,
            out BBVector3[] pVertices,
            out BBVector3[] pNormals,
            out BBColor4[] pDiffuseColors,
            out BBColor4[] pSpecularColors,
            out U3DTextureCoord[] pTextureCoords)
        {
            pVertices = null;
            pNormals = null;
            pDiffuseColors = null;
            pSpecularColors = null;
            pTextureCoords = null;
            // All outputs are set to null first, so the default case can return an empty face
            // array with every output null.
            switch (m_ShadingMode)
            {
                case SharpDXShaderBank.ShaderType.ModelPN:
                    return GetU3DFacesPN(out pVertices, out pNormals);
                case SharpDXShaderBank.ShaderType.ModelPND:
                    return GetU3DFacesPND(out pVertices, out pNormals, out pDiffuseColors);
                case SharpDXShaderBank.ShaderType.ModelPNDS:
                    return GetU3DFacesPNDS(out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors);
                case SharpDXShaderBank.ShaderType.ModelPNT:
                    return GetU3DFacesPNT(pCLODMesh, out pVertices, out pNormals, out pTextureCoords);
                case SharpDXShaderBank.ShaderType.ModelPNTD:
                    return GetU3DFacesPNTD(pCLODMesh, out pVertices, out pNormals, out pDiffuseColors, out pTextureCoords);
                case SharpDXShaderBank.ShaderType.ModelPNTDS:
                    return GetU3DFacesPNTDS(pCLODMesh, out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors, out pTextureCoords);
                default:
                    // An unknown mode returns an empty array rather than throwing.
                    return new U3DBaseFace[0];
            }
        }

        /// <summary>
        /// Reads every vertex back and builds deduplicated position and normal tables, keyed with
        /// BBVector3.Comparer. One table index per vertex is recorded, in the same global vertex
        /// order GetIndices uses. Each triangle from GetIndices then maps its three global vertex
        /// indices through those lists into corner indices.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPN(out BBVector3[] pVertices, out BBVector3[] pNormals)
        {
            pVertices = null;
            pNormals = null;

            // Used only as initial capacity for the per-vertex index lists.
            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);

            // Containers are read in array order, so entry n of positionIndices belongs to global
            // vertex n, matching the baseIndex offsets that GetIndices adds.
            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    // Monitor.Enter with lockTaken lets the outer finally release the lock only if
                    // it was actually acquired.
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    // The staging buffer is created inside the lock; any exception after this
                    // point still reaches the inner finally that unmaps and disposes it.
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            // Each vertex starts at i times the stride; only the first two Vector3
                            // fields are read, and the seek skips whatever the layout holds after
                            // them.
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                // A new position takes the current table size as its index, so
                                // indices stay dense from 0. Positions A, B, A give indices 0, 1,
                                // 0.
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion
                        }
                    }
                    finally
                    {
                        // Unmap and dispose run even if a read throws, so the staging buffer is
                        // never left mapped.
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }
            // Each table index recorded above refers to a position in these arrays; the maps only
            // ever gain entries, added in index order, and their keys are enumerated into the
            // arrays here.
            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();

            // Both arrays cover every face in the same order; face number j / 3 selects the
            // attribute, so indices 6 to 8 belong to face 2.
            int[] faceIndices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(faceIndices.Length / 3);
            for (int j = 0; j < faceIndices.Length; j += 3)
            {
                // The attribute index counts original faces, not output faces, so dropping a
                // degenerate face does not shift the attributes of later faces.
                int attributeIndex = j / 3;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[faceIndices[j]];
                corners[0].NormalIndex = (uint)normalIndices[faceIndices[j]];

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[faceIndices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[faceIndices[j + 1]];

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[faceIndices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[faceIndices[j + 2]];

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    // The test compares deduplicated position indices, so two distinct vertices
                    // with identical coordinates also count as degenerate. The returned face count
                    // can therefore be lower than FaceCount.
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }
            }
            return faces.ToArray();
        }

        /// <summary>
        /// Same readback as the position-and-normal reader, plus a diffuse table. Colours are
        /// deduplicated as packed 32-bit values from Color4.ToRgba, so colours that pack to the
        /// same value share one entry.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPND(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors)
        {

            pVertices = null;
            pNormals = null;
            pDiffuseColors = null;


            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            // Keyed by the packed integer instead of the colour struct, so equality is exact on
            // the 8-bit-per-channel value.
            Dictionary<int, int> diffuseMap = new Dictionary<int, int>();
            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);
            List<int> diffuseIndices = new List<int>(baseCount);

            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion

                            #region Diffuse Color
                            // The colour is read right after the two Vector3 fields, at the offset
                            // of VertexPND.Diffuse.
                            Color4 pre = data.ReadColor4();
                            int diffuse = pre.ToRgba();
                            int colorIndex;
                            if (!diffuseMap.TryGetValue(diffuse, out colorIndex))
                            {
                                colorIndex = diffuseMap.Count;
                                diffuseMap[diffuse] = colorIndex;
                            }
                            diffuseIndices.Add(colorIndex);
                            #endregion
                        }
                    }
                    finally
                    {
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }

            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();
            // The colour array is rebuilt from the packed integers in the map's key order, the
            // same order the diffuse indices were assigned in.
            pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
            int index = 0;
            foreach (int intColor in diffuseMap.Keys)
            {
                pDiffuseColors[index++] = new BBColor4(intColor);
            }
            int[] indices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(indices.Length / 3);
            for (int j = 0; j < indices.Length; j += 3)
            {
                int attributeIndex = j / 3;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[indices[j]];
                corners[0].NormalIndex = (uint)normalIndices[indices[j]];
                corners[0].DiffuseColorIndex = (uint)diffuseIndices[indices[j]];

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[indices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[indices[j + 1]];
                corners[1].DiffuseColorIndex = (uint)diffuseIndices[indices[j + 1]];

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[indices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[indices[j + 2]];
                corners[2].DiffuseColorIndex = (uint)diffuseIndices[indices[j + 2]];

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }

            }
            return faces.ToArray();
        }

        /// <summary>
        /// Reads the diffuse-and-specular layout, keeping a separate deduplicated table and
        /// per-vertex index list for each colour.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPNDS(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors)
        {
            pVertices = null;
            pNormals = null;
            pDiffuseColors = null;
            pSpecularColors = null;

            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);

            Dictionary<int, int> diffuseMap = new Dictionary<int, int>();
            Dictionary<int, int> specularMap = new Dictionary<int, int>();
            List<int> diffuseIndices = new List<int>(baseCount);
            List<int> specularIndices = new List<int>(baseCount);

            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion

                            #region Diffuse
                            Color4 preDiffuse = data.ReadColor4();
                            int diffuse = preDiffuse.ToRgba();
                            int diffuseIndex;
                            if (!diffuseMap.TryGetValue(diffuse, out diffuseIndex))
                            {
                                diffuseIndex = diffuseMap.Count;
                                diffuseMap[diffuse] = diffuseIndex;
                            }
                            diffuseIndices.Add(diffuseIndex);
                            #endregion

                            #region Specular
                            // Specular follows diffuse in VertexPNDS, so it is read from the
                            // stream position the diffuse read left behind.
                            Color4 preSpecular = data.ReadColor4();
                            int specular = preSpecular.ToRgba();
                            int specularIndex;
                            if (!specularMap.TryGetValue(specular, out specularIndex))
                            {
                                specularIndex = specularMap.Count;
                                specularMap[specular] = specularIndex;
                            }
                            specularIndices.Add(specularIndex);
                            #endregion
                        }
                    }
                    finally
                    {
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }

            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();

            pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
            int index = 0;
            foreach (int intColor in diffuseMap.Keys)
            {
                pDiffuseColors[index++] = new BBColor4(intColor);
            }

            // The index variable restarts at 0 so the specular array is filled from its first
            // slot.
            pSpecularColors = new BBColor4[specularMap.Keys.Count];
            index = 0;
            foreach (int intColor in specularMap.Keys)
            {
                pSpecularColors[index++] = new BBColor4(intColor);
            }

            int[] indices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(indices.Length / 3);

            for (int j = 0; j < indices.Length; j += 3)
            {
                int attributeIndex = j / 3;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[indices[j]];
                corners[0].NormalIndex = (uint)normalIndices[indices[j]];
                corners[0].DiffuseColorIndex = (uint)diffuseIndices[indices[j]];
                corners[0].SpecularColorIndex = (uint)specularIndices[indices[j]];

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[indices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[indices[j + 1]];
                corners[1].DiffuseColorIndex = (uint)diffuseIndices[indices[j + 1]];
                corners[1].SpecularColorIndex = (uint)specularIndices[indices[j + 1]];

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[indices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[indices[j + 2]];
                corners[2].DiffuseColorIndex = (uint)diffuseIndices[indices[j + 2]];
                corners[2].SpecularColorIndex = (uint)specularIndices[indices[j + 2]];

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }
            }
            return faces.ToArray();
        }

        /// <summary>
        /// Textured reader. Each vertex's coordinates are parsed with the dimensions of shading
        /// description 0, and each coordinate is deduplicated into a shared table, giving every
        /// vertex a list of table indices. Each corner then takes the first N entries of that list,
        /// where N comes from the face's own attribute's shading description. Every attribute must
        /// therefore index a valid description whose dimension count does not exceed description
        /// 0's.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPNT(
            U3DBlockCLODMesh pCLODMesh,
            out BBVector3[] pVertices,
            out BBVector3[] pNormals,
            out U3DTextureCoord[] pTextureCoords)
        {
            pVertices = null;
            pNormals = null;
            pTextureCoords = null;

            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<U3DTextureCoord, int> texCoordMap = new Dictionary<U3DTextureCoord, int>();

            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);
            // One list per vertex, since a vertex can carry several texture-coordinate layers.
            List<List<int>> texCoordIndices = new List<List<int>>(baseCount);

            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion

                            #region TexCoord
                            // Parsing advances the stream past the coordinate floats, so anything
                            // read after it starts where the texture data ends.
                            U3DTextureCoord[] texCoords = ParseU3DTexCoord(data, pCLODMesh);
                            List<int> currGroup = new List<int>(texCoords.Length);
                            foreach (U3DTextureCoord texCoordElem in texCoords)
                            {
                                int texIndex;
                                if (!texCoordMap.TryGetValue(texCoordElem, out texIndex))
                                {
                                    texIndex = texCoordMap.Count;
                                    texCoordMap[texCoordElem] = texIndex;
                                }
                                currGroup.Add(texIndex);
                            }

                            // Added once per vertex, keeping this list aligned with the global
                            // vertex numbering used by GetIndices.
                            texCoordIndices.Add(currGroup);
                            #endregion
                        }
                    }
                    finally
                    {
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }
            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();
            pTextureCoords = texCoordMap.Keys.ToArray();

            int[] faceIndices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(faceIndices.Length / 3);
            for (int j = 0; j < faceIndices.Length; j += 3)
            {
                int attributeIndex = j / 3;

                // The cast assumes every stored attribute is a non-negative index into
                // ShadingDescriptions.
                int texCoordDim = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[attributeIndex]].TextureCoordDimensions.Count;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[faceIndices[j]];
                corners[0].NormalIndex = (uint)normalIndices[faceIndices[j]];
                corners[0].TextureCoordIndex = new uint[texCoordDim];
                // The per-vertex list is indexed by the global vertex number from GetIndices, and
                // k must stay below its length.
                var currList = texCoordIndices[faceIndices[j]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[0].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[faceIndices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[faceIndices[j + 1]];
                corners[1].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 1]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[1].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[faceIndices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[faceIndices[j + 2]];
                corners[2].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 2]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[2].TextureCoordIndex[k] = (uint)currList[k];
                }

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }
            }
            return faces.ToArray();
        }

        /// <summary>
        /// Textured and diffuse reader. The diffuse colour is read after ParseU3DTexCoord, matching
        /// VertexPNTD, so the parser must consume exactly the struct's two texture floats for the
        /// colour to line up.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPNTD(
            U3DBlockCLODMesh pCLODMesh,
            out BBVector3[] pVertices,
            out BBVector3[] pNormals,
            out BBColor4[] pDiffuseColors,
            out U3DTextureCoord[] pTextureCoords)
        {
            pVertices = null;
            pNormals = null;
            pDiffuseColors = null;
            pTextureCoords = null;

            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<U3DTextureCoord, int> texCoordMap = new Dictionary<U3DTextureCoord, int>();
            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);
            List<List<int>> texCoordIndices = new List<List<int>>(baseCount);
            Dictionary<int, int> diffuseMap = new Dictionary<int, int>();
            List<int> diffuseIndices = new List<int>(baseCount);

            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion

                            #region TexCoord
                            U3DTextureCoord[] texCoords = ParseU3DTexCoord(data, pCLODMesh);
                            List<int> currGroup = new List<int>(texCoords.Length);
                            foreach (U3DTextureCoord texCoordElem in texCoords)
                            {
                                int texIndex;
                                if (!texCoordMap.TryGetValue(texCoordElem, out texIndex))
                                {
                                    texIndex = texCoordMap.Count;
                                    texCoordMap[texCoordElem] = texIndex;
                                }
                                currGroup.Add(texIndex);
                            }

                            texCoordIndices.Add(currGroup);
                            #endregion

                            #region Diffuse Color
                            // Read from wherever the texture parse left the stream; with
                            // dimensions totalling two floats, that is the offset of
                            // VertexPNTD.Diffuse.
                            Color4 pre = data.ReadColor4();
                            int diffuse = pre.ToRgba();
                            int colorIndex;
                            if (!diffuseMap.TryGetValue(diffuse, out colorIndex))
                            {
                                colorIndex = diffuseMap.Count;
                                diffuseMap[diffuse] = colorIndex;
                            }
                            diffuseIndices.Add(colorIndex);
                            #endregion
                        }
                    }
                    finally
                    {
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }

            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();
            // The texture table follows texCoordMap's key order, the same order the texture
            // indices were assigned in.
            pTextureCoords = texCoordMap.Keys.ToArray();

            pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
            int index = 0;
            foreach (int intColor in diffuseMap.Keys)
            {
                pDiffuseColors[index++] = new BBColor4(intColor);
            }

            int[] faceIndices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(faceIndices.Length / 3);
            for (int j = 0; j < faceIndices.Length; j += 3)
            {
                int attributeIndex = j / 3;

                int texCoordDim = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[attributeIndex]].TextureCoordDimensions.Count;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[faceIndices[j]];
                corners[0].NormalIndex = (uint)normalIndices[faceIndices[j]];
                corners[0].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j]];
                corners[0].TextureCoordIndex = new uint[texCoordDim];
                var currList = texCoordIndices[faceIndices[j]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[0].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[faceIndices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[faceIndices[j + 1]];
                corners[1].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j + 1]];
                corners[1].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 1]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[1].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[faceIndices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[faceIndices[j + 2]];
                corners[2].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j + 2]];
                corners[2].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 2]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[2].TextureCoordIndex[k] = (uint)currList[k];
                }

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }
            }
            return faces.ToArray();
        }

        /// <summary>
        /// Reader for the full layout. Per vertex it reads position, normal, texture coordinates,
        /// diffuse and specular in struct order, each into its own deduplicated table, then builds
        /// faces as the other readers do.
        /// </summary>
        private U3DBaseFace[] GetU3DFacesPNTDS(
            U3DBlockCLODMesh pCLODMesh,
            out BBVector3[] pVertices,
            out BBVector3[] pNormals,
            out BBColor4[] pDiffuseColors,
            out BBColor4[] pSpecularColors,
            out U3DTextureCoord[] pTextureCoords)
        {
            pVertices = null;
            pNormals = null;
            pDiffuseColors = null;
            pSpecularColors = null;
            pTextureCoords = null;

            int baseCount = this.VertexCount;
            int i;
            Dictionary<BBVector3, int> positionMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<BBVector3, int> normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
            Dictionary<U3DTextureCoord, int> texCoordMap = new Dictionary<U3DTextureCoord, int>();
            List<int> positionIndices = new List<int>(baseCount);
            List<int> normalIndices = new List<int>(baseCount);
            List<List<int>> texCoordIndices = new List<List<int>>(baseCount);
            Dictionary<int, int> diffuseMap = new Dictionary<int, int>();
            Dictionary<int, int> specularMap = new Dictionary<int, int>();
            List<int> diffuseIndices = new List<int>(baseCount);
            List<int> specularIndices = new List<int>(baseCount);

            for (int j = 0; j < m_VertexBuffers.Length; j++)
            {
                VertexBufferContainer container = m_VertexBuffers[j];
                int length = container.Count * m_VertexStride;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);
                    try
                    {
                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (i = 0; i < container.Count; i++)
                        {
                            data.Seek(i * m_VertexStride, SeekOrigin.Begin);

                            #region Position
                            BBVector3 position = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int posIndex;
                            if (!positionMap.TryGetValue(position, out posIndex))
                            {
                                posIndex = positionMap.Count;
                                positionMap[position] = posIndex;
                            }
                            positionIndices.Add(posIndex);
                            #endregion

                            #region Normal
                            BBVector3 normal = SharpDXRenderer.ToBB3D(data.ReadVector3());
                            int normIndex;
                            if (!normalMap.TryGetValue(normal, out normIndex))
                            {
                                normIndex = normalMap.Count;
                                normalMap[normal] = normIndex;
                            }
                            normalIndices.Add(normIndex);
                            #endregion

                            #region TexCoord
                            U3DTextureCoord[] texCoords = ParseU3DTexCoord(data, pCLODMesh);
                            List<int> currGroup = new List<int>(texCoords.Length);
                            foreach (U3DTextureCoord texCoordElem in texCoords)
                            {
                                int texIndex;
                                if (!texCoordMap.TryGetValue(texCoordElem, out texIndex))
                                {
                                    texIndex = texCoordMap.Count;
                                    texCoordMap[texCoordElem] = texIndex;
                                }
                                currGroup.Add(texIndex);
                            }

                            texCoordIndices.Add(currGroup);
                            #endregion

                            #region Diffuse
                            Color4 preDiffuse = data.ReadColor4();
                            int diffuse = preDiffuse.ToRgba();
                            int diffuseIndex;
                            if (!diffuseMap.TryGetValue(diffuse, out diffuseIndex))
                            {
                                diffuseIndex = diffuseMap.Count;
                                diffuseMap[diffuse] = diffuseIndex;
                            }
                            diffuseIndices.Add(diffuseIndex);
                            #endregion

                            #region Specular
                            // Last field of the vertex; the next iteration seeks to the following
                            // vertex start, so unread trailing bytes do not matter.
                            Color4 preSpecular = data.ReadColor4();
                            int specular = preSpecular.ToRgba();
                            int specularIndex;
                            if (!specularMap.TryGetValue(specular, out specularIndex))
                            {
                                specularIndex = specularMap.Count;
                                specularMap[specular] = specularIndex;
                            }
                            specularIndices.Add(specularIndex);
                            #endregion
                        }
                    }
                    finally
                    {
                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }

            pVertices = positionMap.Keys.ToArray();
            pNormals = normalMap.Keys.ToArray();
            pTextureCoords = texCoordMap.Keys.ToArray();
            pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
            int index = 0;
            foreach (int intColor in diffuseMap.Keys)
            {
                pDiffuseColors[index++] = new BBColor4(intColor);
            }

            pSpecularColors = new BBColor4[specularMap.Keys.Count];
            index = 0;
            foreach (int intColor in specularMap.Keys)
            {
                pSpecularColors[index++] = new BBColor4(intColor);
            }

            int[] faceIndices = GetIndices();
            uint[] attributes = GetAttributes();
            List<U3DBaseFace> faces = new List<U3DBaseFace>(faceIndices.Length / 3);
            for (int j = 0; j < faceIndices.Length; j += 3)
            {
                int attributeIndex = j / 3;

                int texCoordDim = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[attributeIndex]].TextureCoordDimensions.Count;

                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = (uint)positionIndices[faceIndices[j]];
                corners[0].NormalIndex = (uint)normalIndices[faceIndices[j]];
                corners[0].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j]];
                corners[0].SpecularColorIndex = (uint)specularIndices[faceIndices[j]];
                corners[0].TextureCoordIndex = new uint[texCoordDim];
                var currList = texCoordIndices[faceIndices[j]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[0].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = (uint)positionIndices[faceIndices[j + 1]];
                corners[1].NormalIndex = (uint)normalIndices[faceIndices[j + 1]];
                corners[1].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j + 1]];
                corners[1].SpecularColorIndex = (uint)specularIndices[faceIndices[j + 1]];
                corners[1].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 1]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[1].TextureCoordIndex[k] = (uint)currList[k];
                }

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = (uint)positionIndices[faceIndices[j + 2]];
                corners[2].NormalIndex = (uint)normalIndices[faceIndices[j + 2]];
                corners[2].DiffuseColorIndex = (uint)diffuseIndices[faceIndices[j + 2]];
                corners[2].SpecularColorIndex = (uint)specularIndices[faceIndices[j + 2]];
                corners[2].TextureCoordIndex = new uint[texCoordDim];
                currList = texCoordIndices[faceIndices[j + 2]];
                for (int k = 0; k < texCoordDim; k++)
                {
                    corners[2].TextureCoordIndex[k] = (uint)currList[k];
                }

                //Check if it's degenerate (no surface area)
                if (corners[0].PositionIndex != corners[1].PositionIndex && corners[1].PositionIndex != corners[2].PositionIndex && corners[0].PositionIndex != corners[2].PositionIndex)
                {
                    faces.Add(new U3DBaseFace(attributes[attributeIndex], corners));
                }
            }
            return faces.ToArray();
        }

        /// <summary>
        /// Reads one coordinate per entry of shading description 0's dimension list, taking 1 to 4
        /// floats into U, V, S and T. Dimensions [2] read U and V, 8 bytes. A dimension outside 1
        /// to 4 reads nothing and leaves that coordinate at its default.
        /// </summary>
        private U3DTextureCoord[] ParseU3DTexCoord(DataStream pData, U3DBlockCLODMesh pCLODMesh)
        {
            // Always description 0, whatever attribute the vertex's triangle has.
            List<uint> texCoordDims = pCLODMesh.MeshDescription.ShadingDescriptions[0].TextureCoordDimensions;

            U3DTextureCoord[] retVal = new U3DTextureCoord[texCoordDims.Count];
            for (int i = 0; i < texCoordDims.Count; i++)
            {
                U3DTextureCoord currCoord = new U3DTextureCoord();

                // Each case reads the components in U, V, S, T order, so a dimension of 3 consumes
                // 12 bytes.
                switch (texCoordDims[i])
                {
                    case 1:
                        currCoord.U = pData.ReadFloat();
                        break;
                    case 2:
                        currCoord.U = pData.ReadFloat();
                        currCoord.V = pData.ReadFloat();
                        break;
                    case 3:
                        currCoord.U = pData.ReadFloat();
                        currCoord.V = pData.ReadFloat();
                        currCoord.S = pData.ReadFloat();
                        break;
                    case 4:
                        currCoord.U = pData.ReadFloat();
                        currCoord.V = pData.ReadFloat();
                        currCoord.S = pData.ReadFloat();
                        currCoord.T = pData.ReadFloat();
                        break;
                }

                // Slot i follows the order of the dimension list.
                retVal[i] = currCoord;
            }

            return retVal;
        }

        /// <summary>
        /// Draw the mesh to the given renderer.
        /// </summary>
        public override void Draw(BBMatrix44 pWorldPosition, List<Shader3D> pShaders, RenderState3D pRenderState)
        {
            // Returns quietly when there is no renderer or it has been disposed, before any state
            // is changed.
            if (m_Renderer == null || m_Renderer.Disposed)
            {
                return;
            }
            //Translation 
            SharpDX.Matrix sWorld = SharpDXRenderer.ConvertToSharpDX(pWorldPosition);
            // The world matrix is set before shader selection and the draws in the lock below.
            m_Renderer.SetWorldMatrix(sWorld);

            //set the shading model for the mesh
            //if we're rendering vertex, use vertex tinting
            //if we're rendering marker, use uniform tinting
            if (pRenderState.InVertexMode && !m_Renderer.IsFeatureLevel9)
            {
                // Feature level 9 never takes this branch; it uses the regular shader and draws
                // vertex mode as points instead (see the topology choice below).
                m_Renderer.UseVertexShader(m_ShadingMode);
            }
            else
            {
                m_Renderer.UseShader(m_ShadingMode);
            }


            // Input-assembler state and draw calls go through the shared context, so they happen
            // under the renderer's lock.
            lock (m_Renderer.GetSync())
            {
                // A mesh whose constructor returned early has null m_VertexBuffers and draws
                // nothing.
                if (m_Renderer.Context != null && m_VertexBuffers != null)
                {
                    for (int i = 0; i < m_VertexBuffers.Length; i++)
                    {
                        VertexBufferContainer container = m_VertexBuffers[i];

                        // Set for every container because BeginShader or EndShader may change
                        // context state between containers.
                        if (m_Renderer.IsFeatureLevel9 && pRenderState.InVertexMode)
                        {
                            m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
                        }
                        else
                        {
                            m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                        }


                        // Binds slot 0 with offset 0 and this mesh's stride, which must match the
                        // struct uploaded by the constructor.
                        m_Renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(container.VertexBuffer, m_VertexStride, 0));
                        // The return ends the whole Draw call, so later containers are not drawn
                        // either.
                        if (container.IndexBuffers == null)
                        {
                            //Nothing to draw
                            return;
                        }

                        // With no shaders, every index buffer is drawn whatever its attribute.
                        if (pShaders.Count == 0)
                        {
                            //Normal render
                            for (int j = 0; j < container.IndexBuffers.Length; j++)
                            {
                                m_Renderer.Context.InputAssembler.SetIndexBuffer(container.IndexBuffers[j].IndexBuffer, container.IndexBuffers[j].Format, 0);
                                m_Renderer.Context.DrawIndexed(container.IndexBuffers[j].Count, 0, 0);
                            }
                        }
                        else
                        {
                            //Use the materials
                            for (int j = 0; j < container.IndexBuffers.Length; j++)
                            {
                                // The attribute selects the shader; with two shaders, a buffer
                                // with attribute 3 is skipped and not drawn at all.
                                int index = container.IndexBuffers[j].AttributeIndex;
                                if (index >= 0 && index < pShaders.Count)
                                {
                                    // Each draw is bracketed by BeginShader and EndShader of its
                                    // shader, so per-material state wraps exactly one index
                                    // buffer.
                                    m_Renderer.BeginShader(pShaders[index]);
                                    m_Renderer.Context.InputAssembler.SetIndexBuffer(container.IndexBuffers[j].IndexBuffer, container.IndexBuffers[j].Format, 0);
                                    m_Renderer.Context.DrawIndexed(container.IndexBuffers[j].Count, 0, 0);
                                    m_Renderer.EndShader(pShaders[index]);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pWorldMatrix)
        {

            // Converted to an integer up front so it can be compared with the colour baked into
            // existing line buffers.
            int lineColor = pRenderState.LineColor.ToArgb();
            // if the device is null, or we're outlines and the outline invalidator is up 
            //or we're vertice buffers that have the wrong color
            if (m_Renderer.Device == null || m_Renderer.Device.IsDisposed)
            {
                return;
            }

            SharpDX.Matrix sWorld = SharpDXRenderer.ConvertToSharpDX( pWorldMatrix);
            m_Renderer.SetWorldMatrix(sWorld);

            // && binds tighter than ||, so a rebuild happens when no outline exists yet, or on
            // feature level 9 when the colour changed. Elsewhere the colour goes through a
            // Shader3D, so the adjacency data does not depend on it.
            if (!m_OutlineBuffer || m_Renderer.IsFeatureLevel9 && lineColor != m_LastVertexLineColor)
            {
                //Update info on the outline buffers
                BuildLineBuffers(lineColor);
            }

            // Feature level 9 draws the prebuilt coloured line vertices directly; other levels
            // redraw the mesh triangles with adjacency through an outline shader.
            if (m_Renderer.IsFeatureLevel9)
            {
                //2D line drawing on topmost layer
                m_Renderer.UseShader(SharpDXShaderBank.ShaderType.Line);
                // Drawing happens under the renderer lock after the shader has been chosen.
                lock (m_Renderer.GetSync())
                {
                    if (m_Renderer.Context != null)
                    {
                        // Each vertex pair in the line buffers forms one segment.
                        m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.LineList;
                        for (int i = 0; i < m_LineVertexBuffers.Count; i++)
                        {
                            // Each line buffer is drawn with its own vertex count from the
                            // parallel list.
                            m_Renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_LineVertexBuffers[i], 28, 0));
                            m_Renderer.Context.Draw(m_LineVertexLengths[i], 0);
                        }
                    }
                }
            }
            else
            {
                // The outline colour travels as a shader begun before and ended after the draws,
                // not as vertex data.
                Shader3D outline = new Shader3D(pRenderState.LineColor, 1f);
                m_Renderer.BeginShader(outline);
                // Chosen after BeginShader, with the mesh's shading mode so the input layout
                // matches its vertex struct.
                m_Renderer.UseOutlineShader(m_ShadingMode);
                lock (m_Renderer.GetSync())
                {
                    if (m_Renderer.Context != null)
                    {
                        for (int i = 0; i < m_LineVertexBuffers.Count; i++)
                        {
                            m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleListWithAdjacency;
                            //Per Object attribute result (TriangleList w/ adjacency)
                            m_Renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_VertexBuffers[i].VertexBuffer, m_VertexStride, 0));
                            // The adjacency index buffer is paired with the vertex buffer at the
                            // same list position; with the single index buffer BuildLineBuffers
                            // creates, that is the first container's vertex buffer.
                            m_Renderer.Context.InputAssembler.SetIndexBuffer(m_LineVertexBuffers[i], Format.R32_UInt, 0);
                            m_Renderer.Context.DrawIndexed(m_LineVertexLengths[i], 0, 0);
                        }
                    }
                }
                // Ended outside the lock, mirroring BeginShader, which was called before it.
                m_Renderer.EndShader(outline);
            }
        }

        /// <summary>
        /// Rebuild the mesh for rendering wire objects.
        /// </summary>
        /// <param name="pLineColor"></param>
        private void BuildLineBuffers(int pLineColor)
        {
            //Gather vertices and indices
            List<BBVector3> vert = new List<BBVector3>(this.GetBBVertices());
            // Vertices and global indices are read back from the GPU and handed to IndexProcessor;
            // ProcessPoints runs before either query below.
            List<int> ind = new List<int>(this.GetIndices());
            // The processor is built from the full readback, so the outline covers every
            // container's triangles.
            IndexProcessor outlinedMesh = new IndexProcessor(vert, ind);
            // Must run before GetFaceOutlines or GetAdjacencyList, both of which use its result.
            outlinedMesh.ProcessPoints();

            if (m_Renderer.IsFeatureLevel9)
            {
                //Line list uses lines, not iteratively on face normal
                if (m_LineVertexBuffers != null)
                {
                    // Old line buffers are released before new ones replace them.
                    foreach (SharpDX.Direct3D11.Buffer buffer in m_LineVertexBuffers)
                    {
                        buffer.Dispose();
                    }
                }
                // Cleared first, so after an early return below no disposed buffer is still
                // referenced.
                m_LineVertexBuffers = null;
                m_LineVertexLengths = null;

                //Get the explicit lines from the Index processor (faces)
                List<PositionColored> lineList = outlinedMesh.GetFaceOutlines(pLineColor);
                // Stored before the buffers are built, so DrawOutlineBuffer compares later colours
                // with this one.
                m_LastVertexLineColor = pLineColor;

                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    // Returning here also skips setting m_OutlineBuffer, so the next
                    // DrawOutlineBuffer call tries the rebuild again.
                    if (m_Renderer.Disposed)
                    {
                        return;
                    }
                    // Vertex limit per line buffer: two vertices per line primitive.
                    int maxIndexCount = m_Renderer.MaxPrimitiveCount * 2;

                    //Create buffers for individual lines
                    m_LineVertexBuffers = new List<SharpDX.Direct3D11.Buffer>();
                    m_LineVertexLengths = new List<int>();
                    List<SharpDXPositionColored> packedVertices = new List<SharpDXPositionColored>();
                    // Steps two entries at a time, treating the list as endpoint pairs, so its
                    // count is expected to be even.
                    for (int i = 0; i < lineList.Count; i += 2)
                    {
                        packedVertices.Add(new SharpDXPositionColored(lineList[i]));
                        packedVertices.Add(new SharpDXPositionColored(lineList[i + 1]));

                        //Check if we've go too deep into memory limits:
                        if (packedVertices.Count > maxIndexCount - 2)
                        {
                            // The count is always even and the flush comes once it passes the
                            // limit minus 2, so with a limit of 1000 each full buffer holds
                            // exactly 1000 vertices and the next pair never overflows it.
                            m_LineVertexBuffers.Add(SharpDX.Direct3D11.Buffer.Create(m_Renderer.Device, BindFlags.VertexBuffer, packedVertices.ToArray()));
                            m_LineVertexLengths.Add(packedVertices.Count);
                            packedVertices = new List<SharpDXPositionColored>();
                        }
                    }

                    //Collect any remaining Data into a vertex buffer
                    if (packedVertices.Count > 0)
                    {
                        // Leftover segments go into a final, smaller buffer.
                        m_LineVertexBuffers.Add(SharpDX.Direct3D11.Buffer.Create(m_Renderer.Device, BindFlags.VertexBuffer, packedVertices.ToArray()));
                        m_LineVertexLengths.Add(packedVertices.Count);
                        packedVertices = new List<SharpDXPositionColored>();
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
            }
            else
            {
                //Lines with Adjacency uses faces
                List<int> adjacentBuffer = outlinedMesh.GetAdjacencyList();

                // Converted to uint so the buffer matches the R32_UInt format DrawOutlineBuffer
                // binds it with.
                uint[] adjArray = adjacentBuffer.Select(a => (uint)a).ToArray();

                bool lockTaken = false;
                try
                {
                    // The lock guards device use; the adjacency list itself was computed before it
                    // was taken.
                    Monitor.Enter(m_Renderer.GetSync(), ref lockTaken);
                    // If the renderer was disposed, the previous outline buffers are kept and
                    // m_OutlineBuffer keeps its value.
                    if (m_Renderer.Disposed)
                    {
                        return;
                    }
                    //back buffer retains triangle with adjacency
                    m_LineVertexBuffers = new List<SharpDX.Direct3D11.Buffer>(1) { SharpDX.Direct3D11.Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, adjArray) };
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_Renderer.GetSync());
                }
                // The count is set after the lock, since it comes from the CPU-side list.
                m_LineVertexLengths = new List<int>(1) { adjacentBuffer.Count };
            }
            // Reached only when the buffers were built, which stops DrawOutlineBuffer from
            // rebuilding every frame.
            m_OutlineBuffer = true;
        }

        /// <summary>
        /// Copies all sixteen elements to the same positions, with no transposition.
        /// </summary>
        public BBMatrix44 ConvertMatrix(SharpDX.Matrix pM)
        {
            return new BBMatrix44()
            {
                M11 = pM.M11,
                M12 = pM.M12,
                M13 = pM.M13,
                M14 = pM.M14,
                M21 = pM.M21,
                M22 = pM.M22,
                M23 = pM.M23,
                M24 = pM.M24,
                M31 = pM.M31,
                M32 = pM.M32,
                M33 = pM.M33,
                M34 = pM.M34,
                M41 = pM.M41,
                M42 = pM.M42,
                M43 = pM.M43,
                M44 = pM.M44,
            };
        }

        /// <summary>
        /// Returns every index as a global vertex number. Each index buffer is copied to staging
        /// and read, and baseIndex, the vertex count of all earlier containers, is added to each
        /// value. If container 0 holds 100 vertices, local index 5 in container 1 becomes 105,
        /// matching GetBBVertices' order.
        /// </summary>
        public override int[] GetIndices()
        {
            int[] retVal = new int[this.IndexCount];
            int start = 0;
            int baseIndex = 0;

            // Container and buffer order fixes the face order, which GetAttributes reproduces
            // without touching the GPU.
            for (int i = 0; i < m_VertexBuffers.Length; i++)
            {
                VertexBufferContainer container = m_VertexBuffers[i];

                foreach (IndexBufferContainer buffer in container.IndexBuffers)
                {
                    lock (m_Renderer.GetSync())
                    {
                        // Staging size and element size follow the stored format, since feature
                        // level 9_1 buffers hold 16-bit values.
                        int size = buffer.Format == SharpDX.DXGI.Format.R16_UInt ? 2 : 4;
                        int length = buffer.Count * size;
                        SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, size);

                        m_Renderer.Context.CopyResource(buffer.IndexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);
                        if (buffer.Format == SharpDX.DXGI.Format.R16_UInt)
                        {
                            for (int k = 0; k < buffer.Count; k++)
                            {
                                // ReadShort returns a signed value, and the ushort cast restores
                                // indices above 32767: a stored 40000 reads as -25536 and is cast
                                // back to 40000.
                                retVal[start + k] = (ushort)data.ReadShort() + baseIndex;
                            }
                        }
                        else
                        {
                            for (int k = 0; k < buffer.Count; k++)
                            {
                                // 32-bit indices are read as int, so values above int.MaxValue
                                // would turn negative; local indices stay far below that.
                                retVal[start + k] = (int)data.ReadInt() + baseIndex;
                            }
                        }

                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                    // Advances by this buffer's index count, so the next buffer writes right after
                    // it.
                    start += buffer.Count;
                }
                // The offset grows per container, not per index buffer, because all of a
                // container's buffers index the same vertex buffer.
                baseIndex += container.Count;
            }

            return retVal;
        }

        /// <summary>
        /// Gives each face the stored AttributeIndex of its index buffer. The order matches the
        /// order of the faces in GetIndices.
        /// </summary>
        public uint[] GetAttributes()
        {
            // Sized from FaceCount, which counts the same faces GetIndices returns.
            uint[] retVal = new uint[this.FaceCount];
            int start = 0;
            for (int m = 0; m < m_VertexBuffers.Length; m++)
            {
                VertexBufferContainer container = m_VertexBuffers[m];

                foreach (IndexBufferContainer buffer in container.IndexBuffers)
                {
                    // One entry per three indices: a 6-index buffer with attribute 2 adds two
                    // entries of 2.
                    for (int j = 0; j < buffer.Count; j += 3)
                    {
                        retVal[start++] = (uint)buffer.AttributeIndex;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the positions of all vertices in global order. Only the first Vector3 of each
        /// vertex is read. With no device or a disposed one, it returns an array of default vectors
        /// of full length instead of throwing.
        /// </summary>
        public override BBVector3[] GetBBVertices()
        {
            BBVector3[] v = new BBVector3[this.VertexCount];
            lock (m_Renderer.GetSync())
            {
                // Checked once, before the loop, under the lock that also covers every staging
                // read.
                if (m_Renderer.Device != null && !m_Renderer.Device.IsDisposed)
                {

                    int start = 0;

                    for (int i = 0; i < m_VertexBuffers.Length; i++)
                    {
                        VertexBufferContainer container = m_VertexBuffers[i];
                        int length = container.Count * m_VertexStride;
                        SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);

                        m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                        DataStream data;
                        m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                        for (int j = 0; j < container.Count; j++)
                        {
                            // Seeks to each vertex start, so the rest of the layout is skipped.
                            data.Seek(j * m_VertexStride, SeekOrigin.Begin);
                            v[start + j] = SharpDXRenderer.ToBB3D(data.ReadVector3());
                        }
                        start += container.Count;

                        m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                        targetVertex.Dispose();
                    }
                }
            }
            return v;
        }

        public override BBVector3[] GetBBVertices(bool pTransform, BBMatrix44 pWorldMatrix)
        {
            // Always reads back from the GPU; the transform is applied to that copy.
            BBVector3[] retVal = GetBBVertices();
            if (pTransform)
            {
                // Copied to a local because TransformCoordinate takes the matrix by ref; the array
                // is transformed in place.
                BBMatrix44 _mat = pWorldMatrix;
                BBVector3.TransformCoordinate(ref retVal, ref _mat);
            }
            return retVal;

        }

        /// <summary>
        /// Get the position and normal of every vertex in the mesh, and the mesh indices
        /// </summary>
        /// <param name="pVerts"></param>
        /// <param name="pIndices"></param>
        private void GetCommonPoints(out List<Tuple<BBVector3, BBVector3>> pVerts, out List<int> pIndices)
        {
            {
                // Reads position and normal pairs under the renderer lock, then reads indices
                // through GetIndices after the lock is released. GetIndices takes the lock itself
                // for each buffer. With no device, pVerts stays empty while the indices are still
                // read.
                lock (m_Renderer.GetSync())
                {
                    pVerts = new List<Tuple<BBVector3, BBVector3>>(this.VertexCount);
                    if (m_Renderer.Device != null)
                    {
                        for (int i = 0; i < m_VertexBuffers.Length; i++)
                        {
                            VertexBufferContainer container = m_VertexBuffers[i];
                            int length = container.Count * m_VertexStride;
                            SharpDX.Direct3D11.Buffer targetVertex = new SharpDX.Direct3D11.Buffer(m_Renderer.Device, length, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_VertexStride);

                            m_Renderer.Context.CopyResource(container.VertexBuffer, targetVertex);

                            DataStream data;
                            m_Renderer.Context.MapSubresource(targetVertex, 0, MapMode.Read, MapFlags.None, out data);

                            for (int j = 0; j < container.Count; j++)
                            {
                                data.Seek(j * m_VertexStride, SeekOrigin.Begin);
                                BBVector3 pos = SharpDXRenderer.ToBB3D(data.ReadVector3());
                                BBVector3 norm = SharpDXRenderer.ToBB3D( data.ReadVector3());
                                pVerts.Add(new Tuple<BBVector3, BBVector3>(pos, norm));
                            }
                            m_Renderer.Context.UnmapSubresource(targetVertex, 0);
                            targetVertex.Dispose();
                        }
                    }
                }
                // The global indices address pVerts by position, because both follow container
                // order.
                pIndices = new List<int>(this.GetIndices());
            }
        }

        /// <summary>
        /// Returns empty position, normal and index lists
        /// </summary>
        /// <param name="pPos"></param>
        /// <param name="pNorm"></param>
        /// <param name="pIndices"></param>
        private void GetCommonPoints(out List<BBVector3> pPos, out List<BBVector3> pNorm, out List<Tuple<int, int>> pIndices)
        {
            // Nothing is read from the GPU; all three lists are created empty with capacity 0.
            pPos = new List<BBVector3>(0);
            pNorm = new List<BBVector3>(0);
            pIndices = new List<Tuple<int, int>>(0);
        }
        /// <summary>
        /// Check for where and if this mesh intersects with the given ray
        /// </summary>
        /// <param name="pRay">Ray to test intersection with the mesh</param>
        /// <param name="pDistance">Return the distance from the eye to the intersection (float.MaxValue if no intersection)</param>
        /// <returns>True if there is any intersection of the mesh by the ray</returns>
        public override bool Intersects(BBRay pRay, out float pDistance)
        {
            // Tests every triangle against the ray by brute force and keeps the smallest hit
            // distance; hits at 5.2 and 3.1 give 3.1.
            float dist = float.MaxValue;
            bool hit = false;
            double pHit;
            // Each call reads every vertex and index back from the GPU before testing, so the cost
            // grows with mesh size on every pick.
            BBVector3[] vert = GetBBVertices();
            int[] ind = GetIndices();
            for (int n = 0; n < ind.Length; n += 3)
            {
                BBVector3 a = vert[ind[n]];
                BBVector3 b = vert[ind[n + 1]];
                BBVector3 c = vert[ind[n + 2]];
                // The distance arrives as a double and is narrowed to float only when it beats the
                // current minimum.
                if (pRay.Intersect(a, b, c, out pHit))
                {
                    hit = true;
                    if (pHit < dist)
                    {
                        dist = (float)pHit;
                    }
                }
            }
            // Without a hit, dist keeps float.MaxValue, so the out value is always assigned.
            pDistance = dist;
            return hit;
        }
        #endregion
    }
}
