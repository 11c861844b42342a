// PDFPath compares a path element's Cmd with (char)PDFPathElementTypeEnu.X beside case 'm' / 'l' / 'h';
// Cmd holds the operator's character code, and the rectangle's is 29285 ('r' << 8) + 'e' (034's
// PDFPath: case 29285).
namespace DradeZa.PDFGraphics.PathBuilder
{
    internal enum PDFPathElementTypeEnu
    {
        /// <summary>m</summary>
        moveTo = 'm',
        /// <summary>l</summary>
        lineTo = 'l',
        /// <summary>h</summary>
        closeFigure = 'h',
        /// <summary>re</summary>
        rectangle = ('r' << 8) + 'e'
    }
}
