/*
 * Packet choices with unknown as 0. The member star stands for the string "*", which cannot be an
 * identifier; the others carry their own names as XFAXMLEnum strings.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum PacketsContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("*")]
        star,
        [XFAXMLEnum("config")]
        config,
        [XFAXMLEnum("datasets")]
        datasets,
        [XFAXMLEnum("template")]
        template,
        [XFAXMLEnum("xfdf")]
        xfdf,
        [XFAXMLEnum("xslt")]
        xslt
    }
}
