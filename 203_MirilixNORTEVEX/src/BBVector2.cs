using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX
{
    /// <summary>
    /// Represents a pair of 2D vectors or coordinates.
    /// </summary>
    public struct BBVector2
    {
        /// <summary>
        /// Tolerant comparer for hashing containers. Equals uses FloatUtil's tolerance, and every
        /// value gets the same hash.
        /// </summary>
        public class BBVector2Comparer : EqualityComparer<BBVector2>
        {
            public override bool Equals(BBVector2 x, BBVector2 y)
            {
                return FloatUtil.Equals(x.X, y.X) && FloatUtil.Equals(x.Y, y.Y);
            }

            public override int GetHashCode(BBVector2 obj)
            {
                // Tolerant equality is not transitive, so no grid snapping can give equal values
                // equal hashes. A constant hash keeps hashed collections consistent with Equals.
                return 0;
            }
        }
        public double X;
        public double Y;

        public BBVector2(double pU, double pV)
        {
            X = pU;
            Y = pV;
        }

        public static BBVector2 operator +(BBVector2 p1, BBVector2 p2) { return new BBVector2(p1.X + p2.X, p1.Y + p2.Y); }
        public static BBVector2 operator -(BBVector2 p1, BBVector2 p2) { return new BBVector2(p1.X - p2.X, p1.Y - p2.Y); }
        public static BBVector2 operator *(BBVector2 p1, double scale) { return new BBVector2(p1.X * scale, p1.Y * scale); }
        public static BBVector2 operator /(BBVector2 pair, double scale) { return new BBVector2(pair.X / scale, pair.Y / scale); }
        public static BBVector2 operator -(BBVector2 p) { return new BBVector2(-p.X, -p.Y); }

        /// <summary>
        /// Exact comparison with no tolerance. Use the static Equals or Comparer for fuzzy
        /// equality.
        /// </summary>
        public static bool operator ==(BBVector2 p1, BBVector2 p2) { return p1.X == p2.X && p1.Y == p2.Y; }
        public static bool operator !=(BBVector2 p1, BBVector2 p2) { return !(p1 == p2); }
        /// <summary>
        /// Returns false if obj is not a BBVector2, including when it is null.
        /// </summary>
        public override bool Equals(object obj) { return obj is BBVector2 && this == (BBVector2)obj; }
        public override int GetHashCode()
        {
            // The casting truncates, so values near each other share a hash. Symmetric vectors
            // such as (1,-1) and (-1,1) both give 0.
            return (int) (X*X + X*(X+Y));
        }

        public double LengthSquared() { return X * X + Y * Y; }
        public double Length() { return Math.Sqrt(LengthSquared()); }
        /// <summary>
        /// A zero vector gives NaN components, because this divides by a length of 0.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            X /= length;
            Y /= length;
        }

        public static double Dot(BBVector2 p1, BBVector2 p2) { return p1.X * p2.X + p1.Y * p2.Y; }
        /// <summary>
        /// The z component of the 3D cross product. It is positive when p2 is counter-clockwise
        /// from p1, for example (1,0)×(0,1) = 1.
        /// </summary>
        public static double Cross(BBVector2 p1, BBVector2 p2) { return p1.X * p2.Y - p1.Y * p2.X; }
        

        public override string ToString()
        {
            return "X:" + X + " Y:" + Y;
        }


        public static BBVector2 Zero { get { return new BBVector2(0, 0); } }
        public static BBVector2 MinValue { get { return new BBVector2(double.MinValue, double.MinValue); } }
        public static BBVector2 MaxValue { get { return new BBVector2(double.MaxValue, double.MaxValue); } }

        #region Lines Intersecting
        public static BBVector2Comparer Comparer = new BBVector2Comparer();

        // 2D intersection of two lines specified by pairs of endpoints

        /// <summary>
        /// Find the point of intersection between two line segments.
        /// </summary>
        /// <param name="pA">The start coordinates of the first line segment.</param>
        /// <param name="pB">The end coordinates of the first line segment.</param>
        /// <param name="pC">The start coordinates of the second line segment.</param>
        /// <param name="pD">The end coordinates of the second line segment.</param>
        /// <param name="pCrossing">Returns the coordinates of any intersection found.
        /// BBVector2.Zero if no intersection found.</param>
        /// <returns>True if the two segments intersect.</returns>
        public static bool LinesCross(BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD,
            out BBVector2 pCrossing)
        {
            return LinesCross(pA, pB, pC, pD, true, out pCrossing);
        }

        /// <summary>
        /// Find the point of intersection between two line segments that, optionally, may be extended
        /// beyond their endpoints.
        /// </summary>
        /// <param name="pA">The start corodinates of the first line segment.</param>
        /// <param name="pB">The end coordinates of the first line segment.</param>
        /// <param name="pC">The start coordinates of the second line segment.</param>
        /// <param name="pD">The end coordinates of the second line segment.</param>
        /// <param name="pCheckBounding">If true, don't count intersections outside of the line segments.</param>
        /// <param name="pCrossing">Returns the coordinates of any intersection found.
        /// BBVector2.Zero if no intersection found.</param>
        /// <returns>True if the two lines/segments intersect.</returns>
        public static bool LinesCross(BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD,
            bool pCheckBounding, out BBVector2 pCrossing)
        {
            //Check for common endpoints, indicating definite crossing.
            if (pA == pC || pA == pD)
            {
                pCrossing = pA;
                return true;
            }
            else if (pB == pC || pB == pD)
            {
                pCrossing = pB;
                return true;
            }
            pCrossing = BBVector2.Zero;

            // Get A,B,C of first line: Ax+By = C
            double a1 = pB.Y - pA.Y;
            // Despite the comment names, the lines are a1·x + c1·y = e1 and b1·x + d1·y = a2,
            // solved by Cramer's rule with determinant delta.
            double b1 = pD.Y - pC.Y;
            double c1 = pA.X - pB.X;
            double d1 = pC.X - pD.X;
            double e1 = a1 * pA.X + c1 * pA.Y;
            // Get A,B,C of second line
            double a2 = b1 * pC.X + d1 * pC.Y;

            // Get delta and check if the lines are parallel
            double delta = a1 * d1 - b1 * c1;
            // Only an exactly zero determinant counts as parallel, so nearly parallel lines give
            // very large intersection coordinates.
            if (delta == 0)
            {
                return false;
            }

            // Now return the Vector intersection
            double resultx = (d1 * e1 - c1 * a2) / delta;
            double resulty = (a1 * a2 - b1 * e1) / delta;

            // Bounds are checked per axis with a tolerance, so points within tolerance of a
            // segment's end still count.
            if (!pCheckBounding
                || (Bounded(pA.X, pB.X, resultx)
                    && Bounded(pC.X, pD.X, resultx)
                    && Bounded(pA.Y, pB.Y, resulty)
                    && Bounded(pC.Y, pD.Y, resulty)))
            {
                pCrossing = new BBVector2(resultx, resulty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The result is signed: the sign tells which side of the line the point is on. A
        /// zero-length line divides by zero.
        /// </summary>
        public static double DistanceToLine(BBVector2 pLineStart, BBVector2 pLineEnd, BBVector2 pPoint)
        {
            double area = Cross(pLineEnd - pLineStart, pLineStart - pPoint);
            return area / (pLineEnd - pLineStart).Length();
        }

        /// <summary>
        /// The unsigned square, which avoids a square root when comparing distances.
        /// </summary>
        public static double DistanceSquaredToLine(BBVector2 pLineStart, BBVector2 pLineEnd, BBVector2 pPoint)
        {
            double area = Cross(pLineEnd - pLineStart, pLineStart - pPoint);
            return (area * area) / (pLineEnd - pLineStart).LengthSquared();
        }
        /// <summary>
        /// Fuzzy check to see if p falls between b1 and b2 inclusively.
        /// </summary>
        /// <param name="b1">One boundary.</param>
        /// <param name="b2">Another boundary.</param>
        /// <param name="p">A point.</param>
        /// <returns>True if p falls between b1 and b2 (takes into account math error).</returns>
        public static bool Bounded(double b1, double b2, double p)
        {
            return ((p > b1 || FloatUtil.Equals(p, b1)) && ((p < b2 || FloatUtil.Equals(p, b2))))
                    || ((p > b2 || FloatUtil.Equals(p, b2)) && ((p < b1 || FloatUtil.Equals(p, b1))));
        }
        #endregion
        /// <summary>
        /// The fuzzy counterpart to ==, based on Comparer's tolerance.
        /// </summary>
        public static bool Equals(BBVector2 a, BBVector2 b)
        {
            return Comparer.Equals(a, b);
        }
    }
}
