/*
 * unknown is 0 and the default, then append and overwrite, each tagged with an XFAXMLEnum string
 * matching its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ModeContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("append")]
        append,
        [XFAXMLEnum("overwrite")]
        overwrite
    }
}
