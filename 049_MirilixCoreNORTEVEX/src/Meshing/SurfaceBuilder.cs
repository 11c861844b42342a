/*
 * Meshes an arbitrary surface by delegating all geometry to its APRCSurface: periodicity,
 * interior-point use, flip mode and u/v lengths come from the surface, as do points, parameters
 * and normals. Normals are negated when OutwardFacingNormals is false, and interior-point creation
 * falls back to an empty list on any exception.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
	public class SurfaceBuilder : MeshBuilder
	{
		APRCSurface m_oSurface;

		public SurfaceBuilder(APRCSurface pSurface, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(pSurface.UIsPeriodic(), pSurface.VIsPeriodic(), true, pOutwardFacingNormals, pOuterLoopFirst, pSurface.HasInteriorPoints(), pSurface.GetFlipMode(), pTolerance)
		{
			m_oSurface = pSurface;
			this.LengthU = m_oSurface.GetLengthU();
			this.LengthV = m_oSurface.GetLengthV();
		}

		public override BBVector3 GetNormal(BBVector3 pPosition)
		{
			PositionNormalUV pnuv = ConvertToUV(pPosition);
			// The normal from ConvertToUV is already flipped for inward-facing normals, so
			// it is returned here without further negation.
			return pnuv.Normal;
		}

		public override BBVector3 GetNormal(BBVector2 pUV)
		{
			BBVector3 v = m_oSurface.GetNormal(pUV.X, pUV.Y);

			if (!OutwardFacingNormals)
				return -v;
			return v;
		}

		public override BBVector3 ConvertFromUV(BBVector2 pUV)
		{
			return m_oSurface.GetPoint(pUV.X, pUV.Y);
		}

		/// <summary>
		/// The normal is taken from GetNormal(UV), so it already carries the inward flip.
		/// </summary>
		public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
		{
			PositionNormalUV retVal = new PositionNormalUV(this.MeshInfo);

			retVal.Position = pPosition;
			retVal.UV = m_oSurface.Parameterize(pPosition);
			retVal.Normal = GetNormal(retVal.UV);
			return retVal;
		}

		public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
		{
			base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
		}

		protected override List<PositionNormalUV> CreateInteriorPoints(System.Collections.Generic.LinkedList<System.Collections.Generic.LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
		{
			System.Collections.Generic.List<PositionNormalUV> retVal = null;
			try
			{
				retVal = m_oSurface.CreateInteriorPoints(pIndexLoops, pTotalPoints, m_oLoopSet);
			}
			catch(System.Exception)
			{
				// Any failure inside the surface yields no interior points instead of propagating.
				retVal = new System.Collections.Generic.List<PositionNormalUV>();
			}
			return retVal;
		}

		/// <summary>
		/// No vertex is treated as lying on a collapsed edge.
		/// </summary>
		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return false;
		}
		
	}
}
