/*
 * warn is 0 and the default, then error and update, with no XFAXMLEnum strings.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum VersionControlOutputBelow
    {
        warn = 0,
        error,
        update
    }
}
