/*
 * unknown as 0, then appdefault, written all lowercase, and camel-case noScaling, each string
 * matching its member name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum PrintScalingContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("appdefault")]
        appdefault,
        [XFAXMLEnum("noScaling")]
        noScaling
    }
}
