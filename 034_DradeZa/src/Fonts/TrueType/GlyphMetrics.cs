namespace Mirilix.Fonts.TrueType
{
    /// <summary>
    /// The bounding box of one TrueType glyph as its 'glyf' header gives it, in 1/1000 of the em (the glyph space
    /// units of a PDF font descriptor). TTFont.TryGetGlyfMetrics reads it; the font descriptor's CapHeight, StemV
    /// and fixed-pitch test read it.
    /// </summary>
    internal sealed class GlyphMetrics
    {
        internal GlyphMetrics(int pXMin, int pYMin, int pXMax, int pYMax)
        {
            XMin = pXMin;
            YMin = pYMin;
            XMax = pXMax;
            YMax = pYMax;
        }

        public int XMin { get; }
        public int YMin { get; }
        public int XMax { get; }
        public int YMax { get; }

        /// <summary>
        /// The width of the glyph's box (not its advance width).
        /// </summary>
        public int Width { get { return XMax - XMin; } }
    }
}
