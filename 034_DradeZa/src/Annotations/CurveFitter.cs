using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace DradeZa.Util
{
    /// <summary>
    /// Fits a run of cubic Beziers through digitized points (ink strokes), after Schneider's
    /// "An Algorithm for Automatically Fitting Digitized Curves" (Graphics Gems): a curve is fitted
    /// by least squares over a chord-length parametrization, refined by Newton steps, and split at
    /// the point of largest error until every point lies within the allowed error.
    /// </summary>
    public class CurveFitter
    {
        /// <summary>Receives one fitted piece as four points: start, two controls, end.</summary>
        public delegate void BezierHandler(BBPointF[] pBezierCurve);

        private const int MAX_ITERATIONS = 4;

        private readonly BezierHandler m_oHandler;

        public CurveFitter(BezierHandler pHandler)
        {
            m_oHandler = pHandler;
        }

        /// <summary>
        /// Fits pPoints with pieces whose squared distance from every point is below pError (as in
        /// Schneider's FitCurve, the error is given squared), passing each piece to the handler in
        /// order. Repeated neighbouring points are skipped.
        /// </summary>
        public void FitCurve(BBPointF[] pPoints, float pError)
        {
            if (pPoints == null || pPoints.Length == 0)
            {
                return;
            }

            var d = new List<BBPointF>(pPoints.Length);
            foreach (var p in pPoints)
            {
                if (d.Count == 0 || d[d.Count - 1].X != p.X || d[d.Count - 1].Y != p.Y)
                {
                    d.Add(p);
                }
            }

            if (d.Count == 1)
            {
                // A single point becomes a degenerate piece so the stroke still leaves a mark.
                m_oHandler(new[] { d[0], d[0], d[0], d[0] });
                return;
            }

            BBPointF tHat1 = Normalize(Sub(d[1], d[0]));
            BBPointF tHat2 = Normalize(Sub(d[d.Count - 2], d[d.Count - 1]));
            FitCubic(d, 0, d.Count - 1, tHat1, tHat2, pError);
        }

        private void FitCubic(List<BBPointF> d, int first, int last, BBPointF tHat1, BBPointF tHat2, float error)
        {
            int nPts = last - first + 1;
            if (nPts == 2)
            {
                // Two points: the handles lie a third of the way along the end tangents.
                float dist = Distance(d[first], d[last]) / 3f;
                m_oHandler(new[] { d[first], Add(d[first], Scale(tHat1, dist)), Add(d[last], Scale(tHat2, dist)), d[last] });
                return;
            }

            double[] u = ChordLengthParameterize(d, first, last);
            BBPointF[] bezCurve = GenerateBezier(d, first, last, u, tHat1, tHat2);

            int splitPoint;
            double maxError = ComputeMaxError(d, first, last, bezCurve, u, out splitPoint);
            if (maxError < error)
            {
                m_oHandler(bezCurve);
                return;
            }

            // Close enough to try improving the parametrization before splitting.
            if (maxError < error * 4)
            {
                for (int i = 0; i < MAX_ITERATIONS; i++)
                {
                    double[] uPrime = Reparameterize(d, first, last, u, bezCurve);
                    bezCurve = GenerateBezier(d, first, last, uPrime, tHat1, tHat2);
                    maxError = ComputeMaxError(d, first, last, bezCurve, uPrime, out splitPoint);
                    if (maxError < error)
                    {
                        m_oHandler(bezCurve);
                        return;
                    }
                    u = uPrime;
                }
            }

            // Split at the worst point and fit both halves, sharing the tangent there.
            BBPointF tHatCenter = Normalize(Sub(d[splitPoint - 1], d[splitPoint + 1]));
            if (tHatCenter.X == 0 && tHatCenter.Y == 0)
            {
                tHatCenter = Normalize(Sub(d[splitPoint - 1], d[splitPoint]));
            }
            FitCubic(d, first, splitPoint, tHat1, tHatCenter, error);
            FitCubic(d, splitPoint, last, Scale(tHatCenter, -1f), tHat2, error);
        }

        private static BBPointF[] GenerateBezier(List<BBPointF> d, int first, int last, double[] uPrime, BBPointF tHat1, BBPointF tHat2)
        {
            int nPts = last - first + 1;
            var a0 = new BBPointF[nPts];
            var a1 = new BBPointF[nPts];
            for (int i = 0; i < nPts; i++)
            {
                a0[i] = Scale(tHat1, (float)B1(uPrime[i]));
                a1[i] = Scale(tHat2, (float)B2(uPrime[i]));
            }

            double c00 = 0, c01 = 0, c11 = 0, x0 = 0, x1 = 0;
            BBPointF pFirst = d[first], pLast = d[last];
            for (int i = 0; i < nPts; i++)
            {
                c00 += Dot(a0[i], a0[i]);
                c01 += Dot(a0[i], a1[i]);
                c11 += Dot(a1[i], a1[i]);

                double u = uPrime[i];
                BBPointF tmp = Sub(d[first + i],
                    Add(Add(Scale(pFirst, (float)B0(u)), Scale(pFirst, (float)B1(u))),
                        Add(Scale(pLast, (float)B2(u)), Scale(pLast, (float)B3(u)))));
                x0 += Dot(a0[i], tmp);
                x1 += Dot(a1[i], tmp);
            }

            double detC0C1 = c00 * c11 - c01 * c01;
            double detC0X = c00 * x1 - c01 * x0;
            double detXC1 = x0 * c11 - x1 * c01;
            double alphaL = detC0C1 == 0 ? 0 : detXC1 / detC0C1;
            double alphaR = detC0C1 == 0 ? 0 : detC0X / detC0C1;

            // With a degenerate or backwards solution fall back to the Wu/Barsky heuristic.
            double segLength = Distance(pFirst, pLast);
            double epsilon = 1.0e-6 * segLength;
            if (alphaL < epsilon || alphaR < epsilon)
            {
                float dist = (float)(segLength / 3.0);
                return new[] { pFirst, Add(pFirst, Scale(tHat1, dist)), Add(pLast, Scale(tHat2, dist)), pLast };
            }

            return new[] { pFirst, Add(pFirst, Scale(tHat1, (float)alphaL)), Add(pLast, Scale(tHat2, (float)alphaR)), pLast };
        }

        private static double[] Reparameterize(List<BBPointF> d, int first, int last, double[] u, BBPointF[] bezCurve)
        {
            var uPrime = new double[last - first + 1];
            for (int i = first; i <= last; i++)
            {
                uPrime[i - first] = NewtonRaphsonRootFind(bezCurve, d[i], u[i - first]);
            }
            return uPrime;
        }

        private static double NewtonRaphsonRootFind(BBPointF[] q, BBPointF p, double u)
        {
            BBPointF qU = BezierII(3, q, u);

            var q1 = new BBPointF[3];
            for (int i = 0; i < 3; i++)
            {
                q1[i] = Scale(Sub(q[i + 1], q[i]), 3f);
            }
            var q2 = new BBPointF[2];
            for (int i = 0; i < 2; i++)
            {
                q2[i] = Scale(Sub(q1[i + 1], q1[i]), 2f);
            }

            BBPointF q1U = BezierII(2, q1, u);
            BBPointF q2U = BezierII(1, q2, u);

            double numerator = (qU.X - p.X) * q1U.X + (qU.Y - p.Y) * q1U.Y;
            double denominator = q1U.X * q1U.X + q1U.Y * q1U.Y + (qU.X - p.X) * q2U.X + (qU.Y - p.Y) * q2U.Y;
            if (denominator == 0)
            {
                return u;
            }
            return u - numerator / denominator;
        }

        private static BBPointF BezierII(int degree, BBPointF[] v, double t)
        {
            var vTemp = new BBPointF[degree + 1];
            Array.Copy(v, vTemp, degree + 1);
            for (int i = 1; i <= degree; i++)
            {
                for (int j = 0; j <= degree - i; j++)
                {
                    vTemp[j] = new BBPointF((float)((1.0 - t) * vTemp[j].X + t * vTemp[j + 1].X),
                        (float)((1.0 - t) * vTemp[j].Y + t * vTemp[j + 1].Y));
                }
            }
            return vTemp[0];
        }

        private static double[] ChordLengthParameterize(List<BBPointF> d, int first, int last)
        {
            var u = new double[last - first + 1];
            u[0] = 0.0;
            for (int i = first + 1; i <= last; i++)
            {
                u[i - first] = u[i - first - 1] + Distance(d[i], d[i - 1]);
            }
            double total = u[last - first];
            for (int i = first + 1; i <= last; i++)
            {
                u[i - first] = total == 0 ? 0 : u[i - first] / total;
            }
            return u;
        }

        private static double ComputeMaxError(List<BBPointF> d, int first, int last, BBPointF[] bezCurve, double[] u, out int splitPoint)
        {
            splitPoint = (last - first + 1) / 2 + first;
            double maxDist = 0.0;
            for (int i = first + 1; i < last; i++)
            {
                BBPointF p = BezierII(3, bezCurve, u[i - first]);
                BBPointF v = Sub(p, d[i]);
                double dist = v.X * v.X + v.Y * v.Y;
                if (dist >= maxDist)
                {
                    maxDist = dist;
                    splitPoint = i;
                }
            }
            return maxDist;
        }

        private static double B0(double u) { double t = 1.0 - u; return t * t * t; }
        private static double B1(double u) { double t = 1.0 - u; return 3 * u * t * t; }
        private static double B2(double u) { double t = 1.0 - u; return 3 * u * u * t; }
        private static double B3(double u) { return u * u * u; }

        private static BBPointF Add(BBPointF a, BBPointF b) => new BBPointF(a.X + b.X, a.Y + b.Y);
        private static BBPointF Sub(BBPointF a, BBPointF b) => new BBPointF(a.X - b.X, a.Y - b.Y);
        private static BBPointF Scale(BBPointF a, float s) => new BBPointF(a.X * s, a.Y * s);
        private static double Dot(BBPointF a, BBPointF b) => (double)a.X * b.X + (double)a.Y * b.Y;
        private static float Distance(BBPointF a, BBPointF b) => (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

        private static BBPointF Normalize(BBPointF v)
        {
            double len = Math.Sqrt(v.X * v.X + v.Y * v.Y);
            return len == 0 ? v : new BBPointF((float)(v.X / len), (float)(v.Y / len));
        }
    }
}
