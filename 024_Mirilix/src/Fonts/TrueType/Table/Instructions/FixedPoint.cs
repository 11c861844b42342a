using System;

namespace Mirilix.Fonts.TrueType.Table.Instructions
{
    /// <summary>
    /// This class holds static utility functions for handling Fixed Point values in Glyph Programs.
    /// 
    /// Fixed Point Numbers
    /// 
    /// There are three types of Fixed Point data types used in the Glyph Programming Language:
    /// F16Dot16, F26Dot6, and F2Dot14. The expression 'F8Dot8', for example, means an eight-bit
    /// integral part and an eight-bit fractional part.  The integral part is treated as a (signed
    /// or unsigned) byte; the fractional part is stored in a two-byte word whose low order byte is 0. 
    /// </summary>
    public class FixedPoint
    {
        /// <summary>
        /// Convert a float into a 26.6 Fixed-point.
        /// </summary>
        public static Int32 FloatToF26Dot6(float pFloat)
        {
            // Scale by 2^6 (64)
            pFloat = pFloat * 64.0f;

            // Math.Round rounds midpoints to even, so 0.5 scaled units become 0 and 1.5 become 2.
            return (Int32)Math.Round(pFloat);
        }

        public static Int32 FloatToF2Dot14(float pFloat)
        {
            // Scale by 2^14 (16384)
            pFloat = pFloat * 16384.0f;

            // The Int16 cast wraps results outside -32768..32767 before widening back to Int32.
            return (Int16)Math.Round(pFloat);
        }

        /// <summary>
        /// Assume F26Dot6 instead of Int32.
        /// </summary>
        public static float F26Dot6ToFloat(Int32 pRaw)
        {
            return (float)pRaw / 64.0f;
        }

        /// <summary>
        /// Assume F2Dot14 instead of Int32
        /// </summary>
        public static float F2Dot14ToFloat(Int32 pRaw)
        {
            return (float)pRaw / 16384.0f;
        }

        /// <summary>
        /// Widening to long keeps the 64x-scaled product from overflowing; the shift removes one
        /// scale, e.g. 96 (1.5) * 128 (2.0) gives 192 (3.0).
        /// </summary>
        public static Int32 MulF26Dot6(Int32 p1, Int32 p2)
        {
            // Algorithms from Freetype
            return (Int32)(((long)p1 * (long)p2) >> 6);
        }

        /// <summary>
        /// Pre-shifting keeps the quotient in 26.6 and truncates toward zero; a zero divisor
        /// throws.
        /// </summary>
        public static Int32 DivF26Dot6(Int32 p1, Int32 p2)
        {
            // Algorithms from Freetype
            return (Int32)(((long)p1 << 6) / p2);
        }

        public static Int32 RoundF26Dot6(Int32 pVal)
        {
            // Algorithms from Freetype

            const Int32 C = 0x20;   //((1) << (6 - 1))
            const Int32 E = unchecked((Int32)0xFFFFFFC0); //(-((1) << 6)) 

            if (pVal >= 0)
            {
                // Adding half a unit then masking off the six fraction bits rounds halves up, e.g.
                // 96 (1.5) becomes 128.
                pVal = (pVal + C) & E;

                // Values near Int32.MaxValue wrap negative when 32 is added; they are clamped to
                // 0.
                if (pVal < 0)
                    pVal = 0;
            }
            else
            {
                // Negative values are rounded by magnitude, so -96 becomes -128.
                pVal = -((C - pVal) & E);

                if (pVal > 0)
                    pVal = 0;
            }
            return pVal;
        }

        public static Int32 AbsF26Dot6(Int32 pVal)
        {
            // An available abs from Freetype
            Int32 mask = (pVal >> 31);
            // Int32.MinValue has no positive counterpart and is returned unchanged.
            return (pVal ^ mask) - mask;
        }
    }
}
