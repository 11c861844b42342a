using System;
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Contains the real and imaginary (i, j, k) parts of a quaternion that represent rotation parameters
    /// </summary>
    public class U3DRotationQuaternion
    {
        /// <summary>
        /// Gets the range 0-1. Real = cos( alpha / 2 ) where alpha is the angle of rotation about the rotation axis.
        /// </summary>
        public float Real { get; private set; }

        /// <summary>
        /// Gets the range -1 to 1. X axis rotation component.
        /// </summary>
        public float I { get; private set; }

        /// <summary>
        /// Gets the range -1 to 1. Y axis rotation component.
        /// </summary>
        public float J { get; private set; }

        /// <summary>
        /// Gets the range -1 to 1. Z axis rotation component.
        /// </summary>
        public float K { get; private set; }

        /// <summary>
        /// Stores the data of a <see href="U3DRotationQuaternion"/> as floats.
        /// </summary>
        /// <param name="pU3DBlock">The P U3D block.</param>
        public U3DRotationQuaternion(U3DBlock pU3DBlock)
        {
            this.Real = pU3DBlock.ReadF32();
            this.I = pU3DBlock.ReadF32();
            this.J = pU3DBlock.ReadF32();
            this.K = pU3DBlock.ReadF32();
        }

        /// <summary>
        /// Stores the data of a <see href="U3DRotationQuaternion"/> used in differential lod.
        /// </summary>
        /// <param name="pU3DBlock">The P U3D block.</param>
        /// <param name="pInverseQuant">The inverse quantization factor used to unquantize the difference from prediction.</param>
        /// <param name="pContextSign">The P context sign.</param>
        /// <param name="pContextDiff">The contexts used to unpack the quaternion from compressed data.</param>
        public U3DRotationQuaternion(U3DBlock pU3DBlock, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextDiff)
        {
            byte sign = pU3DBlock.ReadCompressedU8(pContextSign);
            //1 value to store the sign of 4 vars
            //1 value to derive Real from I, J, and K
            //I, J, and K
            uint iDiff = pU3DBlock.ReadCompressedU32(pContextDiff);
            uint jDiff = pU3DBlock.ReadCompressedU32(pContextDiff);
            uint kDiff = pU3DBlock.ReadCompressedU32(pContextDiff);

            this.I = pU3DBlock.InverseQuantization(0, (byte)((sign & 0x02) >> 1), iDiff, pInverseQuant);

            this.J = pU3DBlock.InverseQuantization(0, (byte)((sign & 0x04) >> 2), jDiff, pInverseQuant);

            this.K = pU3DBlock.InverseQuantization(0, (byte)((sign & 0x08) >> 3), kDiff, pInverseQuant);

            this.Real = (float)((1 - (2 * (sign & 0x01))) * Math.Sqrt(Math.Max(0.0, 1 - ((this.I * this.I) + (this.J * this.J) + (this.K * this.K)))));
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return this.Real.ToString() + ": " + this.I.ToString() + ", " + this.J.ToString() + ", " + this.K.ToString();
        }
    }
}
