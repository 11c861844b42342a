/*
 * The values equal System.Drawing's SmoothingMode numbers, and the default zero matches no member.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum PDFSmoothingMode
    {
        None = 3,
        AntiAlias = 4
    }
}
