/*
 * Four values with unknown as 0. duplexShortEdge is 2 and duplexLongEdge is 3, the reverse of
 * DuplexOptionContent's flip members, so casting one enum to the other by number swaps the long
 * and short edges.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum PaginationContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("simplex")]
        simplex,
        [XFAXMLEnum("duplexShortEdge")]
        duplexShortEdge,
        [XFAXMLEnum("duplexLongEdge")]
        duplexLongEdge
    }
}
