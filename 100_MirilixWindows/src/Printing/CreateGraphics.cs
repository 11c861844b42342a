/*
 * Delegate that creates PDF graphics for a render surface at a given dpi.
 */
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.Printing
{
    public delegate global::DradeZa.PDFGraphics.Rendering.APDFGraphics CreateGraphics(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface bmp, int dpi);
}
