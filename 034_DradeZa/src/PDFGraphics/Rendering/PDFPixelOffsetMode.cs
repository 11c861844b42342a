/*
 * The values equal System.Drawing's PixelOffsetMode numbers, so a cast keeps the mode.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum PDFPixelOffsetMode
    {
        Default=0,
        None = 3,
        Half = 4
    }
}
