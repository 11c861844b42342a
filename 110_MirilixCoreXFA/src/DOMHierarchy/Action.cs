/*
 * include is 0 and the default, then all and exclude, each with a matching string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum Action
    {
        [XFAXMLEnum("include")]
        include = 0,
        [XFAXMLEnum("all")]
        all,
        [XFAXMLEnum("exclude")]
        exclude
    }
}
