/*
 * Output destinations pdf, pcl, ps, webClient and zpl, each tagged with its XFAXMLEnum string.
 * unknown is 0, so default(DestinationValue) names no destination.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum DestinationValue
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("pdf")]
        pdf,
        [XFAXMLEnum("pcl")]
        pcl,
        [XFAXMLEnum("ps")]
        ps,
        [XFAXMLEnum("webClient")]
        webClient,
        [XFAXMLEnum("zpl")]
        zpl
    }
}
