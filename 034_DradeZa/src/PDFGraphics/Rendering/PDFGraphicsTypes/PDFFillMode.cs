/*
 * Alternate = 0 is the default, even-odd rule, and Winding = 1 is the nonzero rule.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public enum PDFFillMode
    {
        Alternate = 0,
        Winding = 1
    }
}
