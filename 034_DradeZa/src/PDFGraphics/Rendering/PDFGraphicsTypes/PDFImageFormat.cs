/*
 * Five raster file formats, valued 0 to 4 in declared order.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public enum PDFImageFormat
    {
        Bmp,
        Gif,
        Jpeg,
        Png,
        Tiff
    }
}
