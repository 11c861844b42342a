/*
 * Round = 0 is the default, followed by Grow = 1 and None = 2.
 */
namespace DradeZa.PDFTypes.Extended
{
    public enum PixelSnapMode
    {
        Round=0,
        Grow,
        None
    }
}
