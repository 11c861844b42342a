/*
 * update is 0 and the default, and maintain is 1; neither has an XFAXMLEnum string.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum VersionControlSourceBelow
    {
        update = 0,
        maintain,
    }
}
