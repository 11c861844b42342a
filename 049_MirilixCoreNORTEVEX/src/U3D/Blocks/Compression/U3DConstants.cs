using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression
{
    public class U3DConstants
    {
        #region Constants

        // Bit Stream contants (p41 s2.6.3) ====================================
        public const uint Context8 = 0x000;					/// Context for 8 bit data
        public const uint StaticFull = 0x400;					/// Static full context value
        public const uint MaxRange = 0x43FF;					/// Max Range allowed
        public const uint SizeBuff = 1024;

        public const uint DataSizelnitial = 16;					/// The initial buffer size

        /// <summary>
        /// HalfMask is the top bit and QuarterMask the second bit of the 16-bit coder range. They
        /// drive bit output and the underflow test.
        /// </summary>
        public const uint HalfMask = 0x8000;
        public const uint NotHalfMask = (0x7FFF);
        public const uint QuarterMask = 0x4000;
        public const uint NotThreeQuarterMask = 0x3FFF;

        /// <summary>
        /// Entry n is the 4-bit reverse of n, e.g. 1 (0001) maps to 8 (1000). WriteU8 uses it to
        /// reverse bytes.
        /// </summary>
        public static readonly uint[] Swap8 = new uint[]
           {
		        0x00,	0x08,	0x04,	0x0C,	0x02,	0x0A,	0x06,	0x0E,
		        0x01,	0x09,	0x05,	0x0D,	0x03,	0x0B,	0x07,	0x0F
            };
        #endregion
    }
}
