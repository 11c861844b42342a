using System;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// 3D vector with 3 coordinates of type double.
    /// </summary>
    public struct PRCVector3d
    {
        /* XML
        <prcVector3d x="" y="" z="" />
        */

        #region fields
        /// <summary>
        /// X-coordinate of the vector
        /// </summary>
        public double X;
        /// <summary>
        /// Y-coordinate of the vector
        /// </summary>
        public double Y;
        /// <summary>
        /// Z-coordinate of the vector
        /// </summary>
        public double Z;
        #endregion

        #region constructors
        public PRCVector3d(double pX, double pY, double pZ)
        {
            X = pX;
            Y = pY;
            Z = pZ;
        }

        /// <summary>
        /// Copy constructor. Initializes a new PRCVector3d from another.
        /// </summary>
        public PRCVector3d(PRCVector3d pRCVector3d)
        {
            X = pRCVector3d.X;
            Y = pRCVector3d.Y;
            Z = pRCVector3d.Z;
        }

        public PRCVector3d(SlimDX.Vector3 pv)
        {
            X = pv.X;
            Y = pv.Y;
            Z = pv.Z;
        }
        #endregion

        #region properties
        /// <summary>
        /// Implicit conversion from a SlimDX float 3D vector.
        /// </summary>
        /// <param name="sdxVec">SlimDX Vector3.</param>
        /// <returns>PRCVector3d.</returns>
        public static implicit operator PRCVector3d(SlimDX.Vector3 sdxVec)
        {
            return new PRCVector3d(sdxVec.X, sdxVec.Y, sdxVec.Z);
        }

        /// <summary>
        /// Implicit conversion to a SlimDX float 3D vector.
        /// </summary>
        /// <param name="prcVec">PRCVector3D.</param>
        /// <returns>Vector3D.</returns>
        public static implicit operator SlimDX.Vector3(PRCVector3d prcVec)
        {
            // Narrows each component to float, which can lose precision or overflow to infinity
            // for very large values.
            return new SlimDX.Vector3((float)prcVec.X, (float)prcVec.Y, (float)prcVec.Z);
        }
        #endregion

        #region operations

        #region static operations
        public double LengthSquared()
        {
            return (this.X * this.X) + (this.Y * this.Y) + (this.Z * this.Z);
        }

        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// All three doubles are always read; the name only controls whether the value is logged.
        /// </summary>
        public static PRCVector3d Read(PRCReader prcReader, string pName = null)
        {
            PRCVector3d oRCVector= new PRCVector3d();
            oRCVector.X = prcReader.ReadDouble();
            oRCVector.Y = prcReader.ReadDouble();
            oRCVector.Z = prcReader.ReadDouble();
            if (pName != null)
                prcReader.WriteString(pName + ": <" + oRCVector.X + ", " + oRCVector.Y + ", " + oRCVector.Z + ">");
            return oRCVector;
        }

        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteDouble(this.X);
            pWriter.WriteDouble(this.Y);
            pWriter.WriteDouble(this.Z);
        }
        #endregion

        #region non-static operations
        public static PRCVector3d operator -(PRCVector3d v)
        {
            return new PRCVector3d
            {
                X = -v.X,
                Y = -v.Y,
                Z = -v.Z,
            };
        }

        /// <summary>
        /// Multiplies a vector by a scalar, returning a new vector
        /// </summary>
        /// <param name="v">Vector to be multiplied</param>
        /// <param name="s">Scalar to be multiplied</param>
        /// <returns>[Vector*Scalar]</returns>
        public static PRCVector3d operator *(PRCVector3d v, double s)
        {
            return new PRCVector3d
            {
                X = v.X * s,
                Y = v.Y * s,
                Z = v.Z * s,
            };
        }

        /// <summary>
        /// Multiplies a vector by a scalar, returning a new vector
        /// </summary>
        /// <param name="s">Scalar to be multiplied</param>
        /// <param name="v">Vector to be multiplied</param>
        /// <returns>[Vector*Scalar]</returns>
        public static PRCVector3d operator *(double s, PRCVector3d v)
        {
            return new PRCVector3d
            {
                X = v.X * s,
                Y = v.Y * s,
                Z = v.Z * s,
            };
        }

        /// <summary>
        /// Divides the components of a vector by a scalar, returning a new vector
        /// </summary>
        /// <param name="v">Input vector</param>
        /// <param name="s">Scalar divisor</param>
        /// <returns>[Vector/scalar]</returns>
        public static PRCVector3d operator /(PRCVector3d v, double s)
        {
            return new PRCVector3d
            {
                X = v.X / s,
                Y = v.Y / s,
                Z = v.Z / s,
            };
        }

        public static PRCVector3d operator +(PRCVector3d v1, PRCVector3d v2)
        {
            return new PRCVector3d
            {
                X = v1.X + v2.X,
                Y = v1.Y + v2.Y,
                Z = v1.Z + v2.Z,
            };
        }

        public static PRCVector3d operator -(PRCVector3d v1, PRCVector3d v2)
        {
            return new PRCVector3d
            {
                X = v1.X - v2.X,
                Y = v1.Y - v2.Y,
                Z = v1.Z - v2.Z,
            };
        }

        public static PRCVector3d operator -(SlimDX.Vector3 v1, PRCVector3d v2)
        {
            return new PRCVector3d
            {
                X = v1.X - v2.X,
                Y = v1.Y - v2.Y,
                Z = v1.Z - v2.Z,
            };
        }

        public static PRCVector3d operator -(PRCVector3d v1, SlimDX.Vector3 v2)
        {
            return new PRCVector3d
            {
                X = v1.X - v2.X,
                Y = v1.Y - v2.Y,
                Z = v1.Z - v2.Z,
            };
        }

        public static PRCVector3d operator +(PRCVector3d v1, SlimDX.Vector3 v2)
        {
            return new PRCVector3d
            {
                X = v1.X + v2.X,
                Y = v1.Y + v2.Y,
                Z = v1.Z + v2.Z

            };
        }

        public static bool operator ==(PRCVector3d v1, PRCVector3d v2)
        {
            return (v1.X == v2.X) && (v1.Y == v2.Y) && (v1.Z == v2.Z);
        }

        public static bool operator !=(PRCVector3d v1, PRCVector3d v2)
        {
            return !(v1 == v2);
        }

        public override bool Equals(object obj)
        {
            return obj is PRCVector3d && this == (PRCVector3d)obj;
        }

        public override int GetHashCode()
        {
            // Depends only on X; vectors with X equal to 0 all hash to 0. Equal vectors still hash
            // alike.
            return (int)(this.X * this.X + this.X * (this.X + this.Y) + this.X * (this.X + this.Y + this.Z));
        }
        #endregion non-static operations

        #endregion operations

        #region wingraphs
        /// <summary>
        /// Writes the contents of this <see cref="PRCVector3d"/>
        /// as a key-value pair into the specified <see cref="PRCReader"/>.
        /// </summary>
        /// <param name="sName">The header of the key, may be <see langword="null"/>.</param>
        /// <param name="prcReader">The object containing the PRC content.</param>
        internal void WriteToPRCReader(string sName, PRCReader prcReader)
        {
            prcReader.WriteString(sName + ": " + this.ToString());
        }

        public override string ToString()
        {
            return "<" + X + ", " + Y + ", " + Z + ">";
        }

        internal SlimDX.Vector3 ToVector3()
        {
            return new SlimDX.Vector3((float)X, (float)Y, (float)Z);
        }

        /// <summary>
        /// Estimates the length by halving the float exponent for a first guess, then refining with
        /// Newton steps until they stop changing.
        /// </summary>
        internal double Magnitude()
        {
            // The squared length is narrowed to float, so the result has float precision, not
            // double.
            float d = (float)(X * X + Y * Y + Z * Z);
            if (d == 0)
                return 0;

            double XOld = d;

            byte[] fb = BitConverter.GetBytes(d);
            UInt32 intFloat = BitConverter.ToUInt32(fb, 0);
            UInt32 val = (intFloat & 0x7F800000) >> 23;

            // Halves the unbiased exponent; for example, a float exponent of 8 becomes 4, giving a
            // guess near the square root.
            if (val > 127)
                val = (uint)(((val - 127) / 2) + 127);
            else
                val = (uint)(((int)(val - 127) / 2) + 127);

            // Keeps the sign and mantissa bits and replaces only the exponent.
            intFloat &= 0x807FFFFF;
            intFloat |= val << 23;

            for (int i = 3; i >= 0; i--)
                fb[i] = (byte)(((intFloat & (0xFF << (8 * i))) >> (8 * i)) & 0xFF);

            d = BitConverter.ToSingle(fb, 0);

            double XNew = 0;
            double Mag = d;
            int iIteration = 0;
            for (; iIteration != 100; ++iIteration)
            {
                // Newton step for the square root of XOld. With XOld = 16 and a guess of 4, the
                // step gives 4 and the loop stops.
                XNew = 0.5 * (Mag + XOld / Mag);
                if (XNew == Mag)
                    break;
                Mag = XNew;
            }
            // When 100 iterations pass without two equal successive estimates, the iterates are
            // alternating between adjacent values, so the last estimate is returned.
            return (double)XNew;
        }

        internal void Normalize()
        {
            double dMagnitude = Magnitude();
            // Leaves a zero vector unchanged instead of dividing by zero.
            if (dMagnitude == 0)
                return;
            X /= dMagnitude;
            Y /= dMagnitude;
            Z /= dMagnitude;
        }

        internal PRCVector3d GetNormalized()
        {
            double dMagnitude = Magnitude();
            // Has no zero check, so a zero vector gives NaN components.
            return this / dMagnitude;
        }

        /// <summary>
        /// Uses the exact double length with no zero guard; a zero vector becomes NaN.
        /// </summary>
        internal void Normalize3()
        {
            double dLengthSquared = X * X + Y * Y + Z * Z;
            double dLength = Math.Sqrt(dLengthSquared);
            X /= dLength;
            Y /= dLength;
            Z /= dLength;
        }

        internal PRCVector3d GetNormalized3()
        {
            double length = this.Length();
            return new PRCVector3d(X / length, Y / length, Z / length);
        }

        /// <summary>Multiplies two vectors to get the cross product.</summary>
        internal static PRCVector3d CrossProduct(PRCVector3d a, PRCVector3d b)
        {
            return new PRCVector3d
            {
                X = a.Y * b.Z - a.Z * b.Y,
                Y = a.Z * b.X - a.X * b.Z,
                Z = a.X * b.Y - a.Y * b.X,
            };
        }

        /// <summary>Multiplies two vectors to get the dot product.</summary>
        internal static double DotProduct(PRCVector3d a, PRCVector3d b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>Rotates a vector.</summary>
        internal static PRCVector3d RotatedVector(PRCVector3d v, PRCVector3d axis, double dAngleInRadian)
        {
            PRCVector3d oV = new PRCVector3d();
            PRCVector3d u = axis;
            double s = Math.Sin(dAngleInRadian);
            double c = Math.Cos(dAngleInRadian);
            double omc = 1 - c;

            oV.X = v.X * (c + u.X * u.X * omc) +
                   v.Y * (u.X * u.Y * omc - u.Z * s) +
                   v.Z * (u.X * u.Z * omc + u.Y * s);

            oV.Y = v.X * (u.Y * u.X * omc + u.Z * s) +
                   v.Y * (c + u.Y * u.Y * omc) +
                   v.Z * (u.Y * u.Z * omc - u.X * s);

            oV.Z = v.X * (u.Z * u.X * omc - u.Y * s) +
                   v.Y * (u.Z * u.Y * omc + u.X * s) +
                   v.Z * (c + u.Z * u.Z * omc);
            return oV;
        }

        /// <summary>
        /// Return a copy of a zero vector in double precision.
        /// </summary>
        public static PRCVector3d Zero
        {
            get
            {
                return new PRCVector3d(0.0d, 0.0d, 0.0d);
            }
        }

        /// <summary>
        /// Denoises this vector in double precision.
        /// </summary>
        internal void DenoiseVectorDouble()
        {
            // Each component is passed separately through DoubleComparer.Denoise.
            this.X = DoubleComparer.Denoise(X);
            this.Y = DoubleComparer.Denoise(Y);
            this.Z = DoubleComparer.Denoise(Z);
        }
        #endregion wingraphs
    }
}
