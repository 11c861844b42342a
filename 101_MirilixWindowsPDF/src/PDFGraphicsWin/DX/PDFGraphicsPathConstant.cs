namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    /// <summary>
    /// Point types of a path's type array: each byte marks how its point joins the figure, and a
    /// closing point carries the close flag as well (for example a closing line is 0x81).
    /// </summary>
    public enum PDFGraphicsPathConstant : byte
    {
        KPointTypeStart = 0,
        KPointTypeLine = 1,
        KPointTypeBezier = 3,
        KPathTypeCloseSubpath = 0x80
    }
}
