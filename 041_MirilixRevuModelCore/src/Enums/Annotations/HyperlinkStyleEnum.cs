/*
 * Names hyperlink border styles, stored in a single byte.
 */
using Mirilix.Revu.Model.Core;

namespace Mirilix.Revu.Model.Core.Enums.Annotations
{
    public enum HyperlinkStyleEnum : byte
    {
        None,
        Solid,
        Dashed,
        Underline,
        Fill,
        Inset
    }
}
