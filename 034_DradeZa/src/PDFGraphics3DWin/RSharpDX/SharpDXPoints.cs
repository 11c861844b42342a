/*
 * Draws a set of coloured 3D points as a Direct3D 11 point list. SharpDXPoints keeps the vertex
 * array in memory until the renderer has a device, then builds a vertex buffer from it, either at
 * construction or on the first Draw that finds one, and releases the array. SharpDXPositionColored
 * is the vertex record: Draw binds the buffer with its Stride constant, and GetBouningBox computes
 * axis-aligned bounds over an array of them.
 */
using System;

using Mirilix.Core.NORTEVEX;

using SharpDX;
using SharpDX.Direct3D11;

using Buffer = SharpDX.Direct3D11.Buffer;

using DradeZa.PDFGraphics3D.Rendering;
using Mirilix;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXPoints : A3DPoints
    {
        #region Properties and Fields

        private ASharpDXRenderer m_oRenderer;
        /// <summary>
        /// The count is kept separately because Draw still needs it after m_oVertices has been set
        /// to null.
        /// </summary>
        int m_iVertexCount;
        Buffer m_oVertexBuffer;
        /// <summary>
        /// This holds vertices only while no vertex buffer has been built yet.
        /// </summary>
        SharpDXPositionColored[] m_oVertices;

        public override A3DRenderer Renderer { get { return m_oRenderer; } }

        #endregion

        #region Ctor

        public SharpDXPoints(ASharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices)
        {
            m_oRenderer = pRenderer;
            // With no device at construction time the vertex buffer stays null, while the vertex
            // count and vertices are kept so Draw can create it later.
            BuildVertextBuffer(pVertices);
        }

        #endregion

        #region Creation

        /// <summary>
        /// The buffer is created under the SyncRoot lock; once it succeeds, the CPU copy is
        /// dropped, so the array is held only for a later build.
        /// </summary>
        private void BuildVertextBuffer(SharpDXPositionColored[] pVertices)
        {
            m_iVertexCount = pVertices.Length;
            m_oVertices = pVertices;

            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null)
                {
                    m_oVertexBuffer = Buffer.Create<SharpDXPositionColored>(m_oRenderer.Device, BindFlags.VertexBuffer, pVertices);
                    m_oVertices = null;
                }
            }
        }
        #endregion
        #region Destruction
        /// <summary>
        /// Only the GPU buffer is released, and repeated calls return early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (m_oVertexBuffer != null)
                m_oVertexBuffer.Dispose();

            m_oVertexBuffer = null;

            _disposed = true;
        }
        #endregion
        #region Draw


        public override void Draw(BBMatrix44 pWorldPosition)
        {
            // The world matrix and shader are set before the lock; points use the Line shader.
            Matrix oWorld = ASharpDXRenderer.ConvertToSharpDX(pWorldPosition);
            m_oRenderer.SetWorldMatrix(oWorld);

            m_oRenderer.SetShader(SharpDXShaderBank.ShaderType.Line);

            lock (m_oRenderer.SyncRoot)
            {
                // This lazy build covers points created before the device existed. The _disposed
                // check stops a disposed instance from getting a new buffer from leftover
                // vertices.
                if (m_oVertexBuffer == null && !_disposed && m_oVertices != null)
                    BuildVertextBuffer(m_oVertices);
                // With no context or no buffer, nothing is drawn and no error is raised.
                if (m_oRenderer.Context != null && m_oVertexBuffer != null)
                {
                    m_oRenderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.PointList;
                    // The stride given here tells the input assembler how far apart vertices lie,
                    // so it must equal the struct's real size.
                    m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oVertexBuffer, SharpDXPositionColored.Stride, 0));
                    m_oRenderer.Context.Draw(m_iVertexCount, 0);
                }
            }
        }
        #endregion

    }

    #region SharpDXPositionColoed - Vertex Format for 3D points
    public struct SharpDXPositionColored
    {
        #region Members
        public Vector3 Position;
        public Color4 DiffuseColor;

        #endregion

        #region Static Helpers
        static Color4 FromBBColor4(BBColor4 pColor)
        {
            return new Color4(pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha);
        }
        #endregion

        /// <summary>
        /// The stride is 28 bytes: three 4-byte floats for Position plus four for DiffuseColor. It
        /// must change whenever the field list does.
        /// </summary>
        public const int Stride = 4 * 3 + 4 * 4;

        #region Ctor
        /// <summary>
        /// With no colour given, the point is black.
        /// </summary>
        public SharpDXPositionColored(Vector3 pPosition)
        {
            Position = pPosition;
            DiffuseColor = Color4.Black;
        }

        /// <summary>
        /// The int goes through BBColor4's int constructor, which decides how it splits into
        /// channels.
        /// </summary>
        public SharpDXPositionColored(Vector3 pPosition, int pColor)
        {
            Position = pPosition;
			DiffuseColor = FromBBColor4(new BBColor4(pColor));
        }

        public SharpDXPositionColored(BBVector3 pPosition, int pColor)
        {
            Position = new Vector3((float)pPosition.X, (float)pPosition.Y, (float)pPosition.Z);
			DiffuseColor = FromBBColor4(new BBColor4(pColor));
        }

        public SharpDXPositionColored(BBVector3 pPosition, BBColor4 pColor)
        {
            Position = new Vector3((float)pPosition.X, (float)pPosition.Y, (float)pPosition.Z);
			DiffuseColor = FromBBColor4(pColor);
        }

        public SharpDXPositionColored(Vector3 pPosition, Color4 pColor)
        {
            Position = pPosition;
            DiffuseColor = pColor;
        }

        public SharpDXPositionColored(Vector3 pPosition, System.Drawing.Color pColor)
        {
            Position = pPosition;
			DiffuseColor = FromBBColor4(pColor.ToBBColor4());
        }

        public SharpDXPositionColored(DradeZa.Util._3D.PositionColored pPC)
        {
            Position = ASharpDXRenderer.ConvertVector(pPC.Position);
			DiffuseColor = FromBBColor4(new BBColor4(pPC.DiffuseColor));
        }
        #endregion

        #region Misc.

        /// <summary>
        /// Both corners start at the first point, so an empty array throws
        /// IndexOutOfRangeException. For example, points (1,5,0) and (3,2,-1) give min (1,2,-1) and
        /// max (3,5,0).
        /// </summary>
        internal static BoundingBox GetBouningBox(SharpDXPositionColored[] pPositionColors)
        {
            Vector3 oMin = pPositionColors[0].Position;
            Vector3 oMax = oMin;

            foreach (SharpDXPositionColored oPC in pPositionColors)
            {
                Vector3 oPosition = oPC.Position;
                if (oMin.X > oPosition.X)
                    oMin.X = oPosition.X;
                if (oMin.Y > oPosition.Y)
                    oMin.Y = oPosition.Y;
                if (oMin.Z > oPosition.Z)
                    oMin.Z = oPosition.Z;
                if (oMax.X < oPosition.X)
                    oMax.X = oPosition.X;
                if (oMax.Y < oPosition.Y)
                    oMax.Y = oPosition.Y;
                if (oMax.Z < oPosition.Z)
                    oMax.Z = oPosition.Z;
            }

            return new BoundingBox(oMin, oMax);
        }

        public override string ToString()
        {
            // Produces text in the form "P: <position>  C: <colour>", with the colour printed
            // through a Vector4 round trip.
            return "P: " + Position.ToString() +
                   "  C: " + new Color4((Vector4)DiffuseColor).ToString();
        }

        #endregion
    }
    #endregion
}
