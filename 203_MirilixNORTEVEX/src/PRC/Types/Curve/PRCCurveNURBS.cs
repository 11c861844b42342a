/*
 * Represents a B-spline curve, optionally rational, and produces points, tangents, sample
 * polylines and parameters from it. It is built from the stream in Read, from a compressed Hermite
 * description, from one boundary row or column of a NURBS surface's control net, or from an
 * explicit degree, point list and knot vector. Each of these paths fills the degree, control
 * points and knots first, then calls AnalyzeKnots, then builds the first and second derivative
 * curves with GetDerivativeCurve, and last calls GenerateUniformPoints. GetTangent and
 * Parameterize read the results of those calls. Every point evaluation runs FindSpan, then
 * GenerateBasis, then a weighted sum in EvaluateBspline, and the sampling methods bisect parameter
 * intervals on top of that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// A Bspline curve can be defined as a weighted combination of polynomial
    /// functions, called B-spline basis vectors. This class contains fields
    /// for the number of basis vectors, their knots and their control values.
    /// </summary>
    public class PRCCurveNURBS : APRCCurve
    {
        #region Members
        /// <summary>
        /// Gets or sets if this curve is rational
        /// </summary>
        public bool IsRational
        {
            get { return mIsRational; }
            private set { mIsRational = value; }
        }

        /// <summary>
        /// Gets or sets the Degree
        /// </summary>
        public uint Degree
        {
            get { return mDegree; }
            private set { mDegree = value; }
        }

        /// <summary>
        /// Gets or sets the ControlPointCount
        /// </summary>
        public uint ControlPointCount
        {
            get { return mControlPointCount; }
            private set { mControlPointCount = value; }
        }

        /// <summary>
        /// Gets or sets the KnotCount
        /// </summary>
        public uint KnotCount
        {
            get { return mKnotCount; }
            private set { mKnotCount = value; }
        }

        /// <summary>
        /// Gets or sets the ControlPoints
        /// </summary>
        public PRCControlPointNURBS[] ControlPoints
        {
            get { return mControlPoints; }
            private set { mControlPoints = value; }
        }

        /// <summary>
        /// Gets or sets the Knots
        /// </summary>
        public double[] Knots
        {
            get { return mKnots; }
            private set { mKnots = value; }
        }

        /// <summary>
        /// Gets or sets the KnotType
        /// </summary>
        public PRCEKnotType KnotType
        {
            get { return mKnotType; }
            private set { mKnotType = value; }
        }

        /// <summary>
        /// Gets or sets the CurveForm
        /// </summary>
        public PRCEBsplineCurveForm CurveForm
        {
            get { return mCurveForm; }
            private set { mCurveForm = value; }
        }

        /// <summary>
        /// Backing fields for the properties above; the properties have private setters, so only
        /// the constructors, Read and GetDerivativeCurve assign them.
        /// </summary>
        private bool mIsRational;
        private uint mDegree;
        private uint mControlPointCount;
        private uint mKnotCount;
        private PRCControlPointNURBS[] mControlPoints;
        private double[] mKnots;
        private PRCEKnotType mKnotType;
        private PRCEBsplineCurveForm mCurveForm;
        /// <summary>
        /// Filled by AnalyzeKnots: the key is a knot value and the value is how many times that
        /// exact value occurs, so a clamped cubic end gives a count of 4. Each call adds the
        /// current knots' counts to whatever the dictionary already holds.
        /// </summary>
        private Dictionary<double, uint> mKnotRegions = new Dictionary<double, uint>();

        /// <summary>
        /// Cached first and second derivative curves, assigned by the three non-default
        /// constructors and by Read. Curves returned by GetDerivativeCurve come from the
        /// parameterless constructor and get no cached derivatives or uniform samples of their own.
        /// </summary>
        private PRCCurveNURBS mDerivativeCurve;
        private PRCCurveNURBS mSecondDerivativeCurve;

        /// <summary>
        /// Result of the first GetPointsAdaptive call; later calls return a copy of it whatever
        /// tolerances they pass.
        /// </summary>
        private List<BBVector3> mPointsAdaptive;
        /// <summary>
        /// Parallel lists: the sample at index i was evaluated at the parameter stored at index i,
        /// and GetClosestUniformPoint relies on this pairing.
        /// </summary>
        private List<BBVector3> mPointsUniform;
        private List<double> mParamsUniform;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PRCCurveNURBS"/> class.
        /// </summary>
        public PRCCurveNURBS()
            : base(13U)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PRCCurveNURBS"/> class.
        /// </summary>
        public PRCCurveNURBS(uint pDegree, List<PRCControlPointNURBS> pControlPoints, double[] pKnots, bool pIsRational)
            : base(13U)
        {
            // The control points are copied into a new array, but pKnots is stored as the same
            // array reference, so a caller who later changes that array changes this curve.
            // KnotType and CurveForm keep their default values.
            IsRational = pIsRational;
            Degree = pDegree;

            ControlPointCount = (uint)pControlPoints.Count;
            ControlPoints = pControlPoints.ToArray();

            KnotCount = (uint)pKnots.Length;
            Knots = pKnots;

            // The derivative curves need only degree, points and knots. GenerateUniformPoints runs
            // last because it evaluates the finished curve.
            AnalyzeKnots();

            mDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            // For a degree 1 curve the first derivative has degree 0, so its own derivative takes
            // the degree 0 branch and is a curve of zero control points.
            mSecondDerivativeCurve = mDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            this.GenerateUniformPoints();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PRCCurveNURBS"/> class.
        /// </summary>
        public PRCCurveNURBS(PRCCompressedBSplineHermite hermite, BBVector3[] Points, BBVector3[] Tangents)
            : base(13U)
        {
            // Builds a clamped cubic curve made of Bezier segments joined end to end. Each
            // on-curve point sits at a multiple of 3 in the control array, with two handle points
            // between each pair of neighbours.
            this.IsRational = false;
            this.Degree = 3;

            // N on-curve points plus two handles for each of the N-1 segments gives 3N-2 control
            // points. The knot count 8 + 3(N-2) equals that count plus degree 3 plus 1; for N = 3
            // this is 7 control points and 11 knots.
            this.ControlPointCount = hermite.NumberPoints * 3 - 2;
            this.KnotCount = 8U + (3U * System.Math.Max(0, hermite.NumberPoints - 2));

            this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCount];

            // The first and last on-curve points come straight from the Hermite data. The interior
            // ones are built up from these by the offsets in the loop below.
            this.ControlPoints[0] = new PRCControlPointNURBS(hermite.Start);
            this.ControlPoints[ControlPointCount - 1] = new PRCControlPointNURBS(hermite.End);

			BBVector3 delta = hermite.Start - hermite.End;
			double length = delta.Length();

            // Each interior on-curve point, at index 3, 6 and so on, is the previous on-curve
            // point plus Points[i-1]. So Points holds displacements between consecutive on-curve
            // points, and index 3 = control point 0 + Points[0].
            for (int i = 1; i < hermite.NumberPoints - 1; i ++)
            {
                this.ControlPoints[i * 3] = this.ControlPoints[(i - 1) * 3] + Points[i- 1];
            }

            // For each segment from control point i-1 to i+2, the two handles are placed along the
            // start and end tangents, scaled by the chord length of that segment. For i = 1:
            // handle 1 = P0 + T0·|P3-P0| and handle 2 = P3 - T1·|P3-P0|. Tangents therefore needs
            // one entry per on-curve point.
            for (int i = 1; i < ControlPointCount-2; i += 3)
            {
                PRCControlPointNURBS start = this.ControlPoints[i - 1];
                PRCControlPointNURBS end = this.ControlPoints[i + 2];

                double distance = (end.AsPoint() - start.AsPoint()).Length();
                this.ControlPoints[i] = start + (Tangents[i / 3] * distance);
                this.ControlPoints[i+1] = end - (Tangents[(i / 3) +1] * distance);
            }

            this.Knots = new double[this.KnotCount];

            int index = 0;
            // Four zero knots clamp the cubic so that the curve starts exactly at control point 0.
            for (; index < 4; index++)
            {
                this.Knots[index] = 0;
            }
            // Each interior on-curve point gets a triple knot. Its value is the previous knot plus
            // the straight distance between the two on-curve points, so the curve is parameterised
            // by chord length. For N = 3 the loop runs at index 4 and at index 7, giving
            // 0,0,0,0,d1,d1,d1,d1+d2,d1+d2,d1+d2 before the last knot is set.
            for (; index < this.KnotCount - 3; index += 3)
            {
                BBVector3 first = this.ControlPoints[index - 4].AsPoint();
                BBVector3 second = this.ControlPoints[((index - 4) / 3 + 1) * 3].AsPoint();
                double tempDistance = (first - second).Length();
                double value = this.Knots[index - 1] + tempDistance;
                this.Knots[index] = value;
                this.Knots[index + 1] = value;
                this.Knots[index + 2] = value;
            }
            // Copying the previous value makes the end knot appear four times, so the curve ends
            // exactly on the last control point. For N = 2 the knots become 0,0,0,0,L,L,L,L.
            this.Knots[this.KnotCount - 1] = this.Knots[this.KnotCount - 2];

            this.CurveForm = PRCEBsplineCurveForm.Unspecified;

            AnalyzeKnots();

            mDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            mSecondDerivativeCurve = mDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            this.GenerateUniformPoints();
        }
        public PRCCurveNURBS(PRCSurfaceNURBS pNurbs, int pEdgeId, bool pReverse)
            : base(13U)
        {
            // Copies one boundary of the surface's control net into a curve. Edge 0 is the U = 0
            // column taken backwards along V, edge 1 is the V = 0 row along U, edge 2 is the last
            // U column along V, and edge 3 is the last V row taken backwards along U.
            this.IsRational = false;
            this.KnotType = PRCEKnotType.Unspecified;
            this.CurveForm = PRCEBsplineCurveForm.Unspecified;

            int lastU = (int)pNurbs.ControlPointCountU - 1;
            int lastV = (int)pNurbs.ControlPointCountV - 1;
            List<PRCControlPointNURBS> control = new List<PRCControlPointNURBS>((int)this.ControlPointCount);
            switch (pEdgeId)
            {
                case 0:
                    this.Degree = pNurbs.DegreeV;
                    this.ControlPointCount = pNurbs.ControlPointCountV;

                    for (int i = 0; i < this.ControlPointCount; i++)
                    {
                        control.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[0, this.ControlPointCount - 1 - i]));
                    }

                    this.KnotCount = pNurbs.KnotCountV;
                    // Reversing the control points alone would not be enough; the knot gaps are
                    // reversed with them so that each point keeps the same knot spacing around it.
                    this.Knots = ReverseKnot(pNurbs.KnotsV);
                    break;
                case 1:
                    this.Degree = pNurbs.DegreeU;
                    this.ControlPointCount = pNurbs.ControlPointCountU;
                    this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCount];

                    for (int i = 0; i < this.ControlPointCount; i++)
                    {
                        control.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[i, 0]));
                    }

                    this.KnotCount = pNurbs.KnotCountU;
                    this.Knots = new double[this.KnotCount];
                    for (int i = 0; i < this.KnotCount; i++)
                    {
                        this.Knots[i] = pNurbs.KnotsU[i];
                    }
                    break;
                case 2:
                    this.Degree = pNurbs.DegreeV;
                    this.ControlPointCount = pNurbs.ControlPointCountV;
                    this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCount];

                    for (int i = 0; i < this.ControlPointCount; i++)
                    {
                        control.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[lastU, i]));
                    }

                    this.KnotCount = pNurbs.KnotCountV;
                    this.Knots = new double[this.KnotCount];
                    for (int i = 0; i < this.KnotCount; i++)
                    {
                        this.Knots[i] = pNurbs.KnotsV[i];
                    }
                    break;
                case 3:
                    this.Degree = pNurbs.DegreeU;
                    this.ControlPointCount = pNurbs.ControlPointCountU;
                    this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCount];

                    for (int i = 0; i < this.ControlPointCount; i++)
                    {
                        control.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[this.ControlPointCount - 1 - i, lastV]));
                    }

                    this.KnotCount = pNurbs.KnotCountU;
                    this.Knots = ReverseKnot(pNurbs.KnotsU);
                    break;
                default:
                    break;
            }

            // pReverse flips the direction once more, on top of the flip that edges 0 and 3
            // already apply.
            if (pReverse)
            {
                control.Reverse();
                this.Knots = ReverseKnot(this.Knots);
            }
            this.ControlPoints = control.ToArray();

            AnalyzeKnots();

            mDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            mSecondDerivativeCurve = mDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            this.GenerateUniformPoints();
        }

        /// <summary>
        /// Reads the specified PRC data reader.
        /// </summary>
        /// <param name="pReader">PRC data reader</param>
        /// <param name="pReadTypeID">indicate if this item needs to read typeId. true means we need to read the type id during this read function.</param>
        /// <returns>PRC B-spline curve</returns>
        internal static PRCCurveNURBS Read(PRCReader pReader, bool pReadTypeID = true)
        {
            // When pReadTypeID is true, the type id is consumed even if it does not match 13, and
            // the method then returns null.
            if (pReadTypeID)
            {
                uint typeID = pReader.ReadUnsignedInteger();

                if (typeID != 13U)
                {
                    return null;
                }
            }
            PRCCurveNURBS bSplineCurve = new PRCCurveNURBS();
            pReader.Indent("CurveNURBS");

            // Read base data.
            bSplineCurve.ReadBase(pReader);

            bSplineCurve.IsRational = pReader.ReadBoolean("IsRational");
            bSplineCurve.Degree = pReader.ReadUnsignedInteger("Degree");

            // Stream format is (count-1) not actual count, so add one.
            bSplineCurve.ControlPointCount = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("ControlPointCount: " + bSplineCurve.ControlPointCount);

            bSplineCurve.KnotCount = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("KnotCount: " + bSplineCurve.KnotCount);

            // Read control points.
            List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>();
            {
                for (int i = 0; i < bSplineCurve.ControlPointCount; i++)
                {
                    PRCControlPointNURBS pointNurbs = new PRCControlPointNURBS();
                    pointNurbs.X = pReader.ReadDouble();
                    pointNurbs.Y = pReader.ReadDouble();
                    // Z is read only for 3D curves and W only for rational ones. A coordinate that
                    // is not read keeps whatever value PRCControlPointNURBS gives it by default.
                    if (bSplineCurve.Is3D)
                    {
                        pointNurbs.Z = pReader.ReadDouble();
                    }

                    if (bSplineCurve.IsRational)
                    {
                        pointNurbs.W = pReader.ReadDouble();
                    }

                    controlPoints.Add(pointNurbs);
                    pReader.WriteString("ControlPoints[" + i + "]: " + pointNurbs);
                }
            }
            bSplineCurve.ControlPoints = controlPoints.ToArray();

            // A B-spline curve of degree p with n control points has n + p + 1 knots.
            if (bSplineCurve.Degree == 0 ||
                bSplineCurve.Degree >= bSplineCurve.ControlPointCount ||
                (ulong)bSplineCurve.KnotCount != (ulong)bSplineCurve.ControlPointCount + bSplineCurve.Degree + 1UL)
            {
                throw new InvalidDataException("CurveNURBS: inconsistent degree, control point count or knot count");
            }

            // Setup knot multiplicities.
            uint knotMultiplicity = 1;

            // Read knots.
            {
                bSplineCurve.Knots = new double[bSplineCurve.KnotCount];
                bSplineCurve.Knots[0] = pReader.ReadDouble("Knots[0]: " + bSplineCurve.Knots[0]);
                for (int i = 1; i < bSplineCurve.KnotCount; i++)
                {
                    bSplineCurve.Knots[i] = pReader.ReadDouble("Knots[" + i + "]: " + bSplineCurve.Knots[i]);
                    if (bSplineCurve.Knots[i] != bSplineCurve.Knots[i - 1])
                    {
                        knotMultiplicity++;
                    }
                }
            }

            bSplineCurve.AnalyzeKnots();

            // The raw integers are cast to the enums without a range check, so any value read is
            // stored.
            bSplineCurve.KnotType = (PRCEKnotType)pReader.ReadUnsignedInteger();
            pReader.WriteString("KnotType: " + bSplineCurve.KnotType);
            bSplineCurve.CurveForm = (PRCEBsplineCurveForm)pReader.ReadUnsignedInteger();
            pReader.WriteString("CurveForm: " + bSplineCurve.CurveForm);

            // The derivative curves are built only after every field has been read, because
            // GetDerivativeCurve copies IsRational, Is3D, KnotType, Extend and CurveForm from this
            // curve.
            bSplineCurve.mDerivativeCurve = bSplineCurve.GetDerivativeCurve() as PRCCurveNURBS;
            bSplineCurve.mSecondDerivativeCurve = bSplineCurve.mDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            bSplineCurve.GenerateUniformPoints();

            pReader.Dedent("CurveNURBS");
            return bSplineCurve;
        }

        private void GenerateUniformPoints()
        {
            // Takes two samples per control point, evenly spaced in parameter over the whole knot
            // range. Each sample is pulled inward by 5% of one step so that the ends stay off the
            // exact end knots. With range [0,1] and 4 control points, count is 8 and t = i/7,
            // clamped into [0.00625, 0.99375].
            double tMin = Knots[0];
            double tMax = Knots[KnotCount - 1];
            double iv = tMax - tMin;
            const int kCountPerControl = 2;
            int count = (int)ControlPointCount * kCountPerControl;
            mPointsUniform = new List<BBVector3>(count);
            mParamsUniform = new List<double>(count);


            for (int i = 0; i < count; i++)
            {
                double t = tMin + ((iv * i) / (count - 1));
                t = System.Math.Min(tMax - 0.05 * iv / count, System.Math.Max(tMin + 0.05 * iv / count, t));
                mPointsUniform.Add(this.GetPoint(t));
                mParamsUniform.Add(t);
            }
        }

        /// <summary>
        /// "Analyzes" the knots by adding them to the knots (key = knotValue, value = knotMultiplicity) dictionary.
        /// </summary>
        private void AnalyzeKnots()
        {
            for (int i = 0; i < KnotCount; i++)
            {
                if (mKnotRegions.ContainsKey(Knots[i]))
                {
                    mKnotRegions[Knots[i]]++;
                }
                else
                {
                    mKnotRegions.Add(Knots[i], 1);
                }
            }
        }
        #endregion

        #region Bspline Algorithms
        /// <summary>
        /// Finds the span that contains a parameter
        /// </summary>
        /// <param name="t">parameter</param>
        /// <returns>knot index that contains the param</returns>
        private int FindSpan(double t)
        {
            // Returns the span index i with Knots[i] <= t < Knots[i+1] by bisection. The local
            // named degree starts at Degree and is then reused as the lower bound of the search.
            DoubleComparer comparer = new DoubleComparer();

            int degree = (int)Degree;

            // this +1 seems to not match the documentation, but getting a non-containing result if it is removed.
            int high = (int)Math.Min(ControlPointCount + 1, KnotCount - 1);

            // A parameter equal to the end knot would fall on an empty span. Instead, the code
            // walks down from ControlPointCount - 1 past knots equal to t. For knots
            // 0,0,0,0,1,2,2,2,2 with degree 3 and t = 2, it returns 4, the span [1,2).
            if (comparer.Equals(t, Knots[high]))
            {
                int returnhigh = (int)ControlPointCount - 1;
                while (comparer.Equals(t, Knots[returnhigh]))
                {
                    returnhigh--;
                }
                return returnhigh;
            }

            int cnt = 0;

            // Find correct point using bisection
            int mid = (degree + high) / 2;
            // Equality with the upper knot counts as outside the span, so the result always has
            // its left knot at or below t and its right knot strictly above t.
            while (t < Knots[mid] || t > Knots[mid + 1] || comparer.Equals(t, Knots[mid + 1]))
            {
                if (t < Knots[mid])
                {
                    high = mid;
                }
                else
                {
                    degree = mid;
                }
                mid = (degree + high) / 2;

                // When the bounds are adjacent, mid equals the lower bound and is returned without
                // another test.
                if (degree + 1 == high)
                {
                    break;
                }

                cnt++;
                // Stops the search with an exception if it has not converged after twice the knot
                // count in iterations, which can happen with a knot vector that is not
                // non-decreasing.
                if (cnt > KnotCount * 2)
                {
                    throw new Exception("detected infinite loop: curvenurbs.findspan(" + t + ")");
                }
            }
            return mid;
        }

        /// <summary>
        /// Generates the bspline basis vectors
        /// </summary>
        /// <param name="span">knot index the parameter is within</param>
        /// <param name="t">parameter</param>
        /// <returs>bspline basis vectors</returs>
        private double[] GenerateBasis(int span, double t)
        {
            // Computes the Degree+1 basis functions that can be nonzero on the span,
            // N[span-Degree] through N[span], raising the degree one level per outer iteration.
            // Here right holds t minus earlier knots and left holds later knots minus t. For
            // degree 1 on knots 0 and 1 at t = 0.25, the result is [0.75, 0.25].
            int i = span;
            int degree = (int)Degree;
            double param = t;
            double[] ndu = new double[(degree + 1)];
            double[] right = new double[(degree + 1)];
            double[] left = new double[(degree + 1)];

            ndu[0] = 1.0;
            for (int iter = 1; iter <= degree; iter++)
            {
                double temp = 0.0;
                right[iter] = param - Knots[(i + 1) - iter];
                left[iter] = Knots[i + iter] - param;

                for (int j = 0; j < iter; j++)
                {
                    // On a valid span both terms are non-negative and at least one is positive, so
                    // the denominator is not zero.
                    double leftRightQuotient = ndu[j] / (left[j + 1] + right[iter - j]);
                    ndu[j] = temp + left[j + 1] * leftRightQuotient;
                    temp = right[iter - j] * leftRightQuotient;
                }
                ndu[iter] = temp;
            }
            return ndu;
        }

        /// <summary>
        /// Evaluates the point at parameter t
        /// </summary>
        /// <param name="t">parameter</param>
        /// <returns>point at parameter t</returns>
        private BBVector3 EvaluateBspline(double t)
        {
            // Parameters outside the knot range are clamped, so a request beyond either end
            // returns the end point of the curve.
            t = System.Math.Min(System.Math.Max(t, Knots[0]), Knots[KnotCount - 1]);

            int span = FindSpan(t);
            int degree = (int)Degree;
            double[] basis = GenerateBasis(span, t);

            double weight = 0;
            BBVector3 point = new BBVector3(0, 0, 0);

            // Forms the rational sum: each control point is multiplied by its basis value times
            // its W, and the total is divided by the summed weights. Non-rational curves still go
            // through W, so their weights must be 1 for the result to be a plain B-spline.
            for (int j = 0; j <= degree; j++)
            {
                double b = basis[j] * ControlPoints[span - degree + j].W;
                weight += b;
                point += ControlPoints[span - degree + j].AsPoint() * b;
            }

            // A total weight of zero returns the unnormalised sum instead of dividing by zero.
            return (weight == 0) ? point : point / weight;
        }

        /// <summary>
        /// Calculates the length of a B-spline curve.
        /// </summary>
        /// <returns>length of the b-spline curve</returns>
        internal double GetLength()
        {
            // Returns the length of the control polygon, the sum of distances between consecutive
            // control points. It is not an integral along the curve itself.
            double length = 0;
            for (int i = 0; i < ControlPointCount - 1; i++)
            {
                length += (ControlPoints[i].ToBBVector3() - ControlPoints[i + 1].ToBBVector3()).Length();
            }
            return length;
        }

        internal List<PositionNormal> GetPointsNormalsNoAdaptive()
        {
            List<PositionNormal> result = new List<PositionNormal>();
            var z = new BBVector3(0, 0, 1);

            double length = 0;
            int i;
            for (i = 0; i < ControlPointCount - 1; i++)
            {
                length += (ControlPoints[i].ToBBVector3() - ControlPoints[i + 1].ToBBVector3()).Length();
            }

            // The sample count is the control polygon length truncated to an integer, with a floor
            // of 10. A length of 3.7 gives 11 points and 42.9 gives 43 points, both ends included.
            // Every point gets the same +Z normal.
            int numberOfSamples = Math.Max(10, (int)length);
            double totalKnots = Knots[KnotCount - 1] - Knots[0];

            for (i = 0; i <= numberOfSamples; i++)
            {
                double t = Knots[0] + (i * totalKnots) / numberOfSamples;
                result.Add(new PositionNormal(GetPoint(t), z));
            }

            return result;
        }

        /// <summary>
        /// Determines if the params t0 and t1 are in the different sections of the shape.
        /// </summary>
        /// <param name="t0">param 1</param>
        /// <param name="t1">param 2</param>
        /// <returns>true if the params t0 and t1 are in the different sections of the shape, false otherwise.</returns>
        internal bool IntervalContainsKnot(double t0, double t1)
        {
            // True only when the two span indices differ by more than Degree. For a cubic, spans 3
            // and 5 give false and spans 3 and 7 give true.
            int span0 = FindSpan(t0);
            int span1 = FindSpan(t1);

            return Math.Abs(span0 - span1) > Degree;
        }
        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Only the first call computes; its tolerance and minimum-length arguments decide the
            // cached result for every later call.
            if (mPointsAdaptive != null)
            {
                return new List<BBVector3>(mPointsAdaptive);
            }

            var comparer = new DoubleComparer();
            LinkedList<BBVector3> samples = new LinkedList<BBVector3>();

            double tA = Knots[0];
            double tB = Knots[KnotCount - 1];
            double tMid = (tA + tB) / 2;

            // Seeds the polyline with both ends and the parameter midpoint. Each queued NodePair
            // holds two adjacent list nodes and their parameters.
            var nodeA = samples.AddLast(this.EvaluateBspline(tA));
            var nodeMid = samples.AddLast(this.EvaluateBspline(tMid));
            var nodeB = samples.AddLast(this.EvaluateBspline(tB));

            Queue<NodePair> queue = new Queue<NodePair>();
            queue.Enqueue(new NodePair(nodeA, tA, nodeMid, tMid));
            queue.Enqueue(new NodePair(nodeMid, tMid, nodeB, tB));

            List<NodePair> list = new List<NodePair>();

            while (queue.Count > 0)
            {
                NodePair pair = queue.Dequeue();

                // Each pair is tested at its parameter midpoint. Both thresholds are compared with
                // squared distances, so a pTolerance of 0.01 means a deviation of 0.1 units.
                double tSubdiv = (pair.tA + pair.tB) / 2;
                BBVector3 vSubdiv = this.EvaluateBspline(tSubdiv);
                BBVector3 interp = (pair.nodeA.Value + pair.nodeB.Value) / 2;

                // A midpoint this close to either end of the pair is dropped, and that interval is
                // not refined further.
                if ((pair.nodeA.Value - vSubdiv).LengthSquared() < pMinimumEdgeLength ||
                    (pair.nodeB.Value - vSubdiv).LengthSquared() < pMinimumEdgeLength)
                {
                    continue;
                }
                // The interval is split when the curve midpoint strays too far from the chord
                // midpoint, or when IntervalContainsKnot reports that the interval crosses enough
                // spans.
                if ((vSubdiv - interp).LengthSquared() > pTolerance ||
                    IntervalContainsKnot(pair.tA, pair.tB))
                {
                    // The queued intervals never overlap, so the two nodes of a pair are still
                    // adjacent when that pair is processed. Inserting after nodeA keeps the list
                    // in parameter order.
                    var nodeSubdiv = pair.nodeA.List.AddAfter(pair.nodeA, vSubdiv);
                    // A half is not queued once its end parameters compare equal, which ends the
                    // subdivision when intervals shrink to the comparer's resolution.
                    if (!comparer.Equals(pair.tA, tSubdiv))
                    {
                        queue.Enqueue(new NodePair(pair.nodeA, pair.tA, nodeSubdiv, tSubdiv));
                    }
                    if (!comparer.Equals(tSubdiv, pair.tB))
                    {
                        queue.Enqueue(new NodePair(nodeSubdiv, tSubdiv, pair.nodeB, pair.tB));
                    }
                    list.Add(pair);
                }
            }

            mPointsAdaptive = samples.ToList();
            return samples.ToList();
        }

        /// <summary>
        /// Treats the curve's X and Y as a (u, v) position on surface s and maps every sample to 3D
        /// through s.GetPoint. It uses the same bisection as GetPointsAdaptive but measures
        /// distances in 3D space, skips the knot test and caches nothing. Only the full range a =
        /// 0, b = 1 is accepted; any other interval throws.
        /// </summary>
        internal List<BBVector3> GetPointsAsUVCurve(APRCSurface s, double pTolerance, double pMinimumEdgeLength, double a = 0.0, double b = 1.0)
        {
            var comparer = new DoubleComparer();

            LinkedList<BBVector3> samples = new LinkedList<BBVector3>();
            if (a != 0.0 || b != 1.0)
            {
                throw new NotImplementedException("curvenurbs.getpointsasuvcurve with interval");
            }

            double tA = Knots[0];
            double tB = Knots[KnotCount - 1];
            double tMid = (tA + tB) / 2;

            var uvA = this.EvaluateBspline(tA);
            var nodeA = samples.AddLast(s.GetPoint(uvA.X, uvA.Y));

            var uvMid = EvaluateBspline(tMid);
            var nodeMid = samples.AddLast(s.GetPoint(uvMid.X, uvMid.Y));

            var uvB = EvaluateBspline(tB);
            var nodeB = samples.AddLast(s.GetPoint(uvB.X, uvB.Y));

            Queue<NodePair> queue = new Queue<NodePair>();
            queue.Enqueue(new NodePair(nodeA, tA, nodeMid, tMid));
            queue.Enqueue(new NodePair(nodeMid, tMid, nodeB, tB));

            List<NodePair> list = new List<NodePair>();

            while (queue.Count > 0)
            {
                NodePair pair = queue.Dequeue();

                double tSubdiv = (pair.tA + pair.tB) / 2;
                var uvSubdiv = EvaluateBspline(tSubdiv);
                BBVector3 vSubdiv = s.GetPoint(uvSubdiv.X, uvSubdiv.Y);
                BBVector3 interp = (pair.nodeA.Value + pair.nodeB.Value) / 2;

                if ((pair.nodeA.Value - vSubdiv).LengthSquared() < pMinimumEdgeLength ||
                    (pair.nodeB.Value - vSubdiv).LengthSquared() < pMinimumEdgeLength)
                {
                    continue;
                }
                if ((vSubdiv - interp).LengthSquared() > pTolerance)
                {
                    var nodeSubdiv = pair.nodeA.List.AddAfter(pair.nodeA, vSubdiv);
                    if (!comparer.Equals(pair.tA, tSubdiv))
                    {
                        queue.Enqueue(new NodePair(pair.nodeA, pair.tA, nodeSubdiv, tSubdiv));
                    }
                    if (!comparer.Equals(tSubdiv, pair.tB))
                    {
                        queue.Enqueue(new NodePair(nodeSubdiv, tSubdiv, pair.nodeB, pair.tB));
                    }
                    list.Add(pair);
                }
            }
            return samples.ToList();
        }

        /// <summary>
        /// Gets the points that the curve passes through at regular intervals (The interval for the parameter is specified in pInterval)
        /// </summary>
        /// <param name="pInterval">interval</param>
        /// <returns>points</returns>
        internal List<BBVector3> GetPointsUniform(int pInterval)
        {
            List<BBVector3> points = new List<BBVector3>();

            double totalLength = 0;
            int i;
            for (i = 0; i < ControlPointCount - 1; i++)
            {
                totalLength += (ControlPoints[i] - ControlPoints[i + 1]).Length();
            }

            double totalKnots = Knots[KnotCount - 1] - Knots[0];
            // Returns pInterval+1 points evenly spaced in parameter, from the first knot to the
            // last knot inclusive.
            for (i = 0; i <= pInterval; i++)
            {
                double t = Knots[0] + (i * totalKnots) / pInterval;
                points.Add(this.GetPoint(t));
            }

            return points;
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            return this.EvaluateBspline(pParam);
        }

        /// <summary>
        /// Gets the derivative curve of this curve.
        /// </summary>
        /// <returns>derivative curve</returns>
        internal override APRCCurve GetDerivativeCurve()
        {
            // Builds the derivative curve of degree Degree-1 with one control point fewer. Each
            // new point i is Degree / (Knots[i+Degree+1] - Knots[i+1]) times the difference of
            // neighbouring control points, and the first and last knots are dropped. For a cubic
            // with knots 0,0,0,0,1,1,1,1 the first scale is 3/(1-0) = 3.
            PRCCurveNURBS bSplineCurve = new PRCCurveNURBS();

            bSplineCurve.IsRational = this.IsRational;
            bSplineCurve.Is3D = this.Is3D;
            bSplineCurve.KnotType = this.KnotType;
            bSplineCurve.Extend = this.Extend;
            bSplineCurve.CurveForm = this.CurveForm;
            bSplineCurve.BaseGeometry = null;

            // A piecewise constant curve has a zero derivative. It is returned with the same knots
            // and the same number of control points, each at the origin with weight 1.
            if (Degree == 0)
            {
                // the derivative of a piecewise constant curve vanishes
                bSplineCurve.Degree = 0;
                bSplineCurve.ControlPointCount = this.ControlPointCount;
                bSplineCurve.ControlPoints = new PRCControlPointNURBS[bSplineCurve.ControlPointCount];
                for (int i = 0; i < bSplineCurve.ControlPointCount; i++)
                {
                    bSplineCurve.ControlPoints[i] = new PRCControlPointNURBS(0, 0, 0, 1);
                }
                bSplineCurve.KnotCount = this.KnotCount;
                bSplineCurve.Knots = (double[])Knots.Clone();
                bSplineCurve.AnalyzeKnots();
                return bSplineCurve;
            }

            bSplineCurve.Degree = (Degree - 1);

            // subtract 1 for the derivative
            bSplineCurve.ControlPointCount = this.ControlPointCount - 1;

            bSplineCurve.ControlPoints = new PRCControlPointNURBS[bSplineCurve.ControlPointCount];
            for (int i = 0; i < bSplineCurve.ControlPointCount; i++)
            {
                PRCControlPointNURBS point = new PRCControlPointNURBS();

                // shift the control point to the left  and scale them
                double scalar = ((double)Degree / (Knots[i + Degree + 1] - Knots[i + 1]));
                point.X = ((ControlPoints[i + 1].X - ControlPoints[i].X) * scalar);
                point.Y = ((ControlPoints[i + 1].Y - ControlPoints[i].Y) * scalar);
                point.Z = ((ControlPoints[i + 1].Z - ControlPoints[i].Z) * scalar);

                // For rational curves the weights are differenced and scaled in the same way as
                // the coordinates; otherwise every W is set to 1.
                if (IsRational)
                {
                    point.W = ((ControlPoints[i + 1].W - ControlPoints[i].W) * scalar);
                }
                else
                {
                    point.W = 1;
                }

                bSplineCurve.ControlPoints[i] = point;
            }
            // The count stays consistent: (n-1) control points + (p-1) degree + 1 = n+p-1, which
            // is the old knot count minus 2.
            bSplineCurve.KnotCount = this.KnotCount - 2;
            bSplineCurve.Knots = new double[bSplineCurve.KnotCount];
            for (int i = 0; i < bSplineCurve.KnotCount; i++)
            {
                bSplineCurve.Knots[i] = Knots[i + 1];
            }
            bSplineCurve.AnalyzeKnots();

            return bSplineCurve;
        }

        /// <summary>
        /// Reverses the knots.
        /// </summary>
        /// <param name="pKnots">knots</param>
        /// <returns>reversed knots</returns>
        private double[] ReverseKnot(double[] pKnots)
        {
            // Builds the knots for the opposite direction, starting at 0 and adding the original
            // gaps in reverse order. For example, 0,0,1,3,3 becomes 0,0,2,3,3. The total range is
            // kept but the start moves to 0, and an empty array throws on the first assignment.
            double[] reverseKnots = new double[pKnots.Length];
            reverseKnots[0] = 0;
            for (int i = 1; i < pKnots.Length; i++)
            {
                reverseKnots[i] = reverseKnots[i - 1] - pKnots[pKnots.Length - 1 - i] + pKnots[pKnots.Length - i];
            }
            return reverseKnots;
        }

        internal override BBVector3 GetStartPoint()
        {
            return this.GetPoint(Knots[0]);
        }

        internal override BBVector3 GetEndPoint()
        {
            return this.GetPoint(Knots[KnotCount - 1]);
        }

        /// <summary>
        /// Gets the tangent evaluated at pParam.
        /// </summary>
        internal override BBVector3 GetTangent(double pParam)
        {
            // Evaluates the cached first derivative and scales it to unit length. It needs a curve
            // built by one of the non-default constructors or by Read.
            BBVector3 tangent = this.mDerivativeCurve.GetPoint(pParam);
            tangent.Normalize();
            return tangent;
        }

        /// <summary>
        /// Gets the normal evaluated at pParam.
        /// </summary>
        private BBVector3 GetNormal(double pParam)
        {
            return BBVector3.Zero;
        }

        private BBVector3 CurvePartialDeriv(double t)
        {
            // Sums BasisPartialDeriv(a) times the difference of control points a and a-1, for
            // every a from 1 to ControlPointCount-1, using one span found for t.
            int i = this.FindSpan(t);

            BBVector3 sum = new BBVector3();
            for (int a = 1; a < ControlPointCount; a++)
            {
                BBVector3 deltaPoint = ControlPoints[a].AsPoint() - ControlPoints[a - 1].AsPoint();
                sum += BasisPartialDeriv(a, t, i) * deltaPoint;
            }
            return sum;
        }

        private double BasisPartialDeriv(int j, double t, int span)
        {
            // Combines basis values from N2 with basis derivatives from N, weighted by pairs of
            // control point weights in the form of a quotient-rule numerator. It divides by d
            // squared when d is nonzero. When j-1 < span-Degree+1 the outer loop does not run and
            // 0 is returned.
            int p = (int)Degree;

            double sum1 = 0;
            double d = 0;
            for (int k = span - p + 1; k <= j - 1; k++)
            {
                double thsd = N2(k, p, span, t);

                double dk = N(k, p, span, t);

                if (k == span - p + 1)
                {
                    d += thsd * ControlPoints[k].W;
                }

                double fouqss = 0;
                for (int l = j; l <= span + 1; l++)
                {
                    double foq2 = N2(l, p, span, t);

                    double dl = N(l, p, span, t);
                    if (l == j)
                    {
                        d += foq2 * ControlPoints[l].W;
                    }
                    fouqss += ((dl * thsd) - (foq2 * dk)) * ControlPoints[l].W * ControlPoints[k].W;
                }
                sum1 += fouqss;
            }
            if (d != 0)
            {
                sum1 /= (d * d);
            }

            return sum1;
        }

        /// <summary>
        /// Derivative-style recursion: Degree / width times N2 of one degree lower, minus the same
        /// term for the next index. Any term whose knot width is zero is skipped. It reads
        /// Knots[i-1], so i must be at least 1.
        /// </summary>
        private double N(int i, int p, int span, double t)
        {
            double sum = 0;

            double a = Knots[i + p - 1] - Knots[i - 1];

            double b = Knots[i + p] - Knots[i];

            if (a != 0)
            {
                sum += p / a * N2(i, p - 1, span, t);
            }
            if (b != 0)
            {
                sum -= p / b * N2(i + 1, p - 1, span, t);
            }
            return sum;
        }

        /// <summary>
        /// Recursion on degree. The result blends N2(i, p-1) and N2(i+1, p-1) with the factors (t -
        /// Knots[i-1]) / a and (Knots[i+p] - t) / b, and treats a zero-width term as 0. At degree 0
        /// the result depends only on whether i equals span, not on t.
        /// </summary>
        private double N2(int i, int p, int span, double t)
        {
            if (p == 0)
            {
                return i == span ? 1 : 0;
            }
            double sum = 0;

            double a = Knots[i + p - 1] - Knots[i - 1];

            double b = Knots[i + p] - Knots[i];

            double c = t - Knots[i - 1];

            double d = Knots[i + p] - t;

            if (a != 0)
            {
                sum += c / a * N2(i, p - 1, span, t);
            }
            if (b != 0)
            {
                sum += d / b * N2(i + 1, p - 1, span, t);
            }
            return sum;
        }

        /// <summary>
        /// Gets the closest computed point and the param t required to compute the point.
        /// </summary>
        /// <param name="pPoint">point</param>
        /// <param name="closestT">t for the closest computed point</param>
        /// <returns>closest computed point</returns>
        private BBVector3 GetClosestUniformPoint(BBVector3 pPoint, out double closestT)
        {
            // Scans every uniform sample by squared distance. On a tie the earliest sample wins,
            // because the comparison is strict. With no samples it returns the zero vector and t =
            // 0.
            double closestLength = double.MaxValue;
            BBVector3 closestPoint = BBVector3.Zero;
            closestT = 0;
            for (int i = 0; i < mPointsUniform.Count; i++)
            {
                BBVector3 v = mPointsUniform[i];
                double length = (pPoint - v).LengthSquared();
                if (length < closestLength)
                {
                    closestLength = length;
                    closestPoint = v;
                    closestT = mParamsUniform[i];
                }
            }
            return closestPoint;
        }

        /// <summary>
        /// Projects the point to the curve and then returns t for the projected point.
        /// </summary>
        internal override double Parameterize(BBVector3 pPoint)
        {
            // Starts from the parameter of the nearest uniform sample and corrects t until the
            // curve point is within 0.0001 of pPoint, or until 30 corrections have been made. The
            // latest t is returned either way. Because t is never clamped while GetPoint is, the
            // returned t can lie outside the knot range.
            double maxTolerance = .0001;
            int iterations = 0;
            double t = 0;
            BBVector3 closestKnownPoint = this.GetClosestUniformPoint(pPoint, out t);
            BBVector3 distance = closestKnownPoint - pPoint;
            PRCCurveNURBS firstDerivativeCurve = mDerivativeCurve;
            PRCCurveNURBS secondDerivativeCurve = mSecondDerivativeCurve;
            while (distance.Length() > maxTolerance && iterations++ < 30)
            {
                BBVector3 firstTangent = firstDerivativeCurve.GetPoint(t);
                BBVector3 secondTangent = secondDerivativeCurve.GetPoint(t);

                double firstLength = firstTangent.Length();

                double firstLengthCubed = firstLength * firstLength * firstLength;

                // minimize angle curvature
                var crossProduct = BBVector3.Cross(firstTangent, secondTangent);
                // This is the curvature of a parametric curve, the magnitude of C' × C'' divided
                // by the cube of the length of C'. It selects between the circle-based step and
                // the straight-line step below.
                double curvature = crossProduct.Length() / firstLengthCubed;
                double adjustment;
                if (curvature != 0)
                {
                    double radius = 1 / curvature;
                    secondTangent.Normalize();
                    // Places a point one radius along the second derivative direction from the
                    // current point, then projects pPoint onto the circle of that radius around
                    // it. The step size is derived from the triangle formed with the tangent.
                    BBVector3 interLinePoint = closestKnownPoint + (secondTangent * radius);
                    BBVector3 tangentToPBar = pPoint - interLinePoint;
                    tangentToPBar.Normalize();

                    BBVector3 heightOfRadius = interLinePoint + (tangentToPBar * radius);

                    var areaDoubled = BBVector3.Cross(firstTangent, heightOfRadius - closestKnownPoint);

                    double heightTest = Math.Sqrt(2 * areaDoubled.Length() / curvature * firstLengthCubed);

                    double dot = BBVector3.Dot(firstTangent, (heightOfRadius - closestKnownPoint));
                    // The sign of the step follows whether the projected point lies ahead of or
                    // behind the current point along the tangent.
                    if (dot < 0)
                    {
                        adjustment = -1 * Math.Abs(heightTest);
                    }
                    else
                    {
                        adjustment = Math.Abs(heightTest);
                    }
                }
                else
                {
                    // On a straight stretch the curvature is zero, so the step is the gap
                    // projected onto the unit tangent, divided by the tangent's length.
                    BBVector3 unit = firstTangent;
                    unit.Normalize();
                    BBVector3 gap = pPoint - closestKnownPoint;
                    // For example, with C' = (2,0,0) and a gap of (1,0,0), the step is 1/2 = 0.5,
                    // which moves the point about 1 unit along the line.
                    adjustment = BBVector3.Dot(unit, gap) / firstLength;
                }

                t += adjustment;

                // The point is re-evaluated on the curve itself, not on the circle, so each pass
                // measures the true remaining distance.
                closestKnownPoint = this.GetPoint(t);
                distance = closestKnownPoint - pPoint;
            }
            return t;
        }

        #endregion
    }
}
