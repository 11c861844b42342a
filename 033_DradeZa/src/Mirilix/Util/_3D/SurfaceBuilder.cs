/*
 * Meshes any APRCSurface by passing every geometric query to the surface itself: points, normals
 * and parameterization. Periodicity, interior-point use, flip mode and parameter lengths are read
 * once in the constructor. ConvertToUV parameterizes a position and takes the normal from the
 * resulting UV. GetNormal for a position reuses that path, so the outward or inward flip is
 * applied in only one place.
 */
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D.ParameterizedLoops;
using Mirilix.PRC.ToolClasses;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Loops;
using Mirilix.Util._3D;
using SlimDX;
using System;
using System.Collections.Generic;

namespace Mirilix.Util._3D
{
	public class SurfaceBuilder : MeshBuilder
	{
		private APRCSurface m_oSurface;

		public SurfaceBuilder(APRCSurface pSurface, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false) 
			: base(pSurface.UIsPeriodic(), pSurface.VIsPeriodic(), true, pOutwardFacingNormals, pOuterLoopFirst, pSurface.HasInteriorPoints(), pSurface.GetFlipMode(), pTolerance)
		{
			m_oSurface = pSurface;
			LengthU = m_oSurface.GetLengthU();
			LengthV = m_oSurface.GetLengthV();
		}

		public override PRCVector3d GetNormal(PRCVector3d pPosition)
		{
			PositionNormalUV pnuv = ConvertToUV(pPosition);
			return pnuv.Normal;
		}

		public override PRCVector3d GetNormal(UVPair pUV)
		{
			PRCVector3d pNormal = m_oSurface.GetNormal(pUV.U, pUV.V);
			return OutwardFacingNormals ? pNormal : -pNormal;
		}

		public override PRCVector3d ConvertFromUV(UVPair pUV)
		{
			return m_oSurface.GetPoint(pUV.U, pUV.V);
		}

		public override PositionNormalUV ConvertToUV(PRCVector3d pPosition)
		{
			PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
			pnuv.Position = pPosition;
			pnuv.UV = m_oSurface.Parameterize(pPosition);
			pnuv.Normal = GetNormal(pnuv.UV);
			return pnuv;
		}

		public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
		{
			base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
		}

		/// <summary>
		/// If the surface throws any exception, the face is meshed from its boundary points alone.
		/// </summary>
		protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
		{
			try
			{
				return m_oSurface.CreateInteriorPoints(pIndexLoops, pTotalPoints, m_oLoopSet);
			}
			catch(Exception)
			{
				//default to no interior points
				return new List<PositionNormalUV>();
			}
		}

		/// <summary>
		/// Generic surfaces are never treated as having collapsed edges, so no pole handling
		/// applies to them.
		/// </summary>
		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return false;
		}
	}
}
