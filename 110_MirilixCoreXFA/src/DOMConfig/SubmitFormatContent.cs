/*
 * Five formats with html as 0. _delegate carries the string "delegate", since delegate is a C#
 * keyword and cannot be a bare member name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum SubmitFormatContent
    {
        [XFAXMLEnum("html")]
        html = 0,
        [XFAXMLEnum("delegate")]
        _delegate,
        [XFAXMLEnum("fdf")]
        fdf,
        [XFAXMLEnum("xml")]
        xml,
        [XFAXMLEnum("pdf")]
        pdf,
    }
}
