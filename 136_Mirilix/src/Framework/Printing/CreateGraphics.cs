using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Framework.Printing
{
    /// <summary>
    /// Builds the graphics object that QuickImage draws a page with, for a render surface at the given dots per inch.
    /// </summary>
    public delegate APDFGraphics CreateGraphics(IRenderSurface bmp, int dpi);
}
