/*
 * Overlays a double with two 32-bit words so a value can be built from its halves: i covers bytes
 * 0 to 3 and i2 bytes 4 to 7.
 */
using System.Runtime.InteropServices;

namespace Mirilix.PRC.Types.Double
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PRCDouble
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public double Value;
        [System.Runtime.InteropServices.FieldOffset(0)]
        public uint i;
        [System.Runtime.InteropServices.FieldOffset(4)]
        public uint i2;

        public PRCDouble(uint u1, uint u2)
        {
            // Value must be assigned first, because setting it after the words would zero them. On
            // a little-endian machine u1 becomes the high word and u2 the low word.
            this.Value = 0;
            this.i2 = u1;
            this.i = u2;
        }
    }
}
