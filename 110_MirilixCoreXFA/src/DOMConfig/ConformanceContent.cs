/*
 * Conformance letters A and B, each tagged with the same string; unknown is 0 and the default.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ConformanceContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("A")]
        A,
        [XFAXMLEnum("B")]
        B,
    }
}
