/*
 * Holds one homogeneous control point (X, Y, Z plus weight W) and gives it vector arithmetic,
 * normalization and a projection back to 3D. Constructors set W to 1.0 unless a weight or a source
 * point supplies one. Normalize and PRCNormalize both scale all four components, W included, by a
 * 4D length. PRCNormalize gets that length from PRCLength, which computes the square root by
 * halving the exponent and then running Newton iteration.
 */
using System;
using System.Linq;
using System.Text;

using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>PRCControlPointNURBS is a weighted control point of a non-uniform rational B-spline in PRC data.</para>
    /// </summary>
    public class PRCControlPointNURBS
    {
        /// <summary>
        /// Points built from plain coordinates or a BBVector3 are unweighted, so W starts at 1.0,
        /// which also keeps To3D from dividing.
        /// </summary>
        public PRCControlPointNURBS(double pX, double pY, double pZ)
        {
            X = pX;
            Y = pY;
            Z = pZ;
            W = 1.0;
        }

        public PRCControlPointNURBS(double pX, double pY, double pZ, double pW)
        {
            X = pX;
            Y = pY;
            Z = pZ;
            W = pW;
        }

        public PRCControlPointNURBS(BBVector3 pVector)
        {
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
            W = 1.0;
        }

        public PRCControlPointNURBS()
        {
            X = 0.0;
            Y = 0.0;
            Z = 0.0;
            W = 1.0;
        }

        public PRCControlPointNURBS(PRCControlPointNURBS U)
        {
            X = U.X;
            Y = U.Y;
            Z = U.Z;
            W = U.W;
        }

        /// <summary>
        /// Translating by a 3D vector moves X, Y and Z and keeps the weight of c1 unchanged; the
        /// point-plus-point operator below adds the weights too.
        /// </summary>
        public static PRCControlPointNURBS operator +
            (PRCControlPointNURBS c1, BBVector3 c2)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W
            };

            return result;
        }

        public static PRCControlPointNURBS operator -
            (PRCControlPointNURBS c1, BBVector3 c2)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W
            };

            return result;
        }

        public static PRCControlPointNURBS operator +
            (PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W + c2.W
            };

            return result;
        }

        public static PRCControlPointNURBS operator -
            (PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W - c2.W
            };

            return result;
        }

        /// <summary>
        /// Cross product of the XYZ parts of both points; weights are ignored and the result has W
        /// = 0, so To3D returns its components unchanged.
        /// </summary>
        public static PRCControlPointNURBS operator *
            (PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.Y * c2.Z - c1.Z * c2.Y,
                Y = c1.Z * c2.X - c1.X * c2.Z,
                Z = c1.X * c2.Y - c1.Y * c2.X,
                W = 0.0
            };

            return result;
        }

        /// <summary>
        /// Scales all four components, weight included, so To3D of the result equals To3D of c1
        /// whenever s and W are positive.
        /// </summary>
        public static PRCControlPointNURBS operator *
            (PRCControlPointNURBS c1, double s)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X * s,
                Y = c1.Y * s,
                Z = c1.Z * s,
                W = c1.W * s
            };

            return result;
        }

        public static PRCControlPointNURBS operator /
            (PRCControlPointNURBS c1, double s)
        {
            PRCControlPointNURBS result = new PRCControlPointNURBS
            {
                X = c1.X / s,
                Y = c1.Y / s,
                Z = c1.Z / s,
                W = c1.W / s
            };

            return result;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        internal bool Equals(PRCControlPointNURBS pOther)
        {
            return FloatUtil.Equals(X, pOther.X) &&
                   FloatUtil.Equals(Y, pOther.Y) &&
                   FloatUtil.Equals(Z, pOther.Z) &&
                   FloatUtil.Equals(W, pOther.W);
        }

        /// <summary>
        /// Divides X, Y, Z and W by the 4D Euclidean length; a length at or below EPSILON leaves
        /// the point unchanged and returns false.
        /// </summary>
        internal bool Normalize()
        {
            double len = Length();
            if (len > EPSILON)
            {
                X /= len;
                Y /= len;
                Z /= len;
                W /= len;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as Normalize but with PRCLength; because PRCLength returns -1 when its iteration
        /// does not settle within 100 steps, that case also fails the EPSILON test and returns
        /// false.
        /// </summary>
        internal bool PRCNormalize()
        {
            double len = PRCLength();
            if (len > EPSILON)
            {
                X /= len;
                Y /= len;
                Z /= len;
                W /= len;
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return new StringBuilder().Append("<X=").Append(X).Append(",Y=").Append(Y).Append(",Z=").Append(Z).Append(
                ",W=").Append(W).Append(">").ToString();
        }

        internal double Length()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
        }

        internal double PRCLength()
        {
            // Squared 4D norm; zero returns early, which also keeps the iteration below from
            // computing 0/0.
            double squareOfNorme = X * X + Y * Y + Z * Z + W * W;
            if (squareOfNorme == 0) return 0;

            double n2 = squareOfNorme;

            // we look for the double exponent (see Double class documentation)
            byte[] b = BitConverter.GetBytes(squareOfNorme);
            // Reinterprets the bits of the squared norm as an unsigned integer so its IEEE 754
            // exponent field can be rewritten to make a starting guess.
            UInt64 byteDouble = BitConverter.ToUInt64(b, 0);

            // take the 11 bits representing the double exponent
            UInt64 exponent = (byteDouble & 0x7FF0000000000000) >> 52;

            // compute the new value of wanted sqrt(d)
            if (exponent > 1023) exponent = (exponent - 1023) / 2 + 1023;

            // replace the double exponent in the basic representation of squareOfNorme
            byteDouble &= 0x800FFFFFFFFFFFFF;  //replace
            // The mask above clears the 11 exponent bits and keeps the sign and mantissa, and this
            // line puts the reduced exponent in. For 16 (exponent 1027) the new exponent is 1025,
            // giving a guess of 4. Values below 2 keep their exponent, so their guess is the
            // squared norm itself.
            byteDouble |= exponent << 52;

            for (int i = 7; i >= 0; i--)
                b[i] = (byte) ((byteDouble & (0xFFUL << 8 * i)) >> 8 * i);

            squareOfNorme = BitConverter.ToDouble(b, 0);
            double temp = 0;
            double result = squareOfNorme;
            int sanityCheck;

            // we find the right length (square root) ...
            for (sanityCheck = 0; sanityCheck != 100; sanityCheck++)
            {
                // Newton step for the square root of n2; with n2 = 16 and a guess of 4 the step
                // gives 4 again, and the loop stops at once.
                temp = 0.5 * (result + n2 / result);
                if (temp == result)     // here we are done, result doesn't change
                    break;

                result = temp;
            }

            if (sanityCheck == 100)  // hum ... return a false answer
                return -1;

            return temp;
        }

        internal BBVector3 To3DIgnoreW()
        {
            return new BBVector3(X, Y, Z);
        }

        internal BBVector3 To3D()
        {
            // A weight of zero, a negative weight or a weight of exactly 1 returns X, Y, Z
            // unchanged; otherwise, for example, (2, 4, 6, 2) becomes (1, 2, 3).
            if (W > 0 && W != 1)
                return new BBVector3(X / W, Y / W, Z / W);
            else
                return new BBVector3(X, Y, Z);
        }

        // Constants
        public static double EPSILON = 1.0e-12;
    }
}
