/*
 * Holds a 3D vector of doubles as a mutable struct and supplies the vector math built on it.
 * Operators, dot and cross products and most helpers return new values, while the instance
 * Normalize, PRCNormalize and Denoise change the vector in place. Equality comes in several
 * strengths: == is exact, Compare allows a relative or absolute difference per component, and the
 * nested comparers work through FloatUtil or a distance tolerance, with one of them backing the
 * static Equals. Matrix transforms treat the vector as a row multiplied by a BBMatrix44, with the
 * fourth row acting as translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.NORTEVEX {
    public struct BBVector3 {
        public double X, Y, Z;
        public static BBVector3 Zero        { get { return new BBVector3(0, 0, 0); } }
        public static BBVector3 UnitX       { get { return new BBVector3(1, 0, 0); } }
        public static BBVector3 UnitY       { get { return new BBVector3(0, 1, 0); } }
        public static BBVector3 UnitZ       { get { return new BBVector3(0, 0, 1); } }
        public static BBVector3 MinValue    { get { return new BBVector3(double.MinValue, double.MinValue, double.MinValue); } }
        public static BBVector3 MaxValue    { get { return new BBVector3(double.MaxValue, double.MaxValue, double.MaxValue); } }
        /// <summary>
        /// Shared instance behind the static Equals(BBVector3, BBVector3).
        /// </summary>
        public static BBVector3Comparer Comparer = new BBVector3Comparer();

        public BBVector3(double pX, double pY, double pZ) {
            X = pX; Y = pY; Z = pZ;
        }
        public BBVector3(BBVector3 U3DVector) {
            X = U3DVector.X; Y = U3DVector.Y; Z = U3DVector.Z;
        }

        public double LengthSquared() {
            return (X * X) + (Y * Y) + (Z * Z);
        }
        public double Length() {
            return Math.Sqrt(LengthSquared());
        }
        /// <summary>
        /// Divides in place by the Euclidean length; a zero vector gets NaN in every component,
        /// whereas PRCNormalize leaves it unchanged.
        /// </summary>
        public void Normalize() {
            double tLength = Length();
            X /= tLength;
            Y /= tLength;
            Z /= tLength;
        }
        /// <summary>
        /// Returns a scaled copy and leaves this value unchanged; a zero vector gives NaN
        /// components.
        /// </summary>
        public BBVector3 Normalized() {
            double tLength = Length();
            return new BBVector3(
                X / tLength,
                Y / tLength,
                Z / tLength);
        }
        public static BBVector3 Normalize(BBVector3 pVec) {
            return pVec.Normalized();
        }
        /// <summary>
        /// Signed angle in radians from pA to pB, between -pi and pi. The sign depends on which way
        /// the cross product points relative to pNormal. With pA UnitX, pB UnitY and pNormal UnitZ,
        /// the cross product is UnitZ and the result is +pi/2; swapping pA and pB gives -pi/2.
        /// </summary>
        public static double AngleBetween(BBVector3 pA, BBVector3 pB, BBVector3 pNormal) {
            BBVector3 tVec1 = pA.Normalized();
            BBVector3 tVec2 = pB.Normalized();
            double tDot = Dot(tVec1, tVec2);
            double tAngle = Math.Acos(tDot);
            // Rounding can push the dot product of two unit vectors just outside -1..1, where Acos
            // returns NaN; such pairs are treated as parallel (0) or opposite (pi).
            if (double.IsNaN(tAngle)) {
                if (tDot > 1.0) return 0;
                else return Math.PI;
            }
            // Only a clearly negative component along pNormal flips the sign; a cross product
            // perpendicular to pNormal leaves the angle positive.
            if (Dot(Cross(tVec1, tVec2), pNormal) < -float.Epsilon)
                tAngle = -tAngle;
            return tAngle;
        }
        /// <summary>
        /// Same measurement as AngleBetween, but mapped to 0..2pi: in the example there, swapping
        /// pA and pB gives 3pi/2 instead of -pi/2.
        /// </summary>
        public static double AngleBetween_Positive(BBVector3 pA, BBVector3 pB, BBVector3 pNormal) {
            BBVector3 tVec1 = pA.Normalized();
            BBVector3 tVec2 = pB.Normalized();
            double tDot = Dot(tVec1, tVec2);
            double tAngle = Math.Acos(tDot);
            if (double.IsNaN(tAngle)) {
                if (tDot > 1.0) return 0;
                else return Math.PI;
            }
            if (Dot(Cross(tVec1, tVec2), pNormal) < -float.Epsilon)
                tAngle = Math.PI * 2 - tAngle;
            return tAngle;
        }

        public static BBVector3 operator -(BBVector3 v) {
            return new BBVector3() { 
                X = -v.X, 
                Y = -v.Y, 
                Z = -v.Z
            };
        }
        
        public static BBVector3 operator *(BBVector3 v, double s) {
            return new BBVector3() { 
                X = v.X * s, 
                Y = v.Y * s,
                Z = v.Z * s
            };
        }
        public static BBVector3 operator *(double s, BBVector3 v) {
            return new BBVector3() { 
                X = v.X * s, 
                Y = v.Y * s,
                Z = v.Z * s
            };
        }
        
        /// <summary>
        /// Division by zero follows double rules and gives infinities or NaN rather than an
        /// exception.
        /// </summary>
        public static BBVector3 operator /(BBVector3 v, double s) {
            return new BBVector3() { 
                X = v.X / s, 
                Y = v.Y / s, 
                Z = v.Z / s };
        }
        
        public static BBVector3 operator +(BBVector3 v1, BBVector3 v2) {
            return new BBVector3() { 
                X = v1.X + v2.X, 
                Y = v1.Y + v2.Y, 
                Z = v1.Z + v2.Z 
            };
        }
        
        public static BBVector3 operator -(BBVector3 v1, BBVector3 v2) {
            return new BBVector3()
            {
                X = v1.X - v2.X,
                Y = v1.Y - v2.Y,
                Z = v1.Z - v2.Z
            };
        }

        /// <summary>
        /// True only if every component is smaller, so these four operators are not a total order:
        /// for &lt;1,3,0&gt; and &lt;2,2,0&gt;, neither &lt; nor &gt; holds.
        /// </summary>
        public static bool operator <(BBVector3 v1, BBVector3 v2) {
            return v1.X < v2.X && v1.Y < v2.Y && v1.Z < v2.Z;
        }

        public static bool operator >(BBVector3 v1, BBVector3 v2) {
            return v1.X > v2.X && v1.Y > v2.Y && v1.Z > v2.Z;
        }

        public static bool operator <=(BBVector3 v1, BBVector3 v2) {
            return v1.X <= v2.X && v1.Y <= v2.Y && v1.Z <= v2.Z;
        }

        public static bool operator >=(BBVector3 v1, BBVector3 v2) {
            return v1.X >= v2.X && v1.Y >= v2.Y && v1.Z >= v2.Z;
        }

        /// <summary>
        /// Exact comparison of doubles, so vectors that differ only by rounding are unequal, and a
        /// vector with a NaN component is unequal to itself.
        /// </summary>
        public static bool operator ==(BBVector3 v1, BBVector3 v2) {
            return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
        }

        public static bool operator !=(BBVector3 v1, BBVector3 v2) {
            return !(v1 == v2);
        }

        /// <summary>
        /// Uses the exact ==, not the Comparer that the static Equals overload goes through.
        /// </summary>
        public override bool Equals(object obj) {
            return obj is BBVector3 && this == (BBVector3)obj;
        }
        
        /// <summary>
        /// Weighted sum of the components, truncated to int; vectors equal under == always get the
        /// same hash.
        /// </summary>
        public override int GetHashCode() {
            return (int)(X * 33937 + Y * 37397 + Z * 34183);
        }

        public override string ToString() {
            return "<" + X + ", " + Y + ", " + Z + ">";
        }

        /// <summary>
        /// Cross(UnitX, UnitY) gives UnitZ with this component order.
        /// </summary>
        public static BBVector3 Cross(BBVector3 a, BBVector3 b) {
            return new BBVector3() {
                X = a.Y * b.Z - a.Z * b.Y, 
                Y = a.Z * b.X - a.X * b.Z, 
                Z = a.X * b.Y - a.Y * b.X
            };
        }
        
        public static double Dot(BBVector3 a, BBVector3 b) {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }
        
        /// <summary>
        /// Relative test per component: a component fails once its difference reaches 1e-7 times
        /// the larger of the two magnitudes. A component pair of 1.0 and 1.00000005 passes, because
        /// 5e-8 is below 1e-7.
        /// </summary>
        public static bool Compare(BBVector3 v0, BBVector3 v1) {
            if (v0 == v1) return true;
            double tDiff;
            tDiff = Math.Abs(v0.X - v1.X);
            if (tDiff >= Math.Max(Math.Abs(v0.X), Math.Abs(v1.X)) * 0.0000001)
                return false;
            tDiff = Math.Abs(v0.Y - v1.Y);
            if (tDiff >= Math.Max(Math.Abs(v0.Y), Math.Abs(v1.Y)) * 0.0000001)
                return false;
            tDiff = Math.Abs(v0.Z - v1.Z);
            if (tDiff >= Math.Max(Math.Abs(v0.Z), Math.Abs(v1.Z)) * 0.0000001)
                return false;
            return true;
        }

        /// <summary>
        /// Absolute tolerance per component: each difference must be strictly below pTolerance, so
        /// a tolerance of 0 accepts only vectors that are exactly equal.
        /// </summary>
        public static bool Compare(BBVector3 v0, BBVector3 v1, double pTolerance) {
            if (v0 == v1) return true;
            double tDiff;
            tDiff = Math.Abs(v0.X - v1.X);
            if (tDiff >= pTolerance)
                return false;
            tDiff = Math.Abs(v0.Y - v1.Y);
            if (tDiff >= pTolerance)
                return false;
            tDiff = Math.Abs(v0.Z - v1.Z);
            if (tDiff >= pTolerance)
                return false;
            return true;
        }

        public static double DistanceSquared(BBVector3 pA, BBVector3 pB) {
            return (pA - pB).LengthSquared();
        }
        public static double Distance(BBVector3 pA, BBVector3 pB) {
            return (pA - pB).Length();
        }

        /// <summary>
        /// Squared distance from pPoint to the infinite line through both points: the squared
        /// length of the cross product divided by the squared length of the direction. Equal start
        /// and end points give 0 / 0, which is NaN.
        /// </summary>
        public static double GetDistanceSquaredToLine(BBVector3 pLineStart, BBVector3 pLineEnd, BBVector3 pPoint) {
            BBVector3 tCross = Cross(pLineEnd - pLineStart, pLineStart - pPoint);
            return tCross.LengthSquared() / (pLineEnd - pLineStart).LengthSquared();
        }

        /// <summary>
        /// Multiplies the vector as a row by the upper-left 3x3 of pMatrix, so the translation
        /// terms M41 to M43 have no effect.
        /// </summary>
        public static BBVector3 TransformNormal(BBVector3 pNormal, ref BBMatrix44 pMatrix) {
            double tX = (pNormal.X * pMatrix.M11) + (pNormal.Y * pMatrix.M21) + (pNormal.Z * pMatrix.M31);
            double tY = (pNormal.X * pMatrix.M12) + (pNormal.Y * pMatrix.M22) + (pNormal.Z * pMatrix.M32);
            double tZ = (pNormal.X * pMatrix.M13) + (pNormal.Y * pMatrix.M23) + (pNormal.Z * pMatrix.M33);

            return new BBVector3(tX, tY, tZ);
        }
        public static BBVector3 TransformNormal(BBVector3 pNormal, BBMatrix44 pMatrix) {
            return TransformNormal(pNormal, ref pMatrix);
        }

        /// <summary>
        /// Multiplies the row vector, with an implicit w of 1, by the full matrix and then divides
        /// by the resulting w; a w of 0 gives infinite or NaN components.
        /// </summary>
        public static BBVector3 TransformCoordinate(BBVector3 pVector, ref BBMatrix44 pMatrix) {
            double tX = (pVector.X * pMatrix.M11) + (pVector.Y * pMatrix.M21) + (pVector.Z * pMatrix.M31) + pMatrix.M41;
            double tY = (pVector.X * pMatrix.M12) + (pVector.Y * pMatrix.M22) + (pVector.Z * pMatrix.M32) + pMatrix.M42;
            double tZ = (pVector.X * pMatrix.M13) + (pVector.Y * pMatrix.M23) + (pVector.Z * pMatrix.M33) + pMatrix.M43;
            double tW = (pVector.X * pMatrix.M14) + (pVector.Y * pMatrix.M24) + (pVector.Z * pMatrix.M34) + pMatrix.M44;
            return new BBVector3(tX / tW, tY / tW, tZ / tW);
        }
        public static BBVector3 TransformCoordinate(BBVector3 pNormal, BBMatrix44 pMatrix) {
            return TransformCoordinate(pNormal, ref pMatrix);
        }
        /// <summary>
        /// Replaces each element of the caller's array in place; the overload below returns a new
        /// array instead.
        /// </summary>
        public static void TransformCoordinate(ref BBVector3[] pVecs, ref BBMatrix44 pMatrix) {
            for (int i = 0; i < pVecs.Length; ++i) {
                pVecs[i] = TransformCoordinate(pVecs[i], ref pMatrix);
            }
        }
        public static BBVector3[] TransformCoordinate(BBVector3[] pVecs, ref BBMatrix44 pMatrix) {
            BBVector3[] tRtn = new BBVector3[pVecs.Length];
            for (int i = 0; i < pVecs.Length; ++i) {
                tRtn[i] = TransformCoordinate(pVecs[i], ref pMatrix);
            }
            return tRtn;
        }

        /// <summary>
        /// Goes through Comparer, so each component is compared with FloatUtil.Equals rather than
        /// the exact ==.
        /// </summary>
        public static bool Equals(BBVector3 a, BBVector3 b) {
            return BBVector3.Comparer.Equals(a, b);
        }

        /// <summary>
        /// Component-wise maximum; together with Minimize it gives the opposite corners of the box
        /// enclosing both points.
        /// </summary>
        public static BBVector3 Maximize(BBVector3 a, BBVector3 b) {
            return new BBVector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }
        public static BBVector3 Minimize(BBVector3 a, BBVector3 b) {
            return new BBVector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        }

        public static BBVector3 Abs(BBVector3 pVector) {
            return new BBVector3(Math.Abs(pVector.X), Math.Abs(pVector.Y), Math.Abs(pVector.Z));
        }
        /// <summary>
        /// Tells whether pTestVector lies inside the sweep from pBegin to pEnd in the positive
        /// direction of AngleBetween_Positive about pNormal. All four parameters are normalized as
        /// copies, since struct parameters are passed by value. A test vector within a dot product
        /// of 0.999999 of either boundary counts as lying on it, and the method then returns
        /// pIncludeBoundaries.
        /// </summary>
        public static bool VectorIsBetween(BBVector3 pTestVector, BBVector3 pBegin, BBVector3 pEnd, BBVector3 pNormal, bool pIncludeBoundaries = false) {
            pTestVector.Normalize();
            pBegin.Normalize();
            pEnd.Normalize();
            pNormal.Normalize();
            double tBeginDot = Dot(pBegin, pTestVector);
            double tEndDot = Dot(pEnd, pTestVector);
            if (tBeginDot > 0.999999) return pIncludeBoundaries;
            if (tEndDot > 0.999999) return pIncludeBoundaries;
            // Sorts the three vectors by their positive angle from pBegin, which itself has angle
            // 0; the test vector is inside when it comes directly after pBegin in cyclic order.
            // With pBegin UnitX, pEnd UnitY and pNormal UnitZ, (1,1,0) at pi/4 sorts before pEnd
            // at pi/2 and is inside, while (1,-1,0) at 7pi/4 sorts after pEnd and is not.
            List<BBVector3> tAngleOrder = new List<BBVector3>(3);
            tAngleOrder.Add(pBegin);
            tAngleOrder.Add(pTestVector);
            tAngleOrder.Add(pEnd);
            tAngleOrder.Sort((a, b) =>
                Math.Sign(AngleBetween_Positive(pBegin, a, pNormal) - AngleBetween_Positive(pBegin, b, pNormal)));
            if (tAngleOrder[0] == pBegin && tAngleOrder[1] == pTestVector)
                return true;
            else if (tAngleOrder[1] == pBegin && tAngleOrder[2] == pTestVector)
                return true;
            else if (tAngleOrder[2] == pBegin && tAngleOrder[0] == pTestVector)
                return true;
            return false;
        }

        public static bool HasNaN(BBVector3 pVector) {
            return
                double.IsNaN(pVector.X) ||
                double.IsNaN(pVector.Y) ||
                double.IsNaN(pVector.Z);
        }

        /// <summary>
        /// Compares each component with FloatUtil.Equals; the hash adds up the hashes of the
        /// components after FloatUtil.Denoise.
        /// </summary>
        public class BBVector3Comparer : EqualityComparer<BBVector3> {

            public override bool Equals(BBVector3 x, BBVector3 y) {
                return
                    FloatUtil.Equals(x.X, y.X) &&
                    FloatUtil.Equals(x.Y, y.Y) &&
                    FloatUtil.Equals(x.Z, y.Z);
            }

            public override int GetHashCode(BBVector3 obj) {
                int rtn;
                rtn = FloatUtil.Denoise(obj.X).GetHashCode();
                rtn += FloatUtil.Denoise(obj.Y).GetHashCode();
                rtn += FloatUtil.Denoise(obj.Z).GetHashCode();
                return rtn;
            }
        }

        /// <summary>
        /// Treats two vectors as equal when their Euclidean distance is below mTolerance.
        /// </summary>
        public class BBVector3ToleranceComparer : EqualityComparer<BBVector3> {
            private double mTolerance;

            public BBVector3ToleranceComparer(double pTolerance) {
                mTolerance = pTolerance;
            }

            public override bool Equals(BBVector3 x, BBVector3 y) {
                return (x - y).Length() < mTolerance;
            }

            public override int GetHashCode(BBVector3 obj) {
                int rtn;
                rtn = FloatUtil.Denoise(obj.X).GetHashCode();
                rtn += FloatUtil.Denoise(obj.Y).GetHashCode();
                rtn += FloatUtil.Denoise(obj.Z).GetHashCode();
                return rtn;
            }
        }

        /// <summary>
        /// Linear blend: pAmount 0 gives pStart and 1 gives pEnd, while values outside 0..1
        /// extrapolate along the same line.
        /// </summary>
        public static BBVector3 Lerp(BBVector3 pStart, BBVector3 pEnd, double pAmount) {
            return pStart + (pEnd - pStart) * pAmount;
        }

        /// <summary>
        /// True only for a positive dot product, so perpendicular or opposite vectors return false.
        /// </summary>
        public bool IsDirectedWith(BBVector3 pVector) {
            return BBVector3.Dot(this, pVector) > 0;
        }

        /// <summary>
        /// Euclidean length computed by Newton iteration on the square root instead of Math.Sqrt; a
        /// zero vector returns 0 at once.
        /// </summary>
        public double PRCLength() {
            double tLSquared = X * X + Y * Y + Z * Z;
            if (tLSquared == 0)
                return 0;
            double tNumber = tLSquared;
            byte[] tBytes = BitConverter.GetBytes(tLSquared);
            UInt64 tBits = BitConverter.ToUInt64(tBytes, 0);
            // Takes the 11-bit IEEE 754 exponent field. For values of 2 or more, the unbiased
            // exponent is halved to form a starting guess near the square root: for 16 (biased
            // exponent 1027) the guess gets exponent 1025, which is 4. Values below 2 keep their
            // own value as the first guess.
            UInt64 tExponent = (tBits & 0x7FF0000000000000) >> 52;
            if (tExponent > 1023) {
                tExponent = ((tExponent - 1023) / 2) + 1023;
            }
            // Clears the old exponent field, keeping the sign and mantissa, and inserts the new
            // exponent.
            tBits &= 0x800FFFFFFFFFFFFF;
            tBits |= tExponent << 52;
            for (int i = 7; i >= 0; i--) {
                tBytes[i] = (byte)((tBits & (0xFFUL << 8 * i)) >> (8 * i));
            }
            tLSquared = BitConverter.ToDouble(tBytes, 0);

            double tX1 = 0;
            double tX0 = tLSquared;
            int i1;
            for (i1 = 0; i1 != 100; i1++) {
                // Newton step for the square root: the mean of the guess and tNumber divided by
                // the guess. For 16, starting at 4, it gives 4 at once and stops.
                tX1 = (tX0 + tNumber / tX0) / 2.0;
                // Stops at an exact fixed point. After 100 steps without one, the iteration has
                // settled between adjacent values and the last one is returned.
                if (tX1 == tX0) break;
                tX0 = tX1;
            }
            return tX1;
        }

        /// <summary>
        /// A zero vector is left unchanged instead of becoming NaN.
        /// </summary>
        public void PRCNormalize() {
            double tLength = PRCLength();
            if (tLength == 0) return;
            X /= tLength;
            Y /= tLength;
            Z /= tLength;
        }
        /// <summary>
        /// Unlike PRCNormalize, there is no zero check, so a zero vector divides by 0 and gives NaN
        /// components.
        /// </summary>
        public BBVector3 PRCNormalized() {
            double tLength = this.PRCLength();
            return this / tLength;
        }

        /// <summary>
        /// Rotates a by angle radians about axis with the Rodrigues rotation matrix. The axis is
        /// used as given, so it must have unit length for the result to be a pure rotation.
        /// Example: UnitX rotated by pi/2 about UnitZ gives UnitY.
        /// </summary>
        internal static BBVector3 Rotated(BBVector3 a, BBVector3 axis, double angle) {
            BBVector3 r = new BBVector3();
            BBVector3 k = axis;

            double s = Math.Sin(angle);
            double c = Math.Cos(angle);
            double t = 1.0 - c;

            r.X = a.X * (c + k.X * k.X * t) + a.Y * (k.X * k.Y * t - k.Z * s) + a.Z * (k.X * k.Z * t + k.Y * s);
            r.Y = a.X * (k.Y * k.X * t + k.Z * s) + a.Y * (c + k.Y * k.Y * t) + a.Z * (k.Y * k.Z * t - k.X * s);
            r.Z = a.X * (k.Z * k.X * t - k.Y * s) + a.Y * (k.Z * k.Y * t + k.X * s) + a.Z * (c + k.Z * k.Z * t);
            return r;
        }

        /// <summary>
        /// Replaces each component with FloatUtil.Denoise of it, in place.
        /// </summary>
        internal void Denoise() {
            X = FloatUtil.Denoise(X);
            Y = FloatUtil.Denoise(Y);
            Z = FloatUtil.Denoise(Z);
        }

        /// <summary>
        /// Maps a point given in viewport pixels back through the inverse of pProjection. Screen X
        /// from pX to pX + pWidth becomes -1 to 1, Y is flipped so that pY maps to 1, and Z from
        /// pMinZ to pMaxZ becomes 0 to 1. For pX 0 and pWidth 800, X 400 becomes 0.
        /// </summary>
        public static BBVector3 Unproject(BBVector3 pVector, int pX, int pY, int pWidth, int pHeight, float pMinZ, float pMaxZ, BBMatrix44 pProjection) {
            BBMatrix44 tInvertedMatrix = BBMatrix44.Invert(pProjection);
            BBVector3 tVec = BBVector3.Zero;

            tVec.X = (((pVector.X - pX) / pWidth) * 2.0f - 1);
            tVec.Y = -(((pVector.Y - pY) / pHeight) * 2.0f - 1);
            tVec.Z = (pVector.Z - pMinZ) / (pMaxZ - pMinZ);

            return BBVector3.TransformCoordinate(tVec, tInvertedMatrix);
        }
    }
}
