/*
 * Represents a NURBS control point as X, Y, Z and a weight W, and constructors that take no weight
 * set W to 1. Adding or subtracting a BBVector3 moves only X, Y and Z and keeps W. Sums,
 * differences and scalings of control points act on all four components, and the product of two
 * points is an XYZ cross product. Normalize scales all four components by their magnitude from
 * Math.Sqrt, while NormalizeSurface uses the Newton iteration in FastSqrt for the same magnitude.
 */
using System;
using Mirilix.NORTEVEX;

namespace Mirilix.NORTEVEX.PRC.Content.Data {
    public class PRCControlPointNURBS {

        /// <summary>
        /// Magnitudes at or below this leave the point unchanged and make the normalisers return
        /// false; because the field is static and writable, changing it affects every instance.
        /// </summary>
        public static double EPSILON = 1e-12;

        private double _x;
        private double _y;
        private double _z;
        private double _w;

        public double X {
            get { return this._x; }
            set { _x = value; }
        }

        public double Y {
            get { return this._y; }
            set { _y = value; }
        }

        public double Z {
            get { return this._z; }
            set { _z = value; }
        }

        public double W {
            get { return this._w; }
            set { _w = value; }
        }

        public PRCControlPointNURBS( double pX, double pY, double pZ ) {
            X = pX;
            Y = pY;
            Z = pZ;
            W = 1;
        }

        public PRCControlPointNURBS( double pX, double pY, double pZ, double pW ) {
            X = pX;
            Y = pY;
            Z = pZ;
            W = pW;
        }

        public PRCControlPointNURBS( BBVector3 pVector ) {
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
            W = 1;
        }

        public PRCControlPointNURBS() {
            X = 0;
            Y = 0;
            Z = 0;
            W = 1;
        }

        public PRCControlPointNURBS( PRCControlPointNURBS U ) {
            X = U.X;
            Y = U.Y;
            Z = U.Z;
            W = U.W;
        }

        public static PRCControlPointNURBS operator +( PRCControlPointNURBS c1, BBVector3 c2 ) {
            return new PRCControlPointNURBS() {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W
            };
        }

        public static PRCControlPointNURBS operator -( PRCControlPointNURBS c1, BBVector3 c2 ) {
            return new PRCControlPointNURBS() {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W
            };
        }

        public static PRCControlPointNURBS operator +( PRCControlPointNURBS c1, PRCControlPointNURBS c2 ) {
            return new PRCControlPointNURBS() {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W + c2.W
            };
        }

        public static PRCControlPointNURBS operator -( PRCControlPointNURBS c1, PRCControlPointNURBS c2 ) {
            return new PRCControlPointNURBS() {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W - c2.W
            };
        }

        /// <summary>
        /// Cross product of the XYZ parts with W set to 0; for (1,0,0) and (0,1,0) the result is
        /// (0,0,1,0).
        /// </summary>
        public static PRCControlPointNURBS operator *( PRCControlPointNURBS c1, PRCControlPointNURBS c2 ) {
            return new PRCControlPointNURBS() {
                X = (c1.Y * c2.Z) - (c1.Z * c2.Y),
                Y = (c1.Z * c2.X) - (c1.X * c2.Z),
                Z = (c1.X * c2.Y) - (c1.Y * c2.X),
                W = 0.0
            };
        }

        public static PRCControlPointNURBS operator *( PRCControlPointNURBS c1, double s ) {
            return new PRCControlPointNURBS() {
                X = c1.X * s,
                Y = c1.Y * s,
                Z = c1.Z * s,
                W = c1.W * s
            };
        }

        public static PRCControlPointNURBS operator /( PRCControlPointNURBS c1, double s ) {
            return new PRCControlPointNURBS() {
                X = c1.X / s,
                Y = c1.Y / s,
                Z = c1.Z / s,
                W = c1.W / s
            };
        }

        /// <summary>
        /// All four components, including the weight, must match under FloatUtil.Equals.
        /// </summary>
        internal bool Equals( PRCControlPointNURBS pOther ) {
            return FloatUtil.Equals( X, pOther.X )
                && FloatUtil.Equals( Y, pOther.Y )
                && FloatUtil.Equals( Z, pOther.Z )
                && FloatUtil.Equals( W, pOther.W );
        }
        
        /**
	 * Normalize the entity (used in NURBS or ellipse curves)
	 * Return true if the entity can be normalized
	 */
        internal bool Normalize() {
            // For (3,0,4,0) the length is 5 and the point becomes (0.6,0,0.8,0); the weight is
            // scaled too, so (0,0,0,2) becomes (0,0,0,1).
            double length = GetLength();
            if ( length > EPSILON ) {
                X /= length;
                Y /= length;
                Z /= length;
                W /= length;
                return true;
            }
            return false;
        }

        /**
	   * Normalize the entity (used in NURBS surfaces)
	   * Return true if the entity can be normalized
	   */
        internal bool NormalizeSurface() {
            // FastSqrt returns -1 when it does not converge, which fails the EPSILON test, so the
            // point is left unchanged and false is returned.
            double length = FastSqrt();
            if ( length > EPSILON ) {
                X /= length;
                Y /= length;
                Z /= length;
                W /= length;
                return true;
            }
            return false;
        }

        public override string ToString() {
            return "<X=" + X + ",Y=" + Y + ",Z=" + Z + ",W=" + W + ">";
        }

        /* Magnitude of the vector */
        internal double GetLength() {
            return Math.Sqrt( X * X + Y * Y + Z * Z + W * W );
        }

        /* Magnitude by Newton iteration, starting from an exponent-halved estimate */
        internal double FastSqrt() {
            double squared = X * X + Y * Y + Z * Z + W * W;
            // A zero sum returns at once, which keeps the Newton step below from dividing by zero.
            if ( squared == 0 )
                return 0;
            double x = squared, rx = squared;
            byte[] bytes = BitConverter.GetBytes( x );
            ulong integer = BitConverter.ToUInt64( bytes, 0 );
            // Under the IEEE 754 double layout, this mask and shift extract the 11-bit biased
            // exponent, whose bias is 1023.
            ulong exponent = ( integer & 0x7FF0000000000000UL ) >> 52;
            // For values of 2 or more, halving the unbiased exponent gives a starting guess near
            // the root; smaller values keep their exponent and start from themselves. For 16, the
            // exponent 1027 becomes 1025, so the guess is 4.
            if ( exponent > 1023 )
                exponent = (exponent - 1023) / 2 + 1023;
            // Clears the old exponent bits while keeping the sign and mantissa, and the next line
            // inserts the new exponent.
            integer &= 0x800FFFFFFFFFFFFFUL;
            integer |= exponent << 52;
            // Writes the modified bits back into the byte array, least significant byte at index
            // 0, before they are converted to a double.
            for ( int i = 7; i >= 0; i-- )
                bytes[i] = (byte) ((integer & (0xFFUL << (8 * i))) >> (8 * i));
            x = BitConverter.ToDouble( bytes, 0 );
            double prev = 0, now = x;
            int iteration;
            // Newton's step for a square root averages the estimate with the sum divided by it. It
            // stops once a step leaves the estimate unchanged, and after 100 steps without that it
            // returns -1. For 16, the guess 4 gives 0.5*(4+4) = 4 and the loop stops at once.
            for ( iteration = 0; iteration != 100; iteration++ ) {
                prev = 0.5 * (now + rx / now);
                if ( prev == now )
                    break;
                now = prev;
            }
            if ( iteration == 100 )
                return -1;
            return prev;
        }

        internal BBVector3 GetBBVector3() {
            return new BBVector3( X, Y, Z );
        }

        /// <summary>
        /// Divides by W only for a positive weight other than 1, and zero or negative weights
        /// return the raw XYZ; for (2,4,6,2) the result is (1,2,3).
        /// </summary>
        internal BBVector3 GetNormalizedBBVector3() {
            if ( W > 0 && W != 1 ) {
                return new BBVector3( X / W, Y / W, Z / W );
            }
            return new BBVector3( X, Y, Z );
        }

    }
}
