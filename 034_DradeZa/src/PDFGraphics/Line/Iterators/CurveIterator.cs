/*
 * Walks a cubic Bézier curve by arc length, handing out consecutive sub-curves that are each about
 * the requested length. The curve is measured by binary subdivision kept on a small stack: each
 * leaf is split at t = 0.5 until its control polygon is nearly as short as its chord or depth 4 is
 * reached, and its length is estimated from both. NextT steps through leaves until the requested
 * cumulative length falls inside one, then maps that length to a curve parameter, refining it with
 * a cubic solve when the leaf is not flat. TryGetNext cuts the remaining curve at that parameter
 * and returns the piece's points. CurrentAngle gives the tangent direction at the latest cut.
 */
using System;

using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Iterators
{
    internal class CurveIterator : ASegIterator
    {
        /// <summary>
        /// Largest gap allowed between a leaf's control polygon length and its chord before the
        /// leaf counts as measured.
        /// </summary>
        private const float ERROR = 0.01f;
        private enum CurveSideEnum
        {
            Left = 0,
            Right = 1,
        }

        private float[] m_oSourceCurve;
        private int m_iSourceCurveOffset;

        /// <summary>
        /// Row 0 holds the whole curve, and rows 1 to 4 hold its halves, quarters, eighths and
        /// sixteenths; each row stores x and y of four control points.
        /// </summary>
        private float[,] m_oCurveStack;
        /// <summary>
        /// One entry per stack level: Left while the right half stored at that level is still to be
        /// visited, and Right once it has been taken.
        /// </summary>
        private CurveSideEnum[] m_oSides;

        /// <summary>
        /// Lengths of the current leaf's three control polygon legs, filled by OnLeaf.
        /// </summary>
        private float[] m_fCurLeafCtrlPolyLengths;
        /// <summary>
        /// Length model of the current leaf as a cubic in t; entry 2 set to -1 marks it as not yet
        /// built for this leaf.
        /// </summary>
        private float[] m_fFlatLeafCoefs;
        private float[] m_fNextRoots;

        private int m_iRecLevel;
        private bool m_bDone;
        /// <summary>
        /// m_fLastT and m_fNextT bound the current leaf by curve parameter, and m_fLenAtLastT and
        /// m_fLenAtNextT hold the measured length from the curve start to each bound.
        /// </summary>
        private float m_fNextT;

        private float m_fLastT;
        private float m_fLenAtNextT;
        private float m_fLenAtLastT;

        /// <summary>
        /// Cumulative length and curve parameter of the last cut handed out, and the length that
        /// cut covered.
        /// </summary>
        private float m_fLenAtLastSplit;
        private float m_fLastSegLen;

        private float m_fLastSplitT;

        /// <summary>
        /// Cached flatness result for the current leaf; it is null until IsFlat evaluates it.
        /// </summary>
        private bool? m_bLastIsFlat = null;

        /// <summary>
        /// Power-basis coefficients of the curve, B(t) = A t³ + B t² + C t + D, used only for the
        /// derivative in CurrentAngle.
        /// </summary>
        private float m_fAx, m_fAy, m_fBx, m_fBy, m_fCx, m_fCy, m_fDx, m_fDy;

        public CurveIterator(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4)
        {
            m_oCurveStack = new float[5, 8];
            // Two 8-float slots. The part of the curve not yet handed out starts at
            // m_iSourceCurveOffset, and each cut writes the returned piece into slot 0 and the
            // rest into slot 8.
            m_oSourceCurve = new float[16];
            m_iSourceCurveOffset = 0;

            m_oSourceCurve[0] = m_oCurveStack[0, 0] = p1.X;
            m_oSourceCurve[1] = m_oCurveStack[0, 1] = p1.Y;
            m_oSourceCurve[2] = m_oCurveStack[0, 2] = p2.X;
            m_oSourceCurve[3] = m_oCurveStack[0, 3] = p2.Y;
            m_oSourceCurve[4] = m_oCurveStack[0, 4] = p3.X;
            m_oSourceCurve[5] = m_oCurveStack[0, 5] = p3.Y;
            m_oSourceCurve[6] = m_oCurveStack[0, 6] = p4.X;
            m_oSourceCurve[7] = m_oCurveStack[0, 7] = p4.Y;

            m_fAx = -p1.X + 3 * p2.X - 3 * p3.X + p4.X;
            m_fAy = -p1.Y + 3 * p2.Y - 3 * p3.Y + p4.Y;
            m_fBx = 3 * p1.X - 6 * p2.X + 3 * p3.X;
            m_fBy = 3 * p1.Y - 6 * p2.Y + 3 * p3.Y;
            m_fCx = -3 * p1.X + 3 * p2.X;
            m_fCy = -3 * p1.Y + 3 * p2.Y;
            m_fDx = p1.X;
            m_fDy = p1.Y;

            m_oSides = new CurveSideEnum[4];

            m_fCurLeafCtrlPolyLengths = new float[3];
            m_fFlatLeafCoefs = new float[] { 0, 0, -1, 0 };
            m_fNextRoots = new float[4];

            m_iRecLevel = 0;
            m_bLastIsFlat = null;

            m_fNextT = 0.0f;
            m_fLastT = 0.0f;
            m_fLenAtNextT = 0.0f;
            m_fLenAtLastT = 0.0f;

            // Descends to the first leaf and sets the first length bound.
            Left();

            m_fLenAtLastSplit = 0.0f;
            m_fLastSplitT = 0.0f;

            // A nonzero depth means the curve was split and more leaves follow; depth 0 means the
            // whole curve is one leaf, so nothing more is left to visit.
            if (m_iRecLevel > 0)
            {
                m_oSides[0] = CurveSideEnum.Left;
                m_bDone = false;
            }
            else
            {
                m_oSides[0] = CurveSideEnum.Right;
                m_bDone = true;
            }

            m_fLastSegLen = 0.0f;
        }

        /// <summary>
        /// Tangent angle in radians at the parameter of the latest cut; before any cut, this is the
        /// angle at the start of the curve.
        /// </summary>
        public override float CurrentAngle
        {
            get 
            {
                BBPointF oDerivative = EvaluateDerivative(m_fLastSplitT);
                return (float)Math.Atan2(oDerivative.Y, oDerivative.X);
            }
        }

        /// <summary>
        /// Returns the next piece of about pLen as a control point, a control point and an end
        /// point, starting where the previous piece ended. pActualLength is pLen, or the length
        /// that was left when the end came first.
        /// </summary>
        public override bool TryGetNext(float pLen, out BBPointF[] pPoints, out float pActualLength)
        {
            pPoints = null;
            BBPointF oP2 = BBPointF.Empty;
            BBPointF oP3 = BBPointF.Empty;
            BBPointF oP4 = BBPointF.Empty;

            pActualLength = 0;

            // If the last next was at the end of the curve
            // then there isn't anything more left to iterate over.
            if (m_fLastSplitT >= 1)
            {
                return false;
            }

            // Get the next place to split.
            float fCurrT = NextT(pLen);
            float fLastT = m_fLastSplitT;
            m_fLastSplitT = fCurrT;

            pActualLength = m_fLastSegLen;

            if (fCurrT < 1f)
            {
                // No point in splitting at 0
                if (fCurrT > 0)
                {
                    // The remaining curve covers fLastT to 1, so the cut is rescaled onto it; for
                    // example, a cut at 0.75 after one at 0.5 splits the remainder at 0.5. The
                    // piece goes to slot 0 and the rest to slot 8, which later calls read.
                    SubdivideCubicAt((fCurrT - fLastT) / (1 - fLastT), m_oSourceCurve, m_iSourceCurveOffset, m_oSourceCurve, 0, m_oSourceCurve, 8);
                    m_iSourceCurveOffset = 8;

                    oP2 = new BBPointF(m_oSourceCurve[2], m_oSourceCurve[3]);
                    oP3 = new BBPointF(m_oSourceCurve[4], m_oSourceCurve[5]);
                    oP4 = new BBPointF(m_oSourceCurve[6], m_oSourceCurve[7]);

                    pPoints = new BBPointF[] { oP2, oP3, oP4 };
                    return true;
                }
            }
            else
            {
                
                // The final piece is whatever remains, so its points come straight from the
                // current slot without cutting.
                oP2 = new BBPointF(m_oSourceCurve[m_iSourceCurveOffset + 2], m_oSourceCurve[m_iSourceCurveOffset + 3]);
                oP3 = new BBPointF(m_oSourceCurve[m_iSourceCurveOffset + 4], m_oSourceCurve[m_iSourceCurveOffset + 5]);
                oP4 = new BBPointF(m_oSourceCurve[m_iSourceCurveOffset + 6], m_oSourceCurve[m_iSourceCurveOffset + 7]);

                pPoints = new BBPointF[] { oP2, oP3, oP4 };
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a further length pLen into a curve parameter, with m_fLenAtLastSplit as the
        /// running total; once the end is passed, it returns 1 and records the length actually
        /// left.
        /// </summary>
        public float NextT(float pLen)
        {
            float fLenAtSplit = m_fLenAtLastSplit + pLen;

            // Advances leaf by leaf until the target length lies within the current leaf's length
            // range.
            while (m_fLenAtNextT < fLenAtSplit)
            {
                if (m_bDone)
                {
                    m_fLastSegLen = m_fLenAtNextT - m_fLenAtLastSplit;
                    return 1;
                }
                NextLeaf();
            }

            m_fLenAtLastSplit = fLenAtSplit;

            float dt = m_fNextT - m_fLastT;
            float fLenDelta = m_fLenAtNextT - m_fLenAtLastT;

            // Linear estimate of where the target lies within the leaf: with lengths 10 and 20 at
            // the leaf bounds and a target of 14, fT is 0.4.
            float fT = (fLenAtSplit - m_fLenAtLastT) / fLenDelta;

            // When the control polygon legs differ by more than 5%, length does not grow evenly
            // with t inside the leaf, so the linear estimate is refined.
            if (!IsFlat(0.05f))
            {
                // Turns the cumulative leg lengths 0, l01, l12 and l23 into a cubic in t that
                // approximates the length along the leaf; this is built once per leaf.
                if (m_fFlatLeafCoefs[2] < 0)
                {
                    float l01 = m_fCurLeafCtrlPolyLengths[0];
                    float l12 = l01 + m_fCurLeafCtrlPolyLengths[1];
                    float l23 = l12 + m_fCurLeafCtrlPolyLengths[2];
                    m_fFlatLeafCoefs[0] = 3 * (l01 - l12) + l23;
                    m_fFlatLeafCoefs[1] = 3 * (l12 - 2 * l01);
                    m_fFlatLeafCoefs[2] = 3 * l01;
                    m_fFlatLeafCoefs[3] = -l23;
                }
                // Solves for the t where that approximate length equals fT times the leaf length;
                // only a single root in [0, 1) that is not NaN replaces the linear estimate.
                if (SolveCubic(m_fFlatLeafCoefs[0], m_fFlatLeafCoefs[1], m_fFlatLeafCoefs[2], m_fFlatLeafCoefs[3] * fT, m_fNextRoots, 0.0f, 1.0f) == 1)
                {
                    if (!float.IsNaN(m_fNextRoots[0]))
                    {
                        fT = m_fNextRoots[0];
                    }
                }
            }

            // Maps the local fraction back onto the whole curve: a leaf from 0.25 to 0.5 with fT
            // 0.4 gives 0.35.
            fT = (fT * dt) + m_fLastT;

            // Clamps at the end of the curve so that TryGetNext returns the remainder and then
            // stops.
            if (fT >= 1)
            {
                fT = 1.0f;
                m_bDone = true;
            }
            m_fLastSegLen = pLen;
            return fT;
        }

        /// <summary>
        /// Finds real roots of d t³ + a t² + b t + c within [pLowerBound, pUpperBound), writes them
        /// into pts and returns how many were found.
        /// </summary>
        private int SolveCubic(float d, float a, float b, float c, float[] pts, float pLowerBound, float pUpperBound)
        {
            int iLen;
            if (d == 0)
            {
                iLen = QuadraticRoots(a, b, c, pts);
                return FilterOutOfBounds(pts, iLen, pLowerBound, pUpperBound);
            }

            a /= d;
            b /= d;
            c /= d;

            // After dividing by d, the substitution t = x - a/3 leaves a depressed cubic x³ + 3p x
            // + 2q = 0, and its discriminant q² + p³ decides how many real roots there are.
            double o_ = a * a;

            double p = (1d / 3.0d) * ((-(1d / 3.0d) * o_) + b);
            double q = 0.5 * ((2.0d / 27.0d) * a * o_ - (1d / 3d) * a * b + c);

            double p_ = p * p * p;

            double det = q * q + p_;

            // A negative discriminant means three distinct real roots, taken from the
            // trigonometric form.
            if (det < 0)
            {
                double phi = 1d / 3d * Math.Acos(-q / Math.Sqrt(-p_));
                double t = 2 * Math.Sqrt(-p);

                pts[0] = (float)(t * Math.Cos(phi));
                pts[1] = (float)(-t * Math.Cos(phi + Math.PI / 3));
                pts[2] = (float)(-t * Math.Cos(phi - Math.PI / 3));
                iLen = 3;
            }
            else
            {
                // Otherwise Cardano's formula gives one real root; a discriminant within 1e-8 of
                // zero also adds the double root at minus half of it.
                double sqrt_D = Math.Sqrt(det);

                double u = CubeRoot(sqrt_D - q);
                double v = -CubeRoot(sqrt_D + q);

                pts[0] = (float)(u + v);
                iLen = 1;

                if (Bounded(det, 0, 0.00000001))
                {
                    pts[1] = -(pts[0] / 2);
                    iLen = 2;
                }
            }

            float sub = 1f / 3 * a;
            for (int i = 0; i < iLen; ++i)
            {
                pts[i] -= sub;
            }
            return FilterOutOfBounds(pts, iLen, pLowerBound, pUpperBound);
        }

        /// <summary>
        /// Moves the values inside the half-open range [a, b) to the front of nums in their
        /// original order and returns how many were kept.
        /// </summary>
        private int FilterOutOfBounds(float[] nums, int len, float a, float b)
        {
            int j = 0;
            for (int i = 0; i < len; ++i)
            {
                if (nums[i] >= a && nums[i] < b)
                {
                    nums[j++] = nums[i];
                }
            }
            return j;
        }

        /// <summary>
        /// Keeps the sign, because Math.Pow returns NaN for a negative base with a fractional
        /// exponent.
        /// </summary>
        private double CubeRoot(double pNum)
        {
            return Math.Sign(pNum) * Math.Pow(Math.Abs(pNum), 1d / 3d);
        }

        /// <summary>
        /// Roots of a t² + b t + c. Picking the formula by the sign of b avoids subtracting nearly
        /// equal values; a linear equation gives one root and a constant gives none.
        /// </summary>
        private int QuadraticRoots(float a, float b, float c, float[] zeroes)
        {
            int n = 0;
            if (a != 0)
            {
                float zero = b * b - 4f * a * c;
                if (zero > 0)
                {
                    float sqrtDet = (float)Math.Sqrt(zero);
                    if (b >= 0)
                    {
                        zeroes[n++] = (2f * c) / (-b - sqrtDet);
                        zeroes[n++] = (-b - sqrtDet) / (2f * a);
                    }
                    else
                    {
                        zeroes[n++] = (-b + sqrtDet) / (2f * a);
                        zeroes[n++] = (2f * c) / (-b + sqrtDet);
                    }
                }
                else
                {
                    if (zero == 0)
                    {
                        zero = -(b / (2f * a));
                        zeroes[n++] = zero;
                    }
                }
            }
            else
            {
                if (b != 0)
                {
                    float zero = -(c / b);
                    zeroes[n++] = zero;
                }
            }
            return n;
        }

        /// <summary>
        /// A leaf counts as flat when its three control polygon legs agree to within pError of the
        /// later leg's length; the result is cached until Left moves to a new leaf.
        /// </summary>
        private bool IsFlat(float pError)
        {
            if (m_bLastIsFlat == null)
            {
                float l01 = m_fCurLeafCtrlPolyLengths[0];
                float l12 = m_fCurLeafCtrlPolyLengths[1];

                if (!Bounded(l01, l12, pError * l12))
                {
                    m_bLastIsFlat = false;
                    return false;
                }

                float l23 = m_fCurLeafCtrlPolyLengths[2];

                if (!Bounded(l12, l23, pError * l23))
                {
                    m_bLastIsFlat = false;
                    return false;
                }

                if (!Bounded(l01, l23, pError * l23))
                {
                    m_bLastIsFlat = false;
                    return false;
                }

                m_bLastIsFlat = true;
                return true;
            }
            return (bool)m_bLastIsFlat;
        }

        private bool Bounded(float x, float y, float err)
        {
            float d = y - x;
            return d <= err && d >= -err;
        }

        private bool Bounded(double x, double y, double err)
        {
            double d = y - x;
            return d <= err && d >= -err;
        }

        /// <summary>
        /// Moves to the next leaf in order: it climbs past levels whose right half was already
        /// taken, and finishes at level 0 once every leaf has been used.
        /// </summary>
        private void NextLeaf()
        {
            --m_iRecLevel;
            while (m_oSides[m_iRecLevel] == CurveSideEnum.Right)
            {
                if (m_iRecLevel == 0)
                {
                    m_bDone = true;
                    return;
                }
                --m_iRecLevel;
            }
            // SubdivideCubic left the right half of this level in its own row, so it is copied one
            // row down and descended into the same way as the first half.
            m_oSides[m_iRecLevel] = CurveSideEnum.Right;

            int iNext = m_iRecLevel + 1;
            for (int i = 0; i < 8; i++)
            {
                m_oCurveStack[iNext, i] = m_oCurveStack[m_iRecLevel, i];
            }

            m_iRecLevel = iNext;
            Left();
        }

        /// <summary>
        /// Descends along left halves until OnLeaf accepts a leaf, then makes that leaf current by
        /// moving the length and parameter bounds forward.
        /// </summary>
        private void Left()
        {
            float fLen = OnLeaf();
            if (fLen >= 0)
            {
                m_fLastT = m_fNextT;
                m_fLenAtLastT = m_fLenAtNextT;
                // A leaf at depth d spans 1/2^d of the curve: at depth 2, (1 << 2) * 0.0625 adds
                // 0.25, and at depth 4 it adds 0.0625.
                m_fNextT += (1 << (4 - m_iRecLevel)) * 0.0625f;
                m_fLenAtNextT += fLen;
                // A new leaf invalidates the cached length coefficients and the flatness result.
                m_fFlatLeafCoefs[2] = -1;
                m_bLastIsFlat = null;
            }
            else
            {
                //subdivide m_iCurveStack
                SubdivideCubic(m_iRecLevel, m_iRecLevel + 1, m_iRecLevel);

                // The split keeps the right half in this row and puts the left half in the next
                // row, where the descent continues.
                m_oSides[m_iRecLevel] = CurveSideEnum.Left;
                ++m_iRecLevel;
                Left();
            }
        }

        /// <summary>
        /// Splits a row at t = 0.5 by de Casteljau's midpoint construction; every input is read
        /// into locals first, so the right half may overwrite the source row.
        /// </summary>
        private void SubdivideCubic(int pSourceLevel, int pLeftLevel, int pRightLevel)
        {
            float x0 = m_oCurveStack[pSourceLevel, 0],
                  y0 = m_oCurveStack[pSourceLevel, 1],
                  x0_, y0_,
                  x1 = m_oCurveStack[pSourceLevel, 2],
                  y1 = m_oCurveStack[pSourceLevel, 3],
                  x2 = m_oCurveStack[pSourceLevel, 4],
                  y2 = m_oCurveStack[pSourceLevel, 5],
                  x2_, y2_,
                  x3 = m_oCurveStack[pSourceLevel, 6],
                  y3 = m_oCurveStack[pSourceLevel, 7],
                  x3_, y3_, xm, ym;
            m_oCurveStack[pLeftLevel, 0] = x0;
            m_oCurveStack[pLeftLevel, 1] = y0;
            m_oCurveStack[pRightLevel, 6] = x3;
            m_oCurveStack[pRightLevel, 7] = y3;

            x0_ = (x0 + x1) / 2.0f;
            y0_ = (y0 + y1) / 2.0f;
            x3_ = (x3 + x2) / 2.0f;
            y3_ = (y3 + y2) / 2.0f;
            x2_ = (x1 + x2) / 2.0f;
            y2_ = (y1 + y2) / 2.0f;
            x1 = (x0_ + x2_) / 2.0f;
            y1 = (y0_ + y2_) / 2.0f;
            x2 = (x3_ + x2_) / 2.0f;
            y2 = (y3_ + y2_) / 2.0f;

            xm = (x1 + x2) / 2.0f;
            ym = (y1 + y2) / 2.0f;

            m_oCurveStack[pLeftLevel, 2] = x0_;
            m_oCurveStack[pLeftLevel, 3] = y0_;
            m_oCurveStack[pLeftLevel, 4] = x1;
            m_oCurveStack[pLeftLevel, 5] = y1;
            m_oCurveStack[pLeftLevel, 6] = xm;
            m_oCurveStack[pLeftLevel, 7] = ym;
            m_oCurveStack[pRightLevel, 0] = xm;
            m_oCurveStack[pRightLevel, 1] = ym;
            m_oCurveStack[pRightLevel, 2] = x2;
            m_oCurveStack[pRightLevel, 3] = y2;
            m_oCurveStack[pRightLevel, 4] = x3_;
            m_oCurveStack[pRightLevel, 5] = y3_;
        }

        /// <summary>
        /// General de Casteljau split at pT. Either output may be null to skip it, and because the
        /// inputs are read before any write, an output may overlap the source.
        /// </summary>
        private void SubdivideCubicAt(float pT, float[] pSource, int pSourceOffset,
                                       float[] pLeft, int pLeftOffset,
                                       float[] pRight, int pRightOffset)
        {
            float x0 = pSource[pSourceOffset],
                  y0 = pSource[pSourceOffset + 1],
                  x0_, y0_,

                  x1 = pSource[pSourceOffset + 2],
                  y1 = pSource[pSourceOffset + 3],

                  x2 = pSource[pSourceOffset + 4],
                  y2 = pSource[pSourceOffset + 5],
                  x2_, y2_,

                  x3 = pSource[pSourceOffset + 6],
                  y3 = pSource[pSourceOffset + 7],
                  x3_, y3_, xm, ym;


            if (pLeft != null)
            {
                pLeft[pLeftOffset] = x0;
                pLeft[pLeftOffset + 1] = y0;
            }
            if (pRight != null)
            {
                pRight[pRightOffset + 6] = x3;
                pRight[pRightOffset + 7] = y3;
            }

            x0_ = x0 + pT * (x1 - x0);
            y0_ = y0 + pT * (y1 - y0);
            x3_ = x2 + pT * (x3 - x2);
            y3_ = y2 + pT * (y3 - y2);
            x2_ = x1 + pT * (x2 - x1);
            y2_ = y1 + pT * (y2 - y1);
            x0 = x0_ + pT * (x2_ - x0_);
            y0 = y0_ + pT * (y2_ - y0_);
            x3 = x2_ + pT * (x3_ - x2_);
            y3 = y2_ + pT * (y3_ - y2_);

            xm = x0 + pT * (x3 - x0);
            ym = y0 + pT * (y3 - y0);

            if (pLeft != null)
            {
                pLeft[pLeftOffset + 2] = x0_;
                pLeft[pLeftOffset + 3] = y0_;
                pLeft[pLeftOffset + 4] = x0;
                pLeft[pLeftOffset + 5] = y0;
                pLeft[pLeftOffset + 6] = xm;
                pLeft[pLeftOffset + 7] = ym;
            }
            if (pRight != null)
            {
                pRight[pRightOffset] = xm;
                pRight[pRightOffset + 1] = ym;
                pRight[pRightOffset + 2] = x3;
                pRight[pRightOffset + 3] = y3;
                pRight[pRightOffset + 4] = x3_;
                pRight[pRightOffset + 5] = y3_;
            }
        }

        /// <summary>
        /// Returns the leaf's estimated length, the average of its control polygon and its chord,
        /// once the two differ by less than ERROR or depth 4 is reached; otherwise it returns -1 to
        /// ask for another split.
        /// </summary>
        private float OnLeaf()
        {
            float x0 = m_oCurveStack[m_iRecLevel, 0];
            float y0 = m_oCurveStack[m_iRecLevel, 1];

            float sumLen = 0;
            for (int i = 2; i < 8; i += 2)
            {
                float x1 = m_oCurveStack[m_iRecLevel, i];
                float y1 = m_oCurveStack[m_iRecLevel, i + 1];

                float len = GraphicUtil.LineLength(x0, y0, x1, y1);

                sumLen += len;
                m_fCurLeafCtrlPolyLengths[(i / 2) - 1] = len;
                x0 = x1;
                y0 = y1;
            }

            float linelen = GraphicUtil.LineLength(m_oCurveStack[m_iRecLevel, 0], m_oCurveStack[m_iRecLevel, 1], m_oCurveStack[m_iRecLevel, 6], m_oCurveStack[m_iRecLevel, 7]);

            if ((sumLen - linelen) < ERROR || m_iRecLevel == 4)
            {
                return ((sumLen + linelen) / 2.0f);
            }

            return -1f;
        }

        /// <summary>
        /// Derivative of the curve, 3A t² + 2B t + C, whose direction is the tangent at pT.
        /// </summary>
        private BBPointF EvaluateDerivative(float pT)
        {
            float t2 = pT * pT;

            float sx = 3 * m_fAx * t2 + 2 * m_fBx * pT + m_fCx;
            float sy = 3 * m_fAy * t2 + 2 * m_fBy * pT + m_fCy;

            return new BBPointF(sx, sy);
        }
    }
}
