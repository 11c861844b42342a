/*
 * Five component kinds, from Dash = 0 through Vector = 4, in declared order.
 */
namespace DradeZa.PDFGraphics.Line.Components
{
    public enum LineStyleCustomComponentEnu
    {
        Dash = 0,
        Space,
        Dot,
        Text,
        Vector
    }
}
