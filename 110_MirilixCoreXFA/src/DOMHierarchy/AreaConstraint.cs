/*
 * none is 0, contentArea and pageArea carry strings, and Default is 3 with no XFAXMLEnum string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum AreaConstraint
    {
        [XFAXMLEnum("none")]
        none = 0,
        [XFAXMLEnum("contentArea")]
        contentArea,
        [XFAXMLEnum("pageArea")]
        pageArea,
        Default
    }
}
