/*
 * Meshes a NURBS surface face by mapping between 3D points and the surface's (u, v) parameters,
 * and feeds the base MeshBuilder's trimming and triangulation. Each constructor takes a surface,
 * records its first and last knots as the parameter range, runs DebugCheckCollapse to flag
 * collapsed borders and set the LengthU/LengthV scale factors, and then samples a coarse lattice
 * of surface points. UVs handed to the base class are knot parameters multiplied by
 * LengthU/LengthV. ClampU/ClampV divide them back before any surface evaluation, so both
 * directions of the mapping must use the same scale. ConvertToUV projects a 3D point by Newton
 * steps seeded from the lattice, while interior points come from an adaptive evaluator over the
 * loop set's UV box, with samples lying on trim edges filtered out through a quadtree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Mirilix.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.Meshing
{
    public class NurbsBuilder : MeshBuilder
    {
        #region Fields

        /// <summary>
        /// Shared by every instance: both AddToMesh overloads start and stop it around their work,
        /// so it accumulates total meshing time across all builders, and BuildCount counts those
        /// calls.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        public static int BuildCount = 0;

        private PRCSurfaceNURBS nurbs;

        /// <summary>
        /// Filled by ComputeLatticePoints. Index i of latticePoints and index i of uvLatticePoints
        /// describe the same sample, so the two lists must always be appended together.
        /// </summary>
        private List<BBVector3> latticePoints;
        private List<BBVector2> uvLatticePoints;

        /// <summary>
        /// First and last knot of each direction, in unscaled parameter units; every clamp and snap
        /// in this class keeps parameters inside this box.
        /// </summary>
        private BBVector2 uvStart;
        private BBVector2 uvEnd;

        #endregion //Fields
        #region Private Fields

        /// <summary>
        /// Set by DebugCheckCollapse. The Y flags refer to the first and last control-point columns
        /// in u (index 0 and ControlPointCountU-1), and the X flags to the first and last rows in
        /// v. VertexIsOnCollapsedEdge reads them.
        /// </summary>
        private bool collapsedYMin;
        private bool collapsedYMax;
        private bool collapsedXMin;
        private bool collapsedXMax;
        /// <summary>
        /// Holds the last result of ConvertToUV; BeginParameterization resets it to null before a
        /// new run.
        /// </summary>
        private PositionNormalUV lastUVVertex;

        #endregion //Private Fields
        #region Public Properties

        public List<BBVector3> LatticePoints
        {
            get { return latticePoints; }
        }

        #endregion //Public Properties
        #region Constructors

        /// <summary>
        /// Builds from an analytic-NURBS face: closedness comes from the surface, while
        /// orientation, loop order and tolerance come from the face and its shell context, and the
        /// third base argument is false.
        /// </summary>
        public NurbsBuilder(PRCAnaNurbs pNurbs)
            : base(pNurbs.Surface.IsClosedU,
                   pNurbs.Surface.IsClosedV,
                   false,
                   pNurbs.Boundary.OrientationSurfaceWithShell,
                   pNurbs.Shell.CyrariaData.Context.OuterLoopFirst,
                   true, MeshTriangulator.FlipMode.NURBS_MODE,
                   pNurbs.Shell.CyrariaData.Context.Tolerance)
        {
            this.latticePoints = new List<BBVector3>();
            this.uvLatticePoints = new List<BBVector2>();

            // Every evaluation in this class uses the surface produced by ToSimpleNurbs, so the
            // knot and control-point counts read below are those of the converted surface.
            this.nurbs = pNurbs.Surface.ToSimpleNurbs();

            this.uvStart = new BBVector2(nurbs.KnotsU[0], nurbs.KnotsV[0]);
            this.uvEnd = new BBVector2(nurbs.KnotsU[nurbs.KnotCountU - 1], nurbs.KnotsV[nurbs.KnotCountV - 1]);

            DebugCheckCollapse();
            ComputeLatticePoints();
        }

        /// <summary>
        /// Builds from a bare surface: the closure flags are passed as false, the third base
        /// argument as true, and the tolerance handed to the base is a tenth of pTolerance, e.g.
        /// 0.01 becomes 0.001.
        /// </summary>
        public NurbsBuilder(PRCSurfaceNURBS pNurbs, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(    false,
                       false,
                       true,
                       pOutwardFacingNormals,
                       pOuterLoopFirst,
                       true, MeshTriangulator.FlipMode.NURBS_MODE,
                       pTolerance / 10)
        {
            this.latticePoints = new List<BBVector3>();
            this.uvLatticePoints = new List<BBVector2>();

            this.nurbs = pNurbs;

            this.uvStart = new BBVector2(nurbs.KnotsU[0], nurbs.KnotsV[0]);
            this.uvEnd = new BBVector2(nurbs.KnotsU[nurbs.KnotCountU - 1], nurbs.KnotsV[nurbs.KnotCountV - 1]);
            // Periodicity is detected from the control net instead. V (Y) is periodic only if
            // every control point of the first v-column equals, within epsilon, the matching point
            // of the last v-column; the first mismatch clears the flag and stops the scan.
            this.m_bYIsPeriodic = true;

            for (int i = 0; i < nurbs.ControlPointCountU; i++)
            {
                if (!nurbs.ControlPoints[i, 0].IsEpsilonEqual(nurbs.ControlPoints[i, nurbs.ControlPointCountV - 1]))
                {
                    m_bYIsPeriodic = false;
                    break;
                }
            }

            // Same test for U (X): the first and last u-rows must coincide point by point.
            this.m_bXIsPeriodic = true;

            for (int i = 0; i < nurbs.ControlPointCountV; i++)
            {
                if (!nurbs.ControlPoints[0, i].IsEpsilonEqual(nurbs.ControlPoints[nurbs.ControlPointCountU - 1, i]))
                {
                    m_bXIsPeriodic = false;
                    break;
                }
            }

            // Must follow the two periodicity scans, because DebugCheckCollapse picks LengthU and
            // LengthV from m_bXIsPeriodic and m_bYIsPeriodic.
            DebugCheckCollapse();

            ComputeLatticePoints();
        }

        /// <summary>
        /// Builds from an isoparametric-NURBS face using its compressed surface; the third base
        /// argument is the negation of SenseArray[2].
        /// </summary>
        public NurbsBuilder(PRCIsoNurbs pRCIsoNurbs)
            : base(pRCIsoNurbs.CompressedNurbs.IsClosedU,
                   pRCIsoNurbs.CompressedNurbs.IsClosedV,
                   !pRCIsoNurbs.SenseArray[2],
                   pRCIsoNurbs.OrientationSurfaceWithShell,
                   pRCIsoNurbs.Shell.CyrariaData.Context.OuterLoopFirst,
                   true, MeshTriangulator.FlipMode.NURBS_MODE,
                   pRCIsoNurbs.Shell.CyrariaData.Context.Tolerance)
        {
            this.latticePoints = new List<BBVector3>();
            this.uvLatticePoints = new List<BBVector2>();

            this.nurbs = pRCIsoNurbs.CompressedNurbs.ToSimpleNurbs();

            this.uvStart = new BBVector2(nurbs.KnotsU[0], nurbs.KnotsV[0]);
            this.uvEnd = new BBVector2(nurbs.KnotsU[nurbs.KnotCountU - 1], nurbs.KnotsV[nurbs.KnotCountV - 1]);

            DebugCheckCollapse();
            ComputeLatticePoints();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Samples a grid of 2·ControlPointCountU by 2·ControlPointCountV surface points over the
        /// knot range. The grid only seeds FindClosestLatticePos, so a coarse one is enough.
        /// </summary>
        private void ComputeLatticePoints()
        {
            double uStart = nurbs.KnotsU[0];
            double uEnd = nurbs.KnotsU[nurbs.KnotCountU - 1];

            double vStart = nurbs.KnotsV[0];
            double vEnd = nurbs.KnotsV[nurbs.KnotCountV - 1];

            double uLength = uEnd - uStart;
            double vLength = vEnd - vStart;

            int uSegments = (int)nurbs.ControlPointCountU * 2;
            int vSegments = (int)nurbs.ControlPointCountV * 2;

            for (int u = 0; u < uSegments; u++)
            {
                for (int v = 0; v < vSegments; v++)
                {
                    // Spacing includes both ends: the divisor is segments-1, so u = 0 maps to the
                    // first knot and u = uSegments-1 to the last.
                    double uu = nurbs.KnotsU[0] + uLength * u / (uSegments - 1);
                    double vv = nurbs.KnotsV[0] + vLength * v / (vSegments - 1);

                    // Pulls each sample inward by 5% of one segment width so no sample lies on the
                    // boundary. Example: 4 control points and knots 0..1 give 8 samples at spacing
                    // 1/7, and the margin 0.05/8 = 0.00625 moves the first sample from 0 to
                    // 0.00625 and the last from 1 to 0.99375.
                    uu = Math.Min(uEnd - 0.05 * uLength / uSegments, Math.Max(uStart + 0.05 * uLength / uSegments, uu));
                    vv = Math.Min(vEnd - 0.05 * vLength / vSegments, Math.Max(vStart + 0.05 * vLength / vSegments, vv));

                    latticePoints.Add(nurbs.GetPosition(uu, vv));
                    uvLatticePoints.Add(new BBVector2(uu, vv));
                }
            }
        }

        /// <summary>
        /// Scans every lattice sample and returns the nearest sample's 3D position, with its
        /// parameter in pClosestUV. On an empty lattice it returns BBVector3.Zero with UV (0, 0).
        /// </summary>
        private BBVector3 FindClosestLatticePos(BBVector3 pPos, PositionNormalUV pHint, out BBVector2 pClosestUV)
        {
            double minDist = double.MaxValue;
            double minUVDist = double.MaxValue;
            BBVector3 minLocation = BBVector3.Zero;

            pClosestUV = new BBVector2(0d, 0d);

            if (pHint != null)
            {
                for (int i = 0; i < latticePoints.Count; i++)
                {
                    BBVector3 current = latticePoints[i];
                    BBVector3 curPt = pPos - current;

                    double curDist = curPt.LengthSquared();

                    double curUVDist = (uvLatticePoints[i] - pHint.UV).LengthSquared();

                    // With a hint, a sample replaces the current best only when it is nearer in
                    // both 3D and UV than the best so far, so the result need not be the nearest
                    // in either measure alone.
                    if (curDist < minDist && curUVDist < minUVDist)
                    {
                        minDist = curDist;
                        minUVDist = curUVDist;
                        minLocation = current;
                        pClosestUV = uvLatticePoints[i];
                    }
                }
            }
            else
            {
                // ConvertToUV passes a null hint, so this distance-only branch is the one taken
                // within this class.
                for (int i = 0; i < latticePoints.Count; i++)
                {
                    BBVector3 current = latticePoints[i];
                    double curDist = (pPos - current).LengthSquared();

                    if (curDist < minDist)
                    {
                        minDist = curDist;
                        minLocation = current;
                        pClosestUV = uvLatticePoints[i];
                    }
                }
            }

            return minLocation;
        }

        /// <summary>
        /// Measures the control polygon's length along u on the first, last and middle rows, and
        /// along v on the first, last and middle columns. An edge is flagged collapsed when its
        /// length is zero or under 1% of the longest of its three. Example: lengths 0.05, 10 and 8
        /// give a maximum of 10, and 0.05 &lt; 0.1 marks that edge collapsed.
        /// </summary>
        private void DebugCheckCollapse()
        {
            double sumXMin = 0, sumXMax = 0, sumXMid = 0;
            for (int i = 0; i < nurbs.ControlPointCountU - 1; i++)
            {
                sumXMin += (nurbs.ControlPoints[i, 0].ToVector3() - nurbs.ControlPoints[i + 1, 0].ToVector3()).Length();
                sumXMax += (nurbs.ControlPoints[i, nurbs.ControlPointCountV - 1].ToVector3() - nurbs.ControlPoints[i + 1, nurbs.ControlPointCountV - 1].ToVector3()).Length();
                sumXMid += (nurbs.ControlPoints[i, nurbs.ControlPointCountV / 2].ToVector3() - nurbs.ControlPoints[i + 1, nurbs.ControlPointCountV / 2].ToVector3()).Length();
            }
            double maxXSum = Math.Max(sumXMin, Math.Max(sumXMax, sumXMid));
            if (FloatUtil.Equals(sumXMin, 0d) || sumXMin < maxXSum / 100)
            {
                collapsedXMin = true;
            }
            if (FloatUtil.Equals(sumXMax, 0d) || sumXMax < maxXSum / 100)
            {
                collapsedXMax = true;
            }

            double sumYMin = 0, sumYMax = 0, sumYMid = 0;
            for (int i = 0; i < nurbs.ControlPointCountV - 1; i++)
            {
                sumYMin += (nurbs.ControlPoints[0, i].ToVector3() - nurbs.ControlPoints[0, i + 1].ToVector3()).Length();
                sumYMax += (nurbs.ControlPoints[nurbs.ControlPointCountU - 1, i].ToVector3() - nurbs.ControlPoints[nurbs.ControlPointCountU - 1, i + 1].ToVector3()).Length();
                sumYMid += (nurbs.ControlPoints[nurbs.ControlPointCountU / 2, i].ToVector3() - nurbs.ControlPoints[nurbs.ControlPointCountU / 2, i + 1].ToVector3()).Length();
            }
            double maxYSum = Math.Max(sumYMin, Math.Max(sumYMax, sumYMid));
            if (FloatUtil.Equals(sumYMin, 0d) || sumYMin < maxYSum / 100)
            {
                collapsedYMin = true;
            }
            if (FloatUtil.Equals(sumYMax, 0d) || sumYMax < maxYSum / 100)
            {
                collapsedYMax = true;
            }

            // A periodic direction gets length 2π. When exactly one direction is periodic, the
            // other is scaled by the ratio of polygon lengths so the scaled UV box keeps the
            // surface's aspect. For example, maxXSum 10 and maxYSum 5 with V periodic give LengthU
            // = 10/5·2π = 4π.
            if (m_bXIsPeriodic)
            {
                this.LengthU = MeshBuilder.TwoPI;
            }
            if (m_bYIsPeriodic)
            {
                this.LengthV = MeshBuilder.TwoPI;
            }

            if (!m_bXIsPeriodic && m_bYIsPeriodic)
            {
                this.LengthU = maxXSum / maxYSum * MeshBuilder.TwoPI;
            }
            if (!m_bYIsPeriodic && m_bXIsPeriodic)
            {
                this.LengthV = maxYSum / maxXSum * MeshBuilder.TwoPI;
            }

            // When neither direction is periodic, U is normalized to 1 and V to the length ratio,
            // e.g. maxXSum 10 and maxYSum 5 give LengthV = 0.5.
            if (!m_bXIsPeriodic && !m_bYIsPeriodic)
            {
                this.LengthU = 1d;
                this.LengthV = maxYSum / maxXSum;
            }
        }

        #endregion
        #region Public Methods

        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }

        /// <summary>
        /// Meshes an untrimmed domain: it samples the surface adaptively, keeps the samples not
        /// marked Ignore with sequential indices, and triangulates them by Delaunay.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            this.MeshInfo = pMeshInfo;
            timer.Start();

            // A domain with zero width in one direction is replaced by the full knot range there;
            // this writes into pDomain itself.
            if (FloatUtil.Equals(pDomain.Min.X, pDomain.Max.X))
            {
                pDomain.Min.X = uvStart.X;
                pDomain.Max.X = uvEnd.X;
            }
            if (FloatUtil.Equals(pDomain.Min.Y, pDomain.Max.Y))
            {
                pDomain.Min.Y = uvStart.Y;
                pDomain.Max.Y = uvEnd.Y;
            }

            // Domain bounds are knot parameters, so they are scaled by LengthU/LengthV into the UV
            // space that the evaluator and ClampUV expect.
            List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> vertices = EvaluateDomainPoints(pDomain.Min.X * LengthU, pDomain.Max.X * LengthU, pDomain.Min.Y * LengthV, pDomain.Max.Y * LengthV);

            List<PositionNormalUV> verts = new List<PositionNormalUV>(vertices.Count);
            List<int> indices = new List<int>(vertices.Count);
            foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint v in vertices)
            {
                if (!v.Ignore)
                {
                    PositionNormalUV pnuv = new PositionNormalUV(pMeshInfo);
                    pnuv.Position = v.OutValue;
                    pnuv.UV = v.ParameterValue;
                    // The normal comes from GetNormal(BBVector2), which clamps the scaled UV and
                    // negates the normal when OutwardFacingNormals is false.
                    pnuv.Normal = GetNormal(v.ParameterValue);

                    indices.Add(indices.Count);
                    verts.Add(pnuv);
                }
            }

            List<int> faceIndices = TriangulateDelaunay(verts, MeshTriangulator.FlipMode.NURBS_MODE, indices);

            AddTrianglesToMeshInfo(pAttributeIndex, verts, faceIndices);

            timer.Stop();
            BuildCount++;
        }

        #endregion

        #region MeshBuilder implementation

        internal override void BeginParameterization()
        {
            lastUVVertex = null;
        }

        /// <summary>
        /// Projects a 3D point onto the surface. The nearest lattice sample gives a start
        /// parameter, then Gauss-Newton steps move it until the evaluated point lies within
        /// 100·m_fTolerance of vec or 30 steps have run. The returned UV is scaled by
        /// LengthU/LengthV, Position is vec itself, and the normal is taken at the final parameter.
        /// </summary>
        public override PositionNormalUV ConvertToUV(BBVector3 vec)
        {
            int count = 0;

            BBVector2 currentUV;
            BBVector3 currentEval = FindClosestLatticePos(vec, null, out currentUV);

            if (lastUVVertex != null)
                VertexIsOnCollapsedEdge(lastUVVertex);

            BBVector3 prevEval = currentEval;
            BBVector3 prevprevEval = currentEval;

            PositionNormalUV result = new PositionNormalUV(MeshInfo);

            // count++ < 30 compares before incrementing, so at most 30 steps run.
            while ((currentEval - vec).Length() > m_fTolerance * 100 && count++ < 30)
            {
                BBVector3 pdu = nurbs.GetFirstDerivativeWrtU(currentUV.X, currentUV.Y);
                BBVector3 pdv = nurbs.GetFirstDerivativeWrtV(currentUV.X, currentUV.Y);

                BBVector3 normal = BBVector3.Cross(pdu, pdv);
                normal.Normalize();

                BBVector3 delta2d = vec - currentEval;
                BBVector3 delta2dProjected = vec - (BBVector3.Dot(delta2d, normal) * normal);

                // alpha u + beta v = H
                // beta u + gamma v = K

                double alpha = BBVector3.Dot(pdu, pdu);
                double beta = BBVector3.Dot(pdu, pdv);
                double gamma = BBVector3.Dot(pdv, pdv);

                // The 2×2 system gives the parameter step whose tangent combination best matches
                // the residual delta2d. divisor is its determinant, which is near zero when pdu
                // and pdv are parallel or one vanishes, and then iteration stops.
                double divisor = alpha * gamma - beta * beta;
                if (DoubleComparer.Equals(0, divisor, DoubleComparer.Precision * 100))
                {
                    //Probably singularity...
                    currentEval = delta2dProjected;
                    break;
                }

                double inverse = 1 / divisor;

                double H = BBVector3.Dot(delta2d, pdu);
                double K = BBVector3.Dot(delta2d, pdv);

                // Cramer's rule on that system: du = (γH − βK)/det and dv = (αK − βH)/det.
                // Example: orthogonal tangents of length 2 and 1 give α = 4, β = 0, γ = 1, so du =
                // H/4 and dv = K.
                double newU = inverse * (gamma * H - beta * K);
                double newV = inverse * (-beta * H + alpha * K);

                currentUV.X = currentUV.X + newU;
                currentUV.Y = currentUV.Y + newV;

                // The parameter is kept inside the knot range after each step, so a step that
                // overshoots stops at the border.
                currentUV.X = Math.Max(uvStart.X, Math.Min(uvEnd.X, currentUV.X));
                currentUV.Y = Math.Max(uvStart.Y, Math.Min(uvEnd.Y, currentUV.Y));

                currentEval = nurbs.GetPosition(currentUV.X, currentUV.Y);

                // Stops when both step parts are negligible by DoubleComparer, or when the
                // evaluation equals the one from two steps ago, which ends a back-and-forth
                // between two parameters.
                if ((DoubleComparer.Equals(newU, 0, 100000) && DoubleComparer.Equals(newV, 0, 100000)) || currentEval == prevprevEval)
                {
                    break;
                }

                prevprevEval = prevEval;
                prevEval = currentEval;
            }

            // A result within DoubleComparer's tolerance of a range bound is snapped to it
            // exactly, so points on the same border get identical parameters. The if/else picks at
            // most one bound per direction.
            if (DoubleComparer.Equals(currentUV.X, uvStart.X, 100000))
            {
                currentUV.X = uvStart.X;
            }
            else if (DoubleComparer.Equals(currentUV.X, uvEnd.X, 100000))
            {
                currentUV.X = uvEnd.X;
            }

            if (DoubleComparer.Equals(currentUV.Y, uvStart.Y, 100000))
            {
                currentUV.Y = uvStart.Y;
            }
            else if (DoubleComparer.Equals(currentUV.Y, uvEnd.Y, 100000))
            {
                currentUV.Y = uvEnd.Y;
            }

            result.UV.X = currentUV.X * LengthU;
            result.UV.Y = currentUV.Y * LengthV;
            result.Position = vec;
            BBVector3 normalizedNormal = nurbs.GetNormal(currentUV.X, currentUV.Y);
            result.Normal = OutwardFacingNormals ? normalizedNormal : -normalizedNormal;

            lastUVVertex = new PositionNormalUV(result);

            return result;
        }

        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            BBVector2 uv = ClampUV(pUV);

            return nurbs.GetPosition(uv.X, uv.Y);
        }

        /// <summary>
        /// Runs the full projection of ConvertToUV, so it costs a lattice scan plus Newton steps
        /// and also overwrites lastUVVertex.
        /// </summary>
        public override BBVector3 GetNormal(BBVector3 pPosition)
        {
            PositionNormalUV closest = ConvertToUV(pPosition);
            return closest.Normal;
        }

        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            BBVector2 uv = ClampUV(pUV);
            BBVector3 normalizedNormal = nurbs.GetNormal(uv.X, uv.Y);
            return OutwardFacingNormals ? normalizedNormal : -normalizedNormal;
        }

        protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            base.SetTrimLoops(pParameterizedTrimLoops);
        }

        #endregion

        internal override void VertexAdded(PositionNormalUV pnuv) { }

        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv) { }

        #region Helpers

        /// <summary>
        /// Converts a scaled U back to a knot parameter. When U is periodic it first wraps any
        /// value above -LengthU into [0, LengthU); it then divides by LengthU and clamps to the
        /// knot range. Example: LengthU = 2π and u = -1 wrap to 2π−1 ≈ 5.28, which becomes ≈ 0.84.
        /// </summary>
        private double ClampU(double pU)
        {
            double u = pU;

            if (UIsPeriodic)
            {
                u = (u + LengthU) % LengthU;
            }

            u /= LengthU;
            u = Math.Max(uvStart.X, Math.Min(uvEnd.X, u));

            return u;
        }

        /// <summary>
        /// Same conversion for V, using LengthV and the knot range in v.
        /// </summary>
        private double ClampV(double pV)
        {
            double v = pV;

            if (VIsPeriodic)
            {
                v = (v + LengthV) % LengthV;
            }

            v /= LengthV;
            v = Math.Max(uvStart.Y, Math.Min(uvEnd.Y, v));

            return v;
        }

        private BBVector2 ClampUV(BBVector2 pUV)
        {
            return new BBVector2{
                X = ClampU(pUV.X),
                Y = ClampV(pUV.Y)
            };
        }

        private BBVector3 NurbsU(double pU, double pV)
        {
            return NurbsUV(new BBVector2(pU, pV));
        }

        private BBVector3 NurbsUV(BBVector2 pUV)
        {
            BBVector2 uv = ClampUV(pUV);

            return nurbs.GetPosition(uv.X, uv.Y);
        }

        /// <summary>
        /// Builds the interior points of a trimmed face. It samples adaptively over the loop set's
        /// UV box, marks as ignored every sample lying on a trim-loop edge, and returns the
        /// remaining samples as vertices.
        /// </summary>
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops,
                                     List<PositionNormalUV> pTotalPoints)
        {
            List<PositionNormalUV> createdPoints = new List<PositionNormalUV>();

            double uMin = m_oLoopSet.MinU;
            double uMax = m_oLoopSet.MaxU;
            double vMin = m_oLoopSet.MinV;
            double vMax = m_oLoopSet.MaxV;
            // A box with zero width in a direction falls back to the full knot range, scaled into
            // UV units.
            if (FloatUtil.Equals(uMin, uMax))
            {
                uMin = uvStart.X * LengthU;
                uMax = uvEnd.X * LengthU;
            }
            if (FloatUtil.Equals(vMin, vMax))
            {
                vMin = uvStart.Y * LengthV;
                vMax = uvEnd.Y * LengthV;
            }

            List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> vertices = EvaluateDomainPoints(uMin, uMax, vMin, vMax);

            NurbsQuadtree tree = new NurbsQuadtree(new BBVector2(uMin, vMin), new BBVector2(uMax, vMax), vertices);

            foreach (LinkedList<int> loop in pIndexLoops)
            {
                LinkedListNode<int> node = loop.First;
                // This do-while stops on returning to loop.First. Each loop must be non-empty, and
                // advanceNode must wrap from the last node to the first, so the pair (last, first)
                // closes the loop.
                do
                {
                    int currentIndex = node.Value;
                    int nextIndex = advanceNode(node).Value;

                    BBVector2 current = pTotalPoints[currentIndex].UV;
                    BBVector2 next = pTotalPoints[nextIndex].UV;

                    BBVector2 uvCurrent = ClampUV(current);
                    BBVector2 uvNext = ClampUV(next);

                    // Candidates come from a circle around the edge midpoint with a radius of 1.05
                    // times the edge length, in scaled UV.
                    HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> points = tree.GetPoints((current + next) / 2, (current - next).Length() * 1.05);

                    foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint v in points)
                    {
                        if (!v.Ignore)
                        {
                            BBVector2 vParam = v.ParameterValue;
                            BBVector2 uvParam = ClampUV(vParam);

                            double distance = ParametricDistanceSquared(uvCurrent, uvNext, uvParam);
                            double distSqBB = (uvCurrent - uvNext).LengthSquared() * 1.05;
                            double distSqP1 = (uvCurrent - uvParam).LengthSquared();
                            double distSqP2 = (uvNext - uvParam).LengthSquared();

                            // A sample is dropped when it lies within 1e-5 of the edge's line in
                            // knot parameters and within √1.05 ≈ 1.025 edge lengths of both
                            // endpoints. Setting Ignore on the shared sample object keeps it out
                            // of the vertex list built below.
                            if (distSqP1 <= distSqBB && distSqP2 <= distSqBB && (distance < 0.00001))
                            {
                                v.Ignore = true;
                            }
                        }
                    }

                    node = advanceNode(node);
                } while (node != loop.First);
            }

            foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint v in vertices)
            {
                if (!v.Ignore)
                {
                    PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);

                    pnuv.Position = v.OutValue;
                    pnuv.Normal = GetNormal(v.ParameterValue);
                    pnuv.UV = v.ParameterValue;

                    createdPoints.Add(pnuv);
                }
            }

            return createdPoints;
        }

		#region
		
        /// <summary>
        /// Adapts the generic evaluator to this surface: parameters are scaled UVs evaluated
        /// through NurbsUV, and midpoints of parameters and values are plain averages.
        /// </summary>
        internal class AdaptiveNURBSEvaluator :
            AAdaptiveSurfaceEvaluator<BBVector2,BBVector3>{
            
            NurbsBuilder parent;
            
            /// <summary>
            /// The second base argument grows with the larger control-point count, at 50 per point.
            /// </summary>
            public
            AdaptiveNURBSEvaluator(NurbsBuilder pBuilder):
            base(BBVector2.Comparer, 50*(int)Math.Max(pBuilder.nurbs.ControlPointCountU,pBuilder.nurbs.ControlPointCountV))
            { this.parent = pBuilder; }

            protected override BBVector3 EvaluateParameter(BBVector2 pParameter){
                return parent.NurbsUV(pParameter);
            }

            protected override BBVector2 AverageParameters(BBVector2 pParameterA, BBVector2 pParameterB){
                return (pParameterA + pParameterB) / 2;
            }

            protected override BBVector2 AverageParameters(BBVector2 pParameterA, BBVector2 pParameterB, BBVector2 pParameterC, BBVector2 pParameterD){
                return (pParameterA + pParameterB + pParameterC + pParameterD) / 4;
            }

            protected override BBVector3 AverageValues(BBVector3 pValueA, BBVector3 pValueB){
                return (pValueA + pValueB) / 2;
            }

            protected override BBVector3 AverageValues(BBVector3 pValueA, BBVector3 pValueB, BBVector3 pValueC, BBVector3 pValueD){
                return (pValueA + pValueB + pValueC + pValueD) / 4;
            }

            /// <summary>
            /// A sample counts as inaccurate when the interpolated value and the true surface point
            /// are farther apart, in squared distance, than m_fTolerance. For example, m_fTolerance
            /// 0.01 allows deviations up to 0.1.
            /// </summary>
            protected override bool PointIsInaccurate(BBVector3 pRealValue, BBVector3 pCurrentValue){
                return (pCurrentValue - pRealValue).LengthSquared() > parent.m_fTolerance;
            }
            
        }

        /// <summary>
        /// Evaluates adaptively over the rectangle with corners given in the order (uMin, vMin),
        /// (uMax, vMin), (uMin, vMax), (uMax, vMax), and returns both output lists merged, setB
        /// after setA.
        /// </summary>
        private List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> EvaluateDomainPoints(double uMin, double uMax, double vMin, double vMax)
        {
            AdaptiveNURBSEvaluator e = new AdaptiveNURBSEvaluator(this);

            List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> setA, setB;

            e.EvaluateToPoints(new BBVector2(uMin, vMin), new BBVector2(uMax, vMin), new BBVector2(uMin, vMax), new BBVector2(uMax, vMax), out setB, out setA);

            setA.AddRange(setB);

            return setA;
        }

        /// <summary>
        /// Returns the unsigned perpendicular distance of query from the line through p1 and p2. p1
        /// and p2 must differ for the normalized perpendicular to exist.
        /// </summary>
        private double ParametricDistanceSquared(BBVector2 p1, BBVector2 p2, BBVector2 query)
        {
            BBVector2 diff = p2 - p1;
            BBVector2 perp = new BBVector2(-diff.Y, diff.X);
            perp.Normalize();

            return Math.Abs(BBVector2.Dot(query - p1, perp));
        }

        #endregion

        #region NURBS Stuff

        /// <summary>
        /// Fills an edge of constant V. The start point's V selects an isoparametric curve, whose
        /// adaptive points, ordered in the edge's direction, are converted through the loop set
        /// with a hint at (uvXMin, 0) and inserted between uvXMin and uvXMax.
        /// </summary>
        public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV start = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV end = m_oLoopSet.Points[pEdge.Last.Value];
            double uvY = start.UV.Y;
            double uvXMin = Math.Min(start.UV.X, end.UV.X);
            double uvXMax = Math.Max(start.UV.X, end.UV.X);

            // ClampV turns the scaled V into the knot parameter that GetUCurve takes.
            PRCCurveNURBS nurbsCurve = nurbs.GetUCurve(ClampV(uvY));
            List<BBVector3> evaluatedPos = nurbsCurve.GetPointsAdaptive(m_fTolerance, m_fTolerance);
            if (!pIncreasingValues)
            {
                evaluatedPos.Reverse();
            }
            List<PositionNormalUV> evaluatedPNUV = m_oLoopSet.ConvertPoints(evaluatedPos, false, new BBVector2(uvXMin, 0d));
            pEdge.InsertPointList_AlongU(evaluatedPNUV, pIncreasingValues, uvXMin, uvXMax, uvY);
        }

        /// <summary>
        /// Mirror of FillEdge_AlongU for an edge of constant U, with the curve chosen by the start
        /// point's U.
        /// </summary>
        public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV start = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV end = m_oLoopSet.Points[pEdge.Last.Value];
            double uvX = start.UV.X;
            double uvYMin = Math.Min(start.UV.Y, end.UV.Y);
            double uvYMax = Math.Max(start.UV.Y, end.UV.Y);

            PRCCurveNURBS nurbsCurve = nurbs.GetVCurve(ClampU(uvX));
            List<BBVector3> evaluatedPos = nurbsCurve.GetPointsAdaptive(m_fTolerance, m_fTolerance);
            if (!pIncreasingValues)
            {
                evaluatedPos.Reverse();
            }
            List<PositionNormalUV> evaluatedPNUV = m_oLoopSet.ConvertPoints(evaluatedPos, false, new BBVector2(0d, uvYMin));
            pEdge.InsertPointList_AlongV(evaluatedPNUV, pIncreasingValues, uvYMin, uvYMax, uvX);
        }
        
        /// <summary>
        /// Classifies a degenerate segment by its larger UV change, with ties counting as a U
        /// crossing. Only when that direction is periodic is the segment replaced by a
        /// CrossingSegment, which is registered in the loop set's U or V crossing list; otherwise
        /// the segment stays as it is.
        /// </summary>
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            CrossingSegment.CrossingType type = CrossingSegment.CrossingType.U_Crossing;
            int firstIndex = segmentNode.Value.First.Value;
            int secondIndex = ParameterizedLoopSet.advanceNode(segmentNode).Value.First.Value;

            ParameterizedLoopSet parent = segmentNode.Value.Loop.LoopSet;

            double deltaU = Math.Abs(parent.Points[firstIndex].UV.X - parent.Points[secondIndex].UV.X);
            double deltaV = Math.Abs(parent.Points[firstIndex].UV.Y - parent.Points[secondIndex].UV.Y);
            if (deltaV > deltaU)
                type = CrossingSegment.CrossingType.V_Crossing;

            if ((type == CrossingSegment.CrossingType.U_Crossing && UIsPeriodic)
                || (type == CrossingSegment.CrossingType.V_Crossing && VIsPeriodic))
            {
                CrossingSegment newCrossing = new CrossingSegment(firstIndex, secondIndex, segmentNode.Value.Loop, type);
                // The new node is linked in before the old one is removed, so the loop stays
                // connected around the segment.
                LinkedListNode<ALoopSegment> newNode = segmentNode.Value.Loop.Segments.AddAfter(segmentNode, newCrossing);
                newNode.List.Remove(segmentNode);
                if (type == CrossingSegment.CrossingType.U_Crossing)
                {
                    parent.U_Crossings.Add(newNode);
                }
                else
                {
                    parent.V_Crossings.Add(newNode);
                }
            }
        }

        /// <summary>
        /// Returns true when the vertex lies on a border flagged collapsed. The column flags
        /// compare UV.X with the loop set's lower U limit or that limit plus LengthU, and the row
        /// flags compare UV.Y the same way in V.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            if (collapsedYMin && FloatUtil.Equals(pnuv.UV.X, m_oLoopSet.LowerLimitU))
            {
                return true;
            }
            else if (collapsedYMax && FloatUtil.Equals(pnuv.UV.X, m_oLoopSet.LowerLimitU + LengthU))
            {
                return true;
            }
            if (collapsedXMin && FloatUtil.Equals(pnuv.UV.Y, m_oLoopSet.LowerLimitV))
            {
                return true;
            }
            else if (collapsedXMax && FloatUtil.Equals(pnuv.UV.Y, m_oLoopSet.LowerLimitV + LengthV))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #endregion
    }

}
