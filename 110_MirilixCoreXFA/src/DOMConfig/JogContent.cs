/*
 * Four settings: unknown as 0, then usePrinterSetting, none and pageSet, whose XFAXMLEnum strings
 * equal their names.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum JogContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("pageSet")]
        pageSet
    }
}
