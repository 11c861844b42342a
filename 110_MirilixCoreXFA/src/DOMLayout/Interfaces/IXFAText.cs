/*
 * Text content state: rich-text flag, default value as flat text and as raw rich text, measured
 * width and height in points, and split state with start and stop character positions.
 */
namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAText
    {
        bool IsRichText { get; }
        string DefaultValueFlatText { get; }
        string DefaultValueRawRichText { get; }

        float TextWPts { get; }
        float TextHPts { get; }

        bool IsSplit { get; }
        int SplitCharStart { get; }
        int SplitCharStop { get; }
    }
}
