/*
 * Maps the strings "1.7" down to "1.2" onto 0 through 5, so a higher version has a lower number.
 * Version_1_7 is 0 and the default, and VErsion_1_2 is 5.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum VersionContent
    {
        [XFAXMLEnum("1.7")]
        Version_1_7 = 0,
        [XFAXMLEnum("1.6")]
        Version_1_6,
        [XFAXMLEnum("1.5")]
        Version_1_5,
        [XFAXMLEnum("1.4")]
        VErsion_1_4,
        [XFAXMLEnum("1.3")]
        VErsion_1_3,
        [XFAXMLEnum("1.2")]
        VErsion_1_2
    }
}
