/*
 * Read-only caption with its own font, margin, paragraph and value, plus placement, presence and a
 * reserved measurement.
 */
namespace Mirilix.XFA.Interfaces
{
    public interface ICaption
    {
        IFont Font { get; }

        IMargin Margin { get; }

        DOMTemplate.Placement Placement { get; }

        DOMTemplate.Presence Presence { get; }

        DOMTemplate.Measurement Reserve { get; }

        IValue Value { get; }

        IPara Para { get; }
    }
}
