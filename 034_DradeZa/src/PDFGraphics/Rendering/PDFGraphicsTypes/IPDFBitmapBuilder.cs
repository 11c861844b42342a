/*
 * An IBitmapBuilder whose result is read back as a PDFBitmap through Bitmap.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IPDFBitmapBuilder : IBitmapBuilder
    {
        PDFBitmap Bitmap { get; }
    }
}
