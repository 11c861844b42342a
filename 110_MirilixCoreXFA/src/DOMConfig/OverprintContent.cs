/*
 * Four choices with none as 0, so default(OverprintContent) is none; each carries a matching
 * lowercase XFAXMLEnum string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum OverprintContent
    {
        [XFAXMLEnum("none")]
        none = 0,
        [XFAXMLEnum("both")]
        both,
        [XFAXMLEnum("draw")]
        draw,
        [XFAXMLEnum("field")]
        field,
    }
}
