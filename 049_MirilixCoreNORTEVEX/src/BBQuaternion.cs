/*
 * Holds a quaternion as four doubles and provides normalization, inversion, a Hamilton product,
 * interpolation, and construction from two vectors or from the rotation part of a matrix.
 * Normalize and Invert change the struct in place, while the static helpers return new values.
 * Lerp and FromTwoNormals normalize their results before returning them, but Multiply and
 * RotationMatrix do not.
 */
using System;
using System.Linq;

namespace Mirilix.Core.NORTEVEX
{
    public struct BBQuaternion
    {
        public double W;
        public double X;
        public double Y;
        public double Z;

        public BBQuaternion(BBVector3 pVector, double pW)
        {
            W = pW;
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
        }

        /// <summary>
        /// The scalar part W is the last argument here, even though the field W is declared first.
        /// </summary>
        public BBQuaternion(double pX, double pY, double pZ, double pW)
        {
            W = pW;
            X = pX;
            Y = pY;
            Z = pZ;
        }

        /// <summary>
        /// This is the Euclidean norm over all four components.
        /// </summary>
        private double Length() 
        {
            return Math.Sqrt((X * X) + (Y * Y) + (Z * Z) + (W * W));
        }

        /// <summary>
        /// A zero-length quaternion makes every component a division by zero.
        /// </summary>
        public void Normalize()
        {
            var length = Length();
            X /= length;
            Y /= length;
            Z /= length;
            W /= length;
        }

        /// <summary>
        /// For example, (1, 1, 1, 1) has a squared length of 4 and inverts to X, Y and Z of -0.25
        /// with W at 0.25.
        /// </summary>
        public void Invert()
        {
            var length = Length();
            var lengthSquared = length * length;
            W /= lengthSquared;
            // Negating the vector part gives the conjugate, and the conjugate divided by the
            // squared length is the inverse.
            X /= -lengthSquared;
            Y /= -lengthSquared;
            Z /= -lengthSquared;
        }

        /// <summary>
        /// Components are interpolated linearly and then normalized, so the result always has unit
        /// length, but the angular speed is not constant.
        /// </summary>
        public static BBQuaternion Lerp(BBQuaternion pStart, BBQuaternion pEnd, double pAmount)
        {
            BBQuaternion lQuat;
            // A negative four-component dot product means the endpoints lie in opposite
            // hemispheres. Because q and -q describe the same rotation, the else branch moves
            // toward -pEnd, which keeps the path on the shorter arc.
            if ((pStart.X * pEnd.X) + (pStart.Y * pEnd.Y) + (pStart.Z * pEnd.Z) + (pStart.W * pEnd.W) >= 0.0f)
            {
                var rW = pEnd.W - pStart.W;
                var rX = pEnd.X - pStart.X;
                var rY = pEnd.Y - pStart.Y;
                var rZ = pEnd.Z - pStart.Z;
                lQuat = new BBQuaternion(pStart.X + rX * pAmount, pStart.Y + rY * pAmount, pStart.Z + rZ * pAmount, pStart.W + rW * pAmount);
            }
            else
            {
                var rW = pEnd.W + pStart.W;
                var rX = pEnd.X + pStart.X;
                var rY = pEnd.Y + pStart.Y;
                var rZ = pEnd.Z + pStart.Z;
                // At pAmount 1 this gives pStart - (pEnd + pStart), which is -pEnd.
                lQuat = new BBQuaternion(pStart.X - rX * pAmount, pStart.Y - rY * pAmount, pStart.Z - rZ * pAmount, pStart.W - rW * pAmount);
            }

            lQuat.Normalize();

            return lQuat;
        }

        /// <summary>
        /// Each component follows the Hamilton product pQ1·pQ2, so the operand order matters.
        /// </summary>
        public static BBQuaternion Multiply(BBQuaternion pQ1, BBQuaternion pQ2)
        { 
            var w = pQ1.W * pQ2.W - pQ1.X * pQ2.X - pQ1.Y * pQ2.Y - pQ1.Z * pQ2.Z;
            var x = pQ1.W * pQ2.X + pQ1.X * pQ2.W + pQ1.Y * pQ2.Z - pQ1.Z * pQ2.Y;
            var y = pQ1.W * pQ2.Y - pQ1.X * pQ2.Z + pQ1.Y * pQ2.W + pQ1.Z * pQ2.X;
            var z = pQ1.W * pQ2.Z + pQ1.X * pQ2.Y - pQ1.Y * pQ2.X + pQ1.Z * pQ2.W;
            return new BBQuaternion(x, y, z, w);
        }

        /// <summary>
        /// The inputs only need to be non-zero because both are normalized before FromTwoNormals is
        /// called.
        /// </summary>
        public static BBQuaternion FromTwoVectors(BBVector3 u, BBVector3 v)
        {
            return FromTwoNormals(u.Normalized(), v.Normalized());
        }

        // http://stackoverflow.com/questions/1171849/finding-quaternion-representing-the-rotation-from-one-vector-to-another

        public static BBQuaternion FromTwoNormals(BBVector3 u, BBVector3 v)
        {
            BBVector3 w = BBVector3.Cross(u, v);
            // The cross product is the axis scaled by sin θ, and 1 + cos θ is the unnormalized
            // scalar. Normalizing halves the angle. For example, u equal to v gives (0, 0, 0, 2),
            // which normalizes to the identity.
            var q = new BBQuaternion(w.X, w.Y, w.Z, 1f + BBVector3.Dot(u, v));
            q.Normalize();
            return q;
        }

        public static BBQuaternion RotationMatrix(BBMatrix44 pMatrix)
        {
            // Algorithm in Ken Shoemake's article in 1987 SIGGRAPH course notes
            // article "Quaternion Calculus and Fast Animation".
            var lTrace = pMatrix.M11 + pMatrix.M22 + pMatrix.M33;
            // The branch is chosen so that the square root gets the largest available argument,
            // which keeps the later division by lTmp well conditioned. For example, the identity
            // matrix has trace 3, so lTmp is 2, W is 1, and X, Y and Z are 0.
            if (lTrace >= 0)
            {
                var lTmp = Math.Sqrt(1 + lTrace);
                var lInvTmp = 0.5 / lTmp;
                return new BBQuaternion
                {
                    W = (0.5 * lTmp),
                    X = (pMatrix.M23 - pMatrix.M32) * lInvTmp,
                    Y = (pMatrix.M31 - pMatrix.M13) * lInvTmp,
                    Z = (pMatrix.M12 - pMatrix.M21) * lInvTmp
                };
            }

            // When the trace is negative, the largest diagonal entry picks which component is
            // computed directly from the square root. The remaining components are recovered from
            // sums and differences of the off-diagonal entries.
            if (pMatrix.M11 > pMatrix.M22 && pMatrix.M11 > pMatrix.M33)
            {
                var lTmp = Math.Sqrt(1 + pMatrix.M11 - pMatrix.M22 - pMatrix.M33);
                var lInvTmp = 0.5 / lTmp;
                return new BBQuaternion
                {
                    W = (pMatrix.M23 - pMatrix.M32) * lInvTmp,
                    X = 0.5 * lTmp,
                    Y = (pMatrix.M12 + pMatrix.M21) * lInvTmp,
                    Z = (pMatrix.M13 + pMatrix.M31) * lInvTmp
                };
            }

            if (pMatrix.M22 > pMatrix.M33)
            {
                var lTmp = Math.Sqrt(1 + pMatrix.M22 - pMatrix.M11 - pMatrix.M33);
                var lInvTmp = 0.5 / lTmp;
                return new BBQuaternion
                {
                    W = (pMatrix.M31 - pMatrix.M13) * lInvTmp,
                    X = (pMatrix.M21 + pMatrix.M12) * lInvTmp,
                    Y = 0.5 * lTmp,
                    Z = (pMatrix.M32 + pMatrix.M23) * lInvTmp
                };
            }
            else
            {
                var lTmp = Math.Sqrt(1 + pMatrix.M33 - pMatrix.M11 - pMatrix.M22);
                var lInvTmp = 0.5 / lTmp;
                return new BBQuaternion
                {
                    W = (pMatrix.M12 - pMatrix.M21) * lInvTmp,
                    X = (pMatrix.M31 + pMatrix.M13) * lInvTmp,
                    Y = (pMatrix.M32 + pMatrix.M23) * lInvTmp,
                    Z = 0.5 * lTmp
                };
            }
        }
    }
}
