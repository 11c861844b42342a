/*
 * Five choices with preserve as 0, so the default value is preserve; dissolve is 1. Each member
 * carries a matching XFAXMLEnum string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum PresenceContent
    {
        [XFAXMLEnum("preserve")]
        preserve = 0,
        [XFAXMLEnum("dissolve")]
        dissolve,
        [XFAXMLEnum("dissolveStructure")]
        dissolveStructure,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("remove")]
        remove
    }
}
