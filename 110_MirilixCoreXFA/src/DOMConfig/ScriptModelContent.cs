/*
 * XFA is 0, tagged with the uppercase string "XFA", and none is 1; so the default is XFA.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ScriptModelContent
    {
        [XFAXMLEnum("XFA")]
        XFA = 0,
        [XFAXMLEnum("none")]
        none
    }
}
