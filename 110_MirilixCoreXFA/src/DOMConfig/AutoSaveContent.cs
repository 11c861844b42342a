/*
 * Three settings with unknown as 0, so default(AutoSaveContent) is unknown rather than disabled.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum AutoSaveContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("disabled")]
        disabled,
        [XFAXMLEnum("enabled")]
        enabled
    }
}
