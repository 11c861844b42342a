/*
 * Read-only check button settings, covering mark, shape, size, margin and extras, with
 * AllowNeutral held as CData rather than a typed flag.
 */
namespace Mirilix.XFA.Interfaces
{
    public interface ICheckButton
    {
        IExtras Extras { get; }

        IMargin Margin { get; }

        DOMTemplate.Mark Mark { get; }

        DOMTemplate.Shape Shape { get; }

        DOMTemplate.Measurement Size { get; }

        Common.CData AllowNeutral { get; }
    }
}
