/*
 * Overlays a double with its eight bytes so single bytes of the IEEE 754 bit pattern can be read,
 * set, combined with OR or searched. The index-based methods map 0 to 7 onto b0 to b7 through a
 * switch, so the byte order is the machine's own. On a little-endian machine b7 holds the sign bit
 * and the top of the exponent, and b0 the lowest mantissa bits.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.PRC.Types.Double
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PRCIEEE754_Double
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public Double d;
        [System.Runtime.InteropServices.FieldOffset(0)]
        public Byte b0;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public Byte b1;
        [System.Runtime.InteropServices.FieldOffset(2)]
        public Byte b2;
        [System.Runtime.InteropServices.FieldOffset(3)]
        public Byte b3;
        [System.Runtime.InteropServices.FieldOffset(4)]
        public Byte b4;
        [System.Runtime.InteropServices.FieldOffset(5)]
        public Byte b5;
        [System.Runtime.InteropServices.FieldOffset(6)]
        public Byte b6;
        [System.Runtime.InteropServices.FieldOffset(7)]
        public Byte b7;

        /// <summary>
        /// Sets the sign bit for any non-zero sign and leaves d alone for 0; it never clears the
        /// bit, so a value that is already negative stays negative.
        /// </summary>
        public void Negative(Byte sign)
        {
            if (sign == 0)
            {
                return;
            }
            // 0x80 is the top bit of b7, which on little-endian hardware is the sign of d, so 1.5
            // becomes -1.5.
            b7 |= 0x80;
        }

        public Byte GetByteAt(int byteIndex)
        {
            // Indices outside 0 to 7 fall through the switch and read as 0.
            Byte val = 0;
            switch (byteIndex)
            {
                case 0:
                    val = this.b0;
                    break;
                case 1:
                    val = this.b1;
                    break;
                case 2:
                    val = this.b2;
                    break;
                case 3:
                    val = this.b3;
                    break;
                case 4:
                    val = this.b4;
                    break;
                case 5:
                    val = this.b5;
                    break;
                case 6:
                    val = this.b6;
                    break;
                case 7:
                    val = this.b7;
                    break;
            }
            return val;
        }

        /// <summary>
        /// ORs val into one byte and keeps the bits already set; indices outside 0 to 7 change
        /// nothing.
        /// </summary>
        public void OrByte(int byteIndex, Byte val)
        {
            switch (byteIndex)
            {
                case 0:
                    this.b0 |= val;
                    break;
                case 1:
                    this.b1 |= val;
                    break;
                case 2:
                    this.b2 |= val;
                    break;
                case 3:
                    this.b3 |= val;
                    break;
                case 4:
                    this.b4 |= val;
                    break;
                case 5:
                    this.b5 |= val;
                    break;
                case 6:
                    this.b6 |= val;
                    break;
                case 7:
                    this.b7 |= val;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Overwrites one byte; indices outside 0 to 7 are ignored.
        /// </summary>
        public void SetByte(int byteIndex, Byte val)
        {
            switch (byteIndex)
            {
                case 0:
                    this.b0 = val;
                    break;
                case 1:
                    this.b1 = val;
                    break;
                case 2:
                    this.b2 = val;
                    break;
                case 3:
                    this.b3 = val;
                    break;
                case 4:
                    this.b4 = val;
                    break;
                case 5:
                    this.b5 = val;
                    break;
                case 6:
                    this.b6 = val;
                    break;
                case 7:
                    this.b7 = val;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks pCount bytes from pStartByteIndex upward and returns the one-based offset of the
        /// first byte equal to pValue, or -1 if none matches. Example: starting at 3 with the match
        /// at b5, i reaches 2 and the result is 3.
        /// </summary>
        public int SearchByte(Byte pValue, int pStartByteIndex, int pCount)
        {
            int i = 0;
            while (i < pCount)
            {
                // Past b7 GetByteAt yields 0, so a search for 0 that runs beyond the last byte
                // reports a match there.
                Byte b = this.GetByteAt(pStartByteIndex);
                if (b == pValue)
                {
                    return i + 1;
                }
                else
                {
                    i++;
                    pStartByteIndex++;
                }
            }
            return -1;
        }
    }
}
