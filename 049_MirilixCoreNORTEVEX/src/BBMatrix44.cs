using System;

namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// Represents a 4x4 row-major matrix.
    /// </summary>
    public struct BBMatrix44
    {
        /// <summary>
        /// Field mRC holds row R, column C. Translation sits in m41..m43, so points are row vectors
        /// multiplied on the left (v * M). Every builder below writes the transpose of the
        /// column-vector form.
        /// </summary>
        private double m11;
        private double m12;
        private double m13;
        private double m14;
        private double m21;
        private double m22;
        private double m23;
        private double m24;
        private double m31;
        private double m32;
        private double m33;
        private double m34;
        private double m41;
        private double m42;
        private double m43;
        private double m44;

        public double M11
        {
            get { return this.m11; }
            set { this.m11 = value; }
        }

        public double M12
        {
            get { return this.m12; }
            set { this.m12 = value; }
        }

        public double M13
        {
            get { return this.m13; }
            set { this.m13 = value; }
        }

        public double M14
        {
            get { return this.m14; }
            set { this.m14 = value; }
        }

        public double M21
        {
            get { return this.m21; }
            set { this.m21 = value; }
        }

        public double M22
        {
            get { return this.m22; }
            set { this.m22 = value; }
        }

        public double M23
        {
            get { return this.m23; }
            set { this.m23 = value; }
        }

        public double M24
        {
            get { return this.m24; }
            set { this.m24 = value; }
        }

        public double M31
        {
            get { return this.m31; }
            set { this.m31 = value; }
        }

        public double M32
        {
            get { return this.m32; }
            set { this.m32 = value; }
        }

        public double M33
        {
            get { return this.m33; }
            set { this.m33 = value; }
        }

        public double M34
        {
            get { return this.m34; }
            set { this.m34 = value; }
        }

        public double M41
        {
            get { return this.m41; }
            set { this.m41 = value; }
        }

        public double M42
        {
            get { return this.m42; }
            set { this.m42 = value; }
        }

        public double M43
        {
            get { return this.m43; }
            set { this.m43 = value; }
        }

        public double M44
        {
            get { return this.m44; }
            set { this.m44 = value; }
        }

        /// <summary>
        /// The flat index is row * 4 + col; row 2, col 1 gives 9, which is M32. Both indices are
        /// zero-based and must be 0..3, or the accessor throws.
        /// </summary>
        public double this[long row, long col] {
            get {
                if (row < 0 || row > 3 || col < 0 || col > 3)
                    throw new ArgumentOutOfRangeException("Matrix index must be between 0 and 3");

                long n = row * 4 + col;
                switch (n) {
                    case 0:
                       return this.M11;
                    case 1:
                       return this.M12;
                    case 2:
                       return this.M13;
                    case 3:
                       return this.M14;
                    case 4:
                       return this.M21;
                    case 5:
                       return this.M22;
                    case 6:
                       return this.M23;
                    case 7:
                       return this.M24;
                    case 8:
                       return this.M31;
                    case 9:
                       return this.M32;
                    case 10:
                       return this.M33;
                    case 11:
                       return this.M34;
                    case 12:
                       return this.M41;
                    case 13:
                       return this.M42;
                    case 14:
                       return this.M43;
                    case 15:
                       return this.M44;
                }

                throw new ArgumentOutOfRangeException("Matrix index must be between 0 and 3");
            }

            set {
                if (row < 0 || row > 3 || col < 0 || col > 3)
                    throw new ArgumentOutOfRangeException("Matrix index must be between 0 and 3");

                long n = row * 4 + col;
                switch (n) {
                    case 0:
                       this.M11 = value;
                       return;
                    case 1:
                       this.M12 = value;
                       return;
                    case 2:
                       this.M13 = value;
                       return;
                    case 3:
                       this.M14 = value;
                       return;
                    case 4:
                       this.M21 = value;
                       return;
                    case 5:
                       this.M22 = value;
                       return;
                    case 6:
                       this.M23 = value;
                       return;
                    case 7:
                       this.M24 = value;
                       return;
                    case 8:
                       this.M31 = value;
                       return;
                    case 9:
                       this.M32 = value;
                       return;
                    case 10:
                       this.M33 = value;
                       return;
                    case 11:
                       this.M34 = value;
                       return;
                    case 12:
                       this.M41 = value;
                       return;
                    case 13:
                       this.M42 = value;
                       return;
                    case 14:
                       this.M43 = value;
                       return;
                    case 15:
                       this.M44 = value;
                       return;
                }

                throw new ArgumentOutOfRangeException("Matrix index must be between 0 and 3");
            }
        }

        /// <summary>
        /// Gets the identity matrix.
        /// </summary>
        public static BBMatrix44 Identity
        {
            get
            {
                return new BBMatrix44 { M11 = 1.0, M22 = 1.0, M33 = 1.0, M44 = 1.0 };
            }
        }

        /// <summary>
        /// Returns a new identical matrix.
        /// </summary>
        /// <returns>BBMatrix44.</returns>
        public BBMatrix44 Clone()
        {
            return new BBMatrix44 { M11 = M11, M12 = M12, M13 = M13, M14 = M14, M21 = M21, M22 = M22, M23 = M23, M24 = M24, M31 = M31, M32 = M32, M33 = M33, M34 = M34, M41 = M41, M42 = M42, M43 = M43, M44 = M44 };
        }

        /// <summary>
        /// Returns the inverse of the specified matrix.
        /// </summary>
        /// <param name="pMatrix"></param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 Invert(BBMatrix44 pMatrix)
        {
            // pMatrix is a struct copy, so the caller's matrix stays unchanged and the inverted
            // copy is returned.
            pMatrix.Invert();

            return pMatrix;
        }
        public void Invert()
        {
            // These are the 2x2 minors of rows 1-2 (v..r) and rows 3-4 (vr..o). Pairing them gives
            // the determinant and all sixteen cofactors without any 3x3 expansions.
            double v = M11 * M22 - M21 * M12;
            double a0 = M11 * M23 - M21 * M13;
            double a1 = M11 * M24 - M21 * M14;
            double d0 = M12 * M23 - M22 * M13;
            double y1 = M12 * M24 - M22 * M14;
            double r = M13 * M24 - M23 * M14;
            double vr = M33 * M44 - M43 * M34;
            double ar = M32 * M44 - M42 * M34;
            double dr = M32 * M43 - M42 * M33;
            double yr = M31 * M44 - M41 * M34;
            double rr = M31 * M43 - M41 * M33;
            double o = M31 * M42 - M41 * M32;

            // Laplace expansion over the two row pairs; this is the determinant, the same quantity
            // Determinant() computes.
            double u = v * vr - a0 * ar + a1 * dr + d0 * yr - y1 * rr + r * o;

            // Only an exact zero throws. A nearly singular matrix is still inverted and yields
            // very large entries.
            if (u == 0.0)
                throw new Exception("matrix not invertable");

            u = 1 / u;

            // The fields are overwritten one by one below while later lines still need the
            // original entries, so those are read from this snapshot.
            BBMatrix44 bt = Clone();

            M11 = (bt.M22 * vr - bt.M23 * ar + bt.M24 * dr) * u;
            M12 = (-bt.M12 * vr + bt.M13 * ar - bt.M14 * dr) * u;
            M13 = (bt.M42 * r - bt.M43 * y1 + bt.M44 * d0) * u;
            M14 = (-bt.M32 * r + bt.M33 * y1 - bt.M34 * d0) * u;
            M21 = (-bt.M21 * vr + bt.M23 * yr - bt.M24 * rr) * u;
            M22 = (bt.M11 * vr - bt.M13 * yr + bt.M14 * rr) * u;
            M23 = (-bt.M41 * r + bt.M43 * a1 - bt.M44 * a0) * u;
            M24 = (bt.M31 * r - bt.M33 * a1 + bt.M34 * a0) * u;
            M31 = (bt.M21 * ar - bt.M22 * yr + bt.M24 * o) * u;
            M32 = (-bt.M11 * ar + bt.M12 * yr - bt.M14 * o) * u;
            M33 = (bt.M41 * y1 - bt.M42 * a1 + bt.M44 * v) * u;
            M34 = (-bt.M31 * y1 + bt.M32 * a1 - bt.M34 * v) * u;
            M41 = (-bt.M21 * dr + bt.M22 * rr - bt.M23 * o) * u;
            M42 = (bt.M11 * dr - bt.M12 * rr + bt.M13 * o) * u;
            M43 = (-bt.M41 * d0 + bt.M42 * a0 - bt.M43 * v) * u;
            M44 = (bt.M31 * d0 - bt.M32 * a0 + bt.M33 * v) * u;
        }

        /// <summary>
        /// Determines whether this instance is identity.
        /// </summary>
        /// <returns><c>true</c> if this instance is identity; otherwise, <c>false</c>.</returns>
        public bool IsIdentity()
        {
            // The comparison is exact, so a product of rotations that should cancel usually leaves
            // rounding residue and is reported as not identity.
            if (M11 != 1.0 || M22 != 1.0 || M33 != 1.0 || M44 != 1.0)
                return false;

            if (M12 != 0 || M13 != 0 || M14 != 0 || M21 != 0 || M23 != 0 || M24 != 0 || M31 != 0 || M32 != 0 || M34 != 0 || M41 != 0 || M42 != 0 || M43 != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Creates a scaling matrix.
        /// </summary>
        /// <param name="pXScale">X scale.</param>
        /// <param name="pYScale">Y scale.</param>
        /// <param name="pZScale">Z scale.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 Scaling(double pXScale, double pYScale, double pZScale)
        {
            // Unset fields stay zero from the default struct value. M44 must be 1 so the w
            // component passes through.
            return new BBMatrix44 { M11 = pXScale, M22 = pYScale, M33 = pZScale, M44 = 1 };
        }

        /// <summary>
        /// Creates a scaling matrix.
        /// </summary>
        /// <param name="scale">Scale.</param>
        public static BBMatrix44 Scaling(BBVector3 scale)
        {
            return Scaling(scale.X, scale.Y, scale.Z);
        }

        /// <summary>
        /// Creates a matrix that translates to the specified amount.
        /// </summary>
        /// <param name="pXTranslation">X translation.</param>
        /// <param name="pYTranslation">Y translation.</param>
        /// <param name="pZTranslation">Z translation.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 Translation(double pXTranslation, double pYTranslation, double pZTranslation)
        {
            BBMatrix44 lOverlayMatrix = BBMatrix44.Identity;
            lOverlayMatrix.M41 = pXTranslation;
            lOverlayMatrix.M42 = pYTranslation;
            lOverlayMatrix.M43 = pZTranslation;
            lOverlayMatrix.M44 = 1;

            return lOverlayMatrix;
        }

        /// <summary>
        /// Creates a matrix that translates to the specified amount.
        /// </summary>
        /// <param name="pTranslation">Translation.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 Translation(BBVector3 pTranslation)
        {
            BBMatrix44 lOverlayMatrix = BBMatrix44.Identity;
            lOverlayMatrix.M41 = pTranslation.X;
            lOverlayMatrix.M42 = pTranslation.Y;
            lOverlayMatrix.M43 = pTranslation.Z;
            lOverlayMatrix.M44 = 1;

            return lOverlayMatrix;
        }

        /// <summary>
        /// Creates a new matrix that is the result of multiplying two specified matrices.
        /// </summary>
        /// <param name="m1">Matrix1.</param>
        /// <param name="m2">Matrix2.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 operator *(BBMatrix44 m1, BBMatrix44 m2)
        {
            BBMatrix44 mtxOut = new BBMatrix44();

            #region matrixmultiply

            mtxOut = new BBMatrix44();
            // The result starts at all zeros and accumulates row i of m1 times column k of m2.
            // With row vectors, v * (m1 * m2) applies m1 first, then m2.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        mtxOut[i, k] += m1[i, j] * m2[j, k];
                    }
                }
            }
            #endregion

            return mtxOut;
        }

        /// <summary>
        /// Creates a matrix from its yaw, pitch and roll.
        /// </summary>
        /// <param name="yaw"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 RotationYawPitchRoll(double yaw, double pitch, double roll)
        {
            BBQuaternion quat = new BBQuaternion();
            // Each angle is halved because a quaternion encodes a rotation by its half angle. Yaw
            // alone gives (0, sin(yaw/2), 0, cos(yaw/2)), a turn about Y. Pitch alone turns about
            // X, and roll alone about Z.
            double v1 = ((double)roll * 0.5f);
            double v2 = ((double)Math.Sin(v1));
            double v3 = ((double)Math.Cos(v1));
            double v4 = ((double)pitch * 0.5f);
            double v5 = ((double)Math.Sin(v4));
            double v6 = ((double)Math.Cos(v4));
            double v7 = ((double)yaw * 0.5f);
            double v8 = ((double)Math.Sin(v7));
            double v9 = ((double)Math.Cos(v7));
            quat.X = (double)(v9 * v5 * v3 + v8 * v6 * v2);
            quat.Y = (double)(v8 * v6 * v3 - v9 * v5 * v2);
            quat.Z = (double)(v9 * v6 * v2 - v8 * v5 * v3);
            quat.W = (double)(v9 * v6 * v3 + v8 * v5 * v2);

            return BBMatrix44.RotationQuaternion(quat);
        }

        /// <summary>
        /// Creates a matrix from a quaternion.
        /// </summary>
        /// <param name="quaternion"></param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 RotationQuaternion(BBQuaternion quaternion)
        {
            BBMatrix44 matrix = new BBMatrix44();
            // The formula assumes a unit quaternion; any other length produces a matrix that also
            // scales and skews. The layout is the row-vector (transposed) form.
            double v1 = quaternion.X * quaternion.X;
            double v2 = quaternion.Y * quaternion.Y;
            double v3 = quaternion.Z * quaternion.Z;
            double v4 = quaternion.X * quaternion.Y;
            double v5 = quaternion.Z * quaternion.W;
            double v6 = quaternion.Z * quaternion.X;
            double v7 = quaternion.Y * quaternion.W;
            double v8 = quaternion.Y * quaternion.Z;
            double v9 = quaternion.X * quaternion.W;
            matrix.M11 = (double)(1.0 - 2.0 * (v2 + v3));
            matrix.M12 = (double)(2.0 * (v4 + v5));
            matrix.M13 = (double)(2.0 * (v6 - v7));
            matrix.M14 = (double)(0.0);
            matrix.M21 = (double)(2.0 * (v4 - v5));
            matrix.M22 = (double)(1.0 - 2.0 * (v3 + v1));
            matrix.M23 = (double)(2.0 * (v8 + v9));
            matrix.M24 = (double)(0.0);
            matrix.M31 = (double)(2.0 * (v6 + v7));
            matrix.M32 = (double)(2.0 * (v8 - v9));
            matrix.M33 = (double)(1.0 - 2.0 * (v2 + v1));
            matrix.M34 = (double)(0.0);
            matrix.M41 = (double)(0.0);
            matrix.M42 = (double)(0.0);
            matrix.M43 = (double)(0.0);
            matrix.M44 = (double)(1.0);

            return matrix;
        }

        /// <summary>
        /// Creates a matrix for rotating about the x-axis.
        /// </summary>
        /// <param name="pAngleRadians">Angle of rotation, in radians.</param>
        /// <returns>BBMatrix44</returns>
        public static BBMatrix44 RotationX(double pAngleRadians)
        {
            BBMatrix44 result = BBMatrix44.Identity;
            // At pi/2 this gives M22 = 0, M23 = 1 and M32 = -1, so the row vector (0, 1, 0) maps
            // to (0, 0, 1): Y turns toward Z.
            result.M22 = Math.Cos(pAngleRadians);
            result.M23 = Math.Sin(pAngleRadians);
            result.M32 = -result.M23;
            result.M33 = result.M22;

            return result;
        }

        /// <summary>
        /// Creates a matrix for rotating about the y-axis.
        /// </summary>
        /// <param name="pAngleRadians"></param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 RotationY(double pAngleRadians)
        {
            BBMatrix44 result = BBMatrix44.Identity;
            // The sine signs are swapped relative to RotationX. At pi/2 the Z axis (0, 0, 1) maps
            // to (1, 0, 0).
            result.M11 = Math.Cos(pAngleRadians);
            result.M13 = -Math.Sin(pAngleRadians);
            result.M31 = -result.M13;
            result.M33 = result.M11;

            return result;
        }

        /// <summary>
        /// Creates a matrix for rotating about the z-axis.
        /// </summary>
        /// <param name="pAngleRadians">Angle of rotation, in radians.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 RotationZ(double pAngleRadians)
        {
            BBMatrix44 result = BBMatrix44.Identity;
            // At pi/2 the X axis (1, 0, 0) maps to (0, 1, 0).
            result.M11 = Math.Cos(pAngleRadians);
            result.M12 = Math.Sin(pAngleRadians);
            result.M21 = -result.M12;
            result.M22 = result.M11;

            return result;
        }

        /// <summary>
        /// Creates a matrix for rotating about the specified axis.
        /// </summary>
        /// <param name="pAxis">Axis of rotation.</param>
        /// <param name="pAngleRadians">Angle of rotation, in radians.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 RotationAxis(BBVector3 pAxis, double pAngleRadians)
        {
            // Normalizing here lets the caller pass an axis of any non-zero length. The formula
            // below is only a rotation for a unit axis.
            pAxis.Normalize();
            double X = pAxis.X;
            double Y = pAxis.Y;
            double Z = pAxis.Z;
            double cos = (double)System.Math.Cos((double)pAngleRadians);
            double sin = (double)System.Math.Sin((double)pAngleRadians);
            double invcos = (double)(1.0 - cos);

            BBMatrix44 result = BBMatrix44.Identity;
            // The Z * sin term is added in M12 and subtracted in M21, which is the row-vector
            // transpose. Only the upper 3x3 is written; row 4 and column 4 keep their identity
            // values.
            result.M11 = (double)(X * X * (invcos)) + cos;
            result.M21 = (double)(X * Y * (invcos)) - (Z * sin);
            result.M31 = (double)(X * Z * (invcos)) + (Y * sin);

            result.M12 = (double)(Y * X * (invcos)) + (Z * sin);
            result.M22 = (double)(Y * Y * (invcos)) + cos;
            result.M32 = (double)(Y * Z * (invcos)) - (X * sin);

            result.M13 = (double)(Z * X * (invcos)) - (Y * sin);
            result.M23 = (double)(Z * Y * (invcos)) + (X * sin);
            result.M33 = (double)(Z * Z * (invcos)) + cos;

            return result;
        }

        /// <summary>
        /// Creates a left-handed, look-at view matrix.
        /// </summary>
        /// <param name="eye">The position of the viewer's eye.</param>
        /// <param name="at">The camera look-at target.</param>
        /// <param name="up">The camera's up vector.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 LookAtLH(BBVector3 eye, BBVector3 at, BBVector3 up)
        {
            // at must differ from eye, and up must not be parallel to the view direction.
            // Otherwise a cross product below has zero length and the basis degenerates.
            BBVector3 vectorForward = at - eye;
            vectorForward.Normalize();

            // This is the right axis. The operand order (up, forward) yields a left-handed basis.
            BBVector3 v = BBVector3.Cross(up, vectorForward);
            v.Normalize();

            // This is already unit length: the cross product of two orthogonal unit vectors needs
            // no normalize.
            BBVector3 u = BBVector3.Cross(vectorForward, v);

            // The basis vectors fill the columns, making the 3x3 part the inverse of the camera
            // rotation, and row 4 moves the eye to the origin. Example: eye (0, 0, -5), at origin,
            // up (0, 1, 0) gives forward (0, 0, 1), right (1, 0, 0) and M43 = 5, so the target
            // lands at view z = 5.
            return new BBMatrix44
            {
                M11 = v.X,
                M12 = u.X,
                M13 = vectorForward.X,
                M14 = 0.0,
                M21 = v.Y,
                M22 = u.Y,
                M23 = vectorForward.Y,
                M24 = 0.0,
                M31 = v.Z,
                M32 = u.Z,
                M33 = vectorForward.Z,
                M34 = 0.0,
                M41 = -1.0 * BBVector3.Dot(v, eye),
                M42 = -1.0 * BBVector3.Dot(u, eye),
                M43 = -1.0 * BBVector3.Dot(vectorForward, eye),
                M44 = 1.0
            };
        }

        /// <summary>
        /// Determines whether two specified BBMatrix44 objects have different values.
        /// </summary>
        /// <param name="m1">Matrix1.</param>
        /// <param name="m2">Matrix2.</param>
        /// <returns><c>true</c> if m1 and m2 are not equal, <c>false</c> if m1 and m2 are equal.</returns>
        public static bool operator !=(BBMatrix44 m1, BBMatrix44 m2)
        {
            return (m1 == m2 ? false : true);
        }

        /// <summary>
        /// Determines whether two specified BBMatrix44 objects have the same value.
        /// </summary>
        /// <param name="m1">Matrix1.</param>
        /// <param name="m2">Matrix2.</param>
        /// <returns><c>true</c> if m1 and m2 are equal, <c>false</c> if m1 and m2 are not equal.</returns>
        public static bool operator ==(BBMatrix44 m1, BBMatrix44 m2)
        {
            // This is an exact component comparison with no tolerance. A matrix holding NaN is not
            // equal to itself.
            return (m1.M11 == m2.M11 && m1.M12 == m2.M12 && m1.M13 == m2.M13 && m1.M14 == m2.M14 &&
                    m1.M21 == m2.M21 && m1.M22 == m2.M22 && m1.M23 == m2.M23 && m1.M24 == m2.M24 &&
                    m1.M31 == m2.M31 && m1.M32 == m2.M32 && m1.M33 == m2.M33 && m1.M34 == m2.M34 &&
                    m1.M41 == m2.M41 && m1.M42 == m2.M42 && m1.M43 == m2.M43 && m1.M44 == m2.M44);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the matrix.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns><c>true</c> if the Object is equal to this matrix, <c>false</c> if the Object is not equal to this matrix.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is BBMatrix44))
                return false;
            return (this == (BBMatrix44)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Calculates the determinant of this matrix.
        /// </summary>
        /// <returns>Determinant value.</returns>
        public double Determinant()
        {
            // det0..det5 are the 2x2 minors of rows 3 and 4. The return value is the cofactor
            // expansion along row 1.
            double det0 = (M33 * M44) - (M34 * M43);
            double det1 = (M32 * M44) - (M34 * M42);
            double det2 = (M32 * M43) - (M33 * M42);
            double det3 = (M31 * M44) - (M34 * M41);
            double det4 = (M31 * M43) - (M33 * M41);
            double det5 = (M31 * M42) - (M32 * M41);

            return (M11 * ((M22 * det0) - (M23 * det1) + (M24 * det2)))
                  - (M12 * ((M21 * det0) - (M23 * det3) + (M24 * det4)))
                  + (M13 * ((M21 * det1) - (M22 * det3) + (M24 * det5)))
                  - (M14 * ((M21 * det2) - (M22 * det4) + (M23 * det5)));
        }

        /// <summary>
        /// Returns a new matrix that is the result of a linearly interpolating between two matrices.
        /// </summary>
        /// <param name="m1">Matrix.</param>
        /// <param name="m2">Matrix.</param>
        /// <param name="pPercent">Interpolation value. Must be on the range [0, 1].</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 Lerp(BBMatrix44 m1, BBMatrix44 m2, float pPercent)
        {
            // This is an element-wise blend: 0 returns m1, 1 returns m2, and values outside that
            // range extrapolate. The midpoint of two rotations is generally not a rotation itself.
            // 1f - pPercent is computed in float before widening.
            return new BBMatrix44
            {
                M11 = m1.M11 * (1f - pPercent) + m2.M11 * pPercent,
                M12 = m1.M12 * (1f - pPercent) + m2.M12 * pPercent,
                M13 = m1.M13 * (1f - pPercent) + m2.M13 * pPercent,
                M14 = m1.M14 * (1f - pPercent) + m2.M14 * pPercent,
                M21 = m1.M21 * (1f - pPercent) + m2.M21 * pPercent,
                M22 = m1.M22 * (1f - pPercent) + m2.M22 * pPercent,
                M23 = m1.M23 * (1f - pPercent) + m2.M23 * pPercent,
                M24 = m1.M24 * (1f - pPercent) + m2.M24 * pPercent,
                M31 = m1.M31 * (1f - pPercent) + m2.M31 * pPercent,
                M32 = m1.M32 * (1f - pPercent) + m2.M32 * pPercent,
                M33 = m1.M33 * (1f - pPercent) + m2.M33 * pPercent,
                M34 = m1.M34 * (1f - pPercent) + m2.M34 * pPercent,
                M41 = m1.M41 * (1f - pPercent) + m2.M41 * pPercent,
                M42 = m1.M42 * (1f - pPercent) + m2.M42 * pPercent,
                M43 = m1.M43 * (1f - pPercent) + m2.M43 * pPercent,
                M44 = m1.M44 * (1f - pPercent) + m2.M44 * pPercent
            };
        }

        /// <summary>
        /// Decomposes this matrix into is scale, rotation and translation.
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="rotation"></param>
        /// <param name="translation"></param>
        public void Decompose(out BBVector3 scale, out BBQuaternion rotation, out BBVector3 translation)
        {
            // Assumes an affine matrix with no shear or perspective. Translation is row 4, and
            // each of the first three rows is a scaled basis vector.
            translation = new BBVector3();
            translation.X = M41;
            translation.Y = M42;
            translation.Z = M43;

            // Row lengths are the scale factors, so they are never negative; for a mirrored matrix
            // the reflection stays in the matrix passed to RotationMatrix. A zero-length row makes
            // the divisions below produce NaN or infinity.
            double magnitude = (double)Math.Sqrt((M11 * M11 + M12 * M12 + M13 * M13));
            scale = new BBVector3();
            scale.X = magnitude;
            magnitude = (double)Math.Sqrt((M21 * M21 + M22 * M22 + M23 * M23));
            scale.Y = magnitude;
            magnitude = (double)Math.Sqrt((M31 * M31 + M32 * M32 + M33 * M33));
            scale.Z = magnitude;

            // Starting from identity leaves row 4 and column 4 at identity values, so only the
            // normalized 3x3 differs.
            BBMatrix44 rotate = BBMatrix44.Identity;
            rotate.M11 = M11 / scale.X;
            rotate.M12 = M12 / scale.X;
            rotate.M13 = M13 / scale.X;
            rotate.M21 = M21 / scale.Y;
            rotate.M22 = M22 / scale.Y;
            rotate.M23 = M23 / scale.Y;
            rotate.M31 = M31 / scale.Z;
            rotate.M32 = M32 / scale.Z;
            rotate.M33 = M33 / scale.Z;

            rotation = BBQuaternion.RotationMatrix(rotate);
        }

        /// <summary>
        /// Creates a matrix for projecting 2D or 3D coordinates into orthographic space.
        /// </summary>
        /// <param name="pLeft">Minimum X value of the view volume.</param>
        /// <param name="pRight">Maximum X value of the view volume.</param>
        /// <param name="pBottom">Minimum Y value of the view volume.</param>
        /// <param name="pTop">Maximum Y value of the view volume.</param>
        /// <param name="pZNear">Minimum Z-value of the view volume.</param>
        /// <param name="pZFar">Maximum Z-value of the view volume.</param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 OrthoOffCenterLH(float pLeft, float pRight, float pBottom, float pTop, float pZNear, float pZFar)
        {
            BBMatrix44 mtx = BBMatrix44.Identity;

            // Maps x in [left, right] and y in [bottom, top] to [-1, 1], and z in [near, far] to
            // [0, 1]. Example: left 0, right 800 gives M11 = 0.0025 and M41 = -1, so x = 0 maps to
            // -1 and x = 800 maps to 1. The arithmetic runs in float before being stored as
            // double, and equal bounds give non-finite entries.
            mtx.M11 = 2 / (pRight - pLeft);
            mtx.M22 = 2 / (pTop - pBottom);
            mtx.M33 = 1 / (pZFar - pZNear);
            mtx.M41 = (pLeft + pRight) / (pLeft - pRight);
            mtx.M42 = (pTop + pBottom) / (pBottom - pTop);
            // Example for z: near 1, far 11 gives M33 = 0.1 and M43 = -0.1, so z = 1 maps to 0 and
            // z = 11 maps to 1.
            mtx.M43 = pZNear / (pZNear - pZFar);

            return mtx;
        }

        /// <summary>
        /// Creates a new left-handed orthographic projection matrix.
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pZNear"></param>
        /// <param name="pZFar"></param>
        /// <returns>BBMatrix44.</returns>
        public static BBMatrix44 OrthoLH(float pWidth, float pHeight, float pZNear, float pZFar)
        {
            BBMatrix44 mtx = BBMatrix44.Identity;
            // Same as OrthoOffCenterLH with the volume centered on the view axis, so no x or y
            // offset is needed.
            mtx.M11 = 2f / pWidth;
            mtx.M22 = 2f / pHeight;
            mtx.M33 = 1 / (pZFar - pZNear);
            mtx.M43 = pZNear / (pZNear - pZFar);

            return mtx;
        }

        /// <summary>
        /// Creates a new left-handed perspective fov projection matrix.
        /// </summary>
        /// <param name="pFOVY">Field of view in radians.</param>
        /// <param name="pAspect">Aspect ratio.</param>
        /// <param name="pZNear">Z-Near clip plane.</param>
        /// <param name="pZFar">Z-Far clip plane.</param>
        /// <returns>The new matrix.</returns>
        public static BBMatrix44 PerspectiveFovLH(float pFOVY, float pAspect, float pZNear, float pZFar)
        {
            //Xscale 	= Cot(FOV/2) / Aspect
            //Yscale = Cot(FOV/2)
            //ZFar / (ZFar - ZNear)
            //ZNear * zr
            double q = (1.0 / (Math.Tan(pFOVY / 2f)));
            
            // q is cot(FOV / 2); a field of view of pi/2 gives q = 1. The halving is done in
            // float.
            BBMatrix44 mtx = BBMatrix44.Identity;
            mtx.M11 = q / pAspect;
            mtx.M22 = q;
            mtx.M33 = pZFar / (pZFar - pZNear);
            // M34 = 1 with M44 = 0 copies view z into w, so the later divide by w produces the
            // perspective foreshortening.
            mtx.M44 = 0.0;
            mtx.M34 = 1.0;
            // After the divide, z = near maps to 0 and z = far maps to 1. Example: near 1, far 101
            // gives M33 = 1.01 and M43 = -1.01; z = 101 yields (101 * 1.01 - 1.01) / 101 = 1.
            // pZFar must differ from pZNear.
            mtx.M43 = -(pZFar * pZNear) / (pZFar - pZNear);

            return mtx;
        }
    }
}
