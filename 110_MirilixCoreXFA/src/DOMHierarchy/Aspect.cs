/*
 * Five choices with explicit values 0 to 4, fit being 0 and the default, each tagged with its name
 * as a string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum Aspect
    {
        [XFAXMLEnum("fit")]
        fit = 0,
        [XFAXMLEnum("actual")]
        actual = 1,
        [XFAXMLEnum("height")]
        height = 2,
        [XFAXMLEnum("none")]
        none = 3,
        [XFAXMLEnum("width")]
        width = 4
    }
}
