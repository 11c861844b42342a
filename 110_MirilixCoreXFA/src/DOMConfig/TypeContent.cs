/*
 * Ten members numbered 0 to 9, with none as 0 and mergedXDP as 9. Each is tagged with an
 * XFAXMLEnum string equal to its member name, including camel-case asciiHex, runLength and
 * mergedXDP.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum TypeContent
    {
        [XFAXMLEnum("none")]
        none = 0,
        [XFAXMLEnum("ascii85")]
        ascii85,
        [XFAXMLEnum("asciiHex")]
        asciiHex,
        [XFAXMLEnum("ccittfax")]
        ccittfax,
        [XFAXMLEnum("flate")]
        flate,
        [XFAXMLEnum("lzw")]
        lzw,
        [XFAXMLEnum("runLength")]
        runLength,
        [XFAXMLEnum("native")]
        native,
        [XFAXMLEnum("xdp")]
        xdp,
        [XFAXMLEnum("mergedXDP")]
        mergedXDP
    }
}
