// TTGlyf builds each TrueType outline as a GDI+ GraphicsPath (in em units) and keeps the glyph's
// bounding box scaled to 1000 units per em; TTFont reads that box back (TTWidth for the fixed-pitch test
// and StemV, Ymax - Ymin for the CapHeight). The glyph draws as any GPGlyph, through the GDI+ wrapper of
// the engine's IPDFGraphicsPath.
using System.Drawing.Drawing2D;
using DradeZa.Fonts;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTGPGlyph : GPGlyph
    {
        public TTGPGlyph(GraphicsPath pPath, int pXmin, int pYmin, int pXmax, int pYmax)
            : base(new PDFGraphicsPathGDI(pPath))
        {
            Xmin = pXmin;
            Ymin = pYmin;
            Xmax = pXmax;
            Ymax = pYmax;
        }

        // The bounding box of the outline, in 1000 units per em.
        public int Xmin { get; }
        public int Ymin { get; }
        public int Xmax { get; }
        public int Ymax { get; }

        // The width of the outline's bounding box, in 1000 units per em.
        public int TTWidth => Xmax - Xmin;
    }
}
