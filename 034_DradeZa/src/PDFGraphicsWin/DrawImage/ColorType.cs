/*
 * Three internal levels: Simple = 0, Mid = 1 and Full = 2.
 */
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    internal enum ColorType
    {
        Simple = 0,
        Mid,
        Full
    }
}
