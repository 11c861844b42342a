/*
 * Four output forms with no XFAXMLEnum strings; none is 0 and therefore the default.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum BatchOutputFormat
    {
        none = 0,
        concat,
        zip,
        zipCompress
    }
}
