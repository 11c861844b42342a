/*
 * Small static helpers for 3D work: converting a BBColor to BBColor4 through its ARGB value, and
 * tolerant comparison and decomposition of BBMatrix44 values that keep translation in M41 to M43.
 * The decomposition methods clear that row, measure scale as the length of the transformed Z unit
 * vector and divide it out. They then read pitch, yaw and roll from the remaining rotation, or
 * build a quaternion from it. ToStringScaleAngles combines Decompose and GetRotationParts to print
 * position and angles.
 */
using System;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;

namespace DradeZa.Util._3D
{
    public static class Extensions
    {
        public static BBColor4 ToBBColor4(this BBColor color)
        {
            return new BBColor4(color.ToArgb());
        }
    }

    public static class MatrixUtil
    {
        /// <summary>
        /// About 1e-4, used both as an absolute and as a relative tolerance.
        /// </summary>
        private const double EPSILON = 0.0001f;

        /// <summary>
        /// Equal when exact, within EPSILON absolutely, or within EPSILON times the larger
        /// magnitude. Example: 1000 and 1000.05 differ by 0.05, which is above the absolute limit
        /// but under about 0.1, so they count as equal.
        /// </summary>
        public static bool Compare(double pF1, double pF2)
        {
            return pF1 == pF2
                || Math.Abs(pF1 - pF2) <= EPSILON
                || Math.Abs(pF1 - pF2) <= EPSILON * Math.Max(Math.Abs(pF1), Math.Abs(pF2));
        }

        public static bool Equals(ref BBMatrix44 pM1, ref BBMatrix44 pM2)
        {            
            return Compare(pM1.M11, pM2.M11) && Compare(pM1.M12, pM2.M12) && Compare(pM1.M13, pM2.M13) && Compare(pM1.M14, pM2.M14)
                && Compare(pM1.M21, pM2.M21) && Compare(pM1.M22, pM2.M22) && Compare(pM1.M23, pM2.M23) && Compare(pM1.M24, pM2.M24)
                && Compare(pM1.M31, pM2.M31) && Compare(pM1.M32, pM2.M32) && Compare(pM1.M33, pM2.M33) && Compare(pM1.M34, pM2.M34)
                && Compare(pM1.M41, pM2.M41) && Compare(pM1.M42, pM2.M42) && Compare(pM1.M43, pM2.M43) && Compare(pM1.M44, pM2.M44);
        }

        /// <summary>
        /// Same element-wise test as Equals, except that M43 is not compared.
        /// </summary>
        public static bool Equals_OrthogonalView(ref BBMatrix44 pM1, ref BBMatrix44 pM2)
        {
            return Compare(pM1.M11, pM2.M11) && Compare(pM1.M12, pM2.M12) && Compare(pM1.M13, pM2.M13) && Compare(pM1.M14, pM2.M14)
                && Compare(pM1.M21, pM2.M21) && Compare(pM1.M22, pM2.M22) && Compare(pM1.M23, pM2.M23) && Compare(pM1.M24, pM2.M24)
                && Compare(pM1.M31, pM2.M31) && Compare(pM1.M32, pM2.M32) && Compare(pM1.M33, pM2.M33) && Compare(pM1.M34, pM2.M34)
                && Compare(pM1.M41, pM2.M41) && Compare(pM1.M42, pM2.M42) && Compare(pM1.M44, pM2.M44);
        }

        /// <summary>
        /// Pitch is asin(-M32). When its cosine is 0.001 or less, roll and yaw cannot be separated,
        /// so yaw is set to 0 and roll is taken from M21 and M11. The normalised rotation matrix is
        /// returned alongside the angles.
        /// </summary>
        public static BBMatrix44 GetRotationParts(BBMatrix44 pMatrix, out double pPitch, out double pYaw, out double pRoll)
        {
            pMatrix = GetRotationOnly(pMatrix);            

            var fSY = Math.Asin(-pMatrix.M32);

            double fTemp = 0.001;

            if (Math.Cos(fSY) > fTemp)
            {
                pRoll = Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else // Happens if Pitch=90deg
            {
                pRoll = Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0;
            }

            pPitch = fSY;

            return pMatrix;
        }

        /// <summary>
        /// Clears the translation row, then divides out the scale measured along Z. A uniform scale
        /// of 2 maps UnitZ to length 2, so the matrix is multiplied by a 0.5 scaling. Only the Z
        /// axis length is measured.
        /// </summary>
        public static BBMatrix44 GetRotationOnly(BBMatrix44 pMatrix)
        {
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;
            var fScaleSquare = 1 / BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix).Length();
            return BBMatrix44.Scaling(fScaleSquare, fScaleSquare, fScaleSquare) * pMatrix;
        }

        public static BBVector3 GetTranslationVector(BBMatrix44 pMatrix)
        {
            return new BBVector3(pMatrix.M41, pMatrix.M42, pMatrix.M43);
        }

        /// <summary>
        /// Same steps as GetRotationOnly plus GetRotationParts, also returning translation and
        /// scale. A zero scale makes 1 / pScale infinite in double arithmetic rather than throwing.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix,
                           out double pTranslateX,
                           out double pTranslateY,
                           out double pTranslateZ,
                           out double pScale,
                           out double pPitch,
                           out double pYaw,
                           out double pRoll)
        {
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;

            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var oScaled = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);

            pScale = oScaled.Length();

            double fScale = 1 / pScale;

            pMatrix = BBMatrix44.Scaling(fScale, fScale, fScale) * pMatrix;

            var fSY = Math.Asin(-pMatrix.M32);

            double fTemp = 0.001;

            if (Math.Cos(fSY) > fTemp)
            {
                pRoll = Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else // Happens if Pitch=90deg
            {
                pRoll = Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0;
            }

            pPitch = fSY;
        }

        /// <summary>
        /// Like the Euler overload, but turns the normalised matrix into a quaternion.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix,
                           out double pTranslateX,
                           out double pTranslateY,
                           out double pTranslateZ,
                           out double pScale,
                           out BBQuaternion pQuaternion)
        {
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;

            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var oScaled = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);

            pScale = oScaled.Length();

            double fScale = 1 / pScale;

            pMatrix = BBMatrix44.Scaling(fScale, fScale, fScale) * pMatrix;

            pQuaternion = BBQuaternion.RotationMatrix(pMatrix);
        }

        /// <summary>
        /// Takes the quaternion from the incoming matrix. It then multiplies by a Z translation of
        /// -pCenterDistance, the inverted rotation and the same translation again, and reads
        /// translation and Z scale from that product.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix, double pCenterDistance, out double pTranslateX, out double pTranslateY, out double pTranslateZ, out double pScale, out BBQuaternion pQuaterion)
        {
            pQuaterion = BBQuaternion.RotationMatrix(pMatrix);

            var oQuaternionConj = pQuaterion;
            oQuaternionConj.Invert();
            pMatrix = pMatrix * BBMatrix44.Translation(0, 0, -pCenterDistance) * BBMatrix44.RotationQuaternion(oQuaternionConj) * BBMatrix44.Translation(0, 0, -pCenterDistance);

            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;

            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var oScaled = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);
            pScale = oScaled.Length();
        }

        /// <summary>
        /// Determinant of the upper 3x3 block, expanded along its third row. A negative value means
        /// an odd number of axes are mirrored, e.g. Scaling(-1, 1, 1) gives -1.
        /// </summary>
        public static bool NegativelyScaled(BBMatrix44 pMatrix) 
        {
            return (pMatrix.M12 * pMatrix.M23 - pMatrix.M13 * pMatrix.M22) * pMatrix.M31 + (pMatrix.M13 * pMatrix.M21 - pMatrix.M11 * pMatrix.M23) * pMatrix.M32 + (pMatrix.M11 * pMatrix.M22 - pMatrix.M12 * pMatrix.M21) * pMatrix.M33 < 0;
        }

        /// <summary>
        /// Prints the Decompose translation with one decimal and the GetRotationParts angles in
        /// whole degrees, as x y z : pitch, yaw, roll, formatted with the current culture.
        /// </summary>
        public static string ToStringScaleAngles(BBMatrix44 m_oCameraToWorld)
        {
            BBVector3 oScale;
            BBQuaternion oAngles;
            BBVector3 oCenter;
            m_oCameraToWorld.Decompose(out oScale, out oAngles, out oCenter);

            double fPitch;
            double fYaw;
            double fRoll;
            GetRotationParts(m_oCameraToWorld, out fPitch, out fYaw, out fRoll);

            fPitch *= 180f / (float)Math.PI;
            fYaw *= 180f / (float)Math.PI;
            fRoll *= 180f / (float)Math.PI;

            var oUtil = new System.Text.StringBuilder();
            oUtil.Append(oCenter.X.ToString("0.0"));
            oUtil.Append(" ");
            oUtil.Append(oCenter.Y.ToString("0.0"));
            oUtil.Append(" ");
            oUtil.Append(oCenter.Z.ToString("0.0"));
            oUtil.Append(" : ");
            oUtil.Append(fPitch.ToString("0"));
            oUtil.Append(", ");
            oUtil.Append(fYaw.ToString("0"));
            oUtil.Append(", ");
            oUtil.Append(fRoll.ToString("0"));
            return oUtil.ToString();
        }
    }
}
