/*
 * Values 0 to 2 match the PDF line join numbers for miter, round and bevel joins.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public enum PDFLineJoin
    {
        Miter = 0,
        Round = 1,
        Bevel = 2
    }
}
