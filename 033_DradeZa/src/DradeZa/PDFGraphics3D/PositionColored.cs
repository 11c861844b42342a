using System;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.NORTEVEX;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// A D3DVERTEX type.
	/// </summary>
	public struct PositionColored
	{
		#region D3DVERTEX
		// Position = {0,1,2} xyz
		public Vector3 Position;
		
		// DiffuseColor = {8,9,10,11} ARGB(ColorValue)
		public Int32 DiffuseColor;

		/// <summary>
		/// Format and Stride must describe the same layout: Position (3 floats, 12 bytes) plus
		/// Diffuse (one 32-bit ARGB) gives the 16-byte stride.
		/// </summary>
		new public const VertexFormat Format = ( VertexFormat.Position | VertexFormat.Diffuse );
		public const System.Int32 Stride = 16;
		#endregion
		
		#region Constructors
		/// <summary>
		/// DiffuseColor -1 is 0xFFFFFFFF, so the vertex defaults to opaque white.
		/// </summary>
		public PositionColored( Vector3 pPosition ) {
            Position = pPosition;
			DiffuseColor = -1;
        }

		/// <summary>
		/// Packs the color as ARGB.  ARGB has Alpha = DiffuseColor>>24
		/// </summary>
		public PositionColored( Vector3 pPosition, Int32 pColor ) {
            Position = pPosition;
			DiffuseColor = pColor;
        }

		/// <summary>
		/// Packs the color as ARGB, the color's alpha is dropped.  ARGB has Alpha = DiffuseColor>>24
		/// </summary>
		public PositionColored( BBVector3 pPosition, Int32 pColor ) {
            // BBVector3 components are narrowed to float, so precision beyond single precision is
            // lost.
            Position = new SlimDX.Vector3( ( float)pPosition.X, ( float )pPosition.Y, ( float ) pPosition.Z );
			DiffuseColor = pColor;
        }
		
		public PositionColored( Vector3 pPosition, Color4 pColor ) {
            Position = pPosition;
			DiffuseColor = pColor.ToArgb();
        }
		
		public PositionColored( Vector3 pPosition, System.Drawing.Color pColor ) {
            Position = pPosition;
			DiffuseColor = pColor.ToArgb();
        }
		#endregion
		
		#region Static methods

		/// <summary>
		/// Draw each point of the vertex buffer, one point per vertex.  pVerticeCount is 1 time the vbuff.length.
		/// </summary>
		public static void DrawPrimitivePoints( VertexBuffer pVertexBuffer, int pVerticeCount, bool pHasLighting ) {
			// A null buffer draws nothing rather than throwing.
			if( pVertexBuffer == null )
				return;

			Device device = (pVertexBuffer ).Device;

			// Lighting is switched off so the per-vertex diffuse colour is what shows on screen.
			device.SetRenderState( RenderState.Lighting, false );
			device.SetRenderState( RenderState.ColorVertex, true );
			device.VertexFormat = PositionColored.Format;
			device.SetStreamSource( 0, pVertexBuffer, 0, PositionColored.Stride );
			device.Indices = null;
			// The primitive count for a point list equals the vertex count.
			device.DrawPrimitives( PrimitiveType.PointList, 0, pVerticeCount );
			
			// Lighting is set to pHasLighting afterwards, not to whatever it was before the call.
			device.SetRenderState( RenderState.Lighting, pHasLighting );
		}
		/// <summary>
		/// Draw each line of the vertex buffer.  If pIsLineStrip is true then pVerticeCount will be 1 time the vbuff.length, 
		/// otherwise pVerticeCount will be 1/2 the vbuff.length since each vertex will be a seperate line.
		/// </summary>
		public static void DrawPrimitiveLines( VertexBuffer pVertextBuffer, int pVerticeCount, bool pHasLighting, bool pIsLineStrip ) {
			if( pVertextBuffer == null )
				return;

			Device device = (pVertextBuffer ).Device;

			device.SetRenderState( RenderState.Lighting, false );
			device.SetRenderState( RenderState.ColorVertex, true );
			device.VertexFormat = PositionColored.Format;
			device.SetStreamSource( 0, pVertextBuffer, 0, PositionColored.Stride );
			device.Indices = null;
			// Lighting is off and the vertex colour drives the output, the same as for points.
			if( pIsLineStrip )	// else is LineList
				device.DrawPrimitives( PrimitiveType.LineStrip, 0, pVerticeCount - 1 );
			else// all vertexes are used for lines, so it has to be 1/2 the vbuff.length
				device.DrawPrimitives( PrimitiveType.LineList, 0, pVerticeCount / 2 );

			// Lighting is set to the caller's value, not to its earlier state.
			device.SetRenderState( RenderState.Lighting, pHasLighting );
		}

		public static void DrawPrimitiveLines( VertexBuffer pVertextBuffer, int pVerticeCount, IndexBuffer pIndexBuffer, int pIndexCount, bool pHasLighting ) {
			if( pVertextBuffer == null )
				return;

			Device device = (pVertextBuffer ).Device;
			device.SetRenderState( RenderState.Lighting, false );
			device.SetRenderState( RenderState.ColorVertex, true );
			device.VertexFormat = PositionColored.Format;
			device.SetStreamSource( 0, pVertextBuffer, 0, PositionColored.Stride );
			// The index buffer stays bound on the device after this call returns.
			device.Indices = pIndexBuffer;
			// This uses pIndexCount / 2 line primitives, since each line consumes two indices: 8
			// indices give 4 lines.
			device.DrawIndexedPrimitives( PrimitiveType.LineList, 0, 0, pVerticeCount, 0, pIndexCount / 2 );
			
			device.SetRenderState( RenderState.Lighting, pHasLighting );
		}
		public static void DrawPrimitiveTriangles( VertexBuffer pVertextBuffer, int pVerticeCount, IndexBuffer pIndexBuffer, int pIndexCount, bool pHasLighting ) {
			if( pVertextBuffer == null )
				return;

			Device device = (pVertextBuffer ).Device;
			device.SetRenderState( RenderState.Lighting, false );
			device.SetRenderState( RenderState.ColorVertex, true );
			device.VertexFormat = PositionColored.Format;
			device.SetStreamSource( 0, pVertextBuffer, 0, PositionColored.Stride );
			// The index buffer stays bound on the device after the draw.
			device.Indices = pIndexBuffer;
			device.DrawIndexedPrimitives( PrimitiveType.TriangleList, 0, 0, pVerticeCount, 0, pIndexCount / 3 );
			
			device.SetRenderState( RenderState.Lighting, pHasLighting );
		}

		#endregion
		
		#region ComputeBoundingBox
		/// <summary>
		/// The box is seeded from element 0, so an empty array throws IndexOutOfRangeException and
		/// a null array throws NullReferenceException. A single vertex gives a zero-size box.
		/// </summary>
		static internal BoundingBox ComputeBoundingBox( PositionColored [] pVertexList ) {
			Vector3 bmin = pVertexList[0].Position;
			Vector3 bmax = bmin;

			foreach( PositionColored v in pVertexList )
			{
				if( bmin.X > v.Position.X )
					bmin.X = v.Position.X;
				if( bmin.Y > v.Position.Y )
					bmin.Y = v.Position.Y;
				if( bmin.Z > v.Position.Z )
					bmin.Z = v.Position.Z;

				if( bmax.X < v.Position.X )
					bmax.X = v.Position.X;
				if( bmax.Y < v.Position.Y )
					bmax.Y = v.Position.Y;
				if( bmax.Z < v.Position.Z )
					bmax.Z = v.Position.Z;
			}

			return new BoundingBox( bmin, bmax );
		}
		#endregion

		#region ToString
		public override string ToString() {
			// Color4 unpacks the ARGB int into float channels for display.
			return "P: " + this.Position + "  C: " + (new Color4( this.DiffuseColor ));
		}
		#endregion
	}
}
