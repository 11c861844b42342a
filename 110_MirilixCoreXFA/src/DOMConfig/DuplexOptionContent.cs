/*
 * Duplex settings with unknown as 0, then simplex and two flip options whose XFAXMLEnum strings
 * equal their member names, camel case included.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum DuplexOptionContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("simplex")]
        simplex,
        [XFAXMLEnum("duplexFlipLongEdge")]
        duplexFlipLongEdge,
        [XFAXMLEnum("duplexFlipShortEdge")]
        duplexFlipShortEdge
    }
}
