/*
 * Seven members plus unknown as 0, each tagged with its lowercase XFAXMLEnum string. The values
 * run alphabetically, from calculate as 1 to validate as 7.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ExcludeContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("calculate")]
        calculate,
        [XFAXMLEnum("close")]
        close,
        [XFAXMLEnum("enter")]
        enter,
        [XFAXMLEnum("exit")]
        exit,
        [XFAXMLEnum("initialize")]
        initialize,
        [XFAXMLEnum("ready")]
        ready,
        [XFAXMLEnum("validate")]
        validate
    }
}
