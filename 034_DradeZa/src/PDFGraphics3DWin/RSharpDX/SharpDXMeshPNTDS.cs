/*
 * Packs each vertex's position, normal, texture coordinate, diffuse and specular colour into
 * VertexPNTDS records and passes them, with the index and attribute arrays, to the base class's
 * InitializeBuffers to build the GPU buffers. Clone copies through the base-class constructor that
 * takes an existing mesh. CloneWithoutVertexColors reads each GPU vertex buffer back through
 * staging buffers and keeps only the first 32 bytes of every vertex. It copies the index buffers
 * and returns the result as a SharpDXMeshPNT. All device and immediate-context work in that copy
 * runs under the renderer's SyncRoot lock.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

using SharpDX;
using SharpDX.Direct3D11;
using MapFlags = SharpDX.Direct3D11.MapFlags;

using SharpDX.DXGI;
using SharpDX.Direct3D;

using DradeZa.Util._3D;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;

using Buffer = SharpDX.Direct3D11.Buffer;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    #region SharpDXMeshPNT

    public class SharpDXMeshPNTDS : SharpDXMesh
    {
        #region Ctor
        public SharpDXMeshPNTDS(ASharpDXRenderer pRenderer,
                            List<BBVector3> pVertexBuffer,
                            List<BBVector3> pNormalBuffer,
                            List<BBVector2> pTexCoords,
                            List<BBColor4> pDiffuseBuffer,
                            List<BBColor4> pSpecularBuffer,
                            uint[] pIndexBuffer,
                            uint[] pAttributeBuffer = null)
            : base(pRenderer, SharpDXShaderBank.ShaderType.ModelPNTDS)
        {
            // Find how many traingles we have 
            int iTriangleCount = (int)pIndexBuffer.Length / 3;
            // Triangle count uses integer division, so 7 indices give 2 triangles and the trailing
            // index is ignored. With fewer than 3 vertices or no whole triangle, the constructor
            // returns before InitializeBuffers and the mesh gets no buffers.
            if (pVertexBuffer.Count < 3 || iTriangleCount < 1)
                return;


            // CloneWithoutVertexColors later uses this stride to step through read-back vertex
            // data.
            m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPNTDS>();

            VertexPNTDS[] oVertices = new VertexPNTDS[pVertexBuffer.Count];

            for (int i = 0; i < pVertexBuffer.Count; i++)
            {
                // Conver the position
                oVertices[i].Position = ASharpDXRenderer.ConvertVector(pVertexBuffer[i]);

                // If the normal list's length differs from the vertex list, the whole list is
                // ignored and every normal becomes zero instead of being read past its end.
                if (pNormalBuffer.Count != pVertexBuffer.Count)
                    oVertices[i].Normal = SharpDX.Vector3.Zero;
                else
                    oVertices[i].Normal = ASharpDXRenderer.ConvertVector(pNormalBuffer[i]);

                // The texture coordinate, diffuse and specular lists get no length check, so each
                // must hold at least as many entries as there are vertices.
                oVertices[i].TexCoord = ASharpDXRenderer.ConvertVector(pTexCoords[i]);

                oVertices[i].Diffuse = pDiffuseBuffer[i].ToSDXColor4();
                oVertices[i].Specular = pSpecularBuffer[i].ToSDXColor4();

            }

            // Create the vertex buffers and index buffers
            InitializeBuffers<VertexPNTDS>(pVertexBuffer.Count, iTriangleCount, ref pIndexBuffer, ref pAttributeBuffer, ref oVertices);
        }



        public SharpDXMeshPNTDS(ASharpDXRenderer renderer, SharpDXMeshPNTDS mesh)
            : base(renderer, mesh)
        {

        }

        #endregion

        /// <summary>
        /// The renderer is cast with as, so a renderer of any other type arrives in the copy
        /// constructor as null.
        /// </summary>
        public override A3DMesh Clone(A3DRenderer pRenderer)
        {
            return new SharpDXMeshPNTDS(pRenderer as ASharpDXRenderer, this);
        }

        public override A3DMesh CloneWithoutVertexColors()
        {
            if (m_oVertexBuffers == null)
                return null;

            // This array is sized like the source so containers map one to one; if the device is
            // missing or disposed, the loop is skipped and every entry stays null.
            VertexBufferContainer[] oVertexBuffers = new VertexBufferContainer[m_oVertexBuffers.Length];

            // The lock is held for the whole copy so other code locking SyncRoot cannot use the
            // immediate context between map, copy and unmap.
            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null && !m_oRenderer.Device.IsDisposed)
                {
                    for (int k = 0; k < m_oVertexBuffers.Length; k++)
                    {
                        VertexBufferContainer oBuffer = m_oVertexBuffers[k];
                        // The destination is written with the smaller VertexPNT size, while the
                        // source is read with m_iVertexStride.
                        int iVertexStride = SharpDX.Utilities.SizeOf<VertexPNT>();

                        // A default-usage vertex buffer cannot be mapped by the CPU, so data moves
                        // through two staging buffers: this writable target and a readable copy of
                        // the source.
                        var oStagingVB = new Buffer(m_oRenderer.Device, oBuffer.Count * iVertexStride, ResourceUsage.Staging,
                                                            BindFlags.None, CpuAccessFlags.Write, ResourceOptionFlags.None, iVertexStride);

                        DataStream oWriteStream;
                        m_oRenderer.ImmediateContext.MapSubresource(oStagingVB, 0, MapMode.Write, MapFlags.None, out oWriteStream);

                        var oStagingSourceVB = new Buffer(m_oRenderer.Device, oBuffer.Count * m_iVertexStride, ResourceUsage.Staging,
                                                                            BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
                        m_oRenderer.ImmediateContext.CopyResource(oBuffer.VertexBuffer, oStagingSourceVB);

                        DataStream oReadStream;
                        m_oRenderer.ImmediateContext.MapSubresource(oStagingSourceVB, 0, MapMode.Read, MapFlags.None, out oReadStream);
                        for (int i = 0; i < oBuffer.Count; i++)
                        {
                            // Seeking by i times the source stride skips the colour bytes left
                            // after the previous vertex. The write stream is never seeked, so
                            // output vertices pack back to back at 12 + 12 + 8 = 32 bytes each.
                            oReadStream.Seek(i * m_iVertexStride, System.IO.SeekOrigin.Begin);
                            oWriteStream.Write(oReadStream.Read<SharpDX.Vector3>());
                            oWriteStream.Write(oReadStream.Read<SharpDX.Vector3>());
                            oWriteStream.Write(oReadStream.Read<SharpDX.Vector2>());
                        }

                        // Both staging buffers are unmapped before the write buffer is used as a
                        // CopyResource source.
                        m_oRenderer.ImmediateContext.UnmapSubresource(oStagingSourceVB, 0);
                        m_oRenderer.ImmediateContext.UnmapSubresource(oStagingVB, 0);

                        oStagingSourceVB.Dispose();

                        // The final buffer is GPU-only and bound as a vertex buffer; it is filled
                        // by a GPU copy from the staging buffer, which is then released.
                        var oVertexBuffer = new Buffer(m_oRenderer.Device, oBuffer.Count * iVertexStride, ResourceUsage.Default,
                                                                                BindFlags.VertexBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, iVertexStride);

                        m_oRenderer.ImmediateContext.CopyResource(oStagingVB, oVertexBuffer);

                        oStagingVB.Dispose();

                        var oIndexBuffers = new IndexBufferContainer[oBuffer.IndexBuffers.Length];

                        for (int i = 0; i < oBuffer.IndexBuffers.Length; i++)
                        {
                            IndexBufferContainer oIndexBuffer = oBuffer.IndexBuffers[i];

                            // Create a new index buffer and copy the index buffer across
                            var oStagingIB = new Buffer(m_oRenderer.Device, oIndexBuffer.IndexBuffer.Description);
                            // Each index buffer is recreated from the original description and
                            // copied, so the new mesh has its own index buffers with the same
                            // counts, attribute indices and formats.
                            m_oRenderer.ImmediateContext.CopyResource(oIndexBuffer.IndexBuffer, oStagingIB);

                            var oNewIndexBuffer = new IndexBufferContainer()
                            {
                                Count = oIndexBuffer.Count,
                                IndexBuffer = oStagingIB,
                                AttributeIndex = oIndexBuffer.AttributeIndex,
                                Format = oIndexBuffer.Format
                            };

                            oIndexBuffers[i] = oNewIndexBuffer;
                        }

                        VertexBufferContainer oNewBuffer = new VertexBufferContainer()
                        {
                            Count = oBuffer.Count,
                            VertexBuffer = oVertexBuffer,
                            IndexBuffers = oIndexBuffers
                        };

                        oVertexBuffers[k] = oNewBuffer;
                    }
                }
            }

            return new SharpDXMeshPNT(m_oRenderer, oVertexBuffers);
        }
    }
    #endregion
}
