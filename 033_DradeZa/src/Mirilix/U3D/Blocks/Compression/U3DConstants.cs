namespace Mirilix.U3D.Blocks.Compression
{
    public class U3DConstants
    {
        // Contexts
        public const uint Context8 = 0;      // The context for all 8-bit variables. Blocks 11&12
        public const uint StaticFull = 1024; // The last static context. ANNEX G.

        public const uint MaxRange = 17407;  // MaximumFrequencyValue in G.2.2.2.3.2.
        public const uint SizeBuff = 1024;   // BitBitStreamUnderflow in G.2.2.1.1.DecodeBufferSize
        public const uint DataSizelnitial = 16;

        // Compression and Uncompression
        public const uint HalfMask = 1u << 15;                       // 0x8000
        public const uint NotHalfMask = HalfMask - 1;                // 0x7fff
        public const uint QuarterMask = 1u << 14;                    // 0x4000
        public const uint NotThreeQuarterMask = (HalfMask >> 1) - 1; // 0x3fff

        // Bit Reversal
        public static readonly uint[] Swap8 = { 0x0, 0x8, 0x4, 0xC, 0x2, 0xA, 0x6, 0xE, 0x1, 0x9, 0x5, 0xD, 0x3, 0xB, 0x7, 0xF };
    }
}
