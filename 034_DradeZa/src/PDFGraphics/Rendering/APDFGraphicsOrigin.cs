/*
 * Unknown is -1, and the four corners take 0 to 3 in declared order.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum APDFGraphicsOrigin
    {
        Unknown = -1,
        TopLeft,
        BottomLeft,
        TopRight,
        BottomRight
    }
}
