/*
 * Pairs XFA version members with the XFAXMLEnum strings "8" down to "1", with unknown as 0 and the
 * default.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum AdobeExtensionLevelContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        /// <summary>
        /// The int values rise as the strings fall: XFA3_3 is 1 but tagged "8", and XFA2_6 is 8 but
        /// tagged "1", so casting a member to int does not give its tag.
        /// </summary>
        [XFAXMLEnum("8")]
        XFA3_3,
        [XFAXMLEnum("7")]
        XFA3_2,
        [XFAXMLEnum("6")]
        XFA3_1,
        [XFAXMLEnum("5")]
        XFA3_0,
        [XFAXMLEnum("4")]
        XFA2_9,
        [XFAXMLEnum("3")]
        XFA2_8,
        [XFAXMLEnum("2")]
        XFA2_7,
        [XFAXMLEnum("1")]
        XFA2_6
    }
}
