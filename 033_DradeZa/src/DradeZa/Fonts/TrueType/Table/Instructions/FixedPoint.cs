/*
 * Static helpers for 26.6 and 2.14 fixed-point numbers, which are integers holding a value times
 * 64 or times 16384; the glyph interpolation code uses them.
 */
#region usings

using System;

#endregion

namespace DradeZa.Fonts.TrueType.Table.Instructions
{
    public class FixedPoint
    {
        //**********
        public static int FloatToF26Dot6(float pFloat)
        {
            pFloat *= 1 << 6;
            return (int)Math.Round(pFloat);
        }

        //**********
        public static int FloatToF2Dot14(float pFloat)
        {
            pFloat *= 1 << 14;
            return (short)Math.Round(pFloat);
        }

        //**********
        public static float F26Dot6ToFloat(int pRaw)
        {
            return (float)pRaw / (1 << 6);
        }

        //**********
        public static float F2Dot14ToFloat(int pRaw)
        {
            return (float)pRaw / (1 << 14);
        }

        //**********
        public static int MulF26Dot6(int p1, int p2)
        {
            // Widens to long so the product cannot overflow before the shift; for example 96 (1.5)
            // times 128 (2.0) gives 12288 >> 6 = 192 (3.0).
            return (int) ((long) p1*(long) p2 >> 6);
        }

        //**********
        public static int DivF26Dot6(int p1, int p2)
        {
            return (int) (((long) p1 << 6)/p2);
        }

        //**********
        public static int RoundF26Dot6(int pVal)
        {
            int nrud = 32;
            int nmsk = ~(64 - 1);

            // Adds half a unit (32) and clears the six fraction bits, so 100 (1.5625) becomes 128
            // (2.0); negatives are rounded by their magnitude, so -100 becomes -128.
            if (pVal >= 0)
            {
                pVal = (pVal + nrud) & nmsk;

                if (pVal < 0)
                {
                    pVal = 0;
                }
            }
            else
            {
                pVal = -((nrud - pVal) & nmsk);

                if (pVal > 0)
                {
                    pVal = 0;
                }
            }

            return pVal;
        }

        //**********
        public static int AbsF26Dot6(int pVal)
        {
            int mask = pVal >> (32 - 1);
            return (pVal ^ mask) - mask;
        }
    }
}
