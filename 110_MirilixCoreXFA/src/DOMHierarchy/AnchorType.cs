/*
 * Nine anchor points with topLeft as 0 and the default, then the rest in alphabetical order from
 * bottomCenter to topRight. Each is tagged with an XFAXMLEnum string equal to its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum AnchorType
    {
        [XFAXMLEnum("topLeft")]
        topLeft = 0,
        [XFAXMLEnum("bottomCenter")]
        bottomCenter,
        [XFAXMLEnum("bottomLeft")]
        bottomLeft,
        [XFAXMLEnum("bottomRight")]
        bottomRight,
        [XFAXMLEnum("middleCenter")]
        middleCenter,
        [XFAXMLEnum("middleLeft")]
        middleLeft,
        [XFAXMLEnum("middleRight")]
        middleRight,
        [XFAXMLEnum("topCenter")]
        topCenter,
        [XFAXMLEnum("topRight")]
        topRight
    }
}
