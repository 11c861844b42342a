/*
 * Five whitespace modes with preserve as 0 and the default; none has an XFAXMLEnum string.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum WhitespaceContent
    {
        preserve = 0,
        ltrim,
        normalize,
        rtrim,
        trim
    }
}
