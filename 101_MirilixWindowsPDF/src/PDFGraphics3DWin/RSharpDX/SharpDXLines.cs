/*
 * Wraps colored line vertices, and optionally indices, in Direct3D 11 buffers created through a
 * renderer, and draws them as a line list, line strip or point list. The constructors fill the
 * buffers from arrays through SetVertices and SetIndices, adopt an existing vertex buffer, or
 * duplicate another instance by reading its buffers back through staging buffers and recreating
 * them on another renderer's device. Device and context work happens under the renderer's SyncRoot
 * lock and is skipped when the renderer is disposed or has no device. Draw binds the vertex buffer
 * with a 28-byte stride and picks indexed or non-indexed drawing from the index count.
 */
using System;
using System.Linq;
using Mirilix.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFPreprocess;
using SharpDX;
using SharpDX.DXGI;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// The implementation of <see cref="A3DLines"/>.
    /// </summary>
    public class SharpDXLines : A3DLines
    {
        #region Members
        /// <summary>
        /// Renderer whose device creates the buffers and whose context and SyncRoot are used by
        /// Draw and by the copy constructor.
        /// </summary>
        private ASharpDXRenderer m_Renderer;
        /// <summary>
        /// Number of vertices for non-indexed Draw; the copy constructor also sizes its readback
        /// from it at 28 bytes each.
        /// </summary>
        private int m_VertexCount;
        private Buffer m_VertexBuffer;
        private int m_IndexCount;
        /// <summary>
        /// Zero makes Draw ignore the index buffer and draw vertices in order.
        /// </summary>
        private Buffer m_IndexBuffer;
        /// <summary>
        /// R16_UInt or R32_UInt, set where the index buffer is created; the copy constructor
        /// derives the element size of 2 or 4 bytes from it.
        /// </summary>
        private Format m_IndexFormat;
        /// <summary>
        /// Selects LineStrip over LineList in Draw; false for every constructor that takes indices.
        /// </summary>
        private bool m_IsLineStrip;
        #endregion

        #region Properties
        /// <summary>
        /// <see cref="A3DLines.Renderer"/>
        /// </summary>
        public override A3DRenderer Renderer
        {
            get
            {
                return m_Renderer;
            }
        }

        /// <summary>
        /// <see cref="A3DLines.IsLineStrip"/>
        /// </summary>
        public override bool IsLineStrip
        {
            get
            {
                return m_IsLineStrip;
            }
        }
        #endregion
        
        #region Constructor
        /// <summary>
        /// Non-indexed lines: the index count of zero makes Draw use the plain vertex draw.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, bool pIsLineStrip = false)
        {
            m_Renderer = pRenderer;
            m_IsLineStrip = pIsLineStrip;
            m_IndexBuffer = null;
            m_IndexCount = 0;

            this.SetVertices(pVertices);
        }

        /// <summary>
        /// m_Renderer is assigned first because SetIndices and SetVertices both lock its SyncRoot
        /// and use its device.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, int[] pIndices)
        {
            m_Renderer = pRenderer;
            m_IsLineStrip = false;
            this.SetIndices(pIndices);
            this.SetVertices(pVertices);
        }

        internal SharpDXLines(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, short[] pIndices)
        {
            m_Renderer = pRenderer;
            m_IsLineStrip = false;
            this.SetIndices(pIndices);
            this.SetVertices(pVertices);
        }

        /// <summary>
        /// The given buffer is used as it is and the vertex count is taken from its size, using
        /// the 28-byte stride that Draw binds.
        /// </summary>
        internal SharpDXLines(ASharpDXRenderer pRenderer, Buffer pVertexBuffer)
        {
            m_Renderer = pRenderer;
            m_IsLineStrip = false;
            m_VertexBuffer = pVertexBuffer;
            // For example, a 280-byte buffer gives 10 vertices; any remainder below 28 bytes is
            // dropped by the integer division.
            m_VertexCount = pVertexBuffer.Description.SizeInBytes / 28;
        }

        /// <summary>
        /// Each source buffer is copied on the GPU into a CPU-readable staging buffer under the
        /// source renderer's lock, read into a byte array, then recreated from those bytes under
        /// the target renderer's lock. The two locks are taken one after the other, never nested.
        /// If either renderer is disposed the constructor returns early and the remaining fields
        /// keep their defaults.
        /// </summary>
        private SharpDXLines(ASharpDXRenderer pRenderer, SharpDXLines pLines)
        {
            m_Renderer = pRenderer;
            m_IsLineStrip = pLines.m_IsLineStrip;

            // Vertex data size at 28 bytes per vertex, e.g. 10 vertices give 280 bytes;
            // CopyResource needs the staging buffer to match the source size.
            var xLength = pLines.m_VertexCount*28;
            var xData = new byte[xLength];
            lock (pLines.Renderer.SyncRoot)
            {
                if (pLines.Renderer.Disposed)
                {
                    return;
                }

                var xCopy = new Buffer(pLines.m_Renderer.Device, xLength, ResourceUsage.Staging, BindFlags.None,
                    CpuAccessFlags.Read, ResourceOptionFlags.None, 4);

                pLines.m_Renderer.Context.CopyResource(pLines.m_VertexBuffer, xCopy);

                DataStream xStream;
                // Mapping for read waits for the GPU copy to finish, so the stream then holds the
                // copied bytes; the staging buffer is unmapped before it is disposed.
                pLines.m_Renderer.Context.MapSubresource(xCopy, 0, MapMode.Read, MapFlags.None, out xStream);
                xStream.Read(xData, 0, xLength);
                pLines.m_Renderer.Context.UnmapSubresource(xCopy, 0);

                xCopy.Dispose();
            }

            lock (m_Renderer.SyncRoot)
            {
                if (m_Renderer.Disposed)
                {
                    return;
                }

                m_VertexCount = pLines.m_VertexCount;
                // Reusing the source description keeps size, bind flags and usage the same as the
                // original.
                m_VertexBuffer = Buffer.Create(m_Renderer.Device, xData, pLines.m_VertexBuffer.Description);
            }

            if (pLines.m_IndexCount > 0)
            {
                // R16_UInt means 2 bytes per index and any other format is treated as 4, e.g. 6
                // indices in R32_UInt give 24 bytes.
                var xElementLength = pLines.m_IndexFormat == Format.R16_UInt ? 2 : 4;
                xLength = pLines.m_IndexCount*xElementLength;
                xData = new byte[xLength];
                lock (pLines.Renderer.SyncRoot)
                {
                    if (pLines.Renderer.Disposed)
                    {
                        return;
                    }

                    var xCopy = new Buffer(pLines.m_Renderer.Device, xLength, ResourceUsage.Staging, BindFlags.None,
                        CpuAccessFlags.Read, ResourceOptionFlags.None, xElementLength);

                    pLines.m_Renderer.Context.CopyResource(pLines.m_IndexBuffer, xCopy);

                    DataStream xStream;
                    pLines.m_Renderer.Context.MapSubresource(xCopy, 0, MapMode.Read, MapFlags.None, out xStream);
                    xStream.Read(xData, 0, xLength);
                    pLines.m_Renderer.Context.UnmapSubresource(xCopy, 0);

                    xCopy.Dispose();
                }

                lock (m_Renderer.SyncRoot)
                {
                    if (m_Renderer.Disposed)
                    {
                        return;
                    }

                    m_IndexCount = pLines.m_IndexCount;
                    m_IndexBuffer = Buffer.Create(m_Renderer.Device, xData, pLines.m_IndexBuffer.Description);
                    m_IndexFormat = xElementLength == 2 ? Format.R16_UInt : Format.R32_UInt;
                }
            }
            else
            {
                // The source has no indices, so the copy also draws non-indexed.
                m_IndexCount = 0;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// The count is stored even when the device is null and no buffer is created.
        /// </summary>
        private void SetVertices(SharpDXPositionColored[] pVertices)
        {
            m_VertexCount = pVertices.Length;

            lock (m_Renderer.SyncRoot)
            {
                // Sometimes the update happens on the render thread while disposed
                if (m_Renderer.Device != null)
                {
                    m_VertexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.VertexBuffer, pVertices);
                }
            }
        }

        private void SetIndices(int[] pIndices)
        {
            m_IndexCount = pIndices.Length;

            lock (m_Renderer.SyncRoot)
            {
                // Sometimes the update happens on the render thread while disposed
                if (m_Renderer.Device != null)
                {
                    // Feature level 9_1 devices get 16-bit indices: each int is cast through
                    // UInt32 to UInt16, keeping its low 16 bits, so 5 stays 5.
                    if (m_Renderer.Device.FeatureLevel == FeatureLevel.Level_9_1)
                    {
                        var xTemp = new UInt16[pIndices.Length];
                        var i = 0;
                        foreach (var value in pIndices)
                        {
                            var xUint = (UInt32)value;
                            xTemp[i++] = (UInt16)xUint;
                        }
                        m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, xTemp);
                        m_IndexFormat = Format.R16_UInt;
                    }
                    else
                    {
                        // Other feature levels keep 32-bit indices, reinterpreting each int as
                        // UInt32.
                        m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, pIndices.Select(p => (UInt32)p).ToArray());
                        m_IndexFormat = Format.R32_UInt;
                    }
                }
            }
        }

        private void SetIndices(short[] pIndices)
        {
            m_IndexCount = pIndices.Length;

            lock (m_Renderer.SyncRoot)
            {
                // Sometimes the update happens on the render thread while disposed
                if (m_Renderer.Device != null)
                {
                    // Each short becomes a UInt16 with the same bit pattern.
                    m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, pIndices.Select(p => (UInt16)p).ToArray());
                }
            }
            // Set outside the lock, so the format is R16_UInt even when no buffer was created.
            m_IndexFormat = Format.R16_UInt;
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public override void Dispose()
        {
            // Both buffers are released and cleared and both counts reset to zero, so a later Draw
            // takes the non-indexed path with zero vertices.
            if (m_VertexBuffer != null)
            {
                m_VertexBuffer.Dispose();
            }
            m_VertexBuffer = null;
            m_VertexCount = 0;
            
            if(m_IndexBuffer != null)
            {
                m_IndexBuffer.Dispose();
            }
            m_IndexBuffer = null;
            m_IndexCount = 0;

            m_bDisposed = true;
        }

        /// <summary>
        /// <see cref="A3DLines.Draw"/>
        /// </summary>
        public override void Draw(BBMatrix44 pWorldPosition, bool pPointMode = false)
        {
            // The world matrix is converted to SharpDX form and passed to the renderer, followed
            // by the Line shader type, before the lock is taken.
            var xTransform = ASharpDXRenderer.ConvertToSharpDX(pWorldPosition);
            this.m_Renderer.ᐂ(xTransform);
            this.m_Renderer.ᐁ(SharpDXShaderBank.ShaderType.Line);

            lock (this.m_Renderer.SyncRoot)
            {
                // Drawing is skipped when the renderer is disposed or has no context.
                if (this.m_Renderer.Disposed || this.m_Renderer.Context == null) return;

                // Point mode draws each vertex as a point and overrides the strip or list choice.
                if (pPointMode)
                {
                    this.m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
                }
                else
                {
                    this.m_Renderer.Context.InputAssembler.PrimitiveTopology = (m_IsLineStrip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList);
                }
                // Slot 0 with a 28-byte stride and zero offset; this stride must match the vertex
                // layout the buffer was built with.
                this.m_Renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(this.m_VertexBuffer, 28, 0));

                // Without indices, m_VertexCount vertices are drawn starting at vertex 0;
                // otherwise m_IndexCount indices are drawn from index 0 with base vertex 0.
                if (m_IndexCount == 0)
                {
                    this.m_Renderer.Context.Draw(this.m_VertexCount, 0);
                }
                else
                {
                    this.m_Renderer.Context.InputAssembler.SetIndexBuffer(m_IndexBuffer, m_IndexFormat, 0);
                    this.m_Renderer.Context.DrawIndexed(m_IndexCount, 0, 0);
                }
            }
        }
        #endregion

        #region Copy
        /// <summary>
        /// Returns a separate duplicate whose buffers live on pRenderer's device, built by the
        /// private copy constructor's readback steps.
        /// </summary>
        internal SharpDXLines Copy(ASharpDXRenderer pRenderer)
        {
            return new SharpDXLines(pRenderer, this);
        }
        #endregion
    }
}
