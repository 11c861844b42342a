/*
 * Three values: _default is 0 and tagged "Default", then _0 and _1 are tagged "0" and "1", though
 * their int values are 1 and 2.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum AllowRichText
    {
        [XFAXMLEnum("Default")]
        _default = 0,
        [XFAXMLEnum("0")]
        _0,
        [XFAXMLEnum("1")]
        _1
    }
}
