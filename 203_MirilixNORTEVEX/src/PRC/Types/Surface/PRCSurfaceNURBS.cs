/*
 * Holds a NURBS surface from PRC data and evaluates points, tangent directions and normals on it
 * for meshing. An instance is built either by Read, which takes control points, weights and knots
 * straight from the stream, or by the constructor that rebuilds control points from a
 * PRCCompressedNurbs by predicting each point from its decoded neighbours. Both paths then count
 * knot multiplicities, compute the control-point bounding box and precompute power-form
 * coefficients of the basis functions on every non-empty knot span; PointOfDirCurve and
 * PointOfDirCurveV depend on those coefficients. Point evaluation finds the knot span with span,
 * takes basis values from basisfun or basisfunV and sums weighted control points. GetNormal
 * crosses the two partial derivatives, and AddToMesh hands the surface to NurbsBuilder.
 */
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
    /// <summary>
    /// Control points are held as Cartesian X, Y, Z plus a separate weight W and indexed [u, v];
    /// every evaluation method multiplies by W itself and divides by the weight sum at the end.
    /// </summary>
    public class PRCSurfaceNURBS : APRCSurface
    {
        /// <summary>
        /// Entity type identifier that Read compares with the first unsigned integer when readBase
        /// is true, and that both constructors pass to the base class.
        /// </summary>
        private const uint SurfaceNURBSTypeId = 80;

        /// <summary>
        /// Kept from the compressed-data constructor; it stays null for surfaces created by Read.
        /// </summary>
        private PRCCompressedNurbs mCompNurbs;

        // basis function derivatives
        private double[,,] mFirstDeriv;
        /// <summary>
        /// Like mFirstDeriv, indexed [a, b, c]: the coefficient of the power b + 1 of the parameter
        /// in the power-form polynomial of the a-th nonzero basis function of full degree on the
        /// c-th non-empty knot span, here for the v direction.
        /// </summary>
        private double[,,] mSecDeriv;
        /// <summary>
        /// Map the knot index that starts a non-empty span, which is what span returns, to the
        /// compact span index c used in mFirstDeriv and mSecDeriv; a span index missing from the
        /// map makes the dictionary lookup in PointOfDirCurve or PointOfDirCurveV throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, int> mFirstKnotMap;
        private Dictionary<int, int> mSecKnotMap;

        private bool mIsRational;
        private uint mDegreeU;
        private uint mDegreeV;
        private uint mControlPointCountU;
        private uint mControlPointCountV;
        private uint mKnotCountU;
        private uint mKnotCountV;
        /// <summary>
        /// Filled in u-outer, v-inner order by both construction paths; rational weights are read
        /// and assigned in that same order.
        /// </summary>
        private PRCControlPointNURBS[,] mcpCtrlPoints;
        private double[] mKnotsU;
        private double[] mKnotsV;
        private PRCEKnotType mKnotType;
        private PRCEBSplineSurfaceForm mSurfaceForm;
        /// <summary>
        /// Axis-aligned bounds over all control points, set by CalcMinMax after the points are
        /// final.
        /// </summary>
        private BBVector3 maControlPointMin;
        private BBVector3 maControlPointMax;


        #region Properties
        /// <summary>
        /// The setters are private, so these values are set only by Read or the compressed-data
        /// constructor; arrays are returned without copying.
        /// </summary>
        public bool IsRational
        {
            get { return mIsRational; }
            private set { mIsRational = value; }
        }
        public uint DegreeU
        {
            get { return mDegreeU; }
            private set { mDegreeU = value; }
        }
        public uint DegreeV
        {
            get { return mDegreeV; }
            private set { mDegreeV = value; }
        }
        public uint ControlPointCountU
        {
            get { return mControlPointCountU; }
            private set { mControlPointCountU = value; }
        }
        public uint ControlPointCountV
        {
            get { return mControlPointCountV; }
            private set { mControlPointCountV = value; }
        }
        /// <summary>
        /// Read adds one to each encoded count; FindRepresentingKnots iterates up to these counts
        /// over KnotsU and KnotsV.
        /// </summary>
        public uint KnotCountU
        {
            get { return mKnotCountU; }
            private set { mKnotCountU = value; }
        }
        public uint KnotCountV
        {
            get { return mKnotCountV; }
            private set { mKnotCountV = value; }
        }
        public PRCControlPointNURBS[,] ControlPoints
        {
            get { return mcpCtrlPoints; }
            private set { mcpCtrlPoints = value; }
        }
        public double[] KnotsU
        {
            get { return mKnotsU; }
            private set { mKnotsU = value; }
        }
        public double[] KnotsV
        {
            get { return mKnotsV; }
            private set { mKnotsV = value; }
        }
        public PRCEKnotType KnotType
        {
            get { return mKnotType; }
            private set { mKnotType = value; }
        }
        public PRCEBSplineSurfaceForm SurfaceForm
        {
            get { return mSurfaceForm; }
            private set { mSurfaceForm = value; }
        }

        public BBVector3 ControlPointMin
        {
            get { return maControlPointMin; }
            private set { maControlPointMin = value; }
        }
        public BBVector3 ControlPointMax
        {
            get { return maControlPointMax; }
            private set { maControlPointMax = value; }
        }

        #endregion

        /// <summary>
        /// Used by Read, which fills every field afterwards; on its own it leaves the arrays null.
        /// </summary>
        public PRCSurfaceNURBS() : base(SurfaceNURBSTypeId) { }

        /// <summary>
        /// Precomputes, for each direction, the power-form coefficients of the nonzero basis
        /// functions on each non-empty knot span, so later derivatives are plain polynomial
        /// derivatives rather than a fresh recursion per call. The u and v halves run the same
        /// steps on their own knots and degree.
        /// </summary>
        private void CalculateDerivatives()
        {
            // first deriv
            span(KnotsU[0], (int)DegreeU, (int)ControlPointCountU, KnotsU);
            span(KnotsU[KnotsU.Length - 1], (int)DegreeU, (int)ControlPointCountU, KnotsU);
            // Counts non-empty spans; zero-length intervals from repeated knots get no entry.
            int dKnotCounter = 0;
            mFirstKnotMap = new Dictionary<int, int>();
            List<int> knotsUMap = new List<int>(KnotsU.Length);
            // Only indices where the knot value changes start a span: for knots [0,0,0,0.5,1,1,1]
            // the keys are 2 and 3, mapped to 0 and 1.
            for (int it = 1; it < KnotsU.Length; it++)
            {
                if (KnotsU[it] != KnotsU[it - 1])
                {
                    knotsUMap.Add(it - 1);
                    mFirstKnotMap[it - 1] = dKnotCounter;
                    dKnotCounter++;
                }
            }

            int p = (int)DegreeU;
            // dN[j, l, m, s] is the coefficient of u^m in the degree-l basis function with index k
            // - p + j on compact span s; entries j = 0..p at l = p are the ones kept at the end.
            double[,,,] dN = new double[KnotsU.Length - 1, p + 1, p + 1, dKnotCounter];
            for (int u = 0; u < dKnotCounter; u++)
            {
                // k is the knot index that opens span u, so knots k and k + 1 bound it.
                int k = knotsUMap[u];

                // Compute nonzero basis functions and their derivatives, first as described
                // in Eq. (2.9). THIS COPIES +AlgA2.3 FOR BASIS FUN. DERIVS.
                for (int j = 0; j < KnotsU.Length - k + p - 1; j++)
                {
                    int ind = k - p + j;
                    // Degree zero: only the function whose index equals k is 1 on this span, so
                    // with ind = k - p + j the entry j = p is 1 and every other is 0.
                    dN[j, 0, 0, u] = k == ind ? 1 : 0;
                }

                // Constant coefficient of each degree kk from the Cox–de Boor formula: only the
                // constant parts of (u - t_ind)/base2 and (t_ind+kk+1 - u)/base1 contribute,
                // scaling the two lower-degree constants; a zero base from repeated knots drops
                // its term, following the 0/0 = 0 convention.
                for (int kk = 1; kk <= p; kk++)
                {
                    for (int j = 0; j < KnotsU.Length - kk - k + p - 1; j++)
                    {
                        int ind = k - p + j;
                        double saved = 0.0;
                        double base1 = KnotsU[ind + kk + 1] - KnotsU[ind + 1];
                        double base2 = KnotsU[ind + kk] - KnotsU[ind];

                        if (base1 != 0)
                        {
                            saved = (KnotsU[ind + kk + 1] * dN[j + 1, kk - 1, 0, u]) / base1;
                        }
                        if (base2 != 0)
                        {
                            saved -= (KnotsU[ind] * dN[j, kk - 1, 0, u]) / base2;
                        }
                        dN[j, kk, 0, u] = saved;
                    }
                }

                // Compute derivatives at u using Eq. (2.9)
                for (int kk = 1; kk <= p; kk++)
                {
                    for (int j = 0; j < KnotsU.Length - kk - k + p - 1; j++)
                    {
                        int ind = k - p + j;
                        double temp = 0.0;
                        double base1 = KnotsU[ind + kk + 1] - KnotsU[ind + 1];
                        double base2 = KnotsU[ind + kk] - KnotsU[ind];

                        if (base2 != 0)
                        {
                            temp = (dN[j, kk - 1, kk - 1, u]) / base2;
                        }

                        if (base1 != 0)
                        {
                            temp -= (dN[j + 1, kk - 1, kk - 1, u]) / base1;
                        }

                        dN[j, kk, kk, u] = temp;
                    }
                }

                // Middle coefficients: for power kk, every degree l other than kk (the break skips
                // l == kk, filled above) combines power kk-1 and power kk of degree l-1. The
                // kk-outer order matters, since each entry reads power kk-1 from the previous pass
                // and power kk of degree l-1 from earlier in this one.
                for (int kk = 1; kk <= p; kk++)
                {
                    for (int l = 1; l <= p; ++l)
                    {
                        for (int j = 0; j < KnotsU.Length - l - k + p - 1; j++)
                        {
                            if (l == kk)
                            {
                                break;
                            }
                            int ind = k - p + j;
                            double temp = 0;
                            double base1 = KnotsU[ind + l + 1] - KnotsU[ind + 1];
                            double base2 = KnotsU[ind + l] - KnotsU[ind];
                            if (base2 != 0)
                            {
                                temp = (dN[j, l - 1, kk - 1, u] - KnotsU[ind] * dN[j, l - 1, kk, u]) / base2;
                            }
                            if (base1 != 0)
                            {
                                temp -= (dN[j + 1, l - 1, kk - 1, u] - KnotsU[ind + l + 1] * dN[j + 1, l - 1, kk, u]) / base1;
                            }
                            dN[j, l, kk, u] = temp;
                        }
                    }
                }
            }
            // Keeps degree p and powers 1..p only, as the constant term has no derivative, so b =
            // power - 1. With knots [0,0,1,1] and degree 1 there is one span (k = 1), dN gives 1 -
            // u and u, so mFirstDeriv[0,0,0] = -1 and mFirstDeriv[1,0,0] = 1.
            mFirstDeriv = new double[p + 1, p, dKnotCounter];
            for (int a = 0; a < p + 1; a++)
            {
                for (int b = 0; b < p; b++)
                {
                    for (int c = 0; c < dKnotCounter; c++)
                    {
                        mFirstDeriv[a, b, c] = dN[a, p, b + 1, c];
                    }
                }
            }

            // second deriv
            span(KnotsV[0], (int)DegreeV, (int)ControlPointCountV, KnotsV);
            span(KnotsV[KnotsV.Length - 1], (int)DegreeV, (int)ControlPointCountV, KnotsV);
            // The v direction repeats these steps on KnotsV and DegreeV; knotsUMap is reused to
            // hold the v span starts, and results go to mSecKnotMap and mSecDeriv.
            dKnotCounter = 0;
            mSecKnotMap = new Dictionary<int, int>();
            knotsUMap = new List<int>(KnotsV.Length);
            for (int it = 1; it < KnotsV.Length; it++)
            {
                if (KnotsV[it] != KnotsV[it - 1])
                {
                    knotsUMap.Add(it - 1);
                    mSecKnotMap[it - 1] = dKnotCounter;
                    dKnotCounter++;
                }
            }

            p = (int)DegreeV;
            dN = new double[KnotsV.Length - 1, p + 1, p + 1, dKnotCounter];
            for (int v = 0; v < dKnotCounter; v++)
            {
                int k = knotsUMap[v];

                // Compute nonzero basis functions and their derivatives, first as described
                // in Eq. (2.9). THIS COPIES +AlgA2.3 FOR BASIS FUN. DERIVS.
                for (int j = 0; j < KnotsV.Length - k + p - 1; j++)
                {
                    int ind = k - p + j;
                    dN[j, 0, 0, v] = k == ind ? 1 : 0;
                }

                for (int kk = 1; kk <= p; kk++)
                {
                    for (int j = 0; j < KnotsV.Length - kk - k + p - 1; j++)
                    {
                        int ind = k - p + j;
                        double saved = 0.0;
                        double base1 = KnotsV[ind + kk + 1] - KnotsV[ind + 1];
                        double base2 = KnotsV[ind + kk] - KnotsV[ind];
                        if (base1 != 0)
                        {
                            saved = (KnotsV[ind + kk + 1] * dN[j + 1, kk - 1, 0, v]) / base1;
                        }
                        if (base2 != 0)
                        {
                            saved -= (KnotsV[ind] * dN[j, kk - 1, 0, v]) / base2;
                        }
                        dN[j, kk, 0, v] = saved;
                    }
                }

                // Compute derivatives at u using Eq. (2.9)
                for (int kk = 1; kk <= p; kk++)
                {
                    for (int j = 0; j < KnotsV.Length - kk - k + p - 1; j++)
                    {
                        int ind = k - p + j;
                        double temp = 0;
                        double base1 = KnotsV[ind + kk + 1] - KnotsV[ind + 1];
                        double base2 = KnotsV[ind + kk] - KnotsV[ind];
                        if (base2 != 0)
                        {
                            temp = (dN[j, kk - 1, kk - 1, v]) / base2;
                        }
                        if (base1 != 0)
                        {
                            temp -= (dN[j + 1, kk - 1, kk - 1, v]) / base1;
                        }
                        dN[j, kk, kk, v] = temp;
                    }
                }

                for (int kk = 1; kk <= p; kk++)
                {
                    for (int l = 1; l <= p; ++l)
                    {
                        for (int j = 0; j < KnotsV.Length - l - k + p - 1; j++)
                        {
                            if (l == kk)
                            {
                                break;
                            }
                            int ind = k - p + j;
                            double temp = 0;
                            double base1 = KnotsV[ind + l + 1] - KnotsV[ind + 1];
                            double base2 = KnotsV[ind + l] - KnotsV[ind];
                            if (base2 != 0)
                            {
                                temp = (dN[j, l - 1, kk - 1, v] - KnotsV[ind] * dN[j, l - 1, kk, v]) / base2;
                            }
                            if (base1 != 0)
                            {
                                temp -= (dN[j + 1, l - 1, kk - 1, v] - KnotsV[ind + l + 1] * dN[j + 1, l - 1, kk, v]) / base1;
                            }
                            dN[j, l, kk, v] = temp;
                        }
                    }
                }
            }
            // Same layout as mFirstDeriv: degree DegreeV, powers 1..DegreeV, indexed [basis, power
            // - 1, compact span].
            mSecDeriv = new double[p + 1, p, dKnotCounter];
            for (int a = 0; a < p + 1; a++)
            {
                for (int b = 0; b < p; b++)
                {
                    for (int c = 0; c < dKnotCounter; c++)
                    {
                        mSecDeriv[a, b, c] = dN[a, p, b + 1, c];
                    }
                }
            }
        }

        /// <summary>
        /// Multiplicity of each distinct knot value, keyed by the exact double and filled by
        /// FindRepresentingKnots.
        /// </summary>
        private Dictionary<double, uint> knotUReps = new Dictionary<double, uint>();
        private Dictionary<double, uint> knotVReps = new Dictionary<double, uint>();

        /// <summary>
        /// Decodes the compressed data: the first row and column are stored as running differences,
        /// interior points as a correction to a parallelogram prediction coded per point in
        /// ControlPointTypes. Rows and columns are decoded in increasing order because each point
        /// needs the already decoded neighbours at [u-1, v], [u, v-1] and [u-1, v-1].
        /// </summary>
        public PRCSurfaceNURBS(PRCCompressedNurbs pCompNurbs) : base(SurfaceNURBSTypeId)
        {
            mCompNurbs = pCompNurbs;

            // set values
            IsRational = pCompNurbs.IsRational;
            DegreeU = pCompNurbs.DegreeInU;
            DegreeV = pCompNurbs.DegreeInV;
            ControlPointCountU = pCompNurbs.ControlPointCountU;
            ControlPointCountV = pCompNurbs.ControlPointCountV;
            KnotCountU = pCompNurbs.KnotCountInU;
            KnotCountV = pCompNurbs.KnotCountInV;
            // get the control points from the compressed nurbs
            ControlPoints = new PRCControlPointNURBS[ControlPointCountU, ControlPointCountV];
            // Copies every compressed value first, so [0, 0] keeps its absolute value and a point
            // whose type code is outside 0 to 3 keeps its raw value; the passes below overwrite
            // the rest.
            for (int u = 0; u < ControlPointCountU; ++u)
            {
                for (int v = 0; v < ControlPointCountV; ++v)
                {
                    BBVector3 comPnt = pCompNurbs.CompressedControlPoints[u, v];
                    ControlPoints[u, v] = new PRCControlPointNURBS();
                    ControlPoints[u, v].X = comPnt.X;
                    ControlPoints[u, v].Y = comPnt.Y;
                    ControlPoints[u, v].Z = comPnt.Z;
                }
            }

            // First row: each stored value is the offset from the previous point, so compressed
            // (1,0,0), (0,2,0), (0,0,3) decode to (1,0,0), (1,2,0), (1,2,3). The offsets come from
            // pCompNurbs.CompressedControlPoints because ControlPoints already holds decoded
            // values.
            for (int v = 1; v < ControlPointCountV; ++v)
            {
                // we know that u = 0 from the constructor
                ControlPoints[0, v] = ControlPoints[0, v - 1] + pCompNurbs.CompressedControlPoints[0, v];
            }
            // First column is decoded the same way along u, starting from [0, 0] as copied.
            for (int u = 1; u < ControlPointCountU; ++u)
            {
                // we know that v = 0 from the constructor
                ControlPoints[u, 0] = ControlPoints[u - 1, 0] + pCompNurbs.CompressedControlPoints[u, 0];
            }
            // Worked case: with [u-1,v-1] = (0,0,0), [u,v-1] = (1,0,0) and [u-1,v] = (0,1,0),
            // cpBaseComb is (1,1,0); code 0 keeps it, and code 3 with compressed (0.1,0,0) gives
            // (1.1,1,0).
            for (int u = 1; u < ControlPointCountU; ++u)
            {
                for (int v = 1; v < ControlPointCountV; ++v)
                {
                    // difference in v direction:
                    PRCControlPointNURBS cpComb = ControlPoints[u - 1, v] - ControlPoints[u - 1, v - 1];
                    // difference in u direction:
                    PRCControlPointNURBS cpCombV = ControlPoints[u, v - 1] - ControlPoints[u - 1, v - 1];
                    // cross product of the two:
                    PRCControlPointNURBS cpCombRightAngle = cpCombV * cpComb;

                    // normalized copy of the u direction
                    PRCControlPointNURBS cpCombVRightAngle = new PRCControlPointNURBS(cpCombV);
                    cpCombVRightAngle.Normalize();
                    // Both directions used by codes 1 and 2 are unit vectors, so the compressed X,
                    // Y and Z act as distances along them rather than multiples of the
                    // neighbouring edge lengths.
                    cpCombRightAngle.Normalize();

                    // The combination point completes the parallelogram spanned
                    // at u-1,v-1 by the two differences
                    PRCControlPointNURBS cpBaseComb = ControlPoints[u - 1, v - 1] + cpCombV + cpComb;

                    // Interprete the compressed points according to their code:
                    switch (pCompNurbs.ControlPointTypes[u, v])
                    {
                        case 0:
                            // point is exactly equal to the combined point
                            ControlPoints[u, v] = cpBaseComb;
                            break;
                        case 1:
                            // the compressed point is given as a scaled vector
                            // in the normal direction relative to the sum-quadrilateral
                            // above
                            ControlPoints[u, v] = cpBaseComb + cpCombRightAngle * pCompNurbs.CompressedControlPoints[u, v].Z;
                            break;
                        case 2:
                            // the compressed point is given as the sum of two scaled vectors
                            // in the plane orthogonal to the normal direction
                            PRCControlPointNURBS cpCombOrthonorm = cpCombRightAngle * cpCombVRightAngle;
                            ControlPoints[u, v] = cpBaseComb + cpCombVRightAngle * pCompNurbs.CompressedControlPoints[u, v].X + cpCombOrthonorm * pCompNurbs.CompressedControlPoints[u, v].Y;
                            break;
                        case 3:
                            // the control point was not used for compression
                            ControlPoints[u, v] = cpBaseComb + pCompNurbs.CompressedControlPoints[u, v];
                            break;
                    }
                }
            }

            // Weights come as one flat array in the same u-outer, v-inner order as the points, so
            // it needs ControlPointCountU * ControlPointCountV entries; they are assigned as
            // given, with no division of the coordinates.
            if (IsRational == true)
            {
                int weightcount = 0;
                for (int u = 0; u < ControlPointCountU; ++u)
                {
                    for (int v = 0; v < ControlPointCountV; ++v)
                    {
                        ControlPoints[u, v].W = pCompNurbs.Weights[weightcount++];
                    }
                }
            }
            // set the knots
            KnotsU = new double[pCompNurbs.CompressedKnotsU.Length];
            // The knot arrays take the length of the compressed knot arrays rather than
            // KnotCountInU or KnotCountInV.
            for (int it = 0; it < pCompNurbs.CompressedKnotsU.Length; ++it)
            {
                KnotsU[it] = pCompNurbs.CompressedKnotsU[it];
            }
            KnotsV = new double[pCompNurbs.CompressedKnotsV.Length];
            for (int it = 0; it < pCompNurbs.CompressedKnotsV.Length; ++it)
            {
                KnotsV[it] = pCompNurbs.CompressedKnotsV[it];
            }

            // Both are set to Unspecified here; only Read takes them from the stream.
            this.KnotType = PRCEKnotType.Unspecified;
            this.SurfaceForm = PRCEBSplineSurfaceForm.Unspecified;

            // The control points and knot arrays must be complete before these calls, since
            // FindRepresentingKnots, CalcMinMax and CalculateDerivatives read them.
            FindRepresentingKnots();
            CalcMinMax();

            this.CalculateDerivatives();
        }

        #region Reader 

        /// <summary>
        /// Parses one surface in its fixed field order: base data, rational flag, degrees, counts,
        /// control points with weights when rational, knots in u then v, knot type and surface
        /// form. With readBase true the type identifier is consumed and a mismatch returns null
        /// with nothing more read; with readBase false the caller has read it. Indent and Dedent
        /// bracket the text written through WriteString.
        /// </summary>
        internal static PRCSurfaceNURBS Read(PRCReader pReader, bool readBase = true)
        {
            // CAD_ID read
            if (readBase == true && pReader.ReadUnsignedInteger() != SurfaceNURBSTypeId)
                return null;


            pReader.Indent("SurfaceNURBS");
            PRCSurfaceNURBS data = new PRCSurfaceNURBS();
            data.ReadBase(pReader);

            data.IsRational = pReader.ReadBoolean("IsRational");
            data.DegreeU = pReader.ReadUnsignedInteger("DegreeU");
            data.DegreeV = pReader.ReadUnsignedInteger("DegreeV");
            // Counts are encoded as value minus one, so a stored 3 means 4 control points.
            data.ControlPointCountU = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("ControlPointCountU: " + data.ControlPointCountU);
            data.ControlPointCountV = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("ControlPointCountV: " + data.ControlPointCountV);
            data.KnotCountU = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("KnotCountU: " + data.KnotCountU);
            data.KnotCountV = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("KnotCountV: " + data.KnotCountV);

            // the points are collected first, so storage only grows with the data actually present
            List<PRCControlPointNURBS> readPoints = new List<PRCControlPointNURBS>();
            for (int i = 0; i < data.ControlPointCountU; ++i)
            {
                for (int a = 0; a < data.ControlPointCountV; ++a)
                {
                    PRCControlPointNURBS point = new PRCControlPointNURBS();
                    point.X = pReader.ReadDouble();
                    point.Y = pReader.ReadDouble();
                    point.Z = pReader.ReadDouble();

                    if (data.IsRational == true)
                    {
                        // Dividing by the weight turns homogeneous values into the Cartesian form
                        // the evaluation code expects: (2, 4, 6) with W = 2 is stored as (1, 2, 3)
                        // with weight 2.
                        point.W = pReader.ReadDouble();
                        // dehomogenize the control points:
                        point.X /= point.W;
                        point.Y /= point.W;
                        point.Z /= point.W;
                    }
                    readPoints.Add(point);
                    pReader.WriteString("ControlPoints[" + i + "," + a + "]: " + point);
                }
            }

            // Copies the flat list into the [u, v] array in the same order it was read.
            data.ControlPoints = new PRCControlPointNURBS[data.ControlPointCountU, data.ControlPointCountV];
            int pointIndex = 0;
            for (int i = 0; i < data.ControlPointCountU; ++i)
            {
                for (int a = 0; a < data.ControlPointCountV; ++a)
                {
                    data.ControlPoints[i, a] = readPoints[pointIndex++];
                }
            }

            List<double> readKnotsU = new List<double>();
            for (int i = 0; i < data.KnotCountU; ++i)
            {
                readKnotsU.Add(pReader.ReadDouble("KnotsU[" + i + "]"));
            }
            data.KnotsU = readKnotsU.ToArray();
            List<double> readKnotsV = new List<double>();
            for (int i = 0; i < data.KnotCountV; ++i)
            {
                readKnotsV.Add(pReader.ReadDouble("KnotsV[" + i + "]"));
            }
            data.KnotsV = readKnotsV.ToArray();
            // Derived data is computed before KnotType and SurfaceForm are read; these calls use
            // only fields, not the reader, so the stream position is unaffected.
            data.FindRepresentingKnots();
            data.CalcMinMax();

            data.CalculateDerivatives();

            // Raw integers are cast directly to the enums; a value outside the defined members is
            // kept as its number.
            data.KnotType = (PRCEKnotType)pReader.ReadUnsignedInteger();
            pReader.WriteString("KnotType: " + data.KnotType);
            data.SurfaceForm = (PRCEBSplineSurfaceForm)pReader.ReadUnsignedInteger();
            pReader.WriteString("SurfaceForm: " + data.SurfaceForm);
            // A specified surface form is also printed to the console; otherwise it is only
            // stored.
            if (data.SurfaceForm != PRCEBSplineSurfaceForm.Unspecified)
            {
                Console.WriteLine(data.SurfaceForm);
            }

            pReader.Dedent("SurfaceNURBS");
            return data;
        }
        #endregion

        /// <summary>
        /// counts how often each distinct knot value occurs in the u and v knot vectors.
        /// </summary>
        private void FindRepresentingKnots()
        {
            // Comparison is exact: 0.5 and 0.5000001 count as different values. For knots
            // [0,0,0,1,1,1] the map becomes {0: 3, 1: 3}. Counts add to existing entries, so a
            // second call would double them.
            for (int i = 0; i < KnotCountU; ++i)
            {
                if (knotUReps.ContainsKey(KnotsU[i]))
                {
                    knotUReps[KnotsU[i]] = knotUReps[KnotsU[i]] + 1;
                }
                else
                {
                    knotUReps.Add(KnotsU[i], 1);
                }
            }
            for (int i = 0; i < KnotCountV; ++i)
            {
                if (knotVReps.ContainsKey(KnotsV[i]))
                {
                    knotVReps[KnotsV[i]] = knotVReps[KnotsV[i]] + 1;
                }
                else
                {
                    knotVReps.Add(KnotsV[i], 1);
                }
            }
        }

        /// <summary>
        /// Scans every control point for the per-axis minimum and maximum of GetBBVector. The
        /// starting values ±float.MaxValue lose to any ordinary coordinate, so points (1,5,0) and
        /// (3,2,-1) give min (1,2,-1) and max (3,5,0).
        /// </summary>
        private void CalcMinMax()
        {
            BBVector3 max = new BBVector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
            BBVector3 min = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);

            for (int i = 0; i < ControlPointCountU; ++i)
            {
                for (int a = 0; a < ControlPointCountV; ++a)
                {
                    BBVector3 temp = this.ControlPoints[i, a].GetBBVector();
                    if (min.X > temp.X)
                    {
                        min.X = (float)temp.X;
                    }
                    if (min.Y > temp.Y)
                    {
                        min.Y = (float)temp.Y;
                    }
                    if (min.Z > temp.Z)
                    {
                        min.Z = temp.Z;
                    }

                    if (max.X < temp.X)
                    {
                        max.X = temp.X;
                    }
                    if (max.Y < temp.Y)
                    {
                        max.Y = temp.Y;
                    }
                    if (max.Z < temp.Z)
                    {
                        max.Z = temp.Z;
                    }
                }
            }
            ControlPointMin = min;
            ControlPointMax = max;
        }

        /// <summary>
        /// Tessellation is left to NurbsBuilder; this method only picks the tolerance and the
        /// parameter domain. A trimmed face supplies its domain through GetPRCDomain, which takes
        /// the mesh info; an untrimmed one uses the rectangle from DomainMin to DomainMax of the
        /// face.
        /// </summary>
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            double tol = pTrimmingFace.Tolerance;
            // A zero tolerance from the face is replaced by 1e-11 so the builder never receives
            // zero.
            if (tol == 0)
            {
                tol = 0.00000000001;
            }

            NurbsBuilder builder = new NurbsBuilder(this, tol, pOutwardFacingNormals, false);

            if (pTrimmingFace.SurfaceIsTrimmed)
            {
                builder.AddToMesh(pMeshInfo, pTrimmingFace.GetPRCDomain(pMeshInfo), pShaderIndex);
            }
            else
            {
                builder.AddToMesh(pMeshInfo, new PRCDomain(pTrimmingFace.DomainMin, pTrimmingFace.DomainMax), pShaderIndex);
            }
        }

        /* A4.1 NURBS Book*/
        private static int span(double u, int p, int nGivenPoints, double[] uKnot)
        {
            // Finds the knot index i with uKnot[i] <= u < uKnot[i+1] by bisection between p and
            // nGivenPoints + 1, so u must lie inside the knot range. When u equals uKnot[high] it
            // walks back from n - 1 past equal knots so the last non-empty span is returned.
            // Example: degree 2, 4 points, knots [0,0,0,0.5,1,1,1]: u = 0.25 gives 2, u = 0.75 and
            // u = 1 give 3.
            DoubleComparer comparer = new DoubleComparer();
            /* special case */
            int n = nGivenPoints;
            int low = p, high = n + 1;

            if (comparer.Equals(u, uKnot[high]))
            {
                int result = n - 1;
                while (comparer.Equals(u, uKnot[result]))
                {
                    result--;
                }
                return result;
            }

            int depth = 0;
            int mid = (low + high) / 2;

            // Keeps halving while u is outside [uKnot[mid], uKnot[mid+1]); an equal upper knot
            // counts as outside, so u lands in the higher span.
            while (u < uKnot[mid] || (u > uKnot[mid + 1] || comparer.Equals(u, uKnot[mid + 1])))
            {
                if (u < uKnot[mid])
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
                mid = (low + high) / 2;
                // Once the bounds are adjacent, mid equals low and is returned.
                if (low + 1 == high)
                {
                    break;
                }
                depth++;
                // The depth guard throws after twice the knot count iterations rather than looping
                // without end.
                if (depth > uKnot.Length * 2)
                {
                    throw new Exception("detected infinite loop: findspanu(" + u + ")");
                }
            }

            return mid;
        }

        /* A2.2 NURBS Book*/
        private double[] basisfun(int i, double u)
        {
            // Evaluates the DegreeU + 1 basis functions nonzero at u in span i with the triangular
            // left/right scheme; N[r] belongs to control point i - DegreeU + r, and the values sum
            // to one on a proper span. Degree 1 example: knots 0 and 1 around the span, u = 0.25
            // gives left[1] = 0.25, right[1] = 0.75 and N = [0.75, 0.25]. Denominators are nonzero
            // only when span i has positive length, as span returns.
            int ind = i;
            int p = (int)DegreeU;
            double u1 = u;

            double[] N = new double[p + 1];
            double[] left = new double[p + 1];
            double[] right = new double[p + 1];

            N[0] = 1.0;

            for (int j = 1; j <= p; j++)
            {
                double saved = 0.0;
                left[j] = u1 - KnotsU[ind + 1 - j];
                right[j] = KnotsU[ind + j] - u1;

                for (int r = 0; r < j; r++)
                {
                    double temp = N[r] / (right[r + 1] + left[j - r]);
                    N[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }

                N[j] = saved;
            }

            return N;
        }

        private double[] basisfunV(int i, double v)
        {
            // Same scheme in v, with DegreeV and KnotsV.
            int ind = i;
            int p = (int)DegreeV;
            double v1 = v;

            double[] N = new double[p + 1];
            double[] left = new double[p + 1];
            double[] right = new double[p + 1];

            N[0] = 1.0;

            for (int j = 1; j <= p; j++)
            {
                double saved = 0.0;
                left[j] = v1 - KnotsV[ind + 1 - j];
                right[j] = KnotsV[ind + j] - v1;

                for (int r = 0; r < j; r++)
                {
                    double temp = N[r] / (right[r + 1] + left[j - r]);
                    N[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }

                N[j] = saved;
            }

            return N;
        }

        /// <summary>
        /// Blends along u, at fixed v index j, the control points of rows span1 - DegreeU to span1
        /// with weights N * W; the sum is returned undivided and the weight sum comes out through
        /// pW, so PointOnSurface can blend further and Get_vCurve can divide.
        /// </summary>
        private PRCControlPointNURBS Curve_Point(double u, int j, out double pW)
        {
            int span1 = span(u, (int)DegreeU, (int)ControlPointCountU, KnotsU);
            int degree = (int)DegreeU;
            double[] N = basisfun(span1, u);

            double w = 0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();
            for (int k = 0; k <= degree; k++)
            {
                double value = N[k] * ControlPoints[span1 - degree + k, j].W;
                w = w + value;
                result += (ControlPoints[span1 - degree + k, j] * value);
            }
            pW = w;
            return result;
        }
        /// <summary>
        /// Mirror of Curve_Point along v for fixed u index j, also returning the undivided sum and
        /// its weight.
        /// </summary>
        private PRCControlPointNURBS Curve_Point_V(double v, int j, out double pW)
        {
            int span1 = span(v, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degree = (int)DegreeV;
            double[] N = basisfunV(span1, v);

            double w = 0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();
            for (int k = 0; k <= degree; k++)
            {
                double value = N[k] * ControlPoints[j, span1 - degree + k].W;
                w = w + value;
                result += (ControlPoints[j, span1 - degree + k] * value);
            }
            pW = w;
            return result;
        }
        /// <summary>
        /// Evaluates a curve in v from the given list instead of the grid and returns the point
        /// already divided by the weight sum; the list needs at least span1 + 1 entries.
        /// </summary>
        private PRCControlPointNURBS Curve_Point_V(double v, List<PRCControlPointNURBS> pListControlPoints)
        {
            int span1 = span(v, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degree = (int)DegreeV;
            double[] N = basisfunV(span1, v);

            double w = 0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();
            for (int k = 0; k <= degree; k++)
            {
                double value = N[k] * pListControlPoints[span1 - degree + k].W;
                w = w + value;
                result += (pListControlPoints[span1 - degree + k] * value);
            }
            return result / w;
        }

        /// <summary>
        /// Tensor-product evaluation: for each of the DegreeV + 1 nonzero v basis values M[i],
        /// Curve_Point gives the homogeneous sum along u in column spanV - DegreeV + i; both the
        /// sum and its weight are scaled by M[i], and the final division by the total weight yields
        /// the rational point. With all weights 1 the weight sum is 1 and this is the plain
        /// B-spline point.
        /// </summary>
        internal BBVector3 PointOnSurface(double pU, double pV)
        {
            double w;
            double weightSum = 0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();
            int spanV = span(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degreeV = (int)DegreeV;
            double[] M = basisfunV(spanV, pV);

            for (int i = 0; i <= degreeV; i++)
            {
                result += Curve_Point(pU, spanV - degreeV + i, out w) * M[i];
                weightSum += w * M[i];
            }
            result /= weightSum;
            return new BBVector3(result.X, result.Y, result.Z);
        }

        /// <summary>
        /// Partial derivative in u by the quotient rule: with A the weighted point sum and W the
        /// weight sum, S = A / W and dS/du = (A'W - AW') / W². Sw and Wr hold A and W, SDw and DWr
        /// their u-derivatives, all built from the same v blend sj of each u row.
        /// </summary>
        internal BBVector3 PointOfDirCurve(double pU, double pV)
        {
            int spanU = span(pU, (int)DegreeU, (int)ControlPointCountU, KnotsU);
            int spanV = span(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degreeU = (int)DegreeU;
            int degreeV = (int)DegreeV;

            double[] N = basisfun(spanU, pU);
            double[] M = basisfunV(spanV, pV);

            // D[i] is the u-derivative of basis function spanU - DegreeU + i, taken from its
            // power-form coefficients as the sum of k * u^(k-1) * c_k; for 1 - u this gives -1
            // everywhere.
            double[] D = new double[N.Length];

            for (int i = 0; i < N.Length; i++)
            {
                double res = 0;
                for (int k = 1; k <= degreeU; k++)
                {
                    res += k * Math.Pow(pU, k - 1) * mFirstDeriv[i, k - 1, mFirstKnotMap[spanU]];
                }
                D[i] = res;
            }

            PRCControlPointNURBS Sw = new PRCControlPointNURBS();
            PRCControlPointNURBS SDw = new PRCControlPointNURBS();
            double Wr = 0;
            double DWr = 0;

            for (int i = 0; i <= degreeU; i++)
            {
                PRCControlPointNURBS sj = new PRCControlPointNURBS();
                double wj = 0;
                for (int j = 0; j <= degreeV; j++)
                {
                    double Cw = ControlPoints[spanU - degreeU + i, spanV - degreeV + j].W;
                    sj += ControlPoints[spanU - degreeU + i, spanV - degreeV + j] * M[j] * Cw;
                    wj += M[j] * Cw;
                }
                Sw += sj * N[i];
                SDw += sj * D[i];
                Wr += wj * N[i];
                DWr += wj * D[i];
            }

            // A zero weight sum leaves the quotient undefined; the zero vector returned instead is
            // what GetNormal treats as no usable direction.
            double tD = Wr * Wr;
            if (tD == 0)
            {
                return new BBVector3(0, 0, 0);
            }
            PRCControlPointNURBS t = (SDw * Wr - Sw * DWr) / tD;

            return new BBVector3(t.X, t.Y, t.Z);
        }
        /// <summary>
        /// Same quotient rule in v, with the roles of N and M swapped and mSecDeriv supplying the
        /// basis derivatives.
        /// </summary>
        internal BBVector3 PointOfDirCurveV(double pU, double pV)
        {
            int spanU = span(pU, (int)DegreeU, (int)ControlPointCountU, KnotsU);
            int spanV = span(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degreeU = (int)DegreeU;
            int degreeV = (int)DegreeV;

            double[] N = basisfun(spanU, pU);
            double[] M = basisfunV(spanV, pV);

            double[] D = new double[M.Length];

            for (int i = 0; i < M.Length; i++)
            {
                double res = 0;
                for (int k = 1; k <= degreeV; k++)
                {
                    res += k * Math.Pow(pV, k - 1) * mSecDeriv[i, k - 1, mSecKnotMap[spanV]];
                }
                D[i] = res;
            }

            PRCControlPointNURBS Sw = new PRCControlPointNURBS();
            PRCControlPointNURBS SDw = new PRCControlPointNURBS();
            double Wr = 0;
            double DWr = 0;

            for (int i = 0; i <= degreeV; i++)
            {
                PRCControlPointNURBS sj = new PRCControlPointNURBS();
                double wj = 0;
                for (int j = 0; j <= degreeU; j++)
                {
                    double Cw = ControlPoints[spanU - degreeU + j, spanV - degreeV + i].W;
                    sj += ControlPoints[spanU - degreeU + j, spanV - degreeV + i] * N[j] * Cw;
                    wj += N[j] * Cw;
                }
                Sw += sj * M[i];
                SDw += sj * D[i];
                Wr += wj * M[i];
                DWr += wj * D[i];
            }

            double tD = Wr * Wr;
            if (tD == 0)
            {
                return new BBVector3(0, 0, 0);
            }
            PRCControlPointNURBS t = (SDw * Wr - Sw * DWr) / tD;

            return new BBVector3(t.X, t.Y, t.Z);
        }

        /// <summary>
        /// Builds the curve at u = pU running in v: for each v index j the u rows are blended at
        /// pU, giving one point with its weight, and those points with DegreeV and KnotsV form the
        /// curve. Dividing by w and then storing w keeps the Cartesian-plus-weight form used
        /// throughout this class.
        /// </summary>
        internal PRCCurveNURBS Get_vCurve(double pU)
        {
            List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>((int)ControlPointCountV);
            for (int j = 0; j < ControlPointCountV; ++j)
            {
                double w;

                PRCControlPointNURBS ctrlpoint = Curve_Point(pU, j, out w);

                ctrlpoint /= w;
                ctrlpoint.W = w;
                controlPoints.Add(ctrlpoint);
            }
            return new PRCCurveNURBS(DegreeV, controlPoints, KnotsV, true);
        }
        /// <summary>
        /// Counterpart at v = pV running in u: one point per u index, combined with DegreeU and
        /// KnotsU.
        /// </summary>
        internal PRCCurveNURBS Get_uCurve(double pV)
        {
            List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>((int)ControlPointCountV);

            for (int i = 0; i < ControlPointCountU; ++i)
            {
                double w;
                PRCControlPointNURBS ctrlpoint = Curve_Point_V(pV, i, out w);
                ctrlpoint /= w;
                ctrlpoint.W = w;
                controlPoints.Add(ctrlpoint);
            }
            return new PRCCurveNURBS(DegreeU, controlPoints, KnotsU, true);
        }

        /// <summary>
        /// Direct tensor-product evaluation through PointOnSurface.
        /// </summary>
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            return PointOnSurface(pU, pV);
        }

        /// <summary>
        /// Crosses the u and v partial derivatives and normalizes, so swapping the argument order
        /// flips the normal. When the u derivative has zero length it is retried at v offsets 0.1,
        /// 0.2, 0.4, 0.8 while pV plus the offset stays below 1.0, and the v derivative likewise in
        /// u; from pV = 0.5 only 0.6, 0.7 and 0.9 are tried.
        /// </summary>
        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector3 pntU = PointOfDirCurve(pU, pV);
            double epsilonU = 0.1;
            while (pntU.LengthSquared() == 0.0 && pV + epsilonU < 1.0)
            {
                // numerical loss of the last digits may leave no usable direction -> step further
                pntU = PointOfDirCurve(pU, pV + epsilonU);
                epsilonU *= 2;
            }

            BBVector3 pntV = PointOfDirCurveV(pU, pV);
            double epsilonV = 0.1;
            while (pntV.LengthSquared() == 0.0 && pU + epsilonV < 1.0)
            {
                // numerical loss of the last digits may leave no usable direction -> step further
                pntV = PointOfDirCurveV(pU + epsilonV, pV);
                epsilonV *= 2;
            }
            BBVector3 uvCrossed = BBVector3.Cross(pntU, pntV);
            uvCrossed.Normalize();
            return uvCrossed;
        }
    }
}
