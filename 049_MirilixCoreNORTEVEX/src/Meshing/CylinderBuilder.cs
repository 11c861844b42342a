/*
 * Meshes a trimmed cylindrical face with U as the angle around the axis from a zero radius and V
 * as the signed distance along the axis from m_oAxisPoint. The constructors fix only the axis.
 * SetTrimLoops must run before the UV mappings are used: it takes the first trim point to define
 * the zero radius and the radius, and it resets the V maximum. As in the cone builder, VertexAdded
 * tracks the largest |V|, VertexAddedToFinalIndexLoop scales V into -5..5, and ConvertFromUV
 * reverses both the mapping and the scale.
 */
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class CylinderBuilder : MeshBuilder
    {
        /// <summary>
        /// Stored as given, while the projections below treat it as unit length; only the
        /// iso-cylinder constructor normalizes it.
        /// </summary>
        private BBVector3 m_oAxisDirection;
        private BBVector3 m_oAxisPoint;
        /// <summary>
        /// Unit direction from the axis to the first trim point, set in SetTrimLoops; U = 0 lies
        /// along it.
        /// </summary>
        private BBVector3 m_oZeroRadius;
        /// <summary>
        /// Largest |V| of the current face, reset to double.MinValue by SetTrimLoops.
        /// </summary>
        private double m_fMaxZ;
        /// <summary>
        /// Distance from the axis to the first trim point; every point rebuilt by ConvertFromUV
        /// sits at this radius.
        /// </summary>
        private double m_fRadius;

        #region FACTORY

        public CylinderBuilder(BBVector3 pAxisDirection, BBVector3 pAxisPoint, float pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(
                true, false,
                false, //recalculate normals
                pOutwardFacingNormals,
                pOuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pTolerance)
        {
            m_oAxisDirection = pAxisDirection;
            m_oAxisPoint = pAxisPoint;
        }

        /// <summary>
        /// Iso cylinder: the boundary holds a circle and a line, starting at the first or the
        /// second trim curve depending on whether the first is a circle. The line gives the axis
        /// direction and the circle center gives a point on the axis.
        /// </summary>
        public CylinderBuilder(PRCIsoCylinder pCylinder)
            : base(
                true, false,
                !pCylinder.Boundary.OrientationLoopWithSurface, //recalculate normals
                pCylinder.Boundary.OrientationSurfaceWithShell,
                pCylinder.Shell.CyrariaData.Context.OuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pCylinder.Shell.CyrariaData.Context.Tolerance)
        {
            PRCCompressedCircle oCircle;
            PRCCompressedLine oLine;

            if (pCylinder.Boundary.FirstTrimCurve is PRCCompressedCircle)
            {
                oCircle = (PRCCompressedCircle) pCylinder.Boundary.FirstTrimCurve;
                oLine = (PRCCompressedLine) pCylinder.Boundary.SecondTrimCurve;
            }
            else
            {
                oCircle = (PRCCompressedCircle) pCylinder.Boundary.SecondTrimCurve;
                oLine = (PRCCompressedLine) pCylinder.Boundary.ThirdTrimCurve;
            }

            BBVector3 oAxisDirection = oLine.End - oLine.Start;
            BBVector3 oAxisPoint = oCircle.Center;

            oAxisDirection.Normalize();
            m_oAxisDirection = oAxisDirection;
            m_oAxisPoint = oAxisPoint;
        }

        public CylinderBuilder(PRCAnaCylinder pCylinder) : base(
            true, false,
            false, //recalculate normals
            pCylinder.Boundary.OrientationSurfaceWithShell,
            pCylinder.Shell.CyrariaData.Context.OuterLoopFirst,
            false,
            MeshTriangulator.FlipMode.MOST_VERTICAL,
            pCylinder.Shell.CyrariaData.Context.Tolerance)
        {
            m_oAxisDirection = pCylinder.AxisDirection;
            m_oAxisPoint = pCylinder.AxisPoint;
        }

        public CylinderBuilder(BBVector3 pAxisDirection, BBVector3 pAxisPoint, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(
                true, false,
                true, //recalculate normals
                pOutwardFacingNormals,
                pOuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pTrimmingFace.Tolerance)
        {
            m_oAxisDirection = pAxisDirection;
            m_oAxisPoint = pAxisPoint;
        }

        #endregion

        /// <summary>
        /// The normal is the unit direction from the point's foot on the axis out to the point,
        /// flipped when normals face inward.
        /// </summary>
        public override BBVector3 GetNormal(BBVector3 pPoint)
        {
            double fValOnAxis = BBVector3.Dot(pPoint - m_oAxisPoint, m_oAxisDirection);
            BBVector3 oPointOnAxis = m_oAxisPoint + m_oAxisDirection*fValOnAxis;

            BBVector3 oNormal = pPoint - oPointOnAxis;
            oNormal.Normalize();
            return OutwardFacingNormals ? oNormal : -oNormal;
        }

        /// <summary>
        /// Rotates the zero radius by U about the axis; V does not affect a cylinder's normal.
        /// </summary>
        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            return BBVector3.RotateAxisAngle(OutwardFacingNormals ? m_oZeroRadius : -m_oZeroRadius, m_oAxisDirection,
                            pUV.X);
        }

        /// <summary>
        /// Registers pPosition through MeshInfo.AddVertex and reads Position back through the
        /// returned index. The normal is the unit radial vector, U is its angle from the zero
        /// radius, and V is the axial distance.
        /// </summary>
        public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
        {
            PositionNormalUV oUV = new PositionNormalUV(MeshInfo) {PositionIndex = MeshInfo.AddVertex(pPosition)};

            double fValOnAxis = BBVector3.Dot(oUV.Position - m_oAxisPoint, m_oAxisDirection);
            BBVector3 oAxisPerp = oUV.Position - (m_oAxisPoint + (m_oAxisDirection*fValOnAxis));
            oAxisPerp.Normalize();
            oUV.Normal = OutwardFacingNormals ? oAxisPerp : -oAxisPerp;

            double fDot = BBVector3.Dot(oAxisPerp, m_oZeroRadius);

            double fAngle;

            //Lame hacks to square the corners -- could this be a bad fix for lack of precision
            //sure, but looks right
            if (fDot >= 0.999999999999)
            {
                fAngle = 0;
            }
            else if (fDot <= -0.999999999999)
            {
                fAngle = System.Math.PI;
            }
            else
            {
                fAngle = Math.Acos(fDot);
            }

            // Mirrors the 0..π result of Acos to the far half by the sign of the cross product
            // along the axis, so π/2 becomes 3π/2; the threshold here is 1e-5.
            if (BBVector3.Dot(BBVector3.Cross(oAxisPerp, m_oZeroRadius), m_oAxisDirection) > 1e-5)
            {
                fAngle = TwoPI - fAngle;
            }
            // V is still raw here; it is rescaled only when the vertex reaches the final index
            // loop.
            oUV.UV = new BBVector2(fAngle, fValOnAxis);
            return oUV;
        }

        internal override void VertexAdded(PositionNormalUV pnuv)
        {
            if (Math.Abs(pnuv.UV.Y) > m_fMaxZ)
            {
                m_fMaxZ = Math.Abs(pnuv.UV.Y);
            }
        }

        /// <summary>
        /// Scales V by 5/m_fMaxZ; with a maximum of 10, V = −4 becomes −2.
        /// </summary>
        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            pnuv.UV.Y = pnuv.UV.Y/m_fMaxZ*5;
        }

        /// <summary>
        /// Seeds the zero radius and the radius from the first point of the first loop before
        /// calling the base setup, so the first loop must be non-empty.
        /// </summary>
        protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            m_fMaxZ = double.MinValue;
            BBVector3 oPoint = pParameterizedTrimLoops[0][0].Position;
            BBVector3 oAxisPerpPoint = oPoint - m_oAxisPoint;

            BBVector3 oCenterPoint = m_oAxisPoint + m_oAxisDirection*BBVector3.Dot(m_oAxisDirection, oAxisPerpPoint);
            m_oZeroRadius = oPoint - oCenterPoint;
            m_fRadius = m_oZeroRadius.Length();
            m_oZeroRadius.Normalize();

            base.SetTrimLoops(pParameterizedTrimLoops);
        }

        /// <summary>
        /// Same seeding for index loops, reading the point through MeshInfo.Points, so MeshInfo
        /// must already be set.
        /// </summary>
        internal override void SetTrimLoops(List<List<int>> pTrimLoops)
        {
            m_fMaxZ = double.MinValue;
            BBVector3 oPoint = MeshInfo.Points[pTrimLoops[0][0]];
            BBVector3 oAxisPerpPoint = oPoint - m_oAxisPoint;

            BBVector3 oCenterPoint = m_oAxisPoint + m_oAxisDirection*BBVector3.Dot(m_oAxisDirection, oAxisPerpPoint);
            m_oZeroRadius = oPoint - oCenterPoint;
            m_fRadius = m_oZeroRadius.Length();
            m_oZeroRadius.Normalize();

            base.SetTrimLoops(pTrimLoops);
        }

        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            // The unit radius vector is scaled by the cylinder radius, so the rebuilt points
            // lie on the cylinder surface. V undoes the rescale to -5..5.
            return m_oAxisPoint + BBVector3.RotateAxisAngle(m_oZeroRadius, m_oAxisDirection, pUV.X)*m_fRadius +
                   (pUV.Y*m_fMaxZ/5)*m_oAxisDirection;
        }

        /// <summary>
        /// A cylinder has no apex, so no vertex is treated as lying on a collapsed edge.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return false;
        }

        //INSTRUMENTATION
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Static instrumentation shared by all CylinderBuilder instances.
        /// </summary>
        public static int BuildCount = 0;
    }
}
