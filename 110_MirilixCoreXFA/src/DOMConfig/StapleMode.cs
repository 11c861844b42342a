/*
 * usePrinterSetting is 0 and the default, then off and on, each with a matching string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum StapleMode
    {
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting = 0,
        [XFAXMLEnum("off")]
        off,
        [XFAXMLEnum("on")]
        on
    }
}
