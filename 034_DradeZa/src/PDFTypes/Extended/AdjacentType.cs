/*
 * None = 0, followed by the four directions as 1 to 4.
 */
namespace DradeZa.PDFTypes.Extended
{
    public enum AdjacentType
    {
        None = 0,
        HorizontalLeft,
        HorizontalRight,
        VerticalUp,
        VerticalDown
    }
}
