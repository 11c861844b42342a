/*
 * Two members with explicit int values 0 and 1, matching their XFAXMLEnum strings "0" and "1".
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum BinaryValue
    {
        [XFAXMLEnum("0")]
        _0 = 0,
        [XFAXMLEnum("1")]
        _1 = 1
    }
}
