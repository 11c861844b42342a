/*
 * Static helpers that move SlimDX vectors through a U3DBlock, either as raw floats or as
 * compressed, quantized differences from a predicted vector. In the compressed form a single sign
 * byte comes first, with bit 0 for X, bit 1 for Y and bit 2 for Z, followed by three unsigned
 * magnitudes. Each reader expects the order its matching writer produces. The overloads that take
 * a single position context use it for all three axes.
 */
using Mirilix.U3D.Blocks.Compression;
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public static class U3DVector
    {
        public static void WriteVector3(Vector3 vector, IU3DWriter writer)
        {
            writer.WriteF32(vector.X);
            writer.WriteF32(vector.Y);
            writer.WriteF32(vector.Z);
        }

        /// <summary>
        /// Any NaN component is replaced by 0, so the result never holds NaN; infinities pass
        /// through unchanged.
        /// </summary>
        public static Vector3 ReadVector3(U3DBlock pU3DBlock)
        {
            float x = pU3DBlock.ReadF32();
            x = (float.IsNaN(x)) ? 0 : x;

            float y = pU3DBlock.ReadF32();
            y = (float.IsNaN(y)) ? 0 : y;

            float z = pU3DBlock.ReadF32();
            z = (float.IsNaN(z)) ? 0 : z;

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Uses the same context for X, Y and Z. Pair it with the five-argument ReadVector3, or
        /// with a reader given that context three times.
        /// </summary>
        public static void WriteVector3(Vector3 vector, U3DBlock pU3DBlock, Vector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition)
        {
            WriteVector3(vector, pU3DBlock, pPrediction, pInverseQuant, pContextSign, pContextsPosition, pContextsPosition, pContextsPosition);
        }

        /// <summary>
        /// Each difference from the prediction is divided by pInverseQuant and made positive, with
        /// its sign recorded. It is then rounded to the nearest integer by adding 0.5 and
        /// truncating. For X = 2.3, a prediction of 2.0 and pInverseQuant 0.1, the scaled
        /// difference is about 3, so magnitude 3 is written with no sign bit. X = 1.7 gives about
        /// -3, so bit 0x01 is set and 3 is written.
        /// </summary>
        public static void WriteVector3(Vector3 vector, U3DBlock pU3DBlock, Vector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ)
        {
            byte lSign = 0x00;
            float lDiffPosX = 0;
            float lDiffPosY = 0;
            float lDiffPosZ = 0;

            //compute positions want to encode
            lDiffPosX = (vector.X - pPrediction.X) / pInverseQuant;
            lDiffPosY = (vector.Y - pPrediction.Y) / pInverseQuant;
            lDiffPosZ = (vector.Z - pPrediction.Z) / pInverseQuant;

            //set the sign bit and make sure values are positive
            if (lDiffPosX < 0)
            {
                lSign |= 0x01;
                lDiffPosX *= -1;
            }
            if (lDiffPosY < 0)
            {
                lSign |= 0x02;
                lDiffPosY *= -1;
            }
            if (lDiffPosZ < 0)
            {
                lSign |= 0x04;
                lDiffPosZ *= -1;
            }

            //write positions
            pU3DBlock.WriteCompressedU8(pCxSign, lSign);

            // The magnitudes follow the sign byte because every reader takes the sign first.
            pU3DBlock.WriteCompressedU32(pCxPosX, (uint)(lDiffPosX + 0.5f));

            pU3DBlock.WriteCompressedU32(pCxPosY, (uint)(lDiffPosY + 0.5f));

            pU3DBlock.WriteCompressedU32(pCxPosZ, (uint)(lDiffPosZ + 0.5f));
        }

        /// <summary>
        /// Decodes through pU3DBlock.InverseQuantization and reads all three magnitudes with the
        /// one shared context.
        /// </summary>
        public static Vector3 ReadVector3(U3DBlock pU3DBlock, Vector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition)
        {
            byte lSign = pU3DBlock.ReadCompressedU8(pContextSign);

            uint lPositionDiffX = pU3DBlock.ReadCompressedU32(pContextsPosition);
            uint lPositionDiffY = pU3DBlock.ReadCompressedU32(pContextsPosition);
            uint lPositionDiffZ = pU3DBlock.ReadCompressedU32(pContextsPosition);

            float lPositionX = pU3DBlock.InverseQuantization(pPrediction.X, (byte)((lSign & 0x01/*0001*/)), lPositionDiffX, pInverseQuant);
            float lPositionY = pU3DBlock.InverseQuantization(pPrediction.Y, (byte)((lSign & 0x02/*0010*/) >> 1), lPositionDiffY, pInverseQuant);
            float lPositionZ = pU3DBlock.InverseQuantization(pPrediction.Z, (byte)((lSign & 0x04/*0100*/) >> 2), lPositionDiffZ, pInverseQuant);

            return new Vector3(lPositionX, lPositionY, lPositionZ);
        }

        /// <summary>
        /// Rebuilds each component directly as the prediction plus or minus the magnitude times
        /// pInverseQuant. With prediction X = 1.0, magnitude 4, pInverseQuant 0.5 and bit 0x01 set,
        /// X = 1.0 - 2.0 = -1.0. The long cast lets the negated magnitude go below zero.
        /// </summary>
        public static Vector3 ReadVector3(U3DBlock pU3DBlock, Vector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ)
        {
            byte lSign = pU3DBlock.ReadCompressedU8(pCxSign);

            uint lPositionDiffX = pU3DBlock.ReadCompressedU32(pCxPosX);
            uint lPositionDiffY = pU3DBlock.ReadCompressedU32(pCxPosY);
            uint lPositionDiffZ = pU3DBlock.ReadCompressedU32(pCxPosZ);

            float lPositionX = pPrediction.X + (((lSign & 0x01/*0001*/) > 0) ? -((long)lPositionDiffX) : lPositionDiffX) * pInverseQuant;
            float lPositionY = pPrediction.Y + (((lSign & 0x02/*0010*/) > 0) ? -((long)lPositionDiffY) : lPositionDiffY) * pInverseQuant;
            float lPositionZ = pPrediction.Z + (((lSign & 0x04/*0100*/) > 0) ? -((long)lPositionDiffZ) : lPositionDiffZ) * pInverseQuant;
            return new Vector3(lPositionX, lPositionY, lPositionZ);
        }

        /// <summary>
        /// The stream stores W first, then X, Y and Z, so the values are reordered into the Vector4
        /// constructor. Unlike ReadVector3, no NaN replacement is made here.
        /// </summary>
        public static Vector4 ReadVector4(U3DBlock pU3DBlock)
        {
            float w = pU3DBlock.ReadF32();
            float x = pU3DBlock.ReadF32();
            float y = pU3DBlock.ReadF32();
            float z = pU3DBlock.ReadF32();

            return new Vector4(x, y, z, w);
        }
    }
}
