/*
 * Zero and One, with int values 0 and 1, tagged with the digit strings "0" and "1".
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum Lock
    {
        [XFAXMLEnum("0")]
        Zero = 0,
        [XFAXMLEnum("1")]
        One
    }
}
