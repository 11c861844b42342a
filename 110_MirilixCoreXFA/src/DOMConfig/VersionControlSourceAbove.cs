/*
 * Two responses: warn as 0 and the default, and error as 1.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum VersionControlSourceAbove
    {
        warn = 0,
        error
    }
}
