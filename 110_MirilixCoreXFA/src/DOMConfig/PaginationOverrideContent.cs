/*
 * Five override choices with none as 0 and the default. The four force values are tagged with
 * XFAXMLEnum strings identical to their member names, camel case included.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum PaginationOverrideContent
    {
        [XFAXMLEnum("none")]
        none = 0,
        [XFAXMLEnum("forceDuplex")]
        forceDuplex,
        [XFAXMLEnum("forceDuplexLongEdge")]
        forceDuplexLongEdge,
        [XFAXMLEnum("forceDuplexShortEdge")]
        forceDuplexShortEdge,
        [XFAXMLEnum("forceSimplex")]
        forceSimplex
    }
}
