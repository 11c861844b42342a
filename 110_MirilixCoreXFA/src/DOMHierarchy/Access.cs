/*
 * Four access levels with open as 0 and the default. field_access_protected carries two XFAXMLEnum
 * strings, "protected" and its own name, since protected is a C# keyword.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum Access
    {
        [XFAXMLEnum("open")]
        open = 0,
        [XFAXMLEnum("nonInteractive")]
        nonInteractive,
        [XFAXMLEnum("protected")]
        [XFAXMLEnum("field_access_protected")]
        field_access_protected,
        [XFAXMLEnum("readOnly")]
        readOnly
    }
}
