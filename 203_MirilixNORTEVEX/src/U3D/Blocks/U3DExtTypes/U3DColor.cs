/*
 * Reads and writes colors for U3D blocks in two forms: plain float components through a block or
 * writer, and compressed components coded as a quantized difference from a predicted color. The
 * compressed WriteRGBA and ReadRGBA must be called with the same prediction, inverse quantization
 * step and contexts, because the reader rebuilds each channel from the sign bits and magnitudes
 * the writer emitted. GetDefault supplies a grey of 0.75 in each channel.
 */
using Mirilix.Core.Utilities;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// An RGB U3DColor value.
    /// </summary>
    public static class U3DColor
    {
        public static BBColor4 GetDefault()
        {
            return new BBColor4(0.75f, 0.75f, 0.75f);
        }

        /// <summary>
        /// Reads three floats in red, green, blue order and builds the color with the
        /// three-argument overload.
        /// </summary>
        public static BBColor4 ReadRGB(U3DBlock pU3DBlock)
        {
            float valR = pU3DBlock.ReadF32();
            float valG = pU3DBlock.ReadF32();
            float valB = pU3DBlock.ReadF32();

            return new BBColor4(valR, valG, valB);
        }

        public static void WriteRGB(BBColor4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
        }

        public static void WriteRGBA(BBColor4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
            writer.WriteF32(color.Alpha);
        }

        /// <summary>
        /// Reads four floats in red, green, blue, alpha order; the four-argument constructor
        /// receives alpha first, then red, green and blue.
        /// </summary>
        public static BBColor4 ReadRGBA(U3DBlock pU3DBlock)
        {
            float valR = pU3DBlock.ReadF32();
            float valG = pU3DBlock.ReadF32();
            float valB = pU3DBlock.ReadF32();
            float valA = pU3DBlock.ReadF32();

            return new BBColor4(valA, valR, valG, valB);
        }

        /// <summary>
        /// Each channel's difference from pPrediction is divided by pInverseQuant, and its
        /// magnitude is rounded to a whole number before being written. For example, a red of 0.25
        /// against a predicted 0.5 with a step of 0.0625 gives -4, so the red sign bit is set and 4
        /// is written.
        /// </summary>
        public static void WriteRGBA(U3DBlock pU3DBlock, BBColor4 color, BBColor4 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxR, U3DContexts pCxG, U3DContexts pCxB, U3DContexts pCxA)
        {
            byte uDiffSigns = 0;
            float uDiffR = 0;
            float uDiffG = 0;
            float uDiffB = 0;
            float uDiffA = 0;

            uDiffR = (color.Red - pPrediction.Red) / pInverseQuant;
            uDiffG = (color.Green - pPrediction.Green) / pInverseQuant;
            uDiffB = (color.Blue - pPrediction.Blue) / pInverseQuant;
            uDiffA = (color.Alpha - pPrediction.Alpha) / pInverseQuant;

            // Negative differences set bits 1, 2, 4 and 8 for red, green, blue and alpha and are
            // flipped to positive, because the magnitudes are written as unsigned values after the
            // sign byte.
            if (uDiffR < 0)
            {
                uDiffSigns = (byte)(uDiffSigns | 1);
                uDiffR *= -1;
            }
            if (uDiffG < 0)
            {
                uDiffSigns = (byte)(uDiffSigns | 2);
                uDiffG *= -1;
            }
            if (uDiffB < 0)
            {
                uDiffSigns = (byte)(uDiffSigns | 4);
                uDiffB *= -1;
            }
            if (uDiffA < 0)
            {
                uDiffSigns = (byte)(uDiffSigns | 8);
                uDiffA *= -1;
            }

            // uDiffSigns
            pU3DBlock.WriteCompressedU8(pCxSign, (byte)uDiffSigns);

            // uDiffR
            pU3DBlock.WriteCompressedU32(pCxR, (uint)System.Math.Round(uDiffR));

            // uDiffG
            pU3DBlock.WriteCompressedU32(pCxG, (uint)System.Math.Round(uDiffG));

            // uDiffB
            pU3DBlock.WriteCompressedU32(pCxB, (uint)System.Math.Round(uDiffB));

            // uDiffA
            pU3DBlock.WriteCompressedU32(pCxA, (uint)System.Math.Round(uDiffA));
        }

        public static BBColor4 ReadRGBA(U3DBlock pU3DBlock, BBColor4 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxR, U3DContexts pCxG, U3DContexts pCxB, U3DContexts pCxA)
        {
            // The read order must match WriteRGBA: the sign byte first, then the red, green, blue
            // and alpha magnitudes, each in its own context.
            byte uDiffSigns = pU3DBlock.ReadCompressedU8(pCxSign);
            uint uDiffR = pU3DBlock.ReadCompressedU32(pCxR);
            uint uDiffG = pU3DBlock.ReadCompressedU32(pCxG);
            uint uDiffB = pU3DBlock.ReadCompressedU32(pCxB);
            uint uDiffA = pU3DBlock.ReadCompressedU32(pCxA);

            // The magnitude is cast to long before negation so a set sign bit yields a negative
            // number rather than an unsigned wrap. Multiplying by pInverseQuant and adding the
            // prediction undoes the writer, so 0.5 + (-4 × 0.0625) gives back 0.25.
            float valR = pPrediction.Red + ((((uDiffSigns & 1) > 0) ? -((long)uDiffR) : uDiffR) * pInverseQuant);
            float valG = pPrediction.Green + ((((uDiffSigns & 2) > 0) ? -((long)uDiffG) : uDiffG) * pInverseQuant);
            float valB = pPrediction.Blue + ((((uDiffSigns & 4) > 0) ? -((long)uDiffB) : uDiffB) * pInverseQuant);
            float valA = pPrediction.Alpha + ((((uDiffSigns & 8) > 0) ? -((long)uDiffA) : uDiffA) * pInverseQuant);
            return new BBColor4(valA, valR, valG, valB);
        }

        public static void WriteRGBX(BBColor4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
            writer.WriteF32(color.Alpha);
        }

        /// <summary>
        /// Reads four floats so the stream advances past the fourth component, but builds the color
        /// from red, green and blue only.
        /// </summary>
        public static BBColor4 ReadRGBX(U3DBlock pU3DBlock)
        {
            float valR = pU3DBlock.ReadF32();
            float valG = pU3DBlock.ReadF32();
            float valB = pU3DBlock.ReadF32();
            float valX = pU3DBlock.ReadF32();

            return new BBColor4(valR, valG, valB);
        }

    }
}
