/*
 * Eight corner and direction pairs take 0 to 7 and None is 8, so the default value is TopLeft, not
 * None.
 */
namespace DradeZa.PDFTypes.Extended
{
    public enum OrthogonalEnum
    {
        TopLeft=0,
        TopLeftDown,
        TopRight,
        TopRightDown,
        BottomLeft,
        BottomLeftUp,
        BottomRight,
        BottomRightUp,
        None
    }    
}
