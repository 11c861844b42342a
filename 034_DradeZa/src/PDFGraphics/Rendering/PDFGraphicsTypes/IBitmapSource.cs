/*
 * The source of a stream image in a Document: GetImage hands the image to a builder, and
 * PDFBitmapCache can be set.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IBitmapSource
    {
        void GetImage(IBitmapBuilder pBuilder);
        Document Document { get; }
        PDFXRefPtr StreamPtr { get; }
        PDFBitmap PDFBitmapCache { get; set; }
    }
}
