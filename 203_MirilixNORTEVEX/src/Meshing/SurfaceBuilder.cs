/*
 * Meshes an arbitrary APRCSurface by letting the surface set periodicity, interior-point support,
 * flip mode and U/V lengths for the MeshBuilder base. Point evaluation, parameterization, normals
 * and interior points are then forwarded to the surface. ConvertToUV gets its normal from
 * GetNormal(UV), which applies the inward flip, so GetNormal(position) reuses that result.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Writer;

namespace Mirilix.NORTEVEX.Meshing
{
    public class SurfaceBuilder : MeshBuilder
    {
        #region Members
        private APRCSurface m_surface;
        #endregion
        #region Constructors

        /// <summary>
        /// The base flags come from surface queries at construction, and LengthU and LengthV are
        /// read once here and stored.
        /// </summary>
        public SurfaceBuilder(APRCSurface pSurface, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(pSurface.UIsPeriodic(), pSurface.VIsPeriodic(), true, pOutwardFacingNormals, pOuterLoopFirst, pSurface.HasInteriorPoints(), pSurface.GetFlipMode(), pTolerance)
        {
            m_surface = pSurface;
            LengthU = m_surface.GetLengthU();
            LengthV = m_surface.GetLengthV();
        }

        #endregion     

        public override BBVector3 GetNormal(BBVector3 pPosition)
        {
            // Inside ConvertToUV the normal has already been flipped for inward normals, so it is
            // returned without further negation.
            var point = ConvertToUV(pPosition);

            return point.Normal;
        }
        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            var normal = m_surface.GetNormal(pUV.X, pUV.Y);

            if (!OutwardFacingNormals)
                return -normal;

            return normal;
        }

        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            return m_surface.GetPoint(pUV.X, pUV.Y);
        }
        public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
        {
            var retval = new PositionNormalUV(MeshInfo);
            retval.Position = pPosition;
            retval.UV = m_surface.Parameterize(pPosition);
            retval.Normal = GetNormal(retval.UV);
            return retval;
        }
        /// <summary>
        /// Adds nothing beyond the base call.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
        }

        #region MeshBuilder Implementation

        /// <summary>
        /// Any exception from the surface yields an empty list, so meshing continues with no
        /// interior points instead of failing.
        /// </summary>
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            try
            {
                return m_surface.CreateInteriorPoints(pIndexLoops, pTotalPoints, m_oLoopSet);
            }
            catch (Exception)
            {
                return new List<PositionNormalUV>();
            }
        }

        /// <summary>
        /// Unlike the sphere, a generic surface never reports a vertex as lying on an edge
        /// collapsed to a point.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return false;
        }

        #endregion
    }
}
