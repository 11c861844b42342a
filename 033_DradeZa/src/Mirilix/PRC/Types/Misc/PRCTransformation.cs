/*
 * Reads a PRC transformation record whose Behavior byte is a set of bit flags saying which parts
 * follow. Those parts are folded into two parallel 4x4 matrices: the single-precision SlimDX
 * TransformMatrix and the double-precision matrixValues array. Both use the same row-vector
 * layout, with translation in row 3 and homogeneous coordinates in column 3, so array entry [r, c]
 * matches M(r+1)(c+1). TransformVector and RotateVector read only the double array, and Invert
 * fills both in a new instance. Only the Matrix constructor, Read and Invert set the array, so the
 * vector methods and Invert need an instance built by one of them.
 */
using System;
using SlimDX;

namespace Mirilix.PRC.Types.Misc
{
    public class PRCTransformation
    {
        /// <summary>
        /// Public field rather than a property, so Read can assign and multiply its M entries in
        /// place; assigning to members of a struct returned from a property is not allowed.
        /// </summary>
        public Matrix TransformMatrix;

        /// <summary>
        /// Double-precision copy of the transform, indexed [row, column]; TransformVector,
        /// RotateVector and Invert compute with this array and never with TransformMatrix.
        /// </summary>
        private double[,] matrixValues;

        /// <summary>
        /// Bit flags as Read uses them: 1 translation, 32 non-orthogonal axes, 2 rotation (with 4
        /// swapping the cross-product operands for the third axis), 8 uniform scale, 16 nonuniform
        /// scale, 64 homogeneous coordinates.
        /// </summary>
        private byte behavior;

        private PRCVector3d origin;

        /// <summary>
        /// First axis row; both the non-orthogonal branch and the rotation branch of Read set it.
        /// </summary>
        private PRCVector3d x;

        private PRCVector3d y;

        /// <summary>
        /// Only the non-orthogonal branch sets Z; the rotation branch derives its third axis
        /// locally and leaves Z unset.
        /// </summary>
        private PRCVector3d z;

        /// <summary>
        /// At most one of UniformScale and Scale is read, because Read checks bit 8 before bit 16.
        /// </summary>
        private double uniformScale;

        private PRCVector3d scale;

        /// <summary>
        /// The four homogeneous coordinates fill column 3 of both matrices when bit 64 is set;
        /// otherwise that column stays (0, 0, 0, 1) from the identity.
        /// </summary>
        private double xHomogeneousCoord;

        private double yHomogeneousCoord;

        private double zHomogeneousCoord;

        private double originHomogeneousCoord;

        public byte Behavior
        {
            get
            {
                return this.behavior;
            }
            private set
            {
                this.behavior = value;
            }
        }

        public PRCVector3d Origin
        {
            get
            {
                return this.origin;
            }
            private set
            {
                this.origin = value;
            }
        }

        public PRCVector3d X
        {
            get
            {
                return this.x;
            }
            private set
            {
                this.x = value;
            }
        }

        public PRCVector3d Y
        {
            get
            {
                return this.y;
            }
            private set
            {
                this.y = value;
            }
        }

        public PRCVector3d Z
        {
            get
            {
                return this.z;
            }
            private set
            {
                this.z = value;
            }
        }

        public double UniformScale
        {
            get
            {
                return this.uniformScale;
            }
            private set
            {
                this.uniformScale = value;
            }
        }

        public PRCVector3d Scale
        {
            get
            {
                return this.scale;
            }
            private set
            {
                this.scale = value;
            }
        }

        public double XHomogeneousCoord
        {
            get
            {
                return this.xHomogeneousCoord;
            }
            private set
            {
                this.xHomogeneousCoord = value;
            }
        }

        public double YHomogeneousCoord
        {
            get
            {
                return this.yHomogeneousCoord;
            }
            private set
            {
                this.yHomogeneousCoord = value;
            }
        }

        public double ZHomogeneousCoord
        {
            get
            {
                return this.zHomogeneousCoord;
            }
            private set
            {
                this.zHomogeneousCoord = value;
            }
        }

        public double OriginHomogeneousCoord
        {
            get
            {
                return this.originHomogeneousCoord;
            }
            private set
            {
                this.originHomogeneousCoord = value;
            }
        }

        /// <summary>
        /// Leaves TransformMatrix all zeros and matrixValues null; Read and Invert start from this
        /// and then fill both in.
        /// </summary>
        public PRCTransformation()
        { }

        /// <summary>
        /// Sets TransformMatrix and the double array from it. Every component property keeps its
        /// default.
        /// </summary>
        public PRCTransformation(Matrix pMatrix)
        {
            this.TransformMatrix = pMatrix;
            // The array is filled row by row from M11 to M44, so M41 to M43 land in row 3, the
            // same place Read puts the translation.
            this.matrixValues = new double[4, 4] {
                { pMatrix.M11, pMatrix.M12, pMatrix.M13, pMatrix.M14 },
                { pMatrix.M21, pMatrix.M22, pMatrix.M23, pMatrix.M24 },
                { pMatrix.M31, pMatrix.M32, pMatrix.M33, pMatrix.M34 },
                { pMatrix.M41, pMatrix.M42, pMatrix.M43, pMatrix.M44 }
            };
        }

        /// <summary>
        /// Reads the Behavior byte and then only the fields its bits select, in the fixed order
        /// translation, axes, scale, homogeneous coordinates, and applies each to both matrices as
        /// it goes. With pIs2D set, most entries that involve the third axis are not written and
        /// keep their identity values. Example: Behavior 9 (bits 1 and 8) with translation (5, 0,
        /// 0) and UniformScale 2 gives a diagonal of 2, 2, 2, 1 and row 3 of (5, 0, 0, 1).
        /// </summary>
        public static PRCTransformation Read(PRCReader prcReader, bool pIs2D = false)
        {
            prcReader.Indent("Transformation");
            PRCTransformation prctransformation = new PRCTransformation();
            prctransformation.Behavior = prcReader.ReadCharacter("Behavior");
            // A default Matrix is all zeros; starting from the identity means absent flags leave a
            // neutral part, and the scale branches below have nonzero diagonal entries to
            // multiply.
            prctransformation.TransformMatrix = Matrix.Identity;
            // new double[4, 4] is all zeros, so the loop sets the diagonal to 1 to match
            // TransformMatrix.
            prctransformation.matrixValues = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                prctransformation.matrixValues[i, i] = 1.0;
            }
            // Translation goes into row 3, which the vector methods add after the multiplication;
            // the scale branches later touch only the upper 3x3 block, so the translation is never
            // scaled.
            if ((prctransformation.Behavior & 1) != 0)
            {
                prctransformation.Origin = PRCVector3d.Read(prcReader, "translation");
                prctransformation.matrixValues[3, 0] = prctransformation.Origin.X;
                prctransformation.matrixValues[3, 1] = prctransformation.Origin.Y;
                // In 2D the Z translation is not stored, so array entry [3, 2] stays 0.
                if (!pIs2D)
                {
                    prctransformation.matrixValues[3, 2] = prctransformation.Origin.Z;
                }
                // Each value is cast to float for the SlimDX matrix, so TransformMatrix can differ
                // from matrixValues by rounding.
                prctransformation.TransformMatrix.M41 = (float)prctransformation.Origin.X;
                prctransformation.TransformMatrix.M42 = (float)prctransformation.Origin.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M43 = (float)prctransformation.Origin.Z;
                }
            }
            // Bit 32 is checked before bit 2, so when both are set only the three non-orthogonal
            // axes are read and no rotation fields are consumed.
            if ((prctransformation.Behavior & 32) != 0)
            {
                // Each axis becomes a row, X in row 0, Y in row 1 and Z in row 2, so a row vector
                // times the matrix sums the axes weighted by the vector's components.
                prctransformation.X = PRCVector3d.Read(prcReader, "NonOrtho.x");
                prctransformation.Y = PRCVector3d.Read(prcReader, "NonOrtho.y");
                prctransformation.Z = PRCVector3d.Read(prcReader, "NonOrtho.z");
                prctransformation.TransformMatrix.M11 = (float)prctransformation.X.X;
                prctransformation.TransformMatrix.M12 = (float)prctransformation.X.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M13 = (float)prctransformation.X.Z;
                }
                prctransformation.TransformMatrix.M21 = (float)prctransformation.Y.X;
                prctransformation.TransformMatrix.M22 = (float)prctransformation.Y.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M23 = (float)prctransformation.Y.Z;
                }
                prctransformation.TransformMatrix.M31 = (float)prctransformation.Z.X;
                prctransformation.TransformMatrix.M32 = (float)prctransformation.Z.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M33 = (float)prctransformation.Z.Z;
                }
                prctransformation.matrixValues[0, 0] = prctransformation.X.X;
                prctransformation.matrixValues[0, 1] = prctransformation.X.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[0, 2] = prctransformation.X.Z;
                }
                prctransformation.matrixValues[1, 0] = prctransformation.Y.X;
                prctransformation.matrixValues[1, 1] = prctransformation.Y.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[1, 2] = prctransformation.Y.Z;
                }
                prctransformation.matrixValues[2, 0] = prctransformation.Z.X;
                prctransformation.matrixValues[2, 1] = prctransformation.Z.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 2] = prctransformation.Z.Z;
                }
            }
            else if ((prctransformation.Behavior & 2) != 0)
            {
                // Only two axes come from the stream; the third is derived from them below.
                prctransformation.X = PRCVector3d.Read(prcReader, "rotation.x");
                prctransformation.Y = PRCVector3d.Read(prcReader, "rotation.y");
                PRCVector3d prcvector3d;
                // Bit 4 reverses the operand order of CrossProduct, Y then X instead of X then Y.
                if ((prctransformation.Behavior & 4) != 0)
                {
                    prcvector3d = PRCVector3d.CrossProduct(prctransformation.Y, prctransformation.X);
                }
                else
                {
                    prcvector3d = PRCVector3d.CrossProduct(prctransformation.X, prctransformation.Y);
                }
                // The derived axis is normalized, while X and Y are used exactly as read.
                prcvector3d.Normalize();
                // The derived axis goes only to the reader's output and into the matrices; it is
                // not kept in the Z property.
                prcReader.WriteString("rotation.z: " + prcvector3d.ToString());
                prctransformation.TransformMatrix.M11 = (float)prctransformation.X.X;
                prctransformation.TransformMatrix.M12 = (float)prctransformation.X.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M13 = (float)prctransformation.X.Z;
                }
                prctransformation.TransformMatrix.M21 = (float)prctransformation.Y.X;
                prctransformation.TransformMatrix.M22 = (float)prctransformation.Y.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M23 = (float)prctransformation.Y.Z;
                }
                prctransformation.TransformMatrix.M31 = (float)prcvector3d.X;
                prctransformation.TransformMatrix.M32 = (float)prcvector3d.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M33 = (float)prcvector3d.Z;
                }
                prctransformation.matrixValues[0, 0] = prctransformation.X.X;
                prctransformation.matrixValues[0, 1] = prctransformation.X.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[0, 2] = prctransformation.X.Z;
                }
                prctransformation.matrixValues[1, 0] = prctransformation.Y.X;
                prctransformation.matrixValues[1, 1] = prctransformation.Y.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[1, 2] = prctransformation.Y.Z;
                }
                prctransformation.matrixValues[2, 0] = prcvector3d.X;
                prctransformation.matrixValues[2, 1] = prcvector3d.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 2] = prcvector3d.Z;
                }
            }
            // Bit 8 wins over bit 16. The uniform factor multiplies the whole upper 3x3 block, so
            // with UniformScale 3 an axis row (0, 1, 0) becomes (0, 3, 0).
            if ((prctransformation.Behavior & 8) != 0)
            {
                prctransformation.UniformScale = prcReader.ReadDouble("UniformScale");
                prctransformation.TransformMatrix.M11 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M21 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M31 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M12 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M22 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M32 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M13 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M23 *= (float)prctransformation.UniformScale;
                prctransformation.TransformMatrix.M33 *= (float)prctransformation.UniformScale;
                prctransformation.matrixValues[0, 0] *= prctransformation.UniformScale;
                prctransformation.matrixValues[1, 0] *= prctransformation.UniformScale;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 0] *= prctransformation.UniformScale;
                }
                prctransformation.matrixValues[0, 1] *= prctransformation.UniformScale;
                prctransformation.matrixValues[1, 1] *= prctransformation.UniformScale;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 1] *= prctransformation.UniformScale;
                }
                prctransformation.matrixValues[0, 2] *= prctransformation.UniformScale;
                prctransformation.matrixValues[1, 2] *= prctransformation.UniformScale;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 2] *= prctransformation.UniformScale;
                }
            }
            else if ((prctransformation.Behavior & 16) != 0)
            {
                // Nonuniform scale multiplies whole rows: row 0 by Scale.X, row 1 by Scale.Y and
                // row 2 by Scale.Z, so each axis row is stretched by its own factor. In 2D row 2
                // is left as is.
                prctransformation.Scale = PRCVector3d.Read(prcReader, "nonuniformscale");
                prctransformation.TransformMatrix.M11 *= (float)prctransformation.Scale.X;
                prctransformation.TransformMatrix.M12 *= (float)prctransformation.Scale.X;
                prctransformation.TransformMatrix.M13 *= (float)prctransformation.Scale.X;
                prctransformation.TransformMatrix.M21 *= (float)prctransformation.Scale.Y;
                prctransformation.TransformMatrix.M22 *= (float)prctransformation.Scale.Y;
                prctransformation.TransformMatrix.M23 *= (float)prctransformation.Scale.Y;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M31 *= (float)prctransformation.Scale.Z;
                    prctransformation.TransformMatrix.M32 *= (float)prctransformation.Scale.Z;
                    prctransformation.TransformMatrix.M33 *= (float)prctransformation.Scale.Z;
                }
                prctransformation.matrixValues[0, 0] *= prctransformation.Scale.X;
                prctransformation.matrixValues[0, 1] *= prctransformation.Scale.X;
                prctransformation.matrixValues[0, 2] *= prctransformation.Scale.X;
                prctransformation.matrixValues[1, 0] *= prctransformation.Scale.Y;
                prctransformation.matrixValues[1, 1] *= prctransformation.Scale.Y;
                prctransformation.matrixValues[1, 2] *= prctransformation.Scale.Y;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[2, 0] *= prctransformation.Scale.Z;
                    prctransformation.matrixValues[2, 1] *= prctransformation.Scale.Z;
                    prctransformation.matrixValues[2, 2] *= prctransformation.Scale.Z;
                }
            }
            // Bit 64 overwrites column 3, which TransformVector uses for its divisor; in 2D the
            // [3, 3] corner stays 1.
            if ((prctransformation.Behavior & 64) != 0)
            {
                prctransformation.XHomogeneousCoord = prcReader.ReadDouble("XHomogeneousCoord");
                prctransformation.YHomogeneousCoord = prcReader.ReadDouble("YHomogeneousCoord");
                prctransformation.ZHomogeneousCoord = prcReader.ReadDouble("ZHomogeneousCoord");
                prctransformation.OriginHomogeneousCoord = prcReader.ReadDouble("OriginHomogeneousCoord");
                prctransformation.TransformMatrix.M14 = (float)prctransformation.XHomogeneousCoord;
                prctransformation.TransformMatrix.M24 = (float)prctransformation.YHomogeneousCoord;
                prctransformation.TransformMatrix.M34 = (float)prctransformation.ZHomogeneousCoord;
                if (!pIs2D)
                {
                    prctransformation.TransformMatrix.M44 = (float)prctransformation.OriginHomogeneousCoord;
                }
                prctransformation.matrixValues[0, 3] = prctransformation.XHomogeneousCoord;
                prctransformation.matrixValues[1, 3] = prctransformation.YHomogeneousCoord;
                prctransformation.matrixValues[2, 3] = prctransformation.ZHomogeneousCoord;
                if (!pIs2D)
                {
                    prctransformation.matrixValues[3, 3] = prctransformation.OriginHomogeneousCoord;
                }
            }
            prcReader.Dedent("Transformation");
            return prctransformation;
        }

        /// <summary>
        /// Treats pVector as the row vector (X, Y, Z, 1), multiplies it by matrixValues and divides
        /// the first three results by the fourth. With the example from Read (translation (5, 0,
        /// 0), scale 2), (1, 1, 1) becomes (7, 2, 2) over a divisor of 1. A divisor of 0 does not
        /// throw, because double division yields infinity or NaN.
        /// </summary>
        public PRCVector3d TransformVector(PRCVector3d pVector)
        {
            double num = pVector.X * this.matrixValues[0, 0] + pVector.Y * this.matrixValues[1, 0] + pVector.Z * this.matrixValues[2, 0] + this.matrixValues[3, 0];
            double num2 = pVector.X * this.matrixValues[0, 1] + pVector.Y * this.matrixValues[1, 1] + pVector.Z * this.matrixValues[2, 1] + this.matrixValues[3, 1];
            double num3 = pVector.X * this.matrixValues[0, 2] + pVector.Y * this.matrixValues[1, 2] + pVector.Z * this.matrixValues[2, 2] + this.matrixValues[3, 2];
            double num4 = pVector.X * this.matrixValues[0, 3] + pVector.Y * this.matrixValues[1, 3] + pVector.Z * this.matrixValues[2, 3] + this.matrixValues[3, 3];
            return new PRCVector3d(num / num4, num2 / num4, num3 / num4);
        }

        /// <summary>
        /// Multiplies by the upper 3x3 block only and skips the translation row and the homogeneous
        /// column, so it maps directions. Scale folded in by Read still applies: with the same
        /// example, (1, 1, 1) gives (2, 2, 2).
        /// </summary>
        public PRCVector3d RotateVector(PRCVector3d pVector)
        {
            double num = pVector.X * this.matrixValues[0, 0] + pVector.Y * this.matrixValues[1, 0] + pVector.Z * this.matrixValues[2, 0];
            double num2 = pVector.X * this.matrixValues[0, 1] + pVector.Y * this.matrixValues[1, 1] + pVector.Z * this.matrixValues[2, 1];
            double num3 = pVector.X * this.matrixValues[0, 2] + pVector.Y * this.matrixValues[1, 2] + pVector.Z * this.matrixValues[2, 2];
            return new PRCVector3d(num, num2, num3);
        }

        /// <summary>
        /// Returns a new instance holding inverses of both matrices; Behavior and the component
        /// properties of the result keep their defaults.
        /// </summary>
        public PRCTransformation Invert()
        {
            PRCTransformation prctransformation = new PRCTransformation();
            // Assigning copies the struct, so the Invert call below works on the new instance's
            // own matrix and not on this one's.
            prctransformation.TransformMatrix = this.TransformMatrix;
            prctransformation.TransformMatrix.Invert();
            // The inverse is built by Laplace expansion: num to num6 are the 2x2 determinants of
            // rows 0 and 1 for each pair of columns, and num7 to num12 are those of rows 2 and 3.
            // Combining them gives the determinant num13 and every cofactor.
            double num = this.matrixValues[0, 0] * this.matrixValues[1, 1] - this.matrixValues[1, 0] * this.matrixValues[0, 1];
            double num2 = this.matrixValues[0, 0] * this.matrixValues[1, 2] - this.matrixValues[1, 0] * this.matrixValues[0, 2];
            double num3 = this.matrixValues[0, 0] * this.matrixValues[1, 3] - this.matrixValues[1, 0] * this.matrixValues[0, 3];
            double num4 = this.matrixValues[0, 1] * this.matrixValues[1, 2] - this.matrixValues[1, 1] * this.matrixValues[0, 2];
            double num5 = this.matrixValues[0, 1] * this.matrixValues[1, 3] - this.matrixValues[1, 1] * this.matrixValues[0, 3];
            double num6 = this.matrixValues[0, 2] * this.matrixValues[1, 3] - this.matrixValues[1, 2] * this.matrixValues[0, 3];
            double num7 = this.matrixValues[2, 2] * this.matrixValues[3, 3] - this.matrixValues[3, 2] * this.matrixValues[2, 3];
            double num8 = this.matrixValues[2, 1] * this.matrixValues[3, 3] - this.matrixValues[3, 1] * this.matrixValues[2, 3];
            double num9 = this.matrixValues[2, 1] * this.matrixValues[3, 2] - this.matrixValues[3, 1] * this.matrixValues[2, 2];
            double num10 = this.matrixValues[2, 0] * this.matrixValues[3, 3] - this.matrixValues[3, 0] * this.matrixValues[2, 3];
            double num11 = this.matrixValues[2, 0] * this.matrixValues[3, 2] - this.matrixValues[3, 0] * this.matrixValues[2, 2];
            double num12 = this.matrixValues[2, 0] * this.matrixValues[3, 1] - this.matrixValues[3, 0] * this.matrixValues[2, 1];
            double num13 = num * num7 - num2 * num8 + num3 * num9 + num4 * num10 - num5 * num11 + num6 * num12;
            // Only an exact zero determinant throws; a determinant near zero passes and gives very
            // large entries. For the identity the determinant is 1 and the result equals the
            // input.
            if (num13 == 0.0)
            {
                throw new Exception("matrix not invertable");
            }
            // The reciprocal of the determinant scales each cofactor below, which turns the
            // adjugate into the inverse.
            double num14 = 1.0 / num13;
            prctransformation.matrixValues = new double[4, 4];
            prctransformation.matrixValues[0, 0] = (this.matrixValues[1, 1] * num7 - this.matrixValues[1, 2] * num8 + this.matrixValues[1, 3] * num9) * num14;
            prctransformation.matrixValues[0, 1] = (-this.matrixValues[0, 1] * num7 + this.matrixValues[0, 2] * num8 - this.matrixValues[0, 3] * num9) * num14;
            prctransformation.matrixValues[0, 2] = (this.matrixValues[3, 1] * num6 - this.matrixValues[3, 2] * num5 + this.matrixValues[3, 3] * num4) * num14;
            prctransformation.matrixValues[0, 3] = (-this.matrixValues[2, 1] * num6 + this.matrixValues[2, 2] * num5 - this.matrixValues[2, 3] * num4) * num14;
            prctransformation.matrixValues[1, 0] = (-this.matrixValues[1, 0] * num7 + this.matrixValues[1, 2] * num10 - this.matrixValues[1, 3] * num11) * num14;
            prctransformation.matrixValues[1, 1] = (this.matrixValues[0, 0] * num7 - this.matrixValues[0, 2] * num10 + this.matrixValues[0, 3] * num11) * num14;
            prctransformation.matrixValues[1, 2] = (-this.matrixValues[3, 0] * num6 + this.matrixValues[3, 2] * num3 - this.matrixValues[3, 3] * num2) * num14;
            prctransformation.matrixValues[1, 3] = (this.matrixValues[2, 0] * num6 - this.matrixValues[2, 2] * num3 + this.matrixValues[2, 3] * num2) * num14;
            prctransformation.matrixValues[2, 0] = (this.matrixValues[1, 0] * num8 - this.matrixValues[1, 1] * num10 + this.matrixValues[1, 3] * num12) * num14;
            prctransformation.matrixValues[2, 1] = (-this.matrixValues[0, 0] * num8 + this.matrixValues[0, 1] * num10 - this.matrixValues[0, 3] * num12) * num14;
            prctransformation.matrixValues[2, 2] = (this.matrixValues[3, 0] * num5 - this.matrixValues[3, 1] * num3 + this.matrixValues[3, 3] * num) * num14;
            prctransformation.matrixValues[2, 3] = (-this.matrixValues[2, 0] * num5 + this.matrixValues[2, 1] * num3 - this.matrixValues[2, 3] * num) * num14;
            prctransformation.matrixValues[3, 0] = (-this.matrixValues[1, 0] * num9 + this.matrixValues[1, 1] * num11 - this.matrixValues[1, 2] * num12) * num14;
            prctransformation.matrixValues[3, 1] = (this.matrixValues[0, 0] * num9 - this.matrixValues[0, 1] * num11 + this.matrixValues[0, 2] * num12) * num14;
            prctransformation.matrixValues[3, 2] = (-this.matrixValues[3, 0] * num4 + this.matrixValues[3, 1] * num2 - this.matrixValues[3, 2] * num) * num14;
            prctransformation.matrixValues[3, 3] = (this.matrixValues[2, 0] * num4 - this.matrixValues[2, 1] * num2 + this.matrixValues[2, 2] * num) * num14;
            return prctransformation;
        }
    }
}
