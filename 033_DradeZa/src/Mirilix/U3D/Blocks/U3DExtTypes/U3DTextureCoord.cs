/*
 * A four-component texture coordinate. It can be read or written as four raw floats, or decoded
 * from compressed data as quantized differences from a predicted coordinate. The + operator adds
 * two coordinates component by component into a new instance.
 */
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DTextureCoord
    {
        public float U;
        public float V;
        public float S;
        public float T;

        public U3DTextureCoord()
        {
            this.U = 0f;
            this.V = 0f;
            this.S = 0f;
            this.T = 0f;
        }

        /// <summary>
        /// Writes U, V, S and T in the same order that the raw-read constructor reads them.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.U);
            writer.WriteF32(this.V);
            writer.WriteF32(this.S);
            writer.WriteF32(this.T);
        }

        public U3DTextureCoord(U3DBlock pU3DBlock)
        {
            this.U = pU3DBlock.ReadF32();
            this.V = pU3DBlock.ReadF32();
            this.S = pU3DBlock.ReadF32();
            this.T = pU3DBlock.ReadF32();
        }

        /// <summary>
        /// Reads the sign byte first and then one magnitude per component, each in its own context,
        /// so an encoder must emit them in that order. Bit 0 of the sign byte belongs to U, bit 1
        /// to V, bit 2 to S and bit 3 to T; a sign byte of 0x05 flags U and S. The prediction must
        /// not be null.
        /// </summary>
        public U3DTextureCoord(U3DBlock pU3DBlock, U3DTextureCoord pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxU, U3DContexts pCxV, U3DContexts pCxS, U3DContexts pCxT)
        {
            byte signs = pU3DBlock.ReadCompressedU8(pCxSign);
            uint diffU = pU3DBlock.ReadCompressedU32(pCxU);
            uint diffV = pU3DBlock.ReadCompressedU32(pCxV);
            uint diffS = pU3DBlock.ReadCompressedU32(pCxS);
            uint diffT = pU3DBlock.ReadCompressedU32(pCxT);

            U = pU3DBlock.InverseQuantization(pPrediction.U, (byte)((signs & 0x01)), diffU, pInverseQuant);
            V = pU3DBlock.InverseQuantization(pPrediction.V, (byte)((signs & 0x02) >> 1), diffV, pInverseQuant);
            S = pU3DBlock.InverseQuantization(pPrediction.S, (byte)((signs & 0x04) >> 2), diffS, pInverseQuant);
            T = pU3DBlock.InverseQuantization(pPrediction.T, (byte)((signs & 0x08) >> 3), diffT, pInverseQuant);
        }

        public override string ToString()
        {
            return "U: " + this.U.ToString() + "  V: " + this.V.ToString() + "  S: " + this.S.ToString() + "  T: " + this.T.ToString();
        }

        /// <summary>
        /// Neither operand is changed, and both must be non-null.
        /// </summary>
        public static U3DTextureCoord operator +(U3DTextureCoord tc1, U3DTextureCoord tc2)
        {
            return new U3DTextureCoord()
            {
                U = tc1.U + tc2.U,
                V = tc1.V + tc2.V,
                S = tc1.S + tc2.S,
                T = tc1.T + tc2.T
            };
        }
    }
}
