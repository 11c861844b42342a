/*
 * Four pixel layouts, from RGBA = 0 through Grayscale = 3.
 */
namespace DradeZa.PDFGraphicsWin.Skia
{
    public enum SkiaPixelFormat
    {
        RGBA = 0,
        RGB = 1,
        AlphaMask = 2,
        Grayscale = 3
    }
}
