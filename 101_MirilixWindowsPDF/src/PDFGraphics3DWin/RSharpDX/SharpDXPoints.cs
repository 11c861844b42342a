/*
 * Draws a set of colored vertices as a Direct3D 11 point list. The constructor stores the vertex
 * array. If the renderer already has a device, it uploads the array to a GPU vertex buffer at once
 * and drops the array; otherwise the array is kept and Draw creates the buffer on a later call
 * once a device exists. Draw sets the world matrix and shader, then, under the renderer's SyncRoot
 * lock, binds the buffer and draws every vertex. Dispose releases the buffer and marks the object
 * disposed so Draw does not recreate it.
 */
using System;
using System.Drawing;
using Mirilix.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util;
using DradeZa.Util._3D;
using Mirilix.Windows.Utilities;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = System.Drawing.Color;
using Vector3 = SharpDX.Vector3;
using Vector4 = SharpDX.Vector4;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXPoints : A3DPoints
    {
        #region Fields

        /// <summary>
        /// Source of the device, context, lock and shader setup; set once in the constructor.
        /// </summary>
        private ASharpDXRenderer m_Renderer;

        /// <summary>
        /// Kept apart from m_Vertices because that array is set to null after upload, yet Draw
        /// still needs the count.
        /// </summary>
        private int m_VerticesCount;

        private Buffer m_VertexBuffer = null;

        /// <summary>
        /// Holds the vertices only until a buffer has been created from them.
        /// </summary>
        private SharpDXPositionColored[] m_Vertices;

        #endregion

        #region Properties

        public override A3DRenderer Renderer
        {
            get { return m_Renderer; }
        }

        #endregion

        #region Constructor

        public SharpDXPoints( ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices )
        {
            m_Renderer = pRenderer;
            CreateVertices( pVertices );
        }

        #endregion

        #region Initialize



        /// <summary>
        /// The count and vertices are kept even when no device exists, so Draw can create the
        /// buffer later.
        /// </summary>
        private void CreateVertices( SharpDXPositionColored[] pVertices )
        {
            m_VerticesCount = pVertices.Length;
            m_Vertices = pVertices;

            lock ( m_Renderer.SyncRoot )
            {
                if ( m_Renderer.Device != null )
                {
                    m_VertexBuffer = Buffer.Create<SharpDXPositionColored>( m_Renderer.Device, BindFlags.VertexBuffer,
                                                                            pVertices );
                    m_Vertices = null;
                }
            }
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
            if ( m_VertexBuffer != null )
            {
                m_VertexBuffer.Dispose();
            }
            m_VertexBuffer = null;
            m_bDisposed = true;
        }

        public override void Draw( BBMatrix44 pWorldPosition )
        {
            Matrix worldMatrix = ASharpDXRenderer.ConvertToSharpDX( pWorldPosition );
            m_Renderer.SetupObject( worldMatrix );
            m_Renderer.SetupShader( SharpDXShaderBank.ShaderType.Line );

            lock ( m_Renderer.SyncRoot )
            {
                // Delayed upload. The disposed check matters because Dispose leaves m_Vertices
                // untouched, so an object that was never uploaded would otherwise build a new
                // buffer after disposal. CreateVertices locks SyncRoot again, which is allowed
                // because Monitor locks are re-entrant.
                if ( m_VertexBuffer == null && !m_bDisposed && m_Vertices != null )
                {
                    CreateVertices( m_Vertices );
                }
                if ( m_Renderer.Context != null && m_VertexBuffer != null )
                {
                    // PointList makes each vertex one point, drawn with the line shader chosen
                    // above.
                    m_Renderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.PointList;
                    // The buffer goes in slot 0, read from offset 0 with the 28-byte stride.
                    m_Renderer.Context.InputAssembler.SetVertexBuffers( 0,
                                                                        new VertexBufferBinding( m_VertexBuffer,
                                                                                                 SharpDXPositionColored
                                                                                                     .Stride, 0 ) );
                    m_Renderer.Context.Draw( m_VerticesCount, 0 );
                }
            }
        }

        #endregion
    }
}
