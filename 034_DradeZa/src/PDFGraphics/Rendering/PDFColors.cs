/*
 * Names 27 colours and UI roles, from White = 0 to CanNotMovePointDrawColor = 26. Each value is
 * its position, so inserting a member renumbers every later one. None of the members carries a
 * colour value in this enum.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum PDFColors
    {
        White=0,
        Black,
        Gray,
        LightGray,
        DarkGray,
        Red,
        Green,
        Blue,
        DarkBlue,
        Cyan,
        Magenta,
        Yellow,
        AliceBlue,
        Transparent,
        Window,
        Control,
        ControlDark,
        BB_BLUE10,
        BB_SELECT,
        BB_SELECT_LIGHT,
        BB_TableForeColor,
        BB_TableControlDarkDark,
        LinkBorder,
        Purple,
        DarkText,
        CPEditBrushColor,
        CanNotMovePointDrawColor
    }
}
