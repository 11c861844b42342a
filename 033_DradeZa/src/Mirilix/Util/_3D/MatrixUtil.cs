/*
 * Pulls a 4x4 matrix apart into translation, uniform scale and rotation, and compares matrices
 * element by element within a relative tolerance. Translation is read from the fourth row. Scale
 * is the length of the unit Z axis once that row is reset, and rotation comes from the matrix
 * divided by that scale, as pitch, yaw and roll or as a quaternion. GetRotationParts feeds
 * ToDebugString, and the Euler GetParts repeats its angle steps inline, so a change to the angle
 * rules must be made in both places.
 */
using Mirilix.NORTEVEX;
using System;

namespace Mirilix.Util._3D
{
    public static class MatrixUtil
    {
        /// <summary>
        /// The tolerance is about 1e-4 times |a| and depends on a alone, so the test is not
        /// symmetric. With a = 1000 any b within about 0.1 passes, but with a = 0 only an exact
        /// match, including -0, passes. NaN never passes.
        /// </summary>
        internal static bool NearlyEqual(double a, double b)
        {
            return a == b || Math.Abs(a - b) < Math.Abs(a) * 0.00009999999747378752;
        }

        /// <summary>
        /// All sixteen elements must pass the scalar test, each using the first matrix's element as
        /// the reference.
        /// </summary>
        internal static bool NearlyEqual(ref BBMatrix44 a, ref BBMatrix44 b)
        {
            return NearlyEqual(a.M11, b.M11) && NearlyEqual(a.M12, b.M12) && NearlyEqual(a.M13, b.M13) && NearlyEqual(a.M14, b.M14) && NearlyEqual(a.M21, b.M21) && NearlyEqual(a.M22, b.M22) && NearlyEqual(a.M23, b.M23) && NearlyEqual(a.M24, b.M24) && NearlyEqual(a.M31, b.M31) && NearlyEqual(a.M32, b.M32) && NearlyEqual(a.M33, b.M33) && NearlyEqual(a.M34, b.M34) && NearlyEqual(a.M41, b.M41) && NearlyEqual(a.M42, b.M42) && NearlyEqual(a.M43, b.M43) && NearlyEqual(a.M44, b.M44);
        }

        internal static bool NearlyEqualIgnoringM43(ref BBMatrix44 a, ref BBMatrix44 b)
        {
            // Same as NearlyEqual but doesn't check M43 because in geometron we place
            // shadow planes at 0 which can make this reading 0 or -0. This 
            // causes sets shadows unnecessarily.
            return NearlyEqual(a.M11, b.M11) && NearlyEqual(a.M12, b.M12) && NearlyEqual(a.M13, b.M13) && NearlyEqual(a.M14, b.M14) && NearlyEqual(a.M21, b.M21) && NearlyEqual(a.M22, b.M22) && NearlyEqual(a.M23, b.M23) && NearlyEqual(a.M24, b.M24) && NearlyEqual(a.M31, b.M31) && NearlyEqual(a.M32, b.M32) && NearlyEqual(a.M33, b.M33) && NearlyEqual(a.M34, b.M34) && NearlyEqual(a.M41, b.M41) && NearlyEqual(a.M42, b.M42) && NearlyEqual(a.M44, b.M44);
        }

        /// <summary>
        /// Returns the matrix with translation and uniform scale removed, and gives the three
        /// angles in radians.
        /// </summary>
        public static BBMatrix44 GetRotationParts(BBMatrix44 pMatrix, out double pPitch, out double pYaw, out double pRoll)
        {
            pMatrix = GetRotationOnly(pMatrix);

            // Pitch comes straight from -M32 through Asin, so it always lies between -π/2 and π/2.
            var pseudoPitch = Math.Asin(-pMatrix.M32);
            var cos = 0.001; // lowering to 0.001 fixes rounding errors in computation
            var cosOfPitch = Math.Cos(pseudoPitch);
            // A cos(pitch) at or below 0.001 means the pitch is within about 0.06 degrees of ±90
            // degrees. There the Atan2 arguments for roll and yaw both shrink toward zero, so the
            // fallback branch is taken.
            if (cosOfPitch > cos)
            {
                pRoll = Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else
            {
                //There is not a unique pair {roll,yaw} matching this rotation matrix. Where we see 0
                //above, another value can be used.
                //We set the yaw to be zero; any value could be used.
                pRoll = Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0.0;
            }
            pPitch = pseudoPitch;
            return pMatrix;
        }

        /// <summary>
        /// Resets the fourth row to (0,0,0,1), then multiplies every axis by one factor, the
        /// inverse length of the transformed unit Z axis. With a uniform scale of 2 that length is
        /// 2, so the factor is 0.5 and all axes come out unit length. The factor comes from Z
        /// alone, so only a uniform scale leaves X and Y at unit length too.
        /// </summary>
        public static BBMatrix44 GetRotationOnly(BBMatrix44 pMatrix)
        {
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var old = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);
            var oScale = 1 / old.Length();

            return BBMatrix44.Scaling(oScale, oScale, oScale) * pMatrix;
        }

        internal static BBVector3 GetTranslation(BBMatrix44 a)
        {
            return new BBVector3(a.M41, a.M42, a.M43);
        }

        /// <summary>
        /// Translation is captured before the fourth row is cleared, because clearing it first
        /// would lose it. pScale is the same Z-axis length used to normalize the rotation.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix, out double pTranslateX, out double pTranslateY,
         out double pTranslateZ, out double pScale,
         out double pPitch, out double pYaw, out double pRoll)
        {
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var initial = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);
            pScale = initial.Length();
            var invScale = 1 / pScale;
            pMatrix = BBMatrix44.Scaling(invScale, invScale, invScale) * pMatrix;

            var pseudoPitch = Math.Asin(-pMatrix.M32);
            var cos = 0.001; // lowering to 0.001 fixes rounding errors in computation
            var cosOfPitch = Math.Cos(pseudoPitch);
            if (cosOfPitch > cos)
            {
                pRoll = Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else
            {
                //There is not a unique pair {roll,yaw} matching this rotation matrix. Where we see 0
                //above, another value can be used.
                //We set the yaw to be zero; any value could be used.
                pRoll = Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0.0;
            }
            pPitch = pseudoPitch;
        }

        /// <summary>
        /// Takes the same translation and scale steps as the Euler overload, then turns the
        /// normalized matrix into a quaternion, so this overload has no near-±90-degree branch.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix, out double pTranslateX, out double pTranslateY, out double pTranslateZ, out double pScale, out BBQuaternion pQuaternion)
        {
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var initial = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);
            pScale = initial.Length();
            var invScale = 1 / pScale;
            pMatrix = BBMatrix44.Scaling(invScale, invScale, invScale) * pMatrix;
            pQuaternion = BBQuaternion.RotationMatrix(pMatrix);
        }

        /// <summary>
        /// Unlike the other overloads, the quaternion is taken from the matrix as given, before
        /// translation or scale is removed, and it is returned unchanged.
        /// </summary>
        public static void GetParts(BBMatrix44 pMatrix, double pCenterDistance, out double pTranslateX, out double pTranslateY, out double pTranslateZ, out double pScale, out BBQuaternion pQuaterion)
        {
            pQuaterion = BBQuaternion.RotationMatrix(pMatrix);
            var rotate = pQuaterion;
            rotate.Invert();
            // The inverse rotation is applied between two shifts of -pCenterDistance along Z.
            // Translation and scale are then read from this product rather than from the input, so
            // both depend on pCenterDistance; with pCenterDistance = 0 the product is just the
            // input times the inverse rotation.
            pMatrix = pMatrix * BBMatrix44.Translation(0, 0, -pCenterDistance) * BBMatrix44.RotationQuaternion(rotate) * BBMatrix44.Translation(0, 0, -pCenterDistance);
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            var initial = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref pMatrix);
            pScale = initial.Length();
        }

        /// <summary>
        /// Determines if a 3x3 matrix has a negative scale
        /// </summary>
        /// <param name="pMatrix">The matrix to test</param>
        /// <returns>True if negative scaling</returns>
        public static bool NegativelyScaled(BBMatrix44 pMatrix)
        {
            // This is the triple product (row1 × row2) · row3, the determinant of the upper-left
            // 3x3. Scaling(-1,1,1) gives -1 and returns true, Scaling(-1,-1,1) gives +1 and
            // returns false, and a zero determinant also returns false.
            var det = ((pMatrix.M12 * pMatrix.M23 - pMatrix.M13 * pMatrix.M22) * pMatrix.M31) +
               ((pMatrix.M13 * pMatrix.M21 - pMatrix.M11 * pMatrix.M23) * pMatrix.M32) +
               ((pMatrix.M11 * pMatrix.M22 - pMatrix.M12 * pMatrix.M21) * pMatrix.M33);
            return det < 0;
        }

        /// <summary>
        /// Writes "x y z : pitch, yaw, roll", with the location from Decompose at one decimal and
        /// the angles from GetRotationParts in whole degrees. Number formatting follows the current
        /// culture.
        /// </summary>
        internal static string ToDebugString(BBMatrix44 a)
        {
            BBVector3 loc, scale;
            BBQuaternion rot;
            a.Decompose(out loc, out rot, out scale);
            double pitch, yaw, roll;
            MatrixUtil.GetRotationParts(a, out pitch, out yaw, out roll);
            // convert to degrees
            pitch = pitch * 180 / (float)Math.PI;
            yaw = yaw * 180 / (float)Math.PI;
            roll = roll * 180 / (float)Math.PI;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(loc.X.ToString("0.0"));
            sb.Append(' ');
            sb.Append(loc.Y.ToString("0.0"));
            sb.Append(' ');
            sb.Append(loc.Z.ToString("0.0"));
            sb.Append(" : ");
            sb.Append(pitch.ToString("0"));
            sb.Append(", ");
            sb.Append(yaw.ToString("0"));
            sb.Append(", ");
            sb.Append(roll.ToString("0"));

            return sb.ToString();
        }
    }
}
