/*
 * Five choices with unknown as 0. The strings are camel case for dataValue and dataGroup and
 * lowercase for ignore and remove, each matching its member name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum IfEmptyContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("dataValue")]
        dataValue,
        [XFAXMLEnum("dataGroup")]
        dataGroup,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("remove")]
        remove
    }
}
