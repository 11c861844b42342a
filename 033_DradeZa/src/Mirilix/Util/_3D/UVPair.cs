/*
 * Holds a 2D value type with double components used for UV coordinates and 2D vectors, with
 * arithmetic, dot and cross products, and conversions to and from SlimDX Vector2. Equality
 * operators compare components exactly. LinesCross and Bounded instead use a shared DoubleComparer
 * tolerance to decide whether two segments meet.
 */
using System;
using SlimDX;

namespace Mirilix.Util._3D {

    public struct UVPair {
        public double U;
        public double V;

        public UVPair(double pU, double pV) {
            U = pU;
            V = pV;
        }

        /// <summary>
        /// Converting to Vector2 narrows each component to float, so a round trip through Vector2
        /// can change the values.
        /// </summary>
        public static implicit operator Vector2(UVPair p) {
            return new Vector2((float)p.U, (float)p.V);
        }

        public static implicit operator UVPair(Vector2 pv) {
            return new UVPair(pv.X, pv.Y);
        }

        public static UVPair operator +(UVPair p1, UVPair p2) {
            return new UVPair(p1.U + p2.U, p1.V + p2.V);
        }

        public static UVPair operator -(UVPair p1, UVPair p2) {
            return new UVPair(p1.U - p2.U, p1.V - p2.V);
        }

        public static UVPair operator *(UVPair p1, double scale) {
            return new UVPair(p1.U * scale, p1.V * scale);
        }

        public static UVPair operator /(UVPair pair, double scale) {
            return new UVPair(pair.U / scale, pair.V / scale);
        }

        public static UVPair operator -(UVPair p) {
            return new UVPair(-p.U, -p.V);
        }

        public static bool operator ==(UVPair p1, UVPair p2) {
            return p1.U == p2.U && p1.V == p2.V;
        }

        public static bool operator !=(UVPair p1, UVPair p2) {
            return !(p1 == p2);
        }

        public override bool Equals(object obj) {
            return obj is UVPair && this == (UVPair)obj;
        }

        public override int GetHashCode() {
            return (int)(U * U + U * (U + V));
        }

        public double LengthSquared() {
            return U * U + V * V;
        }

        public double Length() {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// Changes this value in place. Calling it on a copy leaves the original unchanged, and a
        /// zero-length pair becomes NaN.
        /// </summary>
        public void Normalize() {
            var length = Length();
            U /= length;
            V /= length;
        }

        public static double Dot(UVPair p1, UVPair p2) {
            return p1.U * p2.U + p1.V * p2.V;
        }

        /// <summary>
        /// Gives the z component of the 3D cross product, which is positive when p2 lies
        /// counter-clockwise of p1.
        /// </summary>
        public static double Cross(UVPair p1, UVPair p2) {
            return p1.U * p2.V - p1.V * p2.U;
        }

        public override string ToString() {
            return "U:" + U + " V:" + V;
        }

        public static UVPair Zero {
            get {
                return new UVPair(0, 0);
            }
        }

        public static bool LinesCross(UVPair pA, UVPair pB, UVPair pC, UVPair pD, out UVPair pCrossing) {
            return LinesCross(pA, pB, pC, pD, true, out pCrossing);
        }

        /// <summary>
        /// Segments sharing an exact endpoint return that endpoint immediately. Otherwise each line
        /// is put in a·u + b·v = c form and solved with Cramer's rule, and a zero determinant
        /// (parallel or collinear lines) returns false. Example: A(0,0), B(2,2), C(0,2), D(2,0)
        /// give determinant -8 and a crossing at (1,1). With pCheckBounding false, the intersection
        /// of the infinite lines is returned.
        /// </summary>
        public static bool LinesCross(UVPair pA, UVPair pB, UVPair pC, UVPair pD, bool pCheckBounding, out UVPair pCrossing) {
            if (pA == pC || pA == pD) {
                pCrossing = pA;
                return true;
            }
            if (pB == pC || pB == pD) {
                pCrossing = pB;
                return true;
            }

            pCrossing = Zero;

            var a1 = pB.V - pA.V;
            var a2 = pD.V - pC.V;
            var b1 = pA.U - pB.U;
            var b2 = pC.U - pD.U;
            var c1 = a1 * pA.U + b1 * pA.V;
            var c2 = a2 * pC.U + b2 * pC.V;

            var determinant = a1 * b2 - a2 * b1;
            if (determinant == 0) {
                return false;
            }

            var u = (b2 * c1 - b1 * c2) / determinant;
            var v = (a1 * c2 - a2 * c1) / determinant;

            if (!pCheckBounding || (Bounded(pA.U, pB.U, u) && Bounded(pC.U, pD.U, u) && Bounded(pA.V, pB.V, v) && Bounded(pC.V, pD.V, v))) {
                pCrossing = new UVPair(u, v);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests whether p lies between b1 and b2 in either order, with endpoints counted as inside
        /// when the comparer finds them equal.
        /// </summary>
        public static bool Bounded(double b1, double b2, double p) {
            return ((p > b1 || comparer.Equals(p, b1)) && (p < b2 || comparer.Equals(p, b2))) ||
                   ((p > b2 || comparer.Equals(p, b2)) && (p < b1 || comparer.Equals(p, b1)));
        }

        /// <summary>
        /// Constructing this comparer assigns the static DoubleComparer.Precision, which Equals
        /// reads, so its 1e11 setting applies to every DoubleComparer.
        /// </summary>
        private static DoubleComparer comparer = new DoubleComparer(100000000000f);
    }
}
