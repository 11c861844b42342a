/*
 * Internal three-member enum; Simple, Mid and Full take implicit values 0, 1 and 2.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    internal enum ColorType
    {
        Simple,
        Mid,
        Full
    }
}
