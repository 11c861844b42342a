/*
 * Five choices with xsi as 0, so the default value is xsi, not unknown, which sits last as 4.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMData
{
    public enum NullType
    {
        [XFAXMLEnum("xsi")]
        xsi = 0,
        [XFAXMLEnum("notxsi")]
        notxsi,
        [XFAXMLEnum("empty")]
        empty,
        [XFAXMLEnum("exclude")]
        exclude,
        [XFAXMLEnum("unknown")]
        unknown
    }
}
