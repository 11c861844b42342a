// Written for the build: GlyphMetrics stands nowhere in the tree. The newer engine's PDF/A processor asks the
// TrueType font for a glyph's box (TTFont.TryGetGlyfMetrics) to set the FontDescriptor's fixed-pitch flag and
// CapHeight, as the older TTFont did with TTGPGlyph's box: the values are in 1000 units per em.
namespace Mirilix.Fonts.TrueType
{
    public class GlyphMetrics
    {
        public GlyphMetrics(int pXMin, int pYMin, int pXMax, int pYMax)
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

        // The width of the glyph's bounding box.
        public int Width => XMax - XMin;
    }
}
