/*
 * Meshes one NURBS surface patch, either untrimmed over a parameter domain or trimmed through the
 * base class's loop machinery. Construction reads the control polygon to set the U/V scale lengths
 * and collapsed-boundary flags, then samples a coarse lattice that later seeds inverse projection.
 * Parameters exchanged with the base class are knot values multiplied by LengthU/LengthV.
 * ConvertToUV scales solved knot values up, and GetNormalizedUV divides them back down before the
 * surface is evaluated. Interior points come from an adaptive evaluator whose samples are dropped
 * when they lie on trim-loop edges. ConvertToUV remembers its last result, which
 * BeginParameterization clears at the start of each pass.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.Core.NORTEVEX.Meshing
{
public class NurbsBuilder : MeshBuilder
{
    /// <summary>
    /// Shared by every instance; each AddToMesh starts and stops it, so it accumulates total
    /// meshing time across all builders.
    /// </summary>
    public static Stopwatch timer = new Stopwatch();
    /// <summary>
    /// Incremented once per completed AddToMesh on any instance.
    /// </summary>
    public static int BuildCount = 0;

    /// <summary>
    /// Adaptive sampler that works in the builder's scaled UV space and produces 3D surface points.
    /// The second base argument grows with the larger control-point count: an 8×12 control net
    /// gives 600.
    /// </summary>
    internal class AdaptiveNURBSEvaluator : AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>
    {
        private NurbsBuilder m_oBuilder;
            
        public AdaptiveNURBSEvaluator(NurbsBuilder pBuilder) :
            base(BBVector2.Comparer, 50 * (int)System.Math.Max(pBuilder.m_oNurbs.ControlPointCountU, pBuilder.m_oNurbs.ControlPointCountV))
        {
            m_oBuilder = pBuilder;
        }

        /// <summary>
        /// The parameter is in scaled UV, so the builder normalizes it back to knot values before
        /// evaluating.
        /// </summary>
        protected override BBVector3 EvaluateParameter(BBVector2 pParameter)
        {
            return m_oBuilder.NormalizedGetPoint(pParameter);
        }


        protected override BBVector2 AverageParameters(BBVector2 pParameterA, BBVector2 pParameterB)
        {
            return (pParameterA + pParameterB)/2;
        }

        protected override BBVector2 AverageParameters(BBVector2 pParameterA, BBVector2 pParameterB, BBVector2 pParameterC,
            BBVector2 pParameterD)
        {
            return (pParameterA + pParameterB + pParameterC + pParameterD)/4;
        }

        /// <summary>
        /// Averages of corner values give the flat-patch estimate that the base class compares with
        /// the evaluated surface point.
        /// </summary>
        protected override BBVector3 AverageValues(BBVector3 pValueA, BBVector3 pValueB)
        {
            return (pValueA + pValueB) / 2;
        }

        protected override BBVector3 AverageValues(BBVector3 pValueA, BBVector3 pValueB, BBVector3 pValueC,
            BBVector3 pValueD)
        {
            return (pValueA + pValueB + pValueC + pValueD)/4;
        }

        /// <summary>
        /// Squared distance is compared directly with m_fTolerance. With a tolerance of 0.01, a
        /// point is flagged once the estimate is more than 0.1 away from the real surface.
        /// </summary>
        protected override bool PointIsInaccurate(BBVector3 pRealValue, BBVector3 pCurrentValue)
        {
            return (pCurrentValue - pRealValue).LengthSquared() > m_oBuilder.m_fTolerance;
        }
    }

    /// <summary>
    /// The surface in knot space. Every GetPoint_ITS0, GetdU, GetdV and GetNormal call takes raw
    /// knot values, not scaled UV.
    /// </summary>
    private PRCSurfaceNURBS m_oNurbs;
    /// <summary>
    /// Parallel to m_oLatticeParameters: entry i is the surface point evaluated at parameter i.
    /// </summary>
    private List<BBVector3> m_oLatticePoints;
    private List<BBVector2> m_oLatticeParameters; 

    /// <summary>
    /// X holds the U range and Y the V range, taken from the first and last knots. Solved
    /// parameters are clamped to these bounds.
    /// </summary>
    private BBVector2 m_oMinKnotValues;
    private BBVector2 m_oMaxKnotValues;

    /// <summary>
    /// Set by EstablishUVLengths when the control-polygon edge along that boundary is near zero
    /// length. The boundary then maps to a single 3D point.
    /// </summary>
    private bool m_bUMinCollapsed;
    private bool m_bUMaxCollapsed;
    private bool m_bVMinCollapsed;
    private bool m_bVMaxCollapsed;

    /// <summary>
    /// Last result of ConvertToUV, reset to null by BeginParameterization.
    /// </summary>
    private PositionNormalUV previousParameterization;

    public List<BBVector3> LatticePoints { get { return m_oLatticePoints; }}

    /// <summary>
    /// Closure flags, orientation and tolerance come from the analytic surface and its shell
    /// context. EstablishUVLengths must run before CreatePointLattice is called.
    /// </summary>
    public NurbsBuilder(PRCAnaNurbs pNurbs) : base(pNurbs.Surface.IsClosedU, pNurbs.Surface.IsClosedV, false,
        pNurbs.Boundary.OrientationSurfaceWithShell, pNurbs.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.NURBS_MODE,
        pNurbs.Shell.CyrariaData.Context.Tolerance)
    {
        m_oLatticePoints = new List<BBVector3>();
        m_oLatticeParameters = new List<BBVector2>();
        m_oNurbs = pNurbs.Surface.GetSurface();
        m_oMinKnotValues = new BBVector2(m_oNurbs.KnotsU[0], m_oNurbs.KnotsV[0]);
        m_oMaxKnotValues = new BBVector2(m_oNurbs.KnotsU[(int)m_oNurbs.KnotCountU-1], m_oNurbs.KnotsV[(int)m_oNurbs.KnotCountV-1]);
        EstablishUVLengths();
        CreatePointLattice();
    }

    /// <summary>
    /// Standalone constructor: nothing supplies closure flags, so periodicity is detected from the
    /// control net. The tolerance is divided by 10 before it reaches the base class.
    /// </summary>
    public NurbsBuilder(PRCSurfaceNURBS pNurbs, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
        : base(false, false, true, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.NURBS_MODE, pTolerance / 10)
    {
        m_oLatticePoints = new List<BBVector3>();
        m_oLatticeParameters = new List<BBVector2>();
        m_oNurbs = pNurbs;
        m_oMinKnotValues = new BBVector2(m_oNurbs.KnotsU[0], m_oNurbs.KnotsV[0]);
        m_oMaxKnotValues = new BBVector2(m_oNurbs.KnotsU[(int)m_oNurbs.KnotCountU-1], m_oNurbs.KnotsV[(int)m_oNurbs.KnotCountV-1]);

        // if the first and last control point rows coincide, treat the surface as periodic
        m_bYIsPeriodic = true;
        // V counts as periodic only when every U column's first and last V control points are
        // equal. One mismatch clears the flag.
        for (int u = 0; u < m_oNurbs.ControlPointCountU; u++)
        {
            if (!m_oNurbs.ControlPoints[u, 0].Equals(m_oNurbs.ControlPoints[u, (int)m_oNurbs.ControlPointCountV-1]))
            {
                m_bYIsPeriodic = false;
                break;
            }
        }
        // Same test across U: the first and last control rows must match at every V index.
        m_bXIsPeriodic = true;
        for (int v = 0; v < m_oNurbs.ControlPointCountV; v++)
        {
            if (!m_oNurbs.ControlPoints[0, v].Equals(m_oNurbs.ControlPoints[(int)m_oNurbs.ControlPointCountU-1, v]))
            {
                m_bXIsPeriodic = false;
                break;
            }
        }
        // Must follow both periodicity tests, because EstablishUVLengths picks the lengths from
        // these flags.
        EstablishUVLengths();
        CreatePointLattice();
    }

    /// <summary>
    /// The third base argument is the negation of the third entry of SenseArray.
    /// </summary>
    public NurbsBuilder(PRCIsoNurbs pRCIsoNurbs) 
        : base(pRCIsoNurbs.CompressedNurbs.IsClosedU, pRCIsoNurbs.CompressedNurbs.IsClosedV, !pRCIsoNurbs.SenseArray[2], pRCIsoNurbs.OrientationSurfaceWithShell,
            pRCIsoNurbs.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.NURBS_MODE, pRCIsoNurbs.Shell.CyrariaData.Context.Tolerance)
    {
        m_oLatticePoints = new List<BBVector3>();
        m_oLatticeParameters = new List<BBVector2>();
        m_oNurbs = pRCIsoNurbs.CompressedNurbs.GetSurface();
        m_oMinKnotValues = new BBVector2(m_oNurbs.KnotsU[0], m_oNurbs.KnotsV[0]);
        m_oMaxKnotValues = new BBVector2(m_oNurbs.KnotsU[(int)m_oNurbs.KnotCountU-1], m_oNurbs.KnotsV[(int)m_oNurbs.KnotCountV-1]);
        EstablishUVLengths();
        CreatePointLattice();

    }

    /// <summary>
    /// Samples a regular grid of 2×(control-point count) values per direction across the full knot
    /// range. These cached points give ConvertToUV a cheap starting guess.
    /// </summary>
    private void CreatePointLattice()
    {
        double minu = m_oNurbs.KnotsU[0];
        double maxu = m_oNurbs.KnotsU[(int)m_oNurbs.KnotCountU-1];
        double minv = m_oNurbs.KnotsV[0];
        double maxv = m_oNurbs.KnotsV[(int)m_oNurbs.KnotCountV-1];
        double deltau = maxu - minu;
        double deltav = maxv - minv;

        int seeds = (int)(m_oNurbs.ControlPointCountU)*2;
        int seeds_v = (int)(m_oNurbs.ControlPointCountV)*2;

        for (int j = 0; j < seeds; j++)
        {
            for (int i = 0; i < seeds_v; i++)
            {
                // Knots 0..1 with 4 U control points give 8 samples at steps of 1/7. The clamp
                // below then keeps u within [0.00625, 0.99375], which is 5% of one grid step of
                // 1/8 in from each end.
                double u = m_oNurbs.KnotsU[0] + (deltau * j / (seeds - 1));
                double v = m_oNurbs.KnotsV[0] + (deltav * i / (seeds_v - 1));

                // keep the seed points slightly inside the boundary
                // (boundaries, by their nature, will throw off the guess)
                u = System.Math.Min(maxu - 0.05 * deltau / seeds, System.Math.Max(minu + 0.05 * deltau / seeds, u));
                v = System.Math.Min(maxv - 0.05 * deltav / seeds_v, System.Math.Max(minv + 0.05 * deltav / seeds_v, v));

                // The lattice is stored in knot space, not in scaled UV.
                m_oLatticePoints.Add(m_oNurbs.GetPoint_ITS0(u, v));
                m_oLatticeParameters.Add(new BBVector2(u, v));
            }
        }
    }

    /// <summary>
    /// Linear scan for the lattice point nearest to vec by squared 3D distance. Outputs its
    /// knot-space parameter. An empty lattice returns Zero with (0,0).
    /// </summary>
    private BBVector3 GetInitialIterationPoint(BBVector3 vec, PositionNormalUV pPreviousParameterization, out BBVector2 pParameters)
    {
        double mindist = double.MaxValue;
        double previousdist = double.MaxValue;

        BBVector3 bestpoint = BBVector3.Zero;
        pParameters = new BBVector2(0,0);

        // With a previous result, a candidate replaces the best so far only if it is closer in 3D
        // and its parameter is also closer to the previous UV.
        if (pPreviousParameterization != null)
        {
            for (int i = 0; i < m_oLatticePoints.Count; i++)
            {
                BBVector3 latticePnt = m_oLatticePoints[i];
                double len = (vec - latticePnt).LengthSquared();
                double prevLen = (m_oLatticeParameters[i] - pPreviousParameterization.UV).LengthSquared();
                if (len < mindist && prevLen < previousdist)
                {
                    mindist = len;
                    previousdist = prevLen;
                    bestpoint = latticePnt;
                    pParameters = m_oLatticeParameters[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < m_oLatticePoints.Count; i++)
            {
                BBVector3 latticePnt = m_oLatticePoints[i];
                double len = (vec - latticePnt).LengthSquared();
                if (len < mindist)
                {
                    mindist = len;
                    bestpoint = latticePnt;
                    pParameters = m_oLatticeParameters[i];
                }
            }
        }
        return bestpoint;
    }
    
    /// <summary>
    /// Sums control-polygon edge lengths along U at the first, last and middle V rows, and along V
    /// at the first, last and middle U columns. These sums set the collapse flags and the U/V scale
    /// lengths.
    /// </summary>
    private void EstablishUVLengths()
    {
        double batchu = 0;
        double batchumaxv = 0;
        double batchumiddlev = 0;

        // Each iteration adds the distance between neighbouring control points, with weights
        // dropped, along the three chosen rows.
        for (int i = 0; i < m_oNurbs.ControlPointCountU - 1; i++)
        {
            batchu += (m_oNurbs.ControlPoints[i, 0].To3DIgnoreW() - m_oNurbs.ControlPoints[i+1, 0].To3DIgnoreW()).Length();
            batchumaxv += (m_oNurbs.ControlPoints[i, (int)m_oNurbs.ControlPointCountV-1].To3DIgnoreW() -
                           m_oNurbs.ControlPoints[i + 1, (int)m_oNurbs.ControlPointCountV - 1].To3DIgnoreW()).Length();
            batchumiddlev += (m_oNurbs.ControlPoints[i, (int)(m_oNurbs.ControlPointCountV/2)].To3DIgnoreW()-
                            m_oNurbs.ControlPoints[i+1, (int)(m_oNurbs.ControlPointCountV / 2)].To3DIgnoreW()).Length();
        }
        // If the umin or max batch is super small relative to umiddle, check those boundaries for collapse
        double max = System.Math.Max(batchu, System.Math.Max(batchumaxv, batchumiddlev));
        // batchu runs along the V-index-0 row, so a short sum marks the V-min boundary as
        // collapsed. Short means below 1% of the longest of the three rows, for example under 0.1
        // when the middle row sums to 10.
        if (FloatUtil.Equals(batchu, 0D) || batchu < max/100)
        {
            m_bVMinCollapsed = true;
        }
        if (FloatUtil.Equals(batchumaxv, 0D) || batchumaxv < max/100)
        {
            m_bVMaxCollapsed = true;
        }

        double batchv = 0;
        double batchvmaxu = 0;
        double batchvmiddleu = 0;

        // Mirror pass: columns at U index 0, last and middle. These set the U-min and U-max
        // collapse flags.
        for (int i = 0; i < m_oNurbs.ControlPointCountV - 1; i++)
        {
            batchv += (m_oNurbs.ControlPoints[0, i].To3DIgnoreW() - m_oNurbs.ControlPoints[0, i + 1].To3DIgnoreW()).Length();
            batchvmaxu += (m_oNurbs.ControlPoints[(int)m_oNurbs.ControlPointCountU - 1, i].To3DIgnoreW() -
                           m_oNurbs.ControlPoints[(int)m_oNurbs.ControlPointCountU - 1, i + 1].To3DIgnoreW()).Length();
            batchvmiddleu += (m_oNurbs.ControlPoints[(int)(m_oNurbs.ControlPointCountU / 2), i].To3DIgnoreW() -
                              m_oNurbs.ControlPoints[(int)(m_oNurbs.ControlPointCountU / 2), i + 1].To3DIgnoreW()).Length();
        }
        double maxv = System.Math.Max(batchv, System.Math.Max(batchvmaxu, batchvmiddleu));
        if (FloatUtil.Equals(batchv, 0D) || batchv < maxv/100)
        {
            m_bUMinCollapsed = true;
        }
        if (FloatUtil.Equals(batchvmaxu, 0D) || batchvmaxu < maxv/100)
        {
            m_bUMaxCollapsed = true;
        }

        // Periodic directions span 2π, so wrapping in GetNormalizedU/V uses a full turn.
        if (m_bXIsPeriodic) 
            LengthU = MeshBuilder.TwoPI;
        if (m_bYIsPeriodic) 
            LengthV = MeshBuilder.TwoPI;
        
        // If only V wraps, U is scaled by the ratio of polygon lengths so UV stays roughly
        // isotropic. With max 10 and maxv 5, LengthU becomes 4π.
        if (!m_bXIsPeriodic && m_bYIsPeriodic)
        {
            LengthU = (max / maxv) * MeshBuilder.TwoPI;
        }
        if (!m_bYIsPeriodic && m_bXIsPeriodic)
        {
            LengthV = (maxv / max) * MeshBuilder.TwoPI;
        }

        // If neither direction wraps, U has length 1 and V is proportional. With max 10 and maxv
        // 5, LengthU is 1 and LengthV is 0.5.
        if (!m_bXIsPeriodic && !m_bYIsPeriodic)
        {
            LengthU = 1;
            LengthV = maxv / max;
        }
    }

    /// <summary>
    /// Trimmed path: all the work is in the base class, and this override only adds timing and the
    /// build count.
    /// </summary>
    public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
    {
        timer.Start();
        
        base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);

        timer.Stop();
        BuildCount++;
    }
    
    /// <summary>
    /// Untrimmed path: samples the whole domain adaptively, gives each kept sample a normal, and
    /// triangulates the samples by Delaunay in UV.
    /// </summary>
    public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
    {
        this.MeshInfo = pMeshInfo;
        timer.Start();

        // A zero-width domain in either direction is replaced by the full knot range. pDomain is
        // changed in place, so the caller sees the new bounds.
        if (FloatUtil.Equals(pDomain.Min.X, pDomain.Max.X)) 
        {
            pDomain.Min.X = m_oMinKnotValues.X;
            pDomain.Max.X = m_oMaxKnotValues.X;
        }
        if (FloatUtil.Equals(pDomain.Min.Y, pDomain.Max.Y))
        {
            pDomain.Min.Y = m_oMinKnotValues.Y;
            pDomain.Max.Y = m_oMaxKnotValues.Y;
        }
        // Converts the domain from knot values to the builder's scaled UV, the space the adaptive
        // evaluator works in.
        double minu = pDomain.Min.X*LengthU;
        double maxu = pDomain.Max.X*LengthU;
        double minv = pDomain.Min.Y*LengthV;
        double maxv = pDomain.Max.Y*LengthV;

        List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> varray = ConstructVertexList(minu, maxu, minv, maxv);

        List<PositionNormalUV> pointList = new List<PositionNormalUV>(varray.Count);
        List<int> indexList = new List<int>(varray.Count);
        foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint vert in varray)
        {
            if (vert.Ignore) 
                continue;
            PositionNormalUV pnuv = new PositionNormalUV(pMeshInfo);
            pnuv.Position = vert.OutValue;
            pnuv.UV = vert.ParameterValue;
            pnuv.Normal = GetNormal(vert.ParameterValue);
            // Ignored samples are skipped, so indices stay contiguous: index k names pointList[k].
            indexList.Add(indexList.Count);
            pointList.Add(pnuv);
        }
        List<int> triangleList = TriangulateDelaunay(pointList, MeshTriangulator.FlipMode.NURBS_MODE, indexList);
        AddTrianglesToMeshInfo(pAttributeIndex, pointList, triangleList);

        timer.Stop();
        BuildCount++;
    }

    internal override void BeginParameterization()
    {
        previousParameterization = null;
    }

    /// <summary>
    /// Inverse projection of a 3D point to scaled UV. It starts from the nearest lattice sample,
    /// then refines with at most 30 Gauss-Newton steps. It stops within 100×m_fTolerance, on a
    /// singular Jacobian, on a negligible step, or on a two-point oscillation.
    /// </summary>
    public override PositionNormalUV ConvertToUV(BBVector3 vec)
    {
        int iterations = 0;
        BBVector2 guessParam;
        // Passing null ignores the previous vertex when seeding, so the nearest lattice point
        // alone decides the start.
        BBVector3 guessPt = GetInitialIterationPoint(vec, null, out guessParam);
        
        if (previousParameterization != null)
        {
            VertexIsOnCollapsedEdge(previousParameterization);
        }

        // prev1 and prev2 hold the last two evaluated points, used to detect the iteration
        // bouncing between two positions.
        BBVector3 prev1 = guessPt;
        BBVector3 prev2 = guessPt;
        PositionNormalUV returnPt = new PositionNormalUV(MeshInfo);
        // The counter is tested only while the point is still too far, so it allows at most 30
        // updates.
        while ((guessPt - vec).Length() > m_fTolerance*100 && iterations++ < 30)
        {
            // Partial derivatives at the current guess, in knot space.
            BBVector3 Pu = m_oNurbs.GetdU(guessParam.X, guessParam.Y);
            BBVector3 Pv = m_oNurbs.GetdV(guessParam.X, guessParam.Y);

            // Normal to form plane
            BBVector3 normal = BBVector3.Cross(Pu, Pv);
            normal.Normalize();

            // Position Difference
            BBVector3 deltaR = vec - guessPt;

            // Project the delta into our H vector
            BBVector3 H = vec - BBVector3.Dot(deltaR, normal)*normal;

            // Form Matrix jacobian
            double Juu = BBVector3.Dot(Pu, Pu);
            double Juv = BBVector3.Dot(Pu, Pv);
            double Jvv = BBVector3.Dot(Pv, Pv);
            // Solves the 2×2 normal equations [Juu Juv; Juv Jvv]·Δ = [deltaR·Pu, deltaR·Pv]. A
            // near-zero determinant means the derivatives are parallel or vanish, as at a
            // collapsed pole.
            double detJ = Juu*Jvv - Juv*Juv;
            if (DoubleComparer.Equals(0D, detJ, DoubleComparer.Precision*100))
            {
                guessPt = H;
                break;
            }
            // Example: Pu=(1,0,0), Pv=(0,2,0), deltaR=(0.1,0.2,0) give Juu=1, Juv=0, Jvv=4 and
            // det=4. Then deltaU=(4·0.1−0)/4=0.1 and deltaV=(0·0.1+1·0.4)/4=0.1.
            double inv = 1/detJ;

            double HuDotPu= BBVector3.Dot(deltaR, Pu);
            double HuDotPv = BBVector3.Dot(deltaR, Pv);
            double deltaU = inv*(Jvv*HuDotPu - Juv*HuDotPv);
            double deltaV = inv*(-Juv*HuDotPu+Juu*HuDotPv);

            guessParam.X = guessParam.X + deltaU;
            guessParam.Y = guessParam.Y + deltaV;

            // clamp to uv domain
            guessParam.X = System.Math.Max(m_oMinKnotValues.X, System.Math.Min(m_oMaxKnotValues.X, guessParam.X));
            guessParam.Y = System.Math.Max(m_oMinKnotValues.Y, System.Math.Min(m_oMaxKnotValues.Y, guessParam.Y));
            
            guessPt = m_oNurbs.GetPoint_ITS0(guessParam.X, guessParam.Y);
            // Comparing with prev2 catches the guess alternating between two points, which the
            // distance test alone would never end.
            if ((DoubleComparer.Equals(deltaU, 0D, 100000) && DoubleComparer.Equals(deltaV, 0D, 100000) )
                || guessPt == prev2)
            {
                break;
            }
            prev2 = prev1;
            prev1 = guessPt;    
        }
        
        // make sure we're at a boundary now
        if (DoubleComparer.Equals(guessParam.X, m_oMinKnotValues.X, 100000))
        {
            guessParam.X = m_oMinKnotValues.X;
        }
        else if (DoubleComparer.Equals(guessParam.X, m_oMaxKnotValues.X, 100000) )
        {
            guessParam.X = m_oMaxKnotValues.X;
        }
        // Same boundary snap in V, so vertices meant to lie on a V limit get exactly that value.
        if (DoubleComparer.Equals(guessParam.Y, m_oMinKnotValues.Y, 100000))
        {
            guessParam.Y = m_oMinKnotValues.Y;
        }
        else if (DoubleComparer.Equals(guessParam.Y, m_oMaxKnotValues.Y, 100000) )
        {
            guessParam.Y = m_oMaxKnotValues.Y;
        }

        // Scales the solved knot values into the builder's UV space. GetNormalizedUV reverses
        // this.
        returnPt.UV.X = guessParam.X*LengthU;
        returnPt.UV.Y = guessParam.Y*LengthV;
        // The input point is kept as the position, not the converged surface point.
        returnPt.Position = vec;
        BBVector3 normal1 = m_oNurbs.GetNormal(guessParam.X, guessParam.Y);
        returnPt.Normal = OutwardFacingNormals ? normal1 : -normal1;
        // Remembered for the next call and cleared by BeginParameterization.
        previousParameterization = new PositionNormalUV(returnPt);
        return returnPt;
    }

    /// <summary>
    /// Inverse of ConvertToUV: unscale to knot values, then evaluate.
    /// </summary>
    public override BBVector3 ConvertFromUV(BBVector2 pUV)
    {
        BBVector2 normalizedUV = GetNormalizedUV(pUV);
        return m_oNurbs.GetPoint_ITS0(normalizedUV.X, normalizedUV.Y);
    }

    /// <summary>
    /// Runs a full inverse projection, so it also replaces previousParameterization.
    /// </summary>
    public override BBVector3 GetNormal(BBVector3 pPosition)
    {
        return ConvertToUV(pPosition).Normal;
    }

    /// <summary>
    /// pUV is in scaled space. The sign follows OutwardFacingNormals, as in ConvertToUV.
    /// </summary>
    public override BBVector3 GetNormal(BBVector2 pUV)
    {
        BBVector2 normalizedUV = GetNormalizedUV(pUV);
        BBVector3 normal = m_oNurbs.GetNormal(normalizedUV.X, normalizedUV.Y);
        return OutwardFacingNormals ? normal : -normal;
    }

    protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
    {
        base.SetTrimLoops(pParameterizedTrimLoops);
    }

    internal override void VertexAdded(PositionNormalUV pnuv) { }
    internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv) {}

    /// <summary>
    /// Maps a scaled U back to a knot value. Periodic input is wrapped first: with LengthU=2π,
    /// u=−0.5 becomes 2π−0.5, which is about 0.92 after division. Inputs below −LengthU stay
    /// negative after the remainder and end at the lower clamp.
    /// </summary>
    private double GetNormalizedU(double pU)
    {
        double u = pU;
        if (UIsPeriodic)
        {
            u = ((u + LengthU) % LengthU);
        }
        u /= LengthU;

        // final chance to make sure no floating point error sends it over the unit separation
        u = System.Math.Max(m_oMinKnotValues.X, System.Math.Min(m_oMaxKnotValues.X, u));
        return u;
    }

    /// <summary>
    /// V counterpart of GetNormalizedU, using LengthV and the V knot limits.
    /// </summary>
    private double GetNormalizedV(double pV)
    {
        double v = pV;
        if (VIsPeriodic)
        {
            v = ((v+LengthV)%LengthV);
        }
        v /= LengthV;

        // final chance again to make sure no floating point error sends it over the unit separation
        v = System.Math.Max(m_oMinKnotValues.Y, System.Math.Min(m_oMaxKnotValues.Y, v));
        return v;
    }

    private BBVector2 GetNormalizedUV(BBVector2 pUV)
    {
        var uv = new BBVector2
        {
            X = GetNormalizedU(pUV.X),
            Y = GetNormalizedV(pUV.Y)
        };
        return uv;
    }

    private BBVector3 NormalizedGetPoint(double u, double v)
    {
        return NormalizedGetPoint(new BBVector2(u, v));
    }

    private BBVector3 NormalizedGetPoint(BBVector2 pUV)
    {
        var uv = GetNormalizedUV(pUV);
        return m_oNurbs.GetPoint_ITS0(uv.X, uv.Y);
    }

    /// <summary>
    /// Builds interior sample points for a trimmed face. It samples the loop set's UV bounding box
    /// adaptively, drops samples lying on any loop edge so they don't duplicate boundary vertices,
    /// and returns the rest with positions and normals.
    /// </summary>
    protected override List<PositionNormalUV> CreateInteriorPoints(
        LinkedList<LinkedList<int>> pIndexLoops,
        List<PositionNormalUV> pTotalPoints)
    {
        
        List<PositionNormalUV> rval = new List<PositionNormalUV>();

        double minU = m_oLoopSet.MinU;
        double maxU = m_oLoopSet.MaxU;
        double minV = m_oLoopSet.MinV;
        double maxV = m_oLoopSet.MaxV;

        // A bounding box of zero width in a direction falls back to the full knot range, scaled
        // into UV.
        if (FloatUtil.Equals(minU, maxU))
        {
            minU = m_oMinKnotValues.X * LengthU;
            maxU = m_oMaxKnotValues.X * LengthU;
        }
        if (FloatUtil.Equals(minV, maxV))
        {
            minV = m_oMinKnotValues.Y * LengthV;
            maxV = m_oMaxKnotValues.Y * LengthV;
        }

        // construct a Quadtree from this list of nurbs.
        List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> varray = ConstructVertexList(minU, maxU, minV, maxV);
        
        // The quadtree spans the sampled box, so edge queries below only visit nearby samples
        // instead of all of varray.
        var vertexTreeRoot = new NurbsQuadtree(new BBVector2(minU, minV), new BBVector2(maxU, maxV), varray);

        foreach (LinkedList<int> indexLoop in pIndexLoops)
        {
            // Walks each loop cyclically, one edge per pass, and stops when advancing returns to
            // the loop's first node.
            var node = indexLoop.First;
            do
            {
                int i1 = node.Value;
                int i2 = advanceNode(node).Value;

                BBVector2 p1 = pTotalPoints[i1].UV;
                BBVector2 p2 = pTotalPoints[i2].UV;

                BBVector2 nP1 = GetNormalizedUV(p1);
                BBVector2 nP2 = GetNormalizedUV(p2);

                // Candidates lie within 1.05× the edge length of the edge midpoint, measured in
                // scaled UV.
                HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> NearbySurfacePoints =
                    vertexTreeRoot.GetPoints((p1+p2)/2, (p1 - p2).Length() * 1.05);
                foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint surfacePoint in NearbySurfacePoints )
                {
                    if (surfacePoint.Ignore) continue;

                    BBVector2 surfaceUV = surfacePoint.ParameterValue;
                    BBVector2 normSurfaceUV = GetNormalizedUV(surfaceUV);
                    // Distance to the infinite line through the edge, measured in knot space.
                    double distance = DistanceToLine(nP1, nP2, normSurfaceUV);
                    // The 1.05 factor applies to the squared length, so each endpoint may be up to
                    // about 2.5% further than the edge length. For an edge of length 1 the bound
                    // is 1.05.
                    double distanceSquared = 1.05 * (nP1 - nP2).LengthSquared();
                    double distanceP2Squared = (nP1 - normSurfaceUV).LengthSquared();
                    double distanceP1Squared = (nP2 - normSurfaceUV).LengthSquared();

                    // A sample is dropped only if it is near both endpoints and within 1e-5 of the
                    // line. The endpoint checks stop points on the line's extension beyond the
                    // edge from being removed.
                    if (distanceP2Squared <= distanceSquared && distanceP1Squared <= distanceSquared
                        && distance < 1e-5)
                        surfacePoint.Ignore = true;
                }

                node = advanceNode(node);
            } while (node != indexLoop.First);
        }

        // Only samples that survived every edge test become interior points.
        foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint vert in varray)
        {
            if (vert.Ignore) continue;
            PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
            pnuv.Position = vert.OutValue;
            pnuv.Normal = GetNormal(vert.ParameterValue);
            pnuv.UV = vert.ParameterValue;
            rval.Add(pnuv);
        }
        
        return rval;
    }

    /// <summary>
    /// Runs a new adaptive evaluator over the rectangle given by its four UV corners. Returns both
    /// output lists concatenated, the second output first.
    /// </summary>
    private List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> ConstructVertexList(double umin, double umax, double vmin,
        double vmax)
    {
        AdaptiveNURBSEvaluator AdaptiveEvaluator = new AdaptiveNURBSEvaluator(this);
        List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> ur;
        List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> varray;
        AdaptiveEvaluator.EvaluateToPoints(
            new BBVector2(umin, vmin),
            new BBVector2(umax, vmin),
            new BBVector2(umin, vmax),
            new BBVector2(umax, vmax), out ur, out varray);
        varray.AddRange(ur);
        return varray;
    }

    /// <summary>
    /// Perpendicular distance from pPoint to the infinite line through pStart and pEnd. Rotating
    /// delta by 90° gives the normal. For example, start (0,0), end (2,0) and point (1,0.3) give
    /// 0.3.
    /// </summary>
    private double DistanceToLine(BBVector2 pStart, BBVector2 pEnd, BBVector2 pPoint)
    {
        BBVector2 delta = pEnd - pStart;
        BBVector2 normal = new BBVector2(-delta.Y, delta.X);
        normal.Normalize();

        return System.Math.Abs(BBVector2.Dot(pPoint-pStart, normal));
    }

    /// <summary>
    /// Fills an edge lying at constant V with points on the surface's isocurve at that V. It
    /// samples the isocurve adaptively to tolerance and converts the points back to loop
    /// parameters. It then passes them to the edge along with the U span.
    /// </summary>
    public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
    {
        var pFirst = m_oLoopSet.Points[pEdge.First.Value];
        var pLast = m_oLoopSet.Points[pEdge.Last.Value];
        double fixedV = pFirst.UV.Y;
        double lowU = System.Math.Min(pFirst.UV.X, pLast.UV.X);
        double highU = System.Math.Max(pFirst.UV.X, pLast.UV.X);

        // fixedV is scaled UV, so it is normalized before the isocurve is extracted.
        List<BBVector3> vertices = m_oNurbs.GetCurveAtV(this.GetNormalizedV(fixedV))
            .GetPointsAdaptive(m_fTolerance, m_fTolerance);
        // The edge expects its points in its own direction of travel.
        if (!pIncreasingValues)
            vertices.Reverse();

        List<PositionNormalUV> pnuvList = m_oLoopSet.ConvertPoints(vertices, false, new BBVector2(lowU, 0));
        pEdge.InsertPointList_AlongU(pnuvList, pIncreasingValues, lowU, highU, fixedV);
    }

    /// <summary>
    /// Mirror of FillEdge_AlongU for an edge lying at constant U, using the isocurve at that U.
    /// </summary>
    public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
    {
        var pFirst = m_oLoopSet.Points[pEdge.First.Value];
        var pLast = m_oLoopSet.Points[pEdge.Last.Value];
        double fixedU = pFirst.UV.X;
        double lowV = System.Math.Min(pFirst.UV.Y, pLast.UV.Y);
        double highV = System.Math.Max(pFirst.UV.Y, pLast.UV.Y);

        List<BBVector3> vertices = m_oNurbs.GetCurveAtU(this.GetNormalizedU(fixedU))
            .GetPointsAdaptive(m_fTolerance, m_fTolerance);
        if (!pIncreasingValues)
            vertices.Reverse();

        List<PositionNormalUV> pnuvList = m_oLoopSet.ConvertPoints(vertices, false, new BBVector2(0, lowV));
        pEdge.InsertPointList_AlongV(pnuvList, pIncreasingValues, lowV, highV, fixedU);
    }

    /// <summary>
    /// Classifies a degenerate loop segment by its larger parameter span; ties count as U. If that
    /// direction is periodic, the segment is replaced by a crossing segment. In a non-periodic
    /// direction nothing changes. Example: diffU 0.1 and diffV 6.0 give a V crossing.
    /// </summary>
    internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
    {
        CrossingSegment.CrossingType type = CrossingSegment.CrossingType.U_Crossing;

        int oldIndex1 = segmentNode.Value.First.Value;
        int oldIndex2 = ParameterizedLoopSet.advanceNode(segmentNode).Value.First.Value;

        ParameterizedLoopSet loopSet = segmentNode.Value.Loop.LoopSet;

        double diffU = System.Math.Abs(loopSet.Points[oldIndex1].UV.X - loopSet.Points[oldIndex2].UV.X);
        double diffV = System.Math.Abs(loopSet.Points[oldIndex1].UV.Y - loopSet.Points[oldIndex2].UV.Y);

        if (diffV > diffU)
            type = CrossingSegment.CrossingType.V_Crossing;

        if ((type == CrossingSegment.CrossingType.U_Crossing && UIsPeriodic) 
            || (type == CrossingSegment.CrossingType.V_Crossing && VIsPeriodic))
        {
            // The crossing is built with the endpoints in reverse order: second index first.
            CrossingSegment cross = new CrossingSegment(oldIndex2, oldIndex1, segmentNode.Value.Loop, type);
            // Inserting before removing keeps the crossing at the original segment's place in the
            // loop.
            LinkedListNode<ALoopSegment> crossSegmentNode = segmentNode.Value.Loop.Segments.AddAfter(segmentNode, cross);
            crossSegmentNode.List.Remove(segmentNode);
            if (type == CrossingSegment.CrossingType.U_Crossing)
                loopSet.U_Crossings.Add(crossSegmentNode);
            else
                loopSet.V_Crossings.Add(crossSegmentNode);
            LoopSet.OutputCurrentState(null);
        }
    }
    /// <summary>
    /// True when the vertex's scaled UV lies on a boundary flagged as collapsed. Lower boundaries
    /// sit at the loop set's lower limits, and upper ones one Length further along.
    /// </summary>
    public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
    {
        // m_bUMinCollapsed comes from the U-index-0 control column, the boundary where U is at its
        // minimum.
        if (m_bUMinCollapsed && FloatUtil.Equals(pnuv.UV.X, m_oLoopSet.LowerLimitU))
        {
            return true;
        }
        if (m_bUMaxCollapsed && FloatUtil.Equals(pnuv.UV.X, m_oLoopSet.LowerLimitU + LengthU))
        {
            return true;
        }
        if (m_bVMinCollapsed && FloatUtil.Equals(pnuv.UV.Y, m_oLoopSet.LowerLimitV))
        {
            return true;
        }
        if (m_bVMaxCollapsed && FloatUtil.Equals(pnuv.UV.Y, m_oLoopSet.LowerLimitV + LengthV))
        {
            return true;
        }
        return false;
    }
}
}
