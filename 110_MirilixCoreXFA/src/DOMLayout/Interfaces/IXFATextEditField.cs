/*
 * Text edit field adding input and rich-text values, a key-press check on a string, and the comb,
 * scroll, length, multi-line and rich-text support settings.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFATextEditField : IXFAField
    {
        string InputValue { get; }
        string RichTextValue { get; }

        bool IsKeyPressAllowed(string pValue);

        int CombCells { get; }
        ScrollPolicy HScrollPolicy { get; }
        int MaxChars { get; }
        bool MultiLine { get; }
        bool SupportsRichText { get; }
    }
}
