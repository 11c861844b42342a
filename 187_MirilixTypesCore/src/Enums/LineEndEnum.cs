namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// LineEnd
    /// </summary>
    public enum LineEndEnum : byte
    {
        /// <summary>
        /// Square
        /// </summary>
        Square,

        /// <summary>
        /// Circle
        /// </summary>
        Circle,

        /// <summary>
        /// Diamond
        /// </summary>
        Diamond,

        /// <summary>
        /// OpenArrow
        /// </summary>
        OpenArrow,

        /// <summary>
        /// ClosedArrow
        /// </summary>
        ClosedArrow,

        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Butt
        /// </summary>
        Butt,

        /// <summary>
        /// ROpenArrow
        /// </summary>
        ROpenArrow,

        /// <summary>
        /// RClosedArrow
        /// </summary>
        RClosedArrow,

        /// <summary>
        /// Slash
        /// </summary>
        Slash,
        LineDimension, Diamond2, ArcArrow, // drawn only (the newer engine names them; written to PDF as None)
        Triangle, Halfthickarrow, Cloud // named by the line-end lists and the callout tools; written to PDF as None
    }
}
