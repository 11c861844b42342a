/*
 * Abstract base for parametric surfaces read from PRC topology data. Each subclass stores the
 * shared header through ReadBase and WriteBase, which must keep the same order: geometry
 * information, then extend type. Subclasses supply point and normal evaluation at (u, v),
 * periodicity tests, inverse parameterization of a 3D point and mesh output. The static
 * ReadFromFile reads the type code and dispatches to the matching subclass reader. The blend,
 * offset, pipe and revolution readers also receive the topology context, which they use to resolve
 * shared pointers.
 */
using System;
using System.Collections.Generic;
using Mirilix.Util;
using Mirilix.Util._3D;
using Mirilix.NORTEVEX;
using SlimDX;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util.Logging;
using Mirilix.PRC.Types.Curve;
using Mirilix.Util._3D.MeshTriangulator;
using Mirilix.Util._3D.ParameterizedLoops;

namespace Mirilix.PRC.Types.Surface {
	public abstract class APRCSurface : PRCDataType {
		protected int m_iCount;
		private PRCBaseGeometry m_oGeometricInformation;
		private uint m_iExtendType;

		/// <summary>
		/// 3D Geometric Information
		/// </summary>
		public PRCBaseGeometry GeometricInformation {
			get { return m_oGeometricInformation; }
			private set { m_oGeometricInformation = value; }
		}

		/// <summary>
		/// PRC:Surface:ExtendBoundary - values from TESSEXTEND enum
		/// </summary>
		public uint ExtendType {
			get { return m_iExtendType; }
			private set { m_iExtendType = value; }
		}

		public APRCSurface( uint pType ) : base( pType, false ) { }

		/// <summary>
		/// Convenience overload that unpacks the pair and calls the abstract GetPoint(u, v).
		/// </summary>
		internal PRCVector3d GetPoint( UVPair uv ) {
			return GetPoint( uv.U, uv.V );
		}

		/// <summary>
		///Reads the properties that are common to all of the surface types.
		/// </summary>
		protected void ReadBase( PRCReader prcReader ) {
			GeometricInformation = PRCBaseGeometry.ReadFromFile( prcReader );
			ExtendType = prcReader.ReadUnsignedInteger( "ExtendType" );
		}

		/// <summary>
		///Writes the properties that are common to all of the surface types.
		/// </summary>
		protected void WriteBase( PRCWriter pWriter ) {
			GeometricInformation.Write( pWriter );
			pWriter.WriteUnsignedInteger( ExtendType );
		}

		internal static APRCSurface ReadFromFile( PRCReader a, PRCTopoContext b ) {

			// The type code comes first in the stream. Every subclass reader below is called with
			// false so that it does not read the code again.
			uint type = a.ReadUnsignedInteger( "Surface type" );

			switch ( type ) {
			case TYPE_SURFACE_BLEND01:
				return PRCSurfaceBlend01.ReadFromFile( a, b, false );
			case TYPE_SURFACE_BLEND02:
				return PRCSurfaceBlend02.ReadFromFile( a, b, false );
			case TYPE_SURFACE_BLEND03:
				return PRCSurfaceBlend03.ReadFromFile( a, b, false );
			case TYPE_SURFACE_BLEND04:
				throw new NotImplementedException( "surf_blend04" );
			case TYPE_SURFACE_CONE:
				return PRCSurfaceCone.ReadFromFile( a, false );
			case TYPE_SURFACE_CYLINDER:
				return PRCSurfaceCylinder.ReadFromFile( a, false );
			case TYPE_SURFACE_CYLINDRICAL:
				throw new NotImplementedException( "surf_cylindrical" );
			case TYPE_SURFACE_EXTRUSION:
				throw new NotImplementedException( "surf_extrusion" );
			case TYPE_SURFACE_FROMCURVES:
				throw new NotImplementedException( "surf_fromcurves" );
			case TYPE_SURFACE_NURBS:
				return PRCSurfaceNURBS.ReadFromFile( a, false );
			case TYPE_SURFACE_OFFSET:
				return PRCSurfaceOffset.ReadFromFile( a, b, false );
			case TYPE_SURFACE_PIPE:
				return PRCSurfacePipe.ReadFromFile( a, b, false );
			case TYPE_SURFACE_PLANE:
				return PRCSurfacePlane.ReadFromFile( a, false );
			case TYPE_SURFACE_REVOLUTION:
				return PRCSurfaceRevolution.ReadFromFile( a, b, false );
			case TYPE_SURFACE_RULED:
				throw new NotImplementedException( "surf_ruled" );
			case TYPE_SURFACE_SPHERE:
				return PRCSurfaceSphere.ReadFromFile( a, false );
			case TYPE_SURFACE_TORUS:
				return PRCSurfaceTorus.ReadFromFile( a, false );
			case TYPE_SURFACE_TRANSFORM:
				throw new NotImplementedException( "surf_transform" );
			default:
				// Unknown codes are reported through the reader and yield null, so callers must
				// handle a missing surface.
				a.WriteString( "bad surface type: " + type );
				return null;
			}

		}

		/// <summary>
		/// The defaults are no interior points, a full 2π range in both directions and 2D Delaunay
		/// flipping. Each is virtual so a subclass can replace it.
		/// </summary>
		internal virtual bool HasInteriorPoints() {
			return false;
		}

		internal virtual double GetLengthU() {
			return Math.PI * 2;
		}

		internal virtual double GetLengthV() {
			return Math.PI * 2;
		}

		internal virtual FlipMode GetFlipMode() {
			return FlipMode.DELAUNAY_2D;
		}

		internal virtual List<PositionNormalUV> CreateInteriorPoints( LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints, ParameterizedLoopSet m_oLoopSet ) {
			throw new NotImplementedException();
		}

		internal abstract PRCVector3d GetPoint( double pU, double pV );

		internal abstract bool UIsPeriodic();

		internal abstract bool VIsPeriodic();

		internal abstract UVPair Parameterize( PRCVector3d pPoint );

		internal abstract PRCVector3d GetNormal( double pU, double pV );

		internal abstract void AddToMesh( MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace );
	}
}
