/*
 * Values 0 to 2 match the PDF line cap numbers for butt, round and projecting square caps.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public enum PDFLineCap
    {
        Butt = 0,
        Round = 1,
        Square = 2
    }
}
