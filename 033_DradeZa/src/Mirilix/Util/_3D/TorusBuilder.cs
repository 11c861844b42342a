/*
 * Triangulates a torus surface. Each constructor reduces its input to a center, a unit axis, an
 * in-plane X axis and the major and minor radii. The conversion methods map between 3D points and
 * (U, V) angles using those values: U is the angle around the axis from X, and V is the angle
 * around the tube. ConvertToUV puts V = 0 on the top circle, π/2 on the inner equator, π on the
 * bottom and 3π/2 on the outer equator. The build methods reset the axis flag, call SetTrimLoops
 * and then run the Aux build step. FillEdge, CreateInteriorPoints and ProcessDegenerateSegment
 * supply torus-specific points, and every build call is timed on the shared static stopwatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.Util._3D.ParameterizedLoops;
using SlimDX.Direct3D9;
using _Matrix = SlimDX.Matrix;



namespace Mirilix.Util._3D
{
    public class TorusBuilder : MeshBuilder
    {
        #region Counters
        /// <summary>
        /// Shared by every TorusBuilder: each BuildMesh and AddToMesh call starts and stops it, so
        /// it accumulates the total build time across all instances rather than measuring one
        /// build.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Incremented once per completed BuildMesh or AddToMesh call on any instance.
        /// </summary>
        public static int BuildCount = 0;
        #endregion


        #region data members
        PRCVector3d m_vCenter;
        PRCVector3d m_vXAxis;
        PRCVector3d m_vYAxis;
        double m_fMajorRadius;
        double m_fMinorRadius;
        /// <summary>
        /// Unit axis of revolution; U angles are measured around it, and V = 0 is the tube point
        /// lying in its direction.
        /// </summary>
        PRCVector3d m_vNormal;
        /// <summary>
        /// Cleared at the start of each build and set true only by ConvertToUV, when a point of a
        /// torus whose minor radius exceeds its major radius fits the tube on the opposite side of
        /// the axis better; BuildMesh then inverts the requested normal direction.
        /// </summary>
        bool m_bFirstIsAxis;
        public List<PRCVector3d> interiorCircle;
        public List<PRCVector3d> closingCircle;
        #endregion


        public TorusBuilder(PRCVector3d pCenter, PRCVector3d pNormal, double pMajorRadius, double pMinorRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTolerance)
        {
            m_vCenter = pCenter;
            m_vNormal = pNormal;
            m_vNormal.Normalize();
            m_fMajorRadius = pMajorRadius;
            m_fMinorRadius = pMinorRadius;
            // set up local axes
            m_vXAxis = PRCVector3d.Cross(m_vNormal, new PRCVector3d(1, 0, 0));
            if (m_vXAxis.LengthSquared() == 0)
                m_vXAxis = PRCVector3d.Cross(m_vNormal, new PRCVector3d(0, 1, 0));
            m_vXAxis.Normalize();
            // In this constructor the Y axis is the axis of revolution itself, not a direction in
            // the equatorial plane.
            m_vYAxis = m_vNormal;
        }
        public TorusBuilder(PRCVector3d pCenter, PRCVector3d pMajorRadius, PRCVector3d pMinorRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTolerance)
        {
            // The radii are compared by direction: a cosine above 0.99999 counts as colinear.
            if (Math.Abs(PRCVector3d.Dot(pMajorRadius.GetNormalized(), pMinorRadius.GetNormalized())) > 0.99999)
                throw new Exception("can't make torus because radii are colinear");
            m_vCenter = pCenter;
            m_vXAxis = pMajorRadius;
            m_vYAxis = pMinorRadius;
            // The radius vectors carry both size and direction, so their lengths are taken before
            // they are normalized.
            m_fMajorRadius = pMajorRadius.Length();
            m_fMinorRadius = pMinorRadius.Length();
            m_vXAxis.Normalize();
            m_vYAxis.Normalize();
            // X × (Y × X) is the part of Y perpendicular to X. For X = (1,0,0) and Y = (1,1,0), Y
            // × X = (0,0,-1) and the normal becomes (0,1,0); the colinearity check above keeps
            // this product from vanishing.
            PRCVector3d vYcrossX = PRCVector3d.Cross(m_vYAxis, m_vXAxis);
            m_vNormal = PRCVector3d.Cross(m_vXAxis, vYcrossX);
            m_vNormal.Normalize();
        }
        public TorusBuilder(PRCAnaTorus pTorus)
            : base(true, true, false, pTorus.Boundary.OrientationSurfaceWithShell, pTorus.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            m_vXAxis = (PRCVector3d)pTorus.Xaxis;
            m_vYAxis = (PRCVector3d)pTorus.Yaxis;
            // As in the vector constructor, the lengths of the axis vectors are the radii.
            m_fMajorRadius = m_vXAxis.Length();
            m_fMinorRadius = m_vYAxis.Length();
            m_vXAxis.Normalize();
            m_vYAxis.Normalize();
            m_vCenter = pTorus.Center.Position;
            // Here the axis is Y × X directly, and m_vYAxis keeps the normalized Y vector rather
            // than the axis.
            m_vNormal = PRCVector3d.Cross(m_vYAxis, m_vXAxis);
            m_vNormal.Normalize();
        }

        public TorusBuilder(PRCIsoTorus pTorus)
            : base(true, true, !pTorus.Boundary.OrientationLoopWithSurface, pTorus.Boundary.OrientationSurfaceWithShell, pTorus.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            PRCContentCompressedIsoFace loop = pTorus.Boundary;
            PRCCompressedCircle firstTrimCurve = loop.FirstTrimCurve as PRCCompressedCircle;
            PRCCompressedCircle secondTrimCurve = loop.SecondTrimCurve as PRCCompressedCircle;
            PRCCompressedCircle majorRadiusCircle, minorRadiusCircle;
            // FirstIsMajorRadius says which trim curve runs around the axis and which runs around
            // the tube.
            if (pTorus.FirstIsMajorRadius)
            {
                majorRadiusCircle = firstTrimCurve;
                minorRadiusCircle = secondTrimCurve;
            }
            else
            {
                minorRadiusCircle = firstTrimCurve;
                majorRadiusCircle = secondTrimCurve;
            }


            m_vNormal = majorRadiusCircle.Normal;
            m_vNormal.Normalize();
            // The major circle's center is shifted along that circle's normal by the minor circle
            // center's offset along the same normal. This puts the torus center at the height of
            // the minor circle's center.
            m_vCenter = majorRadiusCircle.Center + majorRadiusCircle.Normal * PRCVector3d.Dot(majorRadiusCircle.Normal, minorRadiusCircle.Center - majorRadiusCircle.Center);
            // The major radius is the distance from that center to the minor circle's center; the
            // minor radius is the length of the minor circle's radius vector.
            m_fMajorRadius = (minorRadiusCircle.Center - m_vCenter).Length();
            m_fMinorRadius = minorRadiusCircle.Radius.Length();
            // set up local axes
            m_vXAxis = PRCVector3d.Cross(m_vNormal, new PRCVector3d(1, 0, 0));
            if (m_vXAxis.LengthSquared() == 0)
                m_vXAxis = PRCVector3d.Cross(m_vNormal, new PRCVector3d(0, 1, 0));
            m_vXAxis.Normalize();
            m_vYAxis = m_vNormal;
        }


        // these assume that the trimming face was made with one of the above constructors
        public TorusBuilder(PRCTopoFace pTrimmingFace, double pMajorRadius, double pMinorRadius, bool pOutwardFacingNormals = true)
            : base(true, true, true, pOutwardFacingNormals, false, true, MeshTriangulator.FlipMode.TORUS_MODE, pTrimmingFace.Tolerance / 10.0)
        {
            // This constructor works at one tenth of the face tolerance. OuterLoopFirst comes from
            // the owning shell's context when there is a shell, and otherwise stays false.
            if (pTrimmingFace.Shell != null)
                OuterLoopFirst = pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst;
            PRCSurfaceTorus surf = pTrimmingFace.Surface as PRCSurfaceTorus;
            // The surface transform places the local origin at the center, and its rotation
            // carries local Z to the axis and local X to the U = 0 direction.
            m_vCenter = surf.Transform.TransformVector(PRCVector3d.Zero);
            m_vNormal = surf.Transform.Transformation.RotateVector(new PRCVector3d(0, 0, 1));
            m_fMajorRadius = pMajorRadius;
            m_fMinorRadius = pMinorRadius;
            m_vXAxis = surf.Transform.Transformation.RotateVector(new PRCVector3d(1, 0, 0));
            m_vYAxis = m_vNormal;
        }


        //================================================================
        public override APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, _Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            timer.Start();
            // Reset before SetTrimLoops so the flag reflects only points converted during this
            // build; ConvertToUV is the only place that sets it.
            m_bFirstIsAxis = false;
            SetTrimLoops(pTrimLoops);
            if (m_bFirstIsAxis)
            {
                // After the spindle branch of ConvertToUV has been taken, normals are requested in
                // the opposite direction for this build.
                pOutwardFacingNormals = !pOutwardFacingNormals;
            }
            APart3D part = AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return part;
        }
        /// <summary>
        /// Same steps as the point-list overload, for loops whose points already carry normals and
        /// UV values.
        /// </summary>
        public override APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, _Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            timer.Start();
            m_bFirstIsAxis = false;
            SetTrimLoops(pTrimLoops);
            if (m_bFirstIsAxis)
            {
                pOutwardFacingNormals = !pOutwardFacingNormals;
            }
            APart3D part = AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return part;
        }

        /// <summary>
        /// The axis flag is reset here but, unlike BuildMesh, this method never reads it, so the
        /// spindle case does not change the normal direction on this path.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            m_bFirstIsAxis = false;
            // MeshInfo is set first because ConvertToUV creates its PositionNormalUV values with
            // MeshInfo.
            MeshInfo = pMeshInfo;
            SetTrimLoops(pTrimLoops);
            AuxAddToMesh(pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }
        // untrimmed
        public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            timer.Start();
            MeshInfo = pMeshInfo;
            // The U = 0 tube circle: centered at X times the major radius, with its radius vector
            // along the axis and normal X × N, so its samples cover every V.
            PRCCompressedCircle untrimmedV = PRCCompressedCircle.CreateFullCircle(m_vCenter + m_vXAxis * m_fMajorRadius, m_vNormal * m_fMinorRadius, PRCVector3d.Cross(m_vXAxis, m_vNormal), m_fTolerance);
            List<PRCVector3d> vdiso = untrimmedV.Discretize(m_fTolerance, false);
            List<PositionNormalUV> pnuvtotal = new List<PositionNormalUV>();
            List<int> indexloop = new List<int>();
            for (int i = 0; i < vdiso.Count; i++)
            {
                var pnuv = ConvertToUV(vdiso[i]);
                // Giving the last sample V = 2π makes the final row the upper edge of the V range
                // rather than a repeat of an earlier V.
                if (i == vdiso.Count - 1)
                    pnuv.UV.V = TwoPI;
                // this assumes everything we've triangulated to this point is one big open-ended curve.
                AdaptiveSurfaceEvaluator e = new AdaptiveSurfaceEvaluator(ConvertFromUV, new UVPair(0, pnuv.UV.V), new UVPair(TwoPI, pnuv.UV.V), m_fTolerance);
                LinkedList<AAdaptiveEvaluator<UVPair>.Node> eval = e.EvaluateToNodes();
                foreach (AAdaptiveEvaluator<UVPair>.Node n in eval)
                {
                    PositionNormalUV newpnuv = new PositionNormalUV(pMeshInfo);
                    newpnuv.Position = n.Position;
                    newpnuv.UV = n.ParameterValue;
                    newpnuv.Normal = GetNormal(newpnuv.UV);
                    // Points are appended row by row, so the index loop is simply 0..n-1 in that
                    // order.
                    indexloop.Add(indexloop.Count);
                    pnuvtotal.Add(newpnuv);
                }
            }

            // The same torus flip mode passed to the base constructors is used for this
            // triangulation.
            List<int> indices = TriangulateDelaunay(pnuvtotal, MeshTriangulator.FlipMode.TORUS_MODE, indexloop);

            AddTrianglesToMeshInfo(pAttributeIndex, pnuvtotal, indices);
            timer.Stop();
            BuildCount++;
        }
        //===========================================================

        public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
            // An edge along V has constant U, so it lies on the tube circle at angle urow. That
            // whole circle is rebuilt and discretized, and the samples are converted with the hint
            // (0, lowerVvalue) before insertion between the two V bounds.
            PositionNormalUV first = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV second = m_oLoopSet.Points[pEdge.Last.Value];
            double urow = first.UV.U;

            double lowerVvalue = Math.Min(first.UV.V, second.UV.V);
            double upperVvalue = Math.Max(first.UV.V, second.UV.V);
            // The circle's normal and center come from the U = 0 tube circle's normal and center,
            // taken through the angle urow by the three-argument Cross; the normal is negated for
            // increasing values.
            PRCVector3d normal = PRCVector3d.Cross(PRCVector3d.Cross(m_vNormal, m_vXAxis), m_vNormal, urow);
            normal.Normalize();
            if (pIncreasingValues)
                normal = -normal;
            PRCVector3d center = m_vCenter + PRCVector3d.Cross(m_vXAxis * m_fMajorRadius, m_vNormal, urow);
            PRCVector3d ary = m_vNormal * m_fMinorRadius;
            PRCCompressedCircle row = PRCCompressedCircle.CreateFullCircle(center, ary, normal, m_fTolerance);
            List<PRCVector3d> vRow = row.Discretize(m_fTolerance, false);
            List<PositionNormalUV> pnuvlist = m_oLoopSet.ConvertPoints(vRow, false, new UVPair(0, lowerVvalue));

            pEdge.InsertPointList_AlongV(pnuvlist, pIncreasingValues, lowerVvalue, upperVvalue, urow);
        }


        public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV first = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV second = m_oLoopSet.Points[pEdge.Last.Value];

            // An edge along U has constant V and lies on a circle around the axis. At V = 0 its
            // center is N times the minor radius and its radius is the major radius; at V = π/2
            // the center is m_vCenter and the radius is major minus minor, matching ConvertToUV's
            // V convention.
            double vrow = first.UV.V;
            double lowerUvalue = Math.Min(first.UV.U, second.UV.U);
            double upperUvalue = Math.Max(first.UV.U, second.UV.U);
            // The axis is used as the circle's normal, negated for decreasing U.
            PRCVector3d normal = m_vNormal;
            if (!pIncreasingValues)
                normal = -normal;
            PRCVector3d center = m_vCenter + m_vNormal * m_fMinorRadius * Math.Cos(vrow);
            PRCVector3d ary = m_vXAxis * (m_fMajorRadius - m_fMinorRadius * Math.Sin(vrow));
            PRCCompressedCircle row = PRCCompressedCircle.CreateFullCircle(center, ary, normal, m_fTolerance);
            List<PRCVector3d> vRow = row.Discretize(m_fTolerance, false);
            List<PositionNormalUV> pnuvlist = m_oLoopSet.ConvertPoints(vRow, false, new UVPair(lowerUvalue, 0));

            pEdge.InsertPointList_AlongU(pnuvlist, pIncreasingValues, lowerUvalue, upperUvalue, vrow);
        }


        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            // A degenerate segment is a single pole point. Its UV is placed midway between the end
            // of the previous segment and the start of the next, and its normal is recomputed from
            // that UV.
            DegenerateSegment dseg = segmentNode.Value as DegenerateSegment;
            ParameterizedLoopSet lset = dseg.Loop.LoopSet;
            ALoopSegment prevseg = ParameterizedLoopSet.retreatNode(segmentNode).Value;
            ALoopSegment nextseg = ParameterizedLoopSet.advanceNode(segmentNode).Value;
            PositionNormalUV prev = lset.Points[prevseg.Last.Value];
            PositionNormalUV next = lset.Points[nextseg.First.Value];
            PositionNormalUV pole = lset.Points[dseg.First.Value];
            // Neighbors that differ by more than half a period straddle the seam, so one period is
            // added before halving. With LengthU = 2π, U values 0.2 and 6.0 differ by 5.8 > π and
            // give (0.2 + 6.0 + 2π) / 2 ≈ 6.24, between 6.0 and 0.2 + 2π, instead of 3.1 on the
            // far side.
            if (Math.Abs(prev.UV.U - next.UV.U) > LengthU / 2.0)
                pole.UV.U = (prev.UV.U + next.UV.U + LengthU) / 2.0;
            else
                pole.UV.U = (prev.UV.U + next.UV.U) / 2.0;
            // V is wrapped the same way using LengthV.
            if (Math.Abs(prev.UV.V - next.UV.V) > LengthV / 2.0)
                pole.UV.V = (prev.UV.V + next.UV.V + LengthV) / 2.0;
            else
                pole.UV.V = (prev.UV.V + next.UV.V) / 2.0;
            pole.Normal = GetNormal(pole.UV);
        }


        public override PRCVector3d GetNormal(PRCVector3d pPoint)
        {
            // The point is projected onto the equatorial plane to find its direction from the
            // axis. The tube center lies at the major radius in that direction, and the point
            // minus that tube center is the normal, as in ConvertToUV.
            PRCVector3d uv = pPoint - m_vCenter;
            PRCVector3d offaxis = (m_vNormal * PRCVector3d.Dot(m_vNormal, uv));
            PRCVector3d nearest2 = pPoint - offaxis;
            PRCVector3d majorCenterHat = nearest2 - m_vCenter;
            majorCenterHat.Normalize();
            PRCVector3d torusCenter2 = m_vCenter + majorCenterHat * m_fMajorRadius;
            PRCVector3d torusNormal2 = pPoint - torusCenter2;

            // When the minor radius exceeds the major one, the tube crosses the axis and a point
            // may belong to the tube on the opposite side. Whichever tube center gives a squared
            // distance closer to the squared minor radius is used.
            if (m_fMinorRadius > m_fMajorRadius)
            {
                double d1 = torusNormal2.LengthSquared();
                double diff1 = Math.Abs(d1 - (m_fMinorRadius * m_fMinorRadius));
                double d2 = ((pPoint - (m_vCenter - majorCenterHat * m_fMajorRadius)).LengthSquared());
                double diff2 = Math.Abs(d2 - (m_fMinorRadius * m_fMinorRadius));
                if (diff1 > diff2)
                {
                    majorCenterHat = -majorCenterHat;
                    torusCenter2 = m_vCenter + majorCenterHat * m_fMajorRadius;
                    torusNormal2 = pPoint - torusCenter2;
                }
            }
            PRCVector3d norm = torusNormal2;
            norm.Normalize();
            return OutwardFacingNormals ? norm : -norm;
        }
        public override PRCVector3d GetNormal(UVPair pUV)
        {
            // Starts from the axis, then passes V with X × N and U with N to the three-argument
            // Cross. These are the same axes and order ConvertFromUV uses for positions, with the
            // sign chosen before the U step.
            var normal = m_vNormal;
            normal = PRCVector3d.Cross(normal, PRCVector3d.Cross(m_vXAxis, m_vNormal), pUV.V);
            return PRCVector3d.Cross(OutwardFacingNormals ? normal : -normal, m_vNormal, pUV.U);
        }


        public override PRCVector3d ConvertFromUV(UVPair pUV)
        {
            // Starts from the axis times the minor radius relative to the U = 0 tube center and
            // passes V with axis X × N to the three-argument Cross. It then adds the major radius
            // along X and passes U with the torus axis before offsetting by the center.
            PRCVector3d point = m_vNormal * m_fMinorRadius;
            PRCVector3d fromYaxis = PRCVector3d.Cross(m_vXAxis, m_vNormal);
            fromYaxis.Normalize();
            point = PRCVector3d.Cross(point, fromYaxis, pUV.V);
            point += m_vXAxis * m_fMajorRadius;
            point = PRCVector3d.Cross(point, m_vNormal, pUV.U);
            return m_vCenter + point;
        }
        public override PositionNormalUV ConvertToUV(PRCVector3d pPoint)
        {
            PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
            pnuv.Position = pPoint;
            // U-PARAMETER:
            PRCVector3d uv = pPoint - m_vCenter;
            PRCVector3d offaxis = (m_vNormal * PRCVector3d.Dot(m_vNormal, uv));
            PRCVector3d nearest2 = pPoint - offaxis;
            PRCVector3d len2 = nearest2 - m_vCenter;
            PRCVector3d lenHat2 = len2;
            lenHat2.Normalize();
            PRCVector3d torusCenter2 = m_vCenter + lenHat2 * m_fMajorRadius;
            PRCVector3d torusNormal2 = pPoint - torusCenter2;

            double d = PRCVector3d.Dot(lenHat2, m_vXAxis);
            double gamma;
            // Cosines within 1e-8 of ±1 are pinned to 0 or π, so a value rounded past ±1 never
            // reaches Math.Acos, which returns NaN outside [-1, 1].
            if (d >= 0.99999999)
                gamma = 0;
            else if (d <= -0.99999999)
                gamma = Math.PI;
            else
                gamma = Math.Acos(d);
            bool flipped = false;
            // For a spindle torus the better-fitting tube may lie on the far side. The direction
            // is then reversed and gamma becomes π − gamma to match; flipped stops V from being
            // mirrored below, and m_bFirstIsAxis makes BuildMesh flip normals.
            if (m_fMinorRadius > m_fMajorRadius)
            {
                double d1 = torusNormal2.LengthSquared();
                double diff1 = Math.Abs(d1 - (m_fMinorRadius * m_fMinorRadius));
                double d2 = ((pPoint - (m_vCenter - lenHat2 * m_fMajorRadius)).LengthSquared());
                double diff2 = Math.Abs(d2 - (m_fMinorRadius * m_fMinorRadius));
                if (diff1 > diff2)
                {
                    m_bFirstIsAxis = true;
                    flipped = true;
                    gamma = Math.PI - gamma;
                    if (gamma < 0)
                        gamma += TwoPI;
                    lenHat2 = -lenHat2;
                    torusCenter2 = m_vCenter + lenHat2 * m_fMajorRadius;
                    torusNormal2 = pPoint - torusCenter2;
                }
            }
            // Acos only yields 0..π, so points on the side where lenHat2 × X points along the axis
            // get 2π − gamma to cover the full turn.
            if (PRCVector3d.Dot(PRCVector3d.Cross(lenHat2, m_vXAxis), m_vNormal) > 0.0000001)
                gamma = TwoPI - gamma;


            PRCVector3d normal = OutwardFacingNormals ? torusNormal2 : -torusNormal2;
            normal.Normalize();
            pnuv.Normal = normal;

            // V-PARAMETER:
            d = PRCVector3d.Dot(torusNormal2.GetNormalized(), m_vNormal);
            double beta;
            if (d >= 0.99999999)
                beta = 0;
            else if (d <= -0.99999999)
                beta = Math.PI;
            else
                beta = Math.Acos(d);

            // Acos alone cannot tell the inner half from the outer, so points farther from the
            // axis than the major radius get 2π − beta. A point at center + X * (major + minor)
            // has gamma 0 and beta = acos(0) = π/2, ending at V = 3π/2, while the inner equator
            // keeps π/2.
            if (!flipped && len2.Length() > m_fMajorRadius * 1.00000001)
                beta = TwoPI - beta;
            pnuv.UV = new UVPair(gamma, beta);

            return pnuv;
        }
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            // Samples the U = 0 tube circle, converts the samples with the flag true and a zero UV
            // hint, and drops the last sample. The rest are sorted by increasing V and passed to
            // the generic overload.
            PRCCompressedCircle firstV = PRCCompressedCircle.CreateFullCircle(m_vCenter + m_vXAxis * m_fMajorRadius, m_vNormal * m_fMinorRadius, PRCVector3d.Cross(m_vXAxis, m_vNormal), m_fTolerance);
            List<PRCVector3d> vd = firstV.Discretize(m_fTolerance, false);
            List<PositionNormalUV> pnuvOnCollapse = m_oLoopSet.ConvertPoints(vd, true, UVPair.Zero);
            pnuvOnCollapse.RemoveAt(pnuvOnCollapse.Count - 1);
            pnuvOnCollapse.Sort(new PNUVSorter_IncreasingV());
            return CreateInteriorPoints(pnuvOnCollapse, pIndexLoops, pTotalPoints);
        }
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return pnuv.HasInvalidParameterization();
        }
    }
}
