/*
 * Three members with implicit values 0 to 2 and no XFAXMLEnum strings; unknown is the default.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum DynamicRenderContent
    {
        unknown,
        forbidden,
        required
    }
}
