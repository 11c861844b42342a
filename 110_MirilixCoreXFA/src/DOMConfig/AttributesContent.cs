/*
 * Four choices with preserve as 0 and unknown last as 3, so default(AttributesContent) is
 * preserve, not unknown.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum AttributesContent
    {
        [XFAXMLEnum("preserve")]
        preserve = 0,
        [XFAXMLEnum("delegate_load")]
        delegate_load,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("unknown")]
        unknown
    }
}
