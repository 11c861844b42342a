/*
 * An IBitmapBuilder whose output is exposed as an IRenderableBitmap.
 */
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IRenderableBitmapBuilder : IBitmapBuilder
    {
        IRenderableBitmap Bitmap { get; }
    }
}
