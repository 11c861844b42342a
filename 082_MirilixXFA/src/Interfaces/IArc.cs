/*
 * Read-only view of an arc's geometry and styling, built from template angle, hand and binary
 * value types, with no setters declared.
 */
namespace Mirilix.XFA.Interfaces
{
    public interface IArc
    {
        DOMConfig.BinaryValue Circular { get; }

        IEdge Edge { get; }

        IFill Fill { get; }

        DOMTemplate.Angle StartAngle { get; }

        DOMTemplate.Angle SweepAngle { get; }

        DOMTemplate.Hand Hand { get; }
    }
}
