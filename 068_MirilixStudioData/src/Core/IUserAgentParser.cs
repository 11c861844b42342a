/*
 * Declares turning a user agent string into a StudioServerVersions value.
 */
namespace Mirilix.Studio.Data.Core
{
    internal interface IUserAgentParser
    {
        Mirilix.Core.Utilities.Collaboration.StudioServerVersions ParseToStudioVersion(string userAgent);
    }
}
