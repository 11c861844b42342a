/*
 * Holds a control point as four doubles, X, Y, Z and the weight W, with W set to 1 when no weight
 * is supplied. The operators combine points and vectors component by component, and the
 * conversions to 3D vectors either divide by W or ignore it. Both normalizers scale all four
 * components by the 4D length: Normalize takes it from Math.Sqrt and Normalized from a hand-built
 * square root.
 */
using System;
using Mirilix.Util._3D;
using Mirilix.PRC.Types;

namespace Mirilix.PRC.Content.Data
{
    public class PRCControlPointNURBS
    {
        /// <summary>
        /// Length threshold that both normalizers treat as zero; it is public and static, so
        /// changing it affects every instance.
        /// </summary>
        public static double EPSILON = 0.000000000001; //10^-12

        #region calculations

        /// <summary>
        /// Compares all four components through the given comparer, so a difference in weight alone
        /// makes the points unequal.
        /// </summary>
        internal bool FuzzyEquals(PRCControlPointNURBS other, DoubleComparer doubleComparer)
        {
            return doubleComparer.Equals(X, other.X) && doubleComparer.Equals(Y, other.Y) && doubleComparer.Equals(Z, other.Z) &&
                   doubleComparer.Equals(W, other.W);
        }

        /// <summary>
        /// Leaves the point unchanged and returns false when the length is at most EPSILON; the
        /// weight is included, so (3,0,0,4) becomes (0.6,0,0,0.8).
        /// </summary>
        internal bool Normalize()
        {
            double len = Lenght;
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
        /// Same as Normalize but takes the length from lengthsq2; its failure result of -1 is below
        /// EPSILON, so a failed root also leaves the point unchanged and returns false.
        /// </summary>
        internal bool Normalized()
        {
            double len = lengthsq2();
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

        #region getters

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        public PRCControlPointNURBS(double pX, double pY, double pZ)
        {
            X = pX;
            Y = pY;
            Z = pZ;
            W = 1;                       
        }
       
        public PRCControlPointNURBS(double pX, double pY, double pZ, double pW)
        {
            X = pX;
            Y = pY;
            Z = pZ;
            W = pW;          
        }
       

        public PRCControlPointNURBS(PRCVector3d pVector)
        {
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
            W = 1;
        }

        public PRCControlPointNURBS(SlimDX.Vector3 pVector)
        {
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
            W = 1;
        }

        public PRCControlPointNURBS()
        {
            X = 0;
            Y = 0;
            Z = 0;
            W = 1;
        }

        public PRCControlPointNURBS(PRCControlPointNURBS U)
        {
            X = U.X;
            Y = U.Y;
            Z = U.Z;
            W = U.W;
        }

        /// <summary>
        /// Adding or subtracting a 3D vector moves the position and keeps c1's weight.
        /// </summary>
        public static PRCControlPointNURBS operator +(PRCControlPointNURBS c1, PRCVector3d c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W
            };
        }

        public static PRCControlPointNURBS operator +(PRCControlPointNURBS c1, SlimDX.Vector3 c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W
            };
        }

        public static PRCControlPointNURBS operator -(PRCControlPointNURBS c1, PRCVector3d c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W
            };
        }

        /// <summary>
        /// Adding or subtracting two points also combines their weights.
        /// </summary>
        public static PRCControlPointNURBS operator +(PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X + c2.X,
                Y = c1.Y + c2.Y,
                Z = c1.Z + c2.Z,
                W = c1.W + c2.W
            };
        }

        public static PRCControlPointNURBS operator -(PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X - c2.X,
                Y = c1.Y - c2.Y,
                Z = c1.Z - c2.Z,
                W = c1.W - c2.W
            };
        }

        /// <summary>
        /// Cross product of the XYZ parts; the input weights are ignored and the result's weight is
        /// 0.
        /// </summary>
        public static PRCControlPointNURBS operator *(PRCControlPointNURBS c1, PRCControlPointNURBS c2)
        {
            return new PRCControlPointNURBS
            {
                X = c1.Y * c2.Z - c1.Z * c2.Y,
                Y = c1.Z * c2.X - c1.X * c2.Z,
                Z = c1.X * c2.Y - c1.Y * c2.X,
                W = 0.0f
            };
        }

        /// <summary>
        /// Scaling applies to the weight as well, so (1,2,3,1) times 2 gives (2,4,6,2), and
        /// ToVector3 on the result still yields (1,2,3).
        /// </summary>
        public static PRCControlPointNURBS operator *(PRCControlPointNURBS c1, double s)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X * s,
                Y = c1.Y * s,
                Z = c1.Z * s,
                W = c1.W * s
            };
        }

        /// <summary>
        /// Also divides the weight; dividing by zero follows IEEE double rules and gives infinities
        /// or NaN instead of throwing.
        /// </summary>
        public static PRCControlPointNURBS operator /(PRCControlPointNURBS c1, double s)
        {
            return new PRCControlPointNURBS
            {
                X = c1.X / s,
                Y = c1.Y / s,
                Z = c1.Z / s,
                W = c1.W / s
            };
        }

        #endregion
        #endregion
        #region helper

        public override string ToString()
        {
            return "<X=" + X + ",Y=" + Y + ",Z=" + Z + ",W=" + W + ">";
        }

        #endregion

        #region Uteis
        internal double Lenght
        {
            get
            {
                return Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            }
        }

        /// <summary>
        /// Square root of the 4D squared length: a first guess is built by halving the unbiased
        /// exponent bits, and Newton steps then refine it. For example, 16 has a biased exponent of
        /// 1027 and zero mantissa bits; the exponent becomes 1025, giving a guess of 4, and
        /// 0.5*(4+16/4)=4 matches at once.
        /// </summary>
        internal double lengthsq2()
        {
            double res = X * X + Y * Y + Z * Z + W * W;
            if (res == 0) return 0;

            double x = res;
            byte[] tmp = BitConverter.GetBytes(res);
            UInt64 val = BitConverter.ToUInt64(tmp, 0);

            // Biased exponent, taken from bits 52 to 62.
            UInt64 exp = (val & 0x7FF0000000000000) >> 52;

            // A value below 2, with an exponent of 1023 or less, keeps its own exponent, so the
            // guess starts from the value itself.
            if (exp > 1023)
                exp = (exp - 1023) / 2 + 1023;

            // Clears the exponent bits while keeping the sign and mantissa, then inserts the
            // halved exponent.
            val &= 0x800FFFFFFFFFFFFF;
            val |= exp << 52;

            // Writes the changed bits back into the byte array, with byte i taking bits 8i to
            // 8i+7.
            for (int i = 7; i >= 0; i--)
                tmp[i] = (byte)((val & (0xffUL << (8 * i))) >> (8 * i));

            res = BitConverter.ToDouble(tmp, 0);

            double next = 0;
            double guess = res;

            // Stops when a step reproduces the guess exactly; if that never happens within 100
            // steps, the method returns -1.
            for (int i = 0; i < 100; i++)
            {
                next = 0.5 * (guess + x / guess);
                if (next == guess)
                    return next;
                guess = next;
            }
            return -1;
        }

        /// <summary>
        /// Divides by the weight only when it is positive and not 1; a zero or negative weight
        /// returns the raw XYZ, narrowed to float.
        /// </summary>
        internal SlimDX.Vector3 ToVector3()
        {
            if ((W > 0) && (W != 1))
                return new SlimDX.Vector3((float)(X / W), (float)(Y / W), (float)(Z / W));
            else
                return new SlimDX.Vector3((float)X, (float)Y, (float)Z);
        }

        /// <summary>
        /// Always returns the raw XYZ and ignores the weight.
        /// </summary>
        internal SlimDX.Vector3 ToVector3Force()
        {
            return new SlimDX.Vector3((float)X, (float)Y, (float)Z);
        }

        internal PRCVector3d ToPRCVector3d()
        {
            return new PRCVector3d(X, Y, Z);
        }

        /// <summary>
        /// Unlike ToVector3Force, this variant divides by a positive weight that is not 1, while
        /// ToPRCVector3d returns the raw XYZ.
        /// </summary>
        internal PRCVector3d ToPRCVector3dForce()
        {
            if ((W > 0) && (W != 1))
                return new PRCVector3d(X / W, Y / W, Z / W);
            else
                return new PRCVector3d(X, Y, Z);
        }

        #endregion
    }
}
