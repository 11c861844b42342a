// The bits of a font descriptor's /Flags entry (PDF 32000-1, 9.8.2), which the PDF/A font processing sets and
// tests: as int constants, since the flags are read and written as the descriptor's integer.
namespace DradeZa.Fonts
{
    internal static class BBFontFlags
    {
        /// <summary>All glyphs have the same width (bit 1, FixedPitch).</summary>
        public const int FixedWidth = 1 << 0;
        /// <summary>Glyphs have serifs (bit 2).</summary>
        public const int Serif = 1 << 1;
        /// <summary>The font has glyphs outside the standard Latin set (bit 3).</summary>
        public const int Symbolic = 1 << 2;
        /// <summary>The font uses the standard Latin set (bit 6).</summary>
        public const int NonSymbolic = 1 << 5;
        /// <summary>Glyphs have dominant vertical strokes that are slanted (bit 7).</summary>
        public const int Italic = 1 << 6;
    }
}
