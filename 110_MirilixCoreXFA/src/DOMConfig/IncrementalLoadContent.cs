/*
 * unknown as 0, then none and forwardOnly, each tagged with an XFAXMLEnum string equal to its
 * name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum IncrementalLoadContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("forwardOnly")]
        forwardOnly
    }
}
