/*
 * Server API version numbers; no member has the value 0.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTStudioServerVersions
    {
        Version1_0 = 1,
        Version2_0 = 2
    }
}
