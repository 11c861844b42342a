/*
 * Keeps one PRC transformation in two parallel forms, the TransformMatrix field and the private
 * 4x4 array m_oTransform, laid out alike. Rows 0 to 2 hold the axis vectors, row 3 the translation
 * and column 3 the homogeneous terms, so points are transformed as row vectors times the matrix.
 * Read starts both at identity and fills them from the optional parts named by the Behavior bits,
 * in the order translation, axes, scale, homogeneous terms. TransformVector, RotateVector and the
 * array half of Invert use only m_oTransform, so they need an instance built by Read or the matrix
 * constructor, while Write reads only TransformMatrix.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCTransformation
    {
        /// <summary>
        /// Kept in step with m_oTransform by Read and Invert; TransformVector and RotateVector do
        /// not look at it.
        /// </summary>
        public BBMatrix44   TransformMatrix;
        public byte         Behavior { get; private set; }
        public BBVector3    Origin { get; private set; }
        public BBVector3    X { get; private set; }
        public BBVector3    Y { get; private set; }
        public BBVector3    Z { get; private set; }
        public double       UniformScale { get; private set; }
        public BBVector3    Scale { get; private set; }
        public double       XHomogeneousCoord { get; private set; }
        public double       YHomogeneousCoord { get; private set; }
        public double       ZHomogeneousCoord { get; private set; }
        public double       OriginHomogeneousCoord { get; private set; }
        
        /// <summary>
        /// Indexed [row, column] with the same layout as TransformMatrix, so M23 is [1,2]; it stays
        /// null after the parameterless constructor.
        /// </summary>
        private double[,]   m_oTransform = null;


        // Constructors
        public PRCTransformation()
        {
        }

        /// <summary>
        /// Copies each entry Mrc into [r-1, c-1], so both forms start equal, while Behavior and the
        /// vector properties stay at their defaults.
        /// </summary>
        public PRCTransformation( BBMatrix44 pMatrix )
        {
            this.TransformMatrix = pMatrix;
            this.m_oTransform = new double[4, 4] {
                { pMatrix.M11, pMatrix.M12, pMatrix.M13, pMatrix.M14 },
                { pMatrix.M21, pMatrix.M22, pMatrix.M23, pMatrix.M24 },
                { pMatrix.M31, pMatrix.M32, pMatrix.M33, pMatrix.M34 },
                { pMatrix.M41, pMatrix.M42, pMatrix.M43, pMatrix.M44 }
            };
        }

        public static PRCTransformation Read( PRCReader prcReader, bool pIs2D = false )
        {
            PRCTransformation PRCTRANSF_in = new PRCTransformation();

            prcReader.Indent("Transformation");
            // Bits of Behavior: 0x1 translation, 0x20 general axes, 0x2 rotation with 0x4 choosing
            // the sign of the derived third axis, 0x8 uniform scale, 0x10 per-axis scale, 0x40
            // homogeneous terms. When 0x20 is set 0x2 is ignored, and 0x8 wins over 0x10.
            PRCTRANSF_in.Behavior = prcReader.ReadCharacter("Behavior");
            // Both forms start as identity, so any part whose bit is clear stays unchanged, and a
            // Behavior of 0 reads nothing more and yields the identity.
            PRCTRANSF_in.TransformMatrix = BBMatrix44.Identity;
            PRCTRANSF_in.m_oTransform = new double[4, 4];
            for (int i = 0; i < 4; i++)
                PRCTRANSF_in.m_oTransform[i,i] = 1.0;

            // Translation goes into row 3. In 2D only X and Y are read and Z stays 0, so the
            // stream holds two doubles instead of three.
            if ((PRCTRANSF_in.Behavior & 0x1) != 0) {
                double TranslationX = prcReader.ReadDouble("TranslationX");
                double TranslationY = prcReader.ReadDouble("TranslationY");
                double TranslationZ = 0.0;
                if (!pIs2D)
                    TranslationZ = prcReader.ReadDouble("TranslationZ");
                PRCTRANSF_in.Origin = new BBVector3(TranslationX, TranslationY, TranslationZ );

                PRCTRANSF_in.m_oTransform[3, 0] = PRCTRANSF_in.Origin.X;
                PRCTRANSF_in.m_oTransform[3, 1] = PRCTRANSF_in.Origin.Y;
                if (!pIs2D)
                    PRCTRANSF_in.m_oTransform[3, 2] = PRCTRANSF_in.Origin.Z;

                PRCTRANSF_in.TransformMatrix.M41 = PRCTRANSF_in.Origin.X;
                PRCTRANSF_in.TransformMatrix.M42 = PRCTRANSF_in.Origin.Y;
                if (!pIs2D)
                    PRCTRANSF_in.TransformMatrix.M43 = PRCTRANSF_in.Origin.Z;
            }

            // The general frame stores the axes as read, without normalising them, and they
            // replace rows 0 to 2. In 2D the third axis is not read and the Z components of X and
            // Y are not copied, so those entries keep their identity value of 0.
            if ((PRCTRANSF_in.Behavior & 0x20) != 0) {
                PRCTRANSF_in.X = prcReader.ReadPoint3D("NonOrtho.x");
                PRCTRANSF_in.Y = prcReader.ReadPoint3D("NonOrtho.y");
                if (!pIs2D)
                    PRCTRANSF_in.Z = prcReader.ReadPoint3D("NonOrtho.z");

                PRCTRANSF_in.TransformMatrix.M11 = PRCTRANSF_in.X.X;
                PRCTRANSF_in.TransformMatrix.M12 = PRCTRANSF_in.X.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M13 = PRCTRANSF_in.X.Z;
                }
                PRCTRANSF_in.TransformMatrix.M21 = PRCTRANSF_in.Y.X;
                PRCTRANSF_in.TransformMatrix.M22 = PRCTRANSF_in.Y.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M23 = PRCTRANSF_in.Y.Z;
                }
                PRCTRANSF_in.TransformMatrix.M31 = PRCTRANSF_in.Z.X;
                PRCTRANSF_in.TransformMatrix.M32 = PRCTRANSF_in.Z.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M33 = PRCTRANSF_in.Z.Z;
                }

                PRCTRANSF_in.m_oTransform[0, 0] = PRCTRANSF_in.X.X;
                PRCTRANSF_in.m_oTransform[0, 1] = PRCTRANSF_in.X.Y;
                if (!pIs2D)
                {
                    PRCTRANSF_in.m_oTransform[0, 2] = PRCTRANSF_in.X.Z;
                }

                PRCTRANSF_in.m_oTransform[1, 0] = PRCTRANSF_in.Y.X;
                PRCTRANSF_in.m_oTransform[1, 1] = PRCTRANSF_in.Y.Y;
                if (!pIs2D)
                {
                    PRCTRANSF_in.m_oTransform[1, 2] = PRCTRANSF_in.Y.Z;
                }

                PRCTRANSF_in.m_oTransform[2, 0] = PRCTRANSF_in.Z.X;
                PRCTRANSF_in.m_oTransform[2, 1] = PRCTRANSF_in.Z.Y;
                if (!pIs2D)
                {
                    PRCTRANSF_in.m_oTransform[2, 2] = PRCTRANSF_in.Z.Z;
                }
            }
            else if ((PRCTRANSF_in.Behavior & 0x2) != 0) {
                
                // The rotation form stores only two axes; the third is their normalised cross
                // product, X × Y, or Y × X when bit 0x4 is set. For X = (1,0,0) and Y = (0,1,0)
                // that is (0,0,1), or (0,0,-1) with 0x4. Only the derived axis is normalised.
                PRCTRANSF_in.X = prcReader.ReadPoint3D("rotation.x");
                PRCTRANSF_in.Y = prcReader.ReadPoint3D("rotation.y");
                BBVector3 d;
                if ((PRCTRANSF_in.Behavior & 0x4) != 0) {
                    d = BBVector3.Cross(PRCTRANSF_in.Y, PRCTRANSF_in.X);
                }
                else {
                    d = BBVector3.Cross(PRCTRANSF_in.X, PRCTRANSF_in.Y);
                }
                d.Normalize();
                // The derived axis is not in the stream; it is only written to the reader's log.
                prcReader.WriteString("rotation.z: " + d.ToString());
                PRCTRANSF_in.TransformMatrix.M11 = PRCTRANSF_in.X.X;
                PRCTRANSF_in.TransformMatrix.M12 = PRCTRANSF_in.X.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M13 = PRCTRANSF_in.X.Z;
                }
                PRCTRANSF_in.TransformMatrix.M21 = PRCTRANSF_in.Y.X;
                PRCTRANSF_in.TransformMatrix.M22 = PRCTRANSF_in.Y.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M23 = PRCTRANSF_in.Y.Z;
                }
                PRCTRANSF_in.TransformMatrix.M31 = d.X;
                PRCTRANSF_in.TransformMatrix.M32 = d.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.TransformMatrix.M33 = d.Z;
                }

                PRCTRANSF_in.m_oTransform[0, 0] = PRCTRANSF_in.X.X;
                PRCTRANSF_in.m_oTransform[0, 1] = PRCTRANSF_in.X.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.m_oTransform[0, 2] = PRCTRANSF_in.X.Z;
                }
                PRCTRANSF_in.m_oTransform[1, 0] = PRCTRANSF_in.Y.X;
                PRCTRANSF_in.m_oTransform[1, 1] = PRCTRANSF_in.Y.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.m_oTransform[1, 2] = PRCTRANSF_in.Y.Z;
                }
                PRCTRANSF_in.m_oTransform[2, 0] = d.X;
                PRCTRANSF_in.m_oTransform[2, 1] = d.Y;
                if (!pIs2D) {
                    PRCTRANSF_in.m_oTransform[2, 2] = d.Z;
                }
            }

            // Uniform scale multiplies the 3x3 block after the axes are set, so it scales whatever
            // frame was read. In TransformMatrix all nine entries are scaled, while in
            // m_oTransform row 2 is scaled only in 3D.
            if ((PRCTRANSF_in.Behavior & 0x8) != 0) {
                PRCTRANSF_in.UniformScale = prcReader.ReadDouble("UniformScale");

                PRCTRANSF_in.TransformMatrix.M11 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M21 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M31 *= PRCTRANSF_in.UniformScale;

                PRCTRANSF_in.TransformMatrix.M12 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M22 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M32 *= PRCTRANSF_in.UniformScale;

                PRCTRANSF_in.TransformMatrix.M13 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M23 *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.TransformMatrix.M33 *= PRCTRANSF_in.UniformScale;

                PRCTRANSF_in.m_oTransform[0, 0] *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.m_oTransform[0, 1] *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.m_oTransform[0, 2] *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.m_oTransform[1, 0] *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.m_oTransform[1, 1] *= PRCTRANSF_in.UniformScale;
                PRCTRANSF_in.m_oTransform[1, 2] *= PRCTRANSF_in.UniformScale;
                if (!pIs2D)
                {
                    PRCTRANSF_in.m_oTransform[2, 0] *= PRCTRANSF_in.UniformScale;
                    PRCTRANSF_in.m_oTransform[2, 1] *= PRCTRANSF_in.UniformScale;
                    PRCTRANSF_in.m_oTransform[2, 2] *= PRCTRANSF_in.UniformScale;
                }
            }
            else if ((PRCTRANSF_in.Behavior & 0x10) != 0) {
                double ScaleX = prcReader.ReadDouble("ScaleX");
                double ScaleY = prcReader.ReadDouble("ScaleY");
                double ScaleZ = 1.0;
                if (!pIs2D)
                    ScaleZ = prcReader.ReadDouble("ScaleZ");
                PRCTRANSF_in.Scale = new BBVector3(ScaleX, ScaleY, ScaleZ);

                PRCTRANSF_in.TransformMatrix.M11 *= PRCTRANSF_in.Scale.X;
                PRCTRANSF_in.TransformMatrix.M12 *= PRCTRANSF_in.Scale.X;
                PRCTRANSF_in.TransformMatrix.M13 *= PRCTRANSF_in.Scale.X;

                PRCTRANSF_in.TransformMatrix.M21 *= PRCTRANSF_in.Scale.Y;
                PRCTRANSF_in.TransformMatrix.M22 *= PRCTRANSF_in.Scale.Y;
                PRCTRANSF_in.TransformMatrix.M23 *= PRCTRANSF_in.Scale.Y;

                if (!pIs2D)
                {
                    PRCTRANSF_in.TransformMatrix.M31 *= PRCTRANSF_in.Scale.Z;
                    PRCTRANSF_in.TransformMatrix.M32 *= PRCTRANSF_in.Scale.Z;
                    PRCTRANSF_in.TransformMatrix.M33 *= PRCTRANSF_in.Scale.Z;
                }


                PRCTRANSF_in.m_oTransform[0, 0] *= PRCTRANSF_in.Scale.X;
                PRCTRANSF_in.m_oTransform[0, 1] *= PRCTRANSF_in.Scale.X;
                PRCTRANSF_in.m_oTransform[0, 2] *= PRCTRANSF_in.Scale.X;
                PRCTRANSF_in.m_oTransform[1, 0] *= PRCTRANSF_in.Scale.Y;
                PRCTRANSF_in.m_oTransform[1, 1] *= PRCTRANSF_in.Scale.Y;
                PRCTRANSF_in.m_oTransform[1, 2] *= PRCTRANSF_in.Scale.Y;
                if (!pIs2D)
                {
                    PRCTRANSF_in.m_oTransform[2, 0] *= PRCTRANSF_in.Scale.Z;
                    PRCTRANSF_in.m_oTransform[2, 1] *= PRCTRANSF_in.Scale.Z;
                    PRCTRANSF_in.m_oTransform[2, 2] *= PRCTRANSF_in.Scale.Z;
                }
            }

            // Homogeneous terms fill column 3, replacing the 1 at [3,3] with
            // OriginHomogeneousCoord. In 2D the Z term is not read and its entry stays 0.
            // TransformVector divides by this column's result.
            if ((PRCTRANSF_in.Behavior & 0x40) != 0) {
                PRCTRANSF_in.XHomogeneousCoord = prcReader.ReadDouble("XHomogeneousCoord");
                PRCTRANSF_in.YHomogeneousCoord = prcReader.ReadDouble("YHomogeneousCoord");
                if (!pIs2D)
                    PRCTRANSF_in.ZHomogeneousCoord = prcReader.ReadDouble("ZHomogeneousCoord");
                PRCTRANSF_in.OriginHomogeneousCoord = prcReader.ReadDouble("OriginHomogeneousCoord");

                PRCTRANSF_in.TransformMatrix.M14 = PRCTRANSF_in.XHomogeneousCoord;
                PRCTRANSF_in.TransformMatrix.M24 = PRCTRANSF_in.YHomogeneousCoord;
                if (!pIs2D)
                    PRCTRANSF_in.TransformMatrix.M34 = PRCTRANSF_in.ZHomogeneousCoord;
                PRCTRANSF_in.TransformMatrix.M44 = PRCTRANSF_in.OriginHomogeneousCoord;

                PRCTRANSF_in.m_oTransform[0, 3] = PRCTRANSF_in.XHomogeneousCoord;
                PRCTRANSF_in.m_oTransform[1, 3] = PRCTRANSF_in.YHomogeneousCoord;
                if (!pIs2D)
                    PRCTRANSF_in.m_oTransform[2, 3] = PRCTRANSF_in.ZHomogeneousCoord;
                PRCTRANSF_in.m_oTransform[3, 3] = PRCTRANSF_in.OriginHomogeneousCoord;
            }

            prcReader.Dedent("Transformation");
            return PRCTRANSF_in;
        }

        /// <summary>
        /// Multiplies the row vector (x, y, z, 1) by m_oTransform and divides by the fourth result.
        /// With only a translation of (5,0,0), (1,2,3) becomes (6,2,3) over 1. A fourth result of 0
        /// yields infinities or NaN, not an exception.
        /// </summary>
        public BBVector3 TransformVector(BBVector3 pVector) {
            double x = (pVector.X * m_oTransform[0, 0] + pVector.Y * m_oTransform[1, 0] + pVector.Z * m_oTransform[2, 0] + m_oTransform[3, 0]);
            double y = (pVector.X * m_oTransform[0, 1] + pVector.Y * m_oTransform[1, 1] + pVector.Z * m_oTransform[2, 1] + m_oTransform[3, 1]);
            double z = (pVector.X * m_oTransform[0, 2] + pVector.Y * m_oTransform[1, 2] + pVector.Z * m_oTransform[2, 2] + m_oTransform[3, 2]);
            double l = (pVector.X * m_oTransform[0, 3] + pVector.Y * m_oTransform[1, 3] + pVector.Z * m_oTransform[2, 3] + m_oTransform[3, 3]);
            return new BBVector3(x / l, y / l, z / l);
        }

        /// <summary>
        /// Applies only the 3x3 block, leaving out row 3 and column 3, so translation and the
        /// homogeneous divide are skipped. Any scale in the block still applies, and the result is
        /// not renormalised.
        /// </summary>
        public BBVector3 RotateVector(BBVector3 pVector) {
            double x = (pVector.X * m_oTransform[0, 0] + pVector.Y * m_oTransform[1, 0] + pVector.Z * m_oTransform[2, 0]);
            double y = (pVector.X * m_oTransform[0, 1] + pVector.Y * m_oTransform[1, 1] + pVector.Z * m_oTransform[2, 1]);
            double z = (pVector.X * m_oTransform[0, 2] + pVector.Y * m_oTransform[1, 2] + pVector.Z * m_oTransform[2, 2]);
            return new BBVector3(x, y, z);
        }

        /// <summary>
        /// Builds the inverse of m_oTransform from 2x2 minors: a to f come from rows 0 and 1, g to
        /// l from rows 2 and 3, and the determinant combines them in six products. For a diagonal
        /// of 2, 2, 2, 1 only a = 4 and g = 2 are non-zero, so the determinant is 8 and the new
        /// [0,0] is 2 × 2 / 8 = 0.5.
        /// </summary>
        public PRCTransformation Invert() {
            PRCTransformation newone = new PRCTransformation() { TransformMatrix = TransformMatrix};
            // TransformMatrix is inverted through BBMatrix44's own Invert, separately from the
            // array inversion below.
            newone.TransformMatrix.Invert();

            double a = this.m_oTransform[0, 0] * this.m_oTransform[1, 1] - this.m_oTransform[1, 0] * this.m_oTransform[0, 1];
            double b = this.m_oTransform[0, 0] * this.m_oTransform[1, 2] - this.m_oTransform[1, 0] * this.m_oTransform[0, 2];
            double c = this.m_oTransform[0, 0] * this.m_oTransform[1, 3] - this.m_oTransform[1, 0] * this.m_oTransform[0, 3];
            double d = this.m_oTransform[0, 1] * this.m_oTransform[1, 2] - this.m_oTransform[1, 1] * this.m_oTransform[0, 2];
            double e = this.m_oTransform[0, 1] * this.m_oTransform[1, 3] - this.m_oTransform[1, 1] * this.m_oTransform[0, 3];
            double f = this.m_oTransform[0, 2] * this.m_oTransform[1, 3] - this.m_oTransform[1, 2] * this.m_oTransform[0, 3];
            double g = this.m_oTransform[2, 2] * this.m_oTransform[3, 3] - this.m_oTransform[3, 2] * this.m_oTransform[2, 3];
            double h = this.m_oTransform[2, 1] * this.m_oTransform[3, 3] - this.m_oTransform[3, 1] * this.m_oTransform[2, 3];
            double i = this.m_oTransform[2, 1] * this.m_oTransform[3, 2] - this.m_oTransform[3, 1] * this.m_oTransform[2, 2];
            double j = this.m_oTransform[2, 0] * this.m_oTransform[3, 3] - this.m_oTransform[3, 0] * this.m_oTransform[2, 3];
            double k = this.m_oTransform[2, 0] * this.m_oTransform[3, 2] - this.m_oTransform[3, 0] * this.m_oTransform[2, 2];
            double l = this.m_oTransform[2, 0] * this.m_oTransform[3, 1] - this.m_oTransform[3, 0] * this.m_oTransform[2, 1];

            double determinant = a * g - b * h + c * i + d * j - e * k + f * l;

            // The test is exact, so a nearly singular matrix passes and yields very large entries;
            // only a determinant of exactly 0 throws.
            if (determinant == 0)
                throw new System.Exception("matrix not invertable");

            double detInv = 1.0 / determinant;

            // Only the two matrices are set on the result; Behavior, Origin, the axes and the
            // scale values stay at their defaults.
            newone.m_oTransform = new double[4, 4];
            newone.m_oTransform[0, 0] = (m_oTransform[1, 1] * g - m_oTransform[1, 2] * h + m_oTransform[1, 3] * i) * detInv;
            newone.m_oTransform[0, 1] = (-m_oTransform[0, 1] * g + m_oTransform[0, 2] * h - m_oTransform[0, 3] * i) * detInv;
            newone.m_oTransform[0, 2] = (m_oTransform[3, 1] * f - m_oTransform[3, 2] * e + m_oTransform[3, 3] * d) * detInv;
            newone.m_oTransform[0, 3] = (-m_oTransform[2, 1] * f + m_oTransform[2, 2] * e - m_oTransform[2, 3] * d) * detInv;
            newone.m_oTransform[1, 0] = (-m_oTransform[1, 0] * g + m_oTransform[1, 2] * j - m_oTransform[1, 3] * k) * detInv;
            newone.m_oTransform[1, 1] = (m_oTransform[0, 0] * g - m_oTransform[0, 2] * j + m_oTransform[0, 3] * k) * detInv;
            newone.m_oTransform[1, 2] = (-m_oTransform[3, 0] * f + m_oTransform[3, 2] * c - m_oTransform[3, 3] * b) * detInv;
            newone.m_oTransform[1, 3] = (m_oTransform[2, 0] * f - m_oTransform[2, 2] * c + m_oTransform[2, 3] * b) * detInv;
            newone.m_oTransform[2, 0] = (m_oTransform[1, 0] * h - m_oTransform[1, 1] * j + m_oTransform[1, 3] * l) * detInv;
            newone.m_oTransform[2, 1] = (-m_oTransform[0, 0] * h + m_oTransform[0, 1] * j - m_oTransform[0, 3] * l) * detInv;
            newone.m_oTransform[2, 2] = (m_oTransform[3, 0] * e - m_oTransform[3, 1] * c + m_oTransform[3, 3] * a) * detInv;
            newone.m_oTransform[2, 3] = (-m_oTransform[2, 0] * e + m_oTransform[2, 1] * c - m_oTransform[2, 3] * a) * detInv;
            newone.m_oTransform[3, 0] = (-m_oTransform[1, 0] * i + m_oTransform[1, 1] * k - m_oTransform[1, 2] * l) * detInv;
            newone.m_oTransform[3, 1] = (m_oTransform[0, 0] * i - m_oTransform[0, 1] * k + m_oTransform[0, 2] * l) * detInv;
            newone.m_oTransform[3, 2] = (-m_oTransform[3, 0] * d + m_oTransform[3, 1] * b - m_oTransform[3, 2] * a) * detInv;
            newone.m_oTransform[3, 3] = (m_oTransform[2, 0] * d - m_oTransform[2, 1] * b + m_oTransform[2, 2] * a) * detInv;

            return newone;
        }
    
        /// <summary>
        /// Writes the transformation in the form Read takes: the behaviour byte, the translation
        /// (bit 0x1) when it is not zero, then the three axes as a general (non-orthogonal) frame
        /// (bit 0x20) when the 3x3 part is not the identity.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            // Only TransformMatrix is used; m_oTransform is neither read nor updated.
            BBMatrix44 m = this.TransformMatrix;
            BBVector3 translation = new BBVector3(m.M41, m.M42, m.M43);
            BBVector3 x = new BBVector3(m.M11, m.M12, m.M13);
            BBVector3 y = new BBVector3(m.M21, m.M22, m.M23);
            BBVector3 z = new BBVector3(m.M31, m.M32, m.M33);
            byte behavior = 0;
            if (translation != new BBVector3(0, 0, 0))
                behavior |= 0x1;
            // Scale already folded into the axes is kept, since bit 0x20 makes Read copy the axes
            // into the rows as written. Column 4 entries such as homogeneous terms are not
            // written, so reading the output back gives 0, 0, 0, 1 there.
            if (x != new BBVector3(1, 0, 0) || y != new BBVector3(0, 1, 0) || z != new BBVector3(0, 0, 1))
                behavior |= 0x20;
            // Written with WriteCharacter, matching the ReadCharacter call that Read uses for
            // Behavior.
            pWriter.WriteCharacter((char)behavior);
            if ((behavior & 0x1) != 0)
            {
                // Three doubles are always written, so the output matches Read only with pIs2D
                // false.
                pWriter.WriteDouble(translation.X);
                pWriter.WriteDouble(translation.Y);
                pWriter.WriteDouble(translation.Z);
            }
            if ((behavior & 0x20) != 0)
            {
                // Each axis is written as one 3D point, as Read takes them with ReadPoint3D.
                pWriter.WritePoint3D(x);
                pWriter.WritePoint3D(y);
                pWriter.WritePoint3D(z);
            }
        }
    }
}
