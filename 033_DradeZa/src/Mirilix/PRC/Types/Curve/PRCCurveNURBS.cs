/*
 * Holds a NURBS curve and evaluates, tessellates and inverts it. The curve can be read from a PRC
 * stream, built from a compressed Hermite spline, or taken from one boundary edge of a NURBS
 * surface. Each of these paths sets the degree, control points and knots, then counts knot
 * multiplicities, builds the first and second derivative curves, and samples points for
 * nearest-point lookups. A point is evaluated by finding its knot span with a binary search,
 * computing that span's non-zero basis values, and dividing the weighted sum of control points by
 * the sum of weights. Tessellation uses either a uniform step sized from the control polygon
 * length or an adaptive bisection queue, while Parameterize refines a sampled guess using both
 * derivative curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX;
using SlimDX;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Primitives;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.Util;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Curve
{
    /// <summary>
    /// "Geom curve nurbs" from Tech Spec V3 page 16
    /// </summary>
    public class PRCCurveNURBS : APRCCurve
    {
        #region Private Fields

		/// <summary>
		/// Cache for GetPointsAdaptive. Once it is set, every later call returns a copy of it
		/// whatever tolerance is passed.
		/// </summary>
		private List<PRCVector3d> iPoints = null;
        /// <summary>
        /// First and second derivative curves, set by ReadData and the three data constructors.
        /// GetTangent and Parameterize read them, and curves built by GetDerivativeCurve leave them
        /// null.
        /// </summary>
        private PRCCurveNURBS iDerivativeCurve;
        private PRCCurveNURBS iSecondDerivativeCurve;

        /// <summary>
        /// Parallel to iParams2: iPoints2[i] is GetPoint(iParams2[i]). Both lists are filled by
        /// PopulateParams and scanned by NearestPoint.
        /// </summary>
        private List<PRCVector3d> iPoints2;

        private List<double> iParams2;

        private bool iRational;
        private uint iDegree;
        /// <summary>
        /// ReadData rejects any curve whose knot count is not ControlPointCount + Degree + 1, but
        /// the other constructors do not check this.
        /// </summary>
        private uint iControlPointCount;
        private uint iKnotCount;
        private PRCControlPointNURBS[] iControlPoints;
        private double[] iKnots;
        private PRCEKnotType iKnotType;
        private PRCEBsplineCurveForm iCurveForm;

        #endregion Private Fields

        #region Public Properties

        public bool IsRational
        {
            get { return iRational; }
            private set { iRational = value; }
        }

        public uint Degree
        {
            get { return iDegree; }
            private set { iDegree = value; }
        }

        public uint ControlPointCount
        {
            get { return iControlPointCount; }
            private set { iControlPointCount = value; }
        }

        public uint KnotCount
        {
            get { return iKnotCount; }
            private set { iKnotCount = value; }
        }

        public PRCControlPointNURBS[] ControlPoints
        {
            get { return iControlPoints; }
            private set { iControlPoints = value; }
        }

        public double[] Knots
        {
            get { return iKnots; }
            private set { iKnots = value; }
        }

        public PRCEKnotType KnotType
        {
            get { return iKnotType; }
            private set { iKnotType = value; }
        }

        public PRCEBsplineCurveForm CurveForm
        {
            get { return iCurveForm; }
            private set { iCurveForm = value; }
        }

        /// <summary>
        /// Maps each exact knot value to how many times it occurs in Knots. Values that differ by
        /// any amount are counted as separate keys.
        /// </summary>
        private Dictionary<double, uint> iKnotMultiplicities = new Dictionary<double, uint>();

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Leaves every field at its default. ReadData and GetDerivativeCurve fill the fields
        /// themselves after calling this.
        /// </summary>
        public PRCCurveNURBS() : base((uint)ETypeId.PRC_TYPE_CRV_NURBS) { }

        /// <summary>
        /// Constructor derived from DradeZa, BB_Geometry_3D.IFC_ProfileType.BB_IfcBSplineCurveWithKnots
        /// </summary>
        public PRCCurveNURBS(uint pDegree,
            List<PRCControlPointNURBS> pControlPoints,
            double[] pKnots, bool pIsRational) : base((uint)ETypeId.PRC_TYPE_CRV_NURBS)
        {
            // The control points are copied into a new array, but the knot array is kept by
            // reference, so later changes to pKnots show up in this curve. KnotType and CurveForm
            // stay at their defaults.
            IsRational = pIsRational;
            Degree = pDegree;
            ControlPointCount = (uint)pControlPoints.Count;
            ControlPoints = pControlPoints.ToArray();
            KnotCount = (uint)pKnots.Length;
            Knots = pKnots;
            PopulateMultiplicities();
            // Knots and control points must be assigned before this call, because the derivative
            // is built from them. The second derivative is the derivative of the first.
            iDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            iSecondDerivativeCurve = iDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            // For parameterized curves, we need to give some idea of what interval will have points
            PopulateParams();
        }

        /// <summary>
        /// Builds a cubic curve made of Bezier segments, one per pair of consecutive Hermite
        /// points. With n = NumberPoints (n at least 2) it allocates 3n-2 control points and 3n+2
        /// knots, which satisfies knots = points + 3 + 1. For n = 3 that gives 7 control points and
        /// 11 knots.
        /// </summary>
        public PRCCurveNURBS(PRCCompressedBSplineHermite hermite, PRCVector3d[] Points, PRCVector3d[] Tangents) : base((uint)ETypeId.PRC_TYPE_CRV_NURBS)
        {
            IsRational = false;
            Degree = 3;
            ControlPointCount = hermite.NumberPoints*3 - 2;
            KnotCount = 8 + 3 * Math.Max(0u, hermite.NumberPoints - 2);
            ControlPoints = new PRCControlPointNURBS[ControlPointCount];
            ControlPoints[0] = new PRCControlPointNURBS(hermite.Start);
            ControlPoints[ControlPointCount - 1] = new PRCControlPointNURBS(hermite.End);
            // On-curve points sit at every third index. Each interior one is the previous on-curve
            // point plus an offset from Points. For n = 3, index 0 is Start, index 3 is Start +
            // Points[0], and index 6 is End.
            for (int i = 1; i < hermite.NumberPoints-1; i++)
            {
                ControlPoints[i * 3] = ControlPoints[(i-1) * 3] + Points[i-1];
            }
            // Each segment runs from index i-1 to i+2. Its two inner points are pushed out from
            // the segment ends along Tangents[i/3] and Tangents[i/3+1], scaled by the chord
            // length, so Tangents needs NumberPoints entries. For n = 3 the loop runs for i = 1
            // and i = 4.
            for (int i = 1; i < ControlPointCount-2; i+=3)
            {
                PRCControlPointNURBS cpStart = ControlPoints[i - 1];
                PRCControlPointNURBS cpEnd = ControlPoints[i + 2];
                PRCVector3d v = (cpEnd.pqc() - cpStart.pqc());
                double len = v.Length();
                ControlPoints[i] = cpStart + (Tangents[i / 3]) * len;
                ControlPoints[i + 1] = cpEnd - (Tangents[i / 3 + 1]) * len;
            }
            Knots = new double[KnotCount];
            // Four equal start knots clamp the cubic so it begins exactly at ControlPoints[0].
            for (int i = 0; i < 4; i++)
                Knots[i] = 0d;
            // Each interior knot value appears three times and grows by the chord length between
            // neighbouring on-curve points, giving chord-length parameters with a plain join at
            // each on-curve point. For n = 3 with chords d1 and d2 the knots become
            // 0,0,0,0,d1,d1,d1,d1+d2,d1+d2,d1+d2, and then the final knot.
            for (int i = 4; i < KnotCount-3; i += 3)
            {
                PRCVector3d point1 = ControlPoints[i - 4].pqc();
                PRCVector3d point2 = ControlPoints[((i - 4) / 3 + 1)*3].pqc();
                double param = (point1 - point2).Length();
                double knotDistance = Knots[i - 1] + param;
                Knots[i] = knotDistance;
                Knots[i + 1] = knotDistance;
                Knots[i + 2] = knotDistance;
            }
            // The loop fills only up to KnotCount-2, so the last knot copies its neighbour, giving
            // four equal end knots that clamp the curve at End.
            Knots[KnotCount - 1] = Knots[KnotCount - 2];
            CurveForm = PRCEBsplineCurveForm.Unspecified;
            PopulateMultiplicities();
            iDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            iSecondDerivativeCurve = iDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;
            // For parameterized curves, we need to give some idea of what interval will have points
            PopulateParams();
        }

        /// <summary>
        /// Take a surface and an edgeId and build a curve
        /// </summary>
        /// <param name="pNurbs"></param>
        /// <param name="pEdgeId"></param>
        public PRCCurveNURBS(PRCSurfaceNURBS pNurbs, int pEdgeId, bool pReverse) : base((uint)ETypeId.PRC_TYPE_CRV_NURBS)
        {
            // pEdgeId picks one border of the surface's control grid. Edge 1 runs along v=0 with u
            // increasing, edge 2 along u=max with v increasing, edge 3 along v=max with u
            // decreasing, and edge 0 along u=0 with v decreasing, so the four edges go round the
            // patch in one direction.
            IsRational = false;
            KnotType = PRCEKnotType.Unspecified;
            CurveForm = PRCEBsplineCurveForm.Unspecified;


            // subtract 1 now so we don't have to later
            int controlPointCountU = (int)pNurbs.ControlPointCountU - 1;
            // These are the last valid grid indices, used to address the far border in cases 2 and
            // 3.
            int controlPointCountV = (int)pNurbs.ControlPointCountV - 1;

            // ControlPointCount is still zero at this point, so the list starts empty and grows as
            // points are added.
            List<PRCControlPointNURBS> points = new List<PRCControlPointNURBS>((int)ControlPointCount);

            switch (pEdgeId)
            {
                case 0:
                    Degree = pNurbs.DegreeV;
                    ControlPointCount = pNurbs.ControlPointCountV;
                    for (int i = 0; i < ControlPointCount; i++)
                    {
                        // Walks the first column backwards, so the knot spacing is reversed below
                        // to keep each point matched to its parameter.
                        points.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[0, ControlPointCount - 1 - i]));
                    }
                    KnotCount = pNurbs.KnotCountV;
                    Knots = ReverseKnots(pNurbs.KnotsV);
                    break;
                case 1:
                    Degree = pNurbs.DegreeU;
                    ControlPointCount = pNurbs.ControlPointCountU;
                    ControlPoints = new PRCControlPointNURBS[ControlPointCount];
                    for (int i = 0; i < ControlPointCount; i++)
                    {
                        points.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[i, 0]));
                    }
                    KnotCount = pNurbs.KnotCountU;
                    Knots = new double[KnotCount];
                    for (int i = 0; i < KnotCount; i++)
                    {
                        Knots[i] = pNurbs.KnotsU[i];
                    }
                    break;
                case 2:
                    Degree = pNurbs.DegreeV;
                    ControlPointCount = pNurbs.ControlPointCountV;
                    ControlPoints = new PRCControlPointNURBS[ControlPointCount];
                    for (int i = 0; i < ControlPointCount; i++)
                    {
                        points.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[controlPointCountU, i]));
                    }
                    KnotCount = pNurbs.KnotCountV;
                    Knots = new double[KnotCount];
                    for (int i = 0; i < KnotCount; i++)
                    {
                        Knots[i] = pNurbs.KnotsV[i];
                    }
                    break;
                case 3:
                    Degree = pNurbs.DegreeU;
                    ControlPointCount = pNurbs.ControlPointCountU;
                    ControlPoints = new PRCControlPointNURBS[ControlPointCount];
                    for (int i = 0; i < ControlPointCount; i++)
                    {
                        points.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[ControlPointCount - 1 - i, controlPointCountV]));
                    }
                    KnotCount = pNurbs.KnotCountU;
                    Knots = ReverseKnots(pNurbs.KnotsU);
                    break;
            }
            // Reversing flips both the point order and the knot gaps, so the same geometry is
            // traced the other way. For edges 0 and 3 this restores the surface's own direction,
            // but the knots now start at zero.
            if (pReverse)
            {
                points.Reverse();
                Knots = ReverseKnots(Knots);
            }
            // This replaces any array allocated inside the switch. From here on the gathered
            // points are the curve's control points.
            ControlPoints = points.ToArray();
            PopulateMultiplicities();
            iDerivativeCurve = GetDerivativeCurve() as PRCCurveNURBS;
            iSecondDerivativeCurve = iDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;
            PopulateParams();
        }

        #endregion Public Constructors

        #region Internal Methods

        /// <summary>
        /// When checkTypeId is true, the type id is consumed first, and the method returns null if
        /// it does not match. The stream stores both counts minus one, and they are restored below.
        /// </summary>
        internal static PRCCurveNURBS ReadData(PRCReader pReader, bool checkTypeId = true)
        {
            if (checkTypeId && pReader.ReadUnsignedInteger() != (int)ETypeId.PRC_TYPE_CRV_NURBS)
                return null;

            PRCCurveNURBS nurbs = new PRCCurveNURBS();

            pReader.Indent("CurveNURBS");
            nurbs.ReadBase(pReader);

            nurbs.IsRational = pReader.ReadBoolean("IsRational");
            nurbs.Degree = pReader.ReadUnsignedInteger("Degree");
            nurbs.ControlPointCount = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("ControlPointCount: " + nurbs.ControlPointCount);
            nurbs.KnotCount = pReader.ReadUnsignedInteger() + 1;
            pReader.WriteString("KnotCount: " + nurbs.KnotCount);

            // Rejects a curve with fewer control points than degree + 1, or whose knot count is
            // not points + degree + 1. For example, degree 3 with 5 points needs exactly 9 knots,
            // and 8 knots would throw here.
            if (nurbs.ControlPointCount <= nurbs.Degree ||
                (long)nurbs.KnotCount != (long)nurbs.ControlPointCount + nurbs.Degree + 1)
            {
                throw new Exception("invalid curvenurbs: degree " + nurbs.Degree + ", control points " +
                    nurbs.ControlPointCount + ", knots " + nurbs.KnotCount);
            }

            nurbs.ControlPoints = new PRCControlPointNURBS[nurbs.ControlPointCount];
            // Each control point takes two, three or four doubles from the stream. Z is read only
            // when Is3D is set, and W only for rational curves.
            for (int i = 0; i < nurbs.ControlPointCount; ++i)
            {
                PRCControlPointNURBS controlPoint = new PRCControlPointNURBS();
                controlPoint.X = pReader.ReadDouble();
                controlPoint.Y = pReader.ReadDouble();
                if (nurbs.Is3D)
                    controlPoint.Z = pReader.ReadDouble();
                if (nurbs.IsRational)
                    controlPoint.W = pReader.ReadDouble();

                nurbs.ControlPoints[i] = controlPoint;
                pReader.WriteString("ControlPoints[" + i + "]: " + nurbs.ControlPoints[i]);
            }
            nurbs.Knots = new double[nurbs.KnotCount];
            nurbs.Knots[0] = pReader.ReadDouble("Knots[0]: " + nurbs.Knots[0]);
            for (int i = 1; i < nurbs.KnotCount; ++i)
            {
                nurbs.Knots[i] = pReader.ReadDouble("Knots[" + i + "]: " + nurbs.Knots[i]);
            }
            nurbs.PopulateMultiplicities();

            // Knot type and curve form follow the knots in the stream, so they must be read in
            // this order.
            nurbs.KnotType = (PRCEKnotType)pReader.ReadUnsignedInteger();
            pReader.WriteString("KnotType: " + nurbs.KnotType);
            nurbs.CurveForm = (PRCEBsplineCurveForm)pReader.ReadUnsignedInteger();
            pReader.WriteString("CurveForm: " + nurbs.CurveForm);

            // The derivatives and samples are built only after every field is read, because both
            // evaluate the finished curve.
            nurbs.iDerivativeCurve = nurbs.GetDerivativeCurve() as PRCCurveNURBS;
            nurbs.iSecondDerivativeCurve = nurbs.iDerivativeCurve.GetDerivativeCurve() as PRCCurveNURBS;

            // For parameterized curves, we need to give some idea of what interval will have points
            nurbs.PopulateParams();
            pReader.Dedent("CurveNURBS");
            return nurbs;
        }

        /// <summary>
        /// Samples 2 x ControlPointCount parameters evenly from the first to the last knot. Each
        /// one is pulled inwards by 5% of delta/count so that no sample lands exactly on an end.
        /// For knots 0..1 and 4 control points, count is 8, steps are 1/7, and the first and last
        /// samples are moved to 0.00625 and 0.99375.
        /// </summary>
        private void PopulateParams()
        {
            double param0 = Knots[0];
            double param1 = Knots[KnotCount - 1];
            double delta = param1 - param0;
            // We need a minimum of ControlPointCount points
            int count = (int)ControlPointCount * 2;
            iPoints2 = new List<PRCVector3d>(count);
            iParams2 = new List<double>(count);
            for (int i = 0; i < count; i++)
            {
                double t = param0 + (delta * i) / (count - 1);
                // Do not include the end points (because there are singularities at those points)
                t = Math.Min((param1 - 0.05 * delta / count), Math.Max(param0 + 0.05 * delta / count, t));
                iPoints2.Add(GetPoint(t));
                iParams2.Add(t);
            }
        }

        /// <summary>
        /// Adds to any counts already in the dictionary rather than starting from empty.
        /// </summary>
        private void PopulateMultiplicities()
        {
            for (int i = 0; i < KnotCount; i++)
            {
                if (iKnotMultiplicities.ContainsKey(Knots[i]))
                {
                    iKnotMultiplicities[Knots[i]] += 1;
                }
                else
                {
                    iKnotMultiplicities.Add(Knots[i], 1);
                }
            }
        }

        /// <summary>
        /// Returns the index s of the knot span containing pParam, with Knots[s] &lt;= pParam &lt;
        /// Knots[s+1]. BernsteinPolynomial and PointOnNurbsCurve use that index to address the
        /// degree+1 active control points. The comparer decides when two knot values count as
        /// equal.
        /// </summary>
        private int FindSpan(double pParam)
        {
            Mirilix.Util._3D.DoubleComparer dc = new DoubleComparer(100000000000);

            int p = (int)Degree;
            // For a clamped, valid knot vector with degree at least 1, this index holds the
            // curve's end value.
            int high = (int)Math.Min(ControlPointCount + 1, KnotCount - 1);
            // At the end value, the method steps back past the repeated end knots to the last span
            // that has non-zero length. For degree 2 with knots 0,0,0,1,2,2,2 and 4 points, pParam
            // = 2 walks from index 3 and returns span 3, which is [1,2).
            if (dc.Equals(pParam, Knots[high]))
            {
                int spot = (int)ControlPointCount - 1;

                while (dc.Equals(pParam, Knots[spot]))
                    spot--;

                return spot;
            }

            int low = p;
            int mid = (p + high) / 2;

            int loopGuard = 0;

            // A binary search between Degree and high. It treats a value equal to the upper knot
            // as outside the span, and it stops once the bounds are adjacent. For the knots above
            // and pParam = 0.5 it starts at low 2, mid 3, high 5, narrows to high 3, and returns
            // 2.
            while (pParam < Knots[mid] || (pParam > Knots[mid + 1] || dc.Equals(pParam, Knots[mid + 1])))
            {
                if (pParam < Knots[mid])
                    high = mid;
                else
                    low = mid;
                mid = (low + high) / 2;

                if (low + 1 == high)
                    break;

                loopGuard++;
                if (loopGuard > KnotCount * 2) // this constant is always too low on poorly constructed files ( as per file #3478 )
                {
                    throw new Exception("detected infinite loop: curvenurbs.findspan(" + pParam + ")");
                }
            }
            return mid;
        }

        /// <summary>
        /// Despite the name, this returns the degree+1 non-zero B-spline basis values on span
        /// pSpan, built with the triangular recurrence on knot differences. Entry n[r] belongs to
        /// control point pSpan - Degree + r. For degree 1 this reduces to n[0] =
        /// (K[s+1]-t)/(K[s+1]-K[s]) and n[1] = (t-K[s])/(K[s+1]-K[s]).
        /// </summary>
        private double[] BernsteinPolynomial(int pSpan, double t)
        {
            int span = pSpan;
            int degree = (int)Degree;
            double param = t;
            double[] n = new double[degree + 1];
            double[] left = new double[degree + 1];
            double[] right = new double[degree + 1];
            n[0] = 1;

            for (int j = 1; j <= degree; ++j)
            {
                double saved = 0.0;
                left[j] = param - Knots[span + 1 - j];
                right[j] = Knots[span + j] - param;

                for (int r = 0; r < j; ++r)
                {
                    double temp = n[r] / (right[r + 1] + left[j - r]);
                    n[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                n[j] = saved;
            }
            return n;
        }

        private PRCVector3d PointOnNurbsCurve(double pU)
        {
            //Clamp to our range
            pU = Math.Min(Math.Max(pU, Knots[0]), Knots[KnotCount - 1]);

            // Parameters outside the knot range have been clamped above, so FindSpan always gets a
            // value inside the curve's domain.
            int knotSpan = FindSpan(pU);                           //find the knot span
            int degree = (int)Degree;
            double[] n = BernsteinPolynomial(knotSpan, pU);    //compute the non-zero Bernstein polynomials

            // calculate the point
            double totalWeightValue = 0.0;
            // Points are summed in weighted form and divided by the total weight at the end. This
            // makes rational and non-rational curves share one path.
            PRCVector3d point = new PRCVector3d();

            for (int i = 0; i <= degree; ++i)
            {
                double weightValue = n[i] * ControlPoints[knotSpan - degree + i].W;
                totalWeightValue += weightValue;

                point += ControlPoints[knotSpan - degree + i].pqc() * weightValue;
            }

            // Prevent division by 0
            if (totalWeightValue == 0.0)
            {
                // If the weights cancel to zero, the weighted sum is returned without being
                // divided.
                return point;
            }
            return point / totalWeightValue;
        }

        internal override APart3D BuildPart(SlimDX.Direct3D9.Device pDevice,
            DradeZa.Annotations.Annotation3D pAnnotation3D, SlimDX.Color4 pColor)
        {
            // The number of segments is the whole-number part of the control polygon length, with
            // at least 1. A polygon of length 12.7 gives 12 segments and 13 vertices, evenly
            // spaced in parameter.
            double curveLength = 0;
            for (int i = 0; i < ControlPointCount - 1; i++)
            {
                curveLength += (ControlPoints[i].pqf() - ControlPoints[i + 1].pqf()).Length();
            }
            int pointCount = Math.Max(1, (int)curveLength);

            double param0 = Knots[KnotCount - 1] - Knots[0];

            PositionColored[] points = new PositionColored[pointCount + 1];

            for (int i = 0; i <= pointCount; i++)
            {
                double t = Knots[0] + (i * param0) / pointCount;
                points[i] = new PositionColored((Vector3)GetPoint(t), pColor);
            }

            return new Part3DLines(pDevice, pAnnotation3D,
                "curvenurbs", points, Matrix.Identity, ModelVisible.FrontAndBack, true);
        }

        internal override APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            throw new NotImplementedException("curvenurbs.buildpart intervals");
        }

        /// <summary>
        /// Returns the total length of the control polygon, not the arc length of the curve itself.
        /// </summary>
        internal double GetLength()
        {
            double length = 0;
            for (int i = 0; i < ControlPointCount - 1; i++)
            {
                length += (ControlPoints[i].pqf() - ControlPoints[i + 1].pqf()).Length();
            }

            return length;
        }

        internal List<PositionNormal> GetPoints()
        {
            // Like BuildPart, this samples evenly in parameter, but it uses at least 10 segments
            // and gives every point the same +Z normal.
            List<PositionNormal> points = new List<PositionNormal>();


            PRCVector3d normal = new PRCVector3d(0, 0, 1);

            double curveLength = 0;
            for (int i = 0; i < ControlPointCount - 1; i++)
            {
                curveLength += (ControlPoints[i].pqf() - ControlPoints[i + 1].pqf()).Length();
            }
            int pointCount = Math.Max(10, (int)curveLength);

            double param0 = Knots[KnotCount - 1] - Knots[0];

            for (int i = 0; i <= pointCount; i++)
            {
                double t = Knots[0] + (i * param0) / pointCount;
                points.Add(new PositionNormal(GetPoint(t), normal));
            }

            return points;
        }

        internal bool HasHole(double pT1, double pT2)
        {
            // Reports true when the two parameters lie more than Degree spans apart.
            // GetPointsAdaptive then keeps splitting such intervals even if the chord test passes,
            // so small features between them are not skipped. For degree 3, spans 3 and 7 give 4,
            // which is more than 3, so it returns true.
            int spanT1 = FindSpan(pT1);
            int spanT2 = FindSpan(pT2);
            //To account for when things cross the knotted portion
            return Math.Abs(spanT1 - spanT2) > Degree;
        }

        /// <summary>
        /// This has occasionally produced results that don't look good. I wasn't able to find concrete reason for the
        /// bad results, but did note that when one changes the tolerance it seems to keep rerunning for hours. Still, I like
        /// this method a lot more than the fixed approach because it allows you to deal with surfaces with smaller holes in them.
        /// </summary>
        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Returns a copy so callers cannot change the cached list.
            if (iPoints != null)
                return new List<PRCVector3d>(iPoints);

            // Starts with the points at both ends and at the middle parameter. It then splits
            // parameter intervals breadth-first through a queue of node pairs, inserting each new
            // point right after its left node so the list stays in parameter order.
            Mirilix.Util._3D.DoubleComparer dc = new DoubleComparer(100000000000);
            //1) Establish boundaries 

            LinkedList<PRCVector3d> points = new LinkedList<PRCVector3d>();
            double paramA = Knots[0];
            double paramB = Knots[KnotCount - 1];
            double mid = (paramA + paramB) / 2;

            // We can create a holetag from a portion of a curve, so it is possible that an edge is mobile. We therefore need
            // to make sure the boundaries line up.

            var startNode = points.AddLast(PointOnNurbsCurve(paramA));
            var midNode = points.AddLast(PointOnNurbsCurve(mid));
            var stopNode = points.AddLast(PointOnNurbsCurve(paramB));

            Queue<NodePair> queue = new Queue<NodePair>();

            queue.Enqueue(new NodePair(startNode, paramA, midNode, mid));
            queue.Enqueue(new NodePair(midNode, mid, stopNode, paramB));

            while (queue.Count > 0)
            {
                NodePair pair = queue.Dequeue();
                double midParam = (pair.tA + pair.tB) / 2;
                PRCVector3d midPoint = PointOnNurbsCurve(midParam);
                PRCVector3d chordMidpoint = (pair.nodeA.Value + pair.nodeB.Value) / 2;
                // pMinimumEdgeLength is compared with squared distances, so it acts as a squared
                // length. An interval is dropped once either of its halves would be shorter than
                // that.
                if ((pair.nodeA.Value - midPoint).LengthSquared() < pMinimumEdgeLength ||
                    (pair.nodeB.Value - midPoint).LengthSquared() < pMinimumEdgeLength)
                    continue;

                // Eh, check the distance from the chord first and exit early if we can
                if (!((midPoint - chordMidpoint).LengthSquared() > pTolerance || HasHole(pair.tA, pair.tB)))
                    continue;

                //2) Split into two segments
                var currentNode = pair.nodeA.List.AddAfter(pair.nodeA, midPoint);
                // A half is queued only while its end parameters still differ under the comparer.
                // This ends the splitting once the interval can no longer be halved meaningfully.
                if (!dc.Equals(pair.tA, midParam))
                {
                    queue.Enqueue(new NodePair(pair.nodeA, pair.tA, currentNode, midParam));
                }
                if (!dc.Equals(midParam, pair.tB))
                {
                    queue.Enqueue(new NodePair(currentNode, midParam, pair.nodeB, pair.tB));
                }
            }

            // The result is cached, so later calls ignore their tolerance arguments.
            iPoints = points.ToList<PRCVector3d>();
            return points.ToList<PRCVector3d>();
        }

        /// <summary>
        /// Determina como se la linea va dibujar en el UV en el knot vector que hay (De 3D a 2D)
        /// </summary>
        /// <param name="pUVGeometry"></param>
        /// <param name="pTolerance"></param>
        /// <returns></returns>
        internal List<PRCVector3d> GetPointsAsUVCurve(Mirilix.PRC.Types.Surface.APRCSurface pUVGeometry, double pTolerance, double pMinimumEdgeLength, double pIntervalMin = 0, double pIntervalMax=1)
        {

            // Treats this curve's X and Y as (u, v) on pUVGeometry and maps each sample through
            // the surface's GetPoint. It bisects the same way GetPointsAdaptive does, but it
            // measures chord deviation in the mapped space, does not check HasHole, and does not
            // cache. Only the default interval of 0 to 1 is accepted.
            Mirilix.Util._3D.DoubleComparer dc = new DoubleComparer(100000000000);
            //1) Establish boundaries 

            if (pIntervalMin != 0 || pIntervalMax != 1)
                throw new NotImplementedException("curvenurbs.getpointsasuvcurve with interval");

            LinkedList<PRCVector3d> points = new LinkedList<PRCVector3d>();
            double paramA = Knots[0];
            double paramB = Knots[KnotCount - 1];
            double mid = (paramA + paramB) / 2;

            // We can create a holetag from a portion of a curve, so it is possible that an edge is mobile. We therefore need
            // to make sure the boundaries line up.

            PRCVector3d point = PointOnNurbsCurve(paramA);

            // The three starting points are stored already mapped, so every chord comparison below
            // happens in surface space.
            var startNode = points.AddLast(pUVGeometry.GetPoint(point.X, point.Y));

            PRCVector3d point2 = PointOnNurbsCurve(mid);
            var midNode = points.AddLast(pUVGeometry.GetPoint(point2.X, point2.Y));

            PRCVector3d point3 = PointOnNurbsCurve(paramB);
            var stopNode = points.AddLast(pUVGeometry.GetPoint(point3.X, point3.Y));

            Queue<NodePair> queue = new Queue<NodePair>();

            queue.Enqueue(new NodePair(startNode, paramA, midNode, mid));
            queue.Enqueue(new NodePair(midNode, mid, stopNode, paramB));

            while (queue.Count > 0)
            {
                NodePair pair = queue.Dequeue();
                double midParam = (pair.tA + pair.tB) / 2;
                PRCVector3d midPoint3d = PointOnNurbsCurve(midParam);
                PRCVector3d midPoint = pUVGeometry.GetPoint(midPoint3d.X, midPoint3d.Y);
                PRCVector3d chordMidpoint = (pair.nodeA.Value + pair.nodeB.Value) / 2;
               

                if ((pair.nodeA.Value - midPoint).LengthSquared() < pMinimumEdgeLength ||
                    (pair.nodeB.Value - midPoint).LengthSquared() < pMinimumEdgeLength)
                    continue;

                // Eh, check the distance from the chord first and exit early if we can
                if (!((midPoint - chordMidpoint).LengthSquared() > pTolerance))
                    continue;

                //2) Split into two segments
                var currentNode = pair.nodeA.List.AddAfter(pair.nodeA, midPoint);
                // The same stopping rule as in GetPointsAdaptive: each half is queued only while
                // its parameters stay distinct.
                if (!dc.Equals(pair.tA, midParam))
                {
                    queue.Enqueue(new NodePair(pair.nodeA, pair.tA, currentNode, midParam));
                }
                if (!dc.Equals(midParam, pair.tB))
                {
                    queue.Enqueue(new NodePair(currentNode, midParam, pair.nodeB, pair.tB));
                }
            }

            return points.ToList<PRCVector3d>();
        }

        /// <summary>
        /// Returns pPointCount+1 points spaced evenly in parameter. The spacing is worked out in
        /// single precision before evaluation.
        /// </summary>
        internal List<PRCVector3d> GetPoints2(int pPointCount)
        {
            List<PRCVector3d> points = new List<PRCVector3d>();

            float paramDelta = (float)(Knots[KnotCount - 1] - Knots[0]);

            for (int i = 0; i <= pPointCount; i++)
            {
                float t = (float)Knots[0] + i * paramDelta / pPointCount;
                points.Add(GetPoint(t));
            }

            return points;
        }

        internal override PRCVector3d GetPoint(double pParam)
        {
            return PointOnNurbsCurve(pParam);
        }

        /// <summary>
        /// The result copies the form flags but has no derivative curves or samples of its own, so
        /// GetTangent and Parameterize cannot run on it.
        /// </summary>
        internal override APRCCurve GetDerivativeCurve()
        {
            PRCCurveNURBS derivativeCurve = new PRCCurveNURBS();
            derivativeCurve.IsRational = IsRational;
            derivativeCurve.Is3D = Is3D;
            derivativeCurve.KnotType = KnotType;
            derivativeCurve.Extend = Extend;
            derivativeCurve.CurveForm = CurveForm;
            derivativeCurve.BaseGeometry = null;
            // A degree-zero curve has a zero derivative. The result keeps the same knots and holds
            // zero points with weight 1.
            if (Degree == 0)
            {
                // the derivative of a piecewise constant curve vanishes
                derivativeCurve.Degree = 0;
                derivativeCurve.ControlPointCount = ControlPointCount;
                derivativeCurve.ControlPoints = new PRCControlPointNURBS[ControlPointCount];
                for (int i = 0; i < derivativeCurve.ControlPointCount; i++)
                {
                    derivativeCurve.ControlPoints[i] = new PRCControlPointNURBS(0, 0, 0, 1);
                }
                derivativeCurve.KnotCount = KnotCount;
                derivativeCurve.Knots = (double[])Knots.Clone();
                derivativeCurve.PopulateMultiplicities();
                return derivativeCurve;
            }
            // Compute the parameters of the derivative curve by applying
            // the formula p*(Q_i - Q_(i-1))/(u_(i+p) - u_i)
            //Curve Degree
            derivativeCurve.Degree = Degree - 1;
            // Applies Q_i = p(P_{i+1} - P_i)/(u_{i+p+1} - u_{i+1}). For degree 2 with knots
            // 0,0,0,1,1,1 this gives Q_0 = 2(P_1 - P_0) and Q_1 = 2(P_2 - P_1), on knots 0,0,1,1
            // at degree 1.
            derivativeCurve.ControlPointCount = ControlPointCount - 1;
            // Allocate control points
            derivativeCurve.ControlPoints = new PRCControlPointNURBS[derivativeCurve.ControlPointCount];
            for (int i = 0; i < derivativeCurve.ControlPointCount; i++)
            {
                PRCControlPointNURBS point = new PRCControlPointNURBS();
                double denominator = (double)(Degree) / (Knots[i + (int)Degree + 1] - Knots[i + 1]);
                point.X = (ControlPoints[i + 1].X - ControlPoints[i].X) * denominator;
                point.Y = (ControlPoints[i + 1].Y - ControlPoints[i].Y) * denominator;
                point.Z = (ControlPoints[i + 1].Z - ControlPoints[i].Z) * denominator;
                if (IsRational)
                {
                    point.W = (ControlPoints[i + 1].W - ControlPoints[i].W) * denominator;
                }
                else
                {
                    //This is the "typical" case with integrating curves. 
                    //Multiplying by 1 has no effect, and the weight is not
                    //currently specified in x,y,z as normal for the integrating curve
                    point.W = 1;
                }
                derivativeCurve.ControlPoints[i] = point;
            }

            // Allocate knots
            derivativeCurve.KnotCount = KnotCount - 2;
            // Transfer the knot vector
            derivativeCurve.Knots = new double[derivativeCurve.KnotCount];
            // Dropping the first and last knot keeps the count at points + degree + 1 for the
            // lower degree.
            for (int i = 0; i < derivativeCurve.KnotCount; ++i)
            {
                derivativeCurve.Knots[i] = Knots[i + 1];
            }
            derivativeCurve.PopulateMultiplicities();
            return derivativeCurve;
        }

        /// <summary>
        /// Builds a knot vector whose gaps are the input gaps in reverse order, starting at zero.
        /// Input 0,0,1,3,3 has gaps 0,1,2,0 and becomes 0,0,2,3,3. An input starting at 1 would
        /// likewise be moved to start at 0.
        /// </summary>
        double[] ReverseKnots(double[] knots)
        {
            double[] retorno = new double[knots.Length];
            retorno[0] = 0;
            for (int i = 1; i < knots.Length; i++)
            {
                retorno[i] = retorno[i - 1] - knots[knots.Length - 1 - i] + knots[knots.Length - i];
            }
            return retorno;
        }

        internal override PRCVector3d GetStartPoint()
        {
            // Evaluating at the end knots relies on the clamp in PointOnNurbsCurve and on the
            // end-value case in FindSpan.
            return GetPoint(Knots[0]);
        }

        internal override PRCVector3d GetEndPoint()
        {
            return GetPoint(Knots[KnotCount - 1]);
        }

        internal override PRCVector3d GetTangent(double pParam)
        {
            // The first derivative curve gives the direction of motion at pParam, and it is
            // normalized to unit length here.
            PRCVector3d tangent = iDerivativeCurve.GetPoint(pParam);
            tangent.Normalize();
            return tangent;
        }


        private PRCVector3d DerivativePointOnNurbsCurve(double pU)
        {
            // Adds up, for every pair of consecutive control points, their difference scaled by
            // the coefficient computed for that index at pU.
            int span = FindSpan(pU);

            PRCVector3d point = new PRCVector3d();

            for (int i = 1; i < ControlPointCount; ++i)
            {
                point += (WeightedNurbsDerivativeCoefficient(i, pU, span)
                        * (ControlPoints[i].pqc() - ControlPoints[i - 1].pqc()));
            }

            return point;
        }
        /*
         * Function for computing NURBS curve derivative coefficients
         *
         * An Introduction to NURBS: With Historical Perspective - Page 191
         * Section 6.7.4
         *
         * This function calculates the partial derivative of the
         * weighted NURBS basis function with respect to the parameter u.
         *
         * @param i		index corresponding to the i-th coefficient of the derivative curve
         * @param u		the parameter on the curve to evaluate the derivative coefficient
         * @param span	the knot span index
         * @return		the value of the derivative coefficient
         */
        private double WeightedNurbsDerivativeCoefficient(int i, double pU, int pSpan)
        {
            // The outer loop runs k from pSpan - Degree + 1 to i - 1, and the inner loop runs j
            // from i to pSpan + 1. The denominator picks up a term only on the first k and the
            // first j. When that denominator is zero, the numerator is returned without being
            // divided.
            int degree = (int)Degree;
            double numerator = 0;
            double denominator = 0;

            for (int k = pSpan - degree + 1; k <= i - 1; ++k)
            {
                // T_k*N_k_deg
                double first_denom = WeightedBasisFunction(k, degree, pSpan, pU);
                double first_basis = SimpleBasisFunction(k, degree, pSpan, pU);

                if (k == pSpan - degree + 1)
                    denominator += first_denom * ControlPoints[k].W;

                for (int j = i; j <= pSpan + 1; ++j)
                {
                    //second denominator check
                    double second_denom = WeightedBasisFunction(j, degree, pSpan, pU);
                    if (j == i)
                        denominator += second_denom * ControlPoints[j].W;

                    //Calculate the actual numerator
                    numerator += (SimpleBasisFunction(j, degree, pSpan, pU) * first_denom -
                                 second_denom * first_basis) * ControlPoints[k].W * ControlPoints[j].W;
                }
            }

            // prevent division by 0 and preserve accuracy
            if (denominator != 0.0)
            {
                numerator = numerator / (denominator * denominator);
            }

            return numerator;
        }

        private double SimpleBasisFunction(int i, int k, int pSpan, double pU)
        {
            double valk = 0.0;

            // Differentiates the degree-k basis: it computes k/denom times the two degree-(k-1)
            // values. A term is skipped where its knot interval has zero length.
            double denom1 = Knots[i + k - 1] - Knots[i - 1];
            double denom2 = Knots[i + k] - Knots[i];

            // Prevent division by 0
            if (denom1 != 0.0)
            {
                valk += k / denom1 * WeightedBasisFunction(i, (k - 1), pSpan, pU);
            }

            // Prevent division by 0
            if (denom2 != 0.0)
            {
                valk -= k / denom2 * WeightedBasisFunction(i + 1, (k - 1), pSpan, pU);
            }
            return valk;
        }


        /// <param name="i">Index of the control point</param>
        /// <param name="k">degree of the basis spline</param>
        /// <param name="pSpan">index of the knot span of the parameter value</param>
        /// <param name="pU">the parameter corresponding to the basis spline function</param>
        private double WeightedBasisFunction(int i, int k, int pSpan, double pU)
        {
            // Note: Assumes weights are of x, y, and z euclidean form, and
            //that the w element is in the W direction

            if (k == 0)
            {
                // At degree zero, the index alone decides the value: it is 1 only when it equals
                // pSpan, and pU is not tested against the knots.
                return i == pSpan ? 1 : 0;
            }

            // The Cox–de Boor recursion, with knot indices shifted by one so that basis i uses
            // Knots[i-1] through Knots[i+k]. Each level may call itself twice, so degree k can
            // reach up to 2^k base cases.
            double valk = 0.0;

            double denom1 = Knots[i + k - 1] - Knots[i - 1];
            double denom2 = Knots[i + k] - Knots[i];

            double cp1 = pU - Knots[i - 1];
            double cp2 = Knots[i + k] - pU;


            // Prevent division by 0
            if (denom1 != 0.0)
            {
                valk += cp1 / denom1 * WeightedBasisFunction(i, (k - 1), pSpan, pU);
            }

            // Prevent division by 0
            if (denom2 != 0.0)
            {
                valk += cp2 / denom2 * WeightedBasisFunction(i + 1, (k - 1), pSpan, pU);
            }

            return valk;
        }


        internal override double Parameterize(PRCVector3d pPointOnCurve)
        {
            // Starts from the nearest sampled point and runs at most 30 correction steps, stopping
            // once the evaluated point is within 0.0001 of the target.
            double tollerance = 0.0001;
            int loopQuard = 0;
            double param = 0;
            PRCVector3d nearestPoint = NearestPoint(pPointOnCurve, out param);
            while ((nearestPoint - pPointOnCurve).Length() > tollerance && loopQuard++ < 30)
            {
                var firstDerivative = iDerivativeCurve.GetPoint(param); //ndPoint1
                var secondDerivative = iSecondDerivativeCurve.GetPoint(param);  //ndPoint2
				double firstWeight = firstDerivative.Length();//ndWeight1
				double firstWeightCubed = firstWeight*firstWeight*firstWeight;
				PRCVector3d crossProd = PRCVector3d.Cross(firstDerivative, secondDerivative);

                // The curvature is |C' x C''| / |C'|^3. When it is zero, the straight-line step
                // below is used.
                var curvature = crossProd.Length() / firstWeightCubed;
                
                double param0;
                if (curvature != 0)
				{
					double radius = 1 / curvature;
					secondDerivative.Normalize();
					// Places a circle of radius 1/curvature on the side the second derivative
					// points to. The target is then projected onto that circle to get farPoint.
					PRCVector3d radiusVec = nearestPoint + secondDerivative * radius;

					PRCVector3d dist = pPointOnCurve - radiusVec;
					dist.Normalize();
					PRCVector3d farPoint = radiusVec + dist * radius;

					// The step size comes from the cross product of the first derivative with the
					// offset to farPoint, and its sign comes from the dot product, so a step can
					// move backwards along the curve.
					param0 = Math.Sqrt((2 * PRCVector3d.Cross(firstDerivative, farPoint - nearestPoint).Length())/ curvature * firstWeightCubed);
					double posNeg = PRCVector3d.Dot(firstDerivative, farPoint - nearestPoint);
					if(posNeg < 0)
					{
						param0 = -1 * Math.Abs(param0);
					}
					else
					{
						param0 = Math.Abs(param0);
					}
				}
				else
				{
					PRCVector3d parallelComponent = firstDerivative;
					parallelComponent.Normalize();
					PRCVector3d perpendicularComponent = pPointOnCurve - nearestPoint;
					// On a straight stretch, the step is the offset along the unit tangent divided
					// by the speed |C'|. An offset of 0.5 at speed 2 moves the parameter by 0.25.
					param0 = PRCVector3d.Dot(parallelComponent, perpendicularComponent) / firstWeight;	
				}

                // The parameter itself is not clamped to the knots; only the evaluation through
                // GetPoint is.
                param += param0;
				
                nearestPoint = GetPoint(param);
				
			}
            return param;
        }
        /// <summary>
        /// gets a nearest point by using the control points as
        /// a heuristic
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private PRCVector3d NearestPoint(PRCVector3d pPoint, out double param)
        {
            // A linear scan over the samples from PopulateParams that keeps the first sample with
            // the smallest squared distance. If there are no samples it returns the zero vector
            // with param 0.
            double dist = double.MaxValue;
            PRCVector3d minPoint = PRCVector3d.Zero;
            param = 0;

            for (int i = 0; i < iPoints2.Count; i++)
            {
                PRCVector3d testPoint = iPoints2[i];
                double comp = ((pPoint - testPoint).LengthSquared());
                if (comp < dist)
                {
                    dist = comp;
                    minPoint = testPoint;
                    param = iParams2[i];
                }
            }

            return minPoint;
        }

        #endregion Internal Methods
    }
}
