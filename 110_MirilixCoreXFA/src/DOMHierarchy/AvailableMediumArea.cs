/*
 * Full is 0 and the default, and Partial is 1; neither has an XFAXMLEnum string.
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum AvailableMediumArea
    {
        Full,
        Partial
    }
}
