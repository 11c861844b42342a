/*
 * Four settings: unknown as 0, usePrinterSetting as 1, then on and off as 2 and 3, each tagged
 * with a matching string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum FlipLableContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting,
        [XFAXMLEnum("on")]
        on,
        [XFAXMLEnum("off")]
        off
    }
}
