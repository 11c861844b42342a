/*
 * Overlays a double with its eight bytes b0 to b7 so a value can be inspected or assembled byte by
 * byte. GetByteAt, SetByte and OrByte map an index from 0 to 7 onto the matching field. SetByte
 * and OrByte ignore any other index, and GetByteAt returns 0 for it. SearchByte scans a run of
 * bytes through GetByteAt, and Negative sets the top bit of b7. Writing a byte changes d directly,
 * since both share the same storage.
 */
#region Includes
using System;
using System.Runtime.InteropServices;
#endregion


namespace Mirilix.Core.NORTEVEX.PRC.Types.Double
{
    [StructLayout(LayoutKind.Explicit, Size=8, CharSet=CharSet.Ansi)]
    public struct PRCIEEE754_Double
    {
             /// <summary>
             /// Only a non-zero sign sets the bit; zero leaves b7 unchanged, so a sign bit that is
             /// already set is never cleared. On a little-endian machine b7 holds the IEEE 754 sign
             /// bit, so setting it makes d negative.
             /// </summary>
             public void Negative(byte sign)
        {
            if (sign != 0)
            {
                b7 = (byte) (b7 | 0x80);
            }
        }

        /// <summary>
        /// An index outside 0 to 7 matches no case and reads as 0.
        /// </summary>
        public byte GetByteAt(int byteIndex)
        {
            byte result = 0;

            switch (byteIndex)
            {
                case 0:
                {
                    result = b0;
                }
                    break;

                case 1:
                {
                    result = b1;
                }
                    break;

                case 2:
                {
                    result = b2;
                }
                    break;

                case 3:
                {
                    result = b3;
                }
                    break;

                case 4:
                {
                    result = b4;
                }
                    break;

                case 5:
                {
                    result = b5;
                }
                    break;

                case 6:
                {
                    result = b6;
                }
                    break;

                case 7:
                {
                    result = b7;
                }
                    break;
            }

            return result;
        }

        /// <summary>
        /// ORs val into the selected byte, so bits already set stay set.
        /// </summary>
        public void OrByte(int byteIndex, byte val)
        {
            switch (byteIndex)
            {
                case 0:
                {
                    b0 = (byte) (b0 | val);
                }
                    break;

                case 1:
                {
                    b1 = (byte) (b1 | val);
                }
                    break;

                case 2:
                {
                    b2 = (byte) (b2 | val);
                }
                    break;

                case 3:
                {
                    b3 = (byte) (b3 | val);
                }
                    break;

                case 4:
                {
                    b4 = (byte) (b4 | val);
                }
                    break;

                case 5:
                {
                    b5 = (byte) (b5 | val);
                }
                    break;

                case 6:
                {
                    b6 = (byte) (b6 | val);
                }
                    break;

                case 7:
                {
                    b7 = (byte) (b7 | val);
                }
                    break;
            }
        }

        /// <summary>
        /// Replaces the selected byte outright, unlike OrByte.
        /// </summary>
        public void SetByte(int byteIndex, byte val)
        {
            switch (byteIndex)
            {
                case 0:
                {
                    b0 = val;
                }
                    break;

                case 1:
                {
                    b1 = val;
                }
                    break;

                case 2:
                {
                    b2 = val;
                }
                    break;

                case 3:
                {
                    b3 = val;
                }
                    break;

                case 4:
                {
                    b4 = val;
                }
                    break;

                case 5:
                {
                    b5 = val;
                }
                    break;

                case 6:
                {
                    b6 = val;
                }
                    break;

                case 7:
                {
                    b7 = val;
                }
                    break;
            }
        }

        /// <summary>
        /// Returns the 1-based position of the first match, counted from pStartByteIndex, or -1 if
        /// none of the pCount bytes match, which includes a pCount of 0. For example, with b1
        /// different from the value and b2 equal to it, SearchByte(value, 1, 4) checks b1, then b2,
        /// and returns 2.
        /// </summary>
        public int SearchByte(byte pValue, int pStartByteIndex, int pCount)
        {
            for (int i = 0; i < pCount; i++)
            {
                if (GetByteAt(pStartByteIndex) == pValue)
                {
                    return i + 1;
                }
                pStartByteIndex += 1;
            }
            return (-1);
        }

        /// <summary>
        /// d shares all eight bytes with b0 to b7; b0 is the lowest-addressed byte.
        /// </summary>
        [FieldOffset(0)]
        public double d;

        [FieldOffset(0)]
        public byte b0;

        [FieldOffset(1)]
        public byte b1;

        [FieldOffset(2)]
        public byte b2;

        [FieldOffset(3)]
        public byte b3;

        [FieldOffset(4)]
        public byte b4;

        [FieldOffset(5)]
        public byte b5;

        [FieldOffset(6)]
        public byte b6;

        [FieldOffset(7)]
        public byte b7;
    }
}
