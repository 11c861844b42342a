/*
 * Holds coloured line vertices in Direct3D 11 buffers on a renderer's device and draws them as a
 * line list, line strip or point list. The constructors fill the vertex buffer and, when indices
 * are given, an index buffer whose element format depends on the index type and the device feature
 * level. Draw chooses between Draw and DrawIndexed by whether the index count is zero. Device and
 * context work happens inside the renderer's SyncRoot lock, and Clone moves the GPU data to
 * another renderer by reading it back through staging buffers.
 */
using System;
using System.Linq;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.DXGI;
using D3D11 = SharpDX.Direct3D11;
using Dx = SharpDX;

using DradeZa.PDFGraphics3D.Rendering;

using BBD   = Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXLines : A3DLines
	{
        private ASharpDXRenderer m_oRenderer;
        private int m_iVertexCount;
        private D3D11.Buffer m_oVertexBuffer;
        /// <summary>
        /// Zero means Draw binds no index buffer and draws m_iVertexCount vertices in buffer order.
        /// </summary>
        private int m_iIndexCount;
        private D3D11.Buffer m_oIndexBuffer;
        /// <summary>
        /// Must match the element size written into m_oIndexBuffer, because Draw passes it to
        /// SetIndexBuffer and the copying constructor uses it to size the read-back.
        /// </summary>
        private Dx.DXGI.Format m_eIndexFormat;
        /// <summary>
        /// Only the first constructor can set this from a caller; the indexed and wrapping
        /// constructors force a line list, and the copying constructor takes it from the source.
        /// </summary>
        private bool m_bIsLineStrip;

        public override A3DRenderer Renderer
        {
            get
            {
                return m_oRenderer;
            }
        }

        public override bool IsLineStrip
        {
            get
            {
                return m_bIsLineStrip;
            }
        }

        /// <summary>
        /// Non-indexed set: the index count stays zero, so Draw uses the vertex count directly.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, Boolean pIsLineStrip = false)
		{
            m_oRenderer = pRenderer;
            m_bIsLineStrip = pIsLineStrip;
            m_oIndexBuffer = null;
            m_iIndexCount = 0;

            BuildVertexBuffer(pVertices);
		}

        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, int[] pIndices)
        {
            m_oRenderer = pRenderer;
            m_bIsLineStrip = false;

            BuildIndexBuffer(pIndices);
            BuildVertexBuffer(pVertices);
        }

        /// <summary>
        /// 16-bit indices are stored as R16_UInt at every feature level, unlike the int overload.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, Int16[] pIndices)
        {
            m_oRenderer = pRenderer;
            m_bIsLineStrip = false;

            BuildIndexBuffer(pIndices);
            BuildVertexBuffer(pVertices);
        }

        /// <summary>
        /// This wraps an already created buffer. The vertex count is taken from its size, using
        /// the 28-byte stride that Draw binds; the index count is left at zero.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, D3D11.Buffer pVertexBuffer)
        {
            m_oRenderer = pRenderer;
            m_bIsLineStrip = false;
            m_oVertexBuffer = pVertexBuffer;
            m_iVertexCount = pVertexBuffer.Description.SizeInBytes / 28;
        }

        /// <summary>
        /// Copies pLines, which may belong to a different renderer, by reading its buffers back
        /// into CPU memory and recreating them on this renderer's device. The source lock and the
        /// destination lock are taken one after the other and are not nested.
        /// </summary>
        private SharpDXLines(ASharpDXRenderer pRenderer, SharpDXLines pLines)
        {
            m_oRenderer = pRenderer;
            m_bIsLineStrip = pLines.m_bIsLineStrip;

            int vertexByteCount = pLines.m_iVertexCount * 28;
            var vertexData = new Byte[vertexByteCount];

            lock (pLines.Renderer.SyncRoot)
            {
                if (pLines.Renderer.Disposed) return;

                // A Default-usage buffer cannot be mapped for reading, so the data is first copied
                // on the GPU into a CPU-readable staging buffer of the same byte size, as
                // CopyResource requires.
                D3D11.Buffer vertexBufferCache = new D3D11.Buffer(pLines.m_oRenderer.Device,
                    vertexByteCount,
                    D3D11.ResourceUsage.Staging,
                    D3D11.BindFlags.None,
                    D3D11.CpuAccessFlags.Read,
                    D3D11.ResourceOptionFlags.None,
                    4);

                pLines.m_oRenderer.Context.CopyResource(pLines.m_oVertexBuffer, vertexBufferCache);

                Dx.DataStream vertexStream;
                // Mapping for read waits until the GPU copy has finished; the bytes are read and
                // the mapping is released before the staging buffer is disposed.
                pLines.m_oRenderer.Context.MapSubresource(vertexBufferCache, 0, D3D11.MapMode.Read, D3D11.MapFlags.None, out vertexStream);
                vertexStream.Read(vertexData, 0, vertexByteCount);
                pLines.m_oRenderer.Context.UnmapSubresource(vertexBufferCache, 0);

                vertexBufferCache.Dispose();
            }

            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Disposed) return;

                m_iVertexCount = pLines.m_iVertexCount;
                // Reusing the source description keeps the same size, usage and bind flags on the
                // new buffer.
                m_oVertexBuffer = D3D11.Buffer.Create<Byte>(m_oRenderer.Device, vertexData, pLines.m_oVertexBuffer.Description);
            }

            if (pLines.m_iIndexCount > 0)
            {
                // Example: 6 indices take 12 bytes in R16_UInt and 24 bytes in R32_UInt; the
                // variable below is reused to hold that index byte count.
                int sizeofIndex = pLines.m_eIndexFormat == Format.R16_UInt ? 2 : 4;
                vertexByteCount = pLines.m_iIndexCount * sizeofIndex;
                var indexData = new Byte[vertexByteCount];

                lock (pLines.Renderer.SyncRoot)
                {
                    if (pLines.Renderer.Disposed) return;

                    D3D11.Buffer vertexBufferCache = new D3D11.Buffer(pLines.m_oRenderer.Device,
                        vertexByteCount,
                        D3D11.ResourceUsage.Staging,
                        D3D11.BindFlags.None,
                        D3D11.CpuAccessFlags.Read,
                        D3D11.ResourceOptionFlags.None,
                        sizeofIndex);

                    pLines.m_oRenderer.Context.CopyResource(pLines.m_oIndexBuffer, vertexBufferCache);

                    Dx.DataStream vertexStream;
                    pLines.m_oRenderer.Context.MapSubresource(vertexBufferCache, 0, D3D11.MapMode.Read, D3D11.MapFlags.None, out vertexStream);
                    vertexStream.Read(indexData, 0, vertexByteCount);
                    pLines.m_oRenderer.Context.UnmapSubresource(vertexBufferCache, 0);

                    vertexBufferCache.Dispose();
                }

                lock (m_oRenderer.SyncRoot)
                {
                    if (m_oRenderer.Disposed) return;

                    m_iIndexCount = pLines.m_iIndexCount;
                    m_oIndexBuffer = D3D11.Buffer.Create<Byte>(m_oRenderer.Device, indexData, pLines.m_oIndexBuffer.Description);
                    // The format is derived again from the element size, so it matches the bytes
                    // just copied.
                    m_eIndexFormat = sizeofIndex == 2 ? Format.R16_UInt : Format.R32_UInt;
                }
            }
            else
            {
                m_iIndexCount = 0;
            }
        }

        private void BuildVertexBuffer(SharpDXPositionColored[] pVertices)
        {
            m_iVertexCount = pVertices.Length;
            lock (m_oRenderer.SyncRoot)
            {
                // Without a device, no buffer is created and m_oVertexBuffer stays null.
                if (m_oRenderer.Device != null)
                {
                    m_oVertexBuffer = D3D11.Buffer.Create(m_oRenderer.Device, D3D11.BindFlags.VertexBuffer, pVertices, 0, D3D11.ResourceUsage.Default, D3D11.CpuAccessFlags.None, D3D11.ResourceOptionFlags.None, 0);
                }
            }
        }

        private void BuildIndexBuffer(int[] pIndices)
        {
            m_iIndexCount = pIndices.Length;
            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null)
                {
                    // Feature level 9_1 allows only 16-bit index buffers, so each int is narrowed
                    // through UInt32, keeping its low 16 bits: 70000 becomes 4464 and -1 becomes
                    // 65535.
                    if (m_oRenderer.Device.FeatureLevel == Dx.Direct3D.FeatureLevel.Level_9_1)
                    {
                        var indexData = new UInt16[pIndices.Length];
                        int cnt = 0;
                        foreach(int index in pIndices)
                        {
                            var indexUInt = (UInt32) index;
                            indexData[cnt++] = (UInt16) indexUInt;
                        }
                        m_oIndexBuffer = D3D11.Buffer.Create(m_oRenderer.Device, D3D11.BindFlags.IndexBuffer, indexData, 0, D3D11.ResourceUsage.Default, D3D11.CpuAccessFlags.None, D3D11.ResourceOptionFlags.None, 0);
                        m_eIndexFormat = Format.R16_UInt;
                    }
                    else
                    {
                        // Other feature levels get 32-bit unsigned indices; a negative int is
                        // reinterpreted, so -1 becomes 4294967295.
                        m_oIndexBuffer = D3D11.Buffer.Create(m_oRenderer.Device, D3D11.BindFlags.IndexBuffer, pIndices.Select(x => (uint) x).ToArray(), 0, D3D11.ResourceUsage.Default, D3D11.CpuAccessFlags.None, D3D11.ResourceOptionFlags.None, 0);
                        m_eIndexFormat = Format.R32_UInt;
                    }
                }
            }
        }

        private void BuildIndexBuffer(Int16[] pIndices)
        {
            m_iIndexCount = pIndices.Length;
            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null)
                {
                    // Each short maps to a ushort bit for bit, so -1 becomes 65535.
                    m_oIndexBuffer = D3D11.Buffer.Create(m_oRenderer.Device, D3D11.BindFlags.IndexBuffer, pIndices.Select(x => (UInt16)x).ToArray(), 0, D3D11.ResourceUsage.Default, D3D11.CpuAccessFlags.None, D3D11.ResourceOptionFlags.None, 0);
                }
            }
            m_eIndexFormat = Format.R16_UInt;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing. Both buffers are released and both counts
            // are zeroed, so a later Draw takes the non-indexed path with zero vertices.
            if (_disposed) return;

            if(m_oVertexBuffer != null) m_oVertexBuffer.Dispose();
            m_oVertexBuffer = null;
            m_iVertexCount = 0;

            if (m_oIndexBuffer != null) m_oIndexBuffer.Dispose();
            m_oIndexBuffer = null;
            m_iIndexCount = 0;

            _disposed = true;
        }

        public override void Draw(BBD.BBMatrix44 pWorldPosition, Boolean pPointMode = false)
        {
            Matrix oMatrix = ASharpDXRenderer.ConvertToSharpDX(pWorldPosition);
            m_oRenderer.SetWorldMatrix(oMatrix);
            m_oRenderer.SetShader(SharpDXShaderBank.ShaderType.Line);
            lock (m_oRenderer.SyncRoot)
            {
                if ((m_oRenderer.Disposed) || (m_oRenderer.Context == null)) return;

                // Point mode overrides the list or strip choice and draws every vertex as a point
                // from the same buffers.
                if (pPointMode)
                {
                    m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
                }
                else
                {
                    m_oRenderer.Context.InputAssembler.PrimitiveTopology = m_bIsLineStrip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList;
                }
                // The 28-byte stride must match the vertex layout used to fill the buffer; the
                // zero offset binds the whole buffer to slot 0.
                m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new D3D11.VertexBufferBinding(m_oVertexBuffer, 28, 0));

                // Example: 4 vertices without indices draw 2 segments as a list or 3 as a strip,
                // while 6 indices in list mode draw 3 segments.
                if (m_iIndexCount == 0)
                {
                    m_oRenderer.Context.Draw(m_iVertexCount, 0);
                }
                else
                {
                    m_oRenderer.Context.InputAssembler.SetIndexBuffer(m_oIndexBuffer, m_eIndexFormat, 0);
                    m_oRenderer.Context.DrawIndexed(m_iIndexCount, 0, 0);
                }
            }
        }

        /// <summary>
        /// The clone owns separate buffers on pRenderer's device, so disposing either object leaves
        /// the other drawable.
        /// </summary>
        internal SharpDXLines Clone(ASharpDXRenderer pRenderer)
        {
            return new SharpDXLines(pRenderer, this);
        }
    };
}
