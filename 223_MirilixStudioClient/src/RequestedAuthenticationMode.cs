/*
 * StudioCredentialsOnly is implicitly 0; ActiveDirectoryCredentialsOnly is set to 2, so no member
 * has value 1.
 */
namespace Mirilix.Studio.Client
{
    public enum RequestedAuthenticationMode
    {
        StudioCredentialsOnly,
        ActiveDirectoryCredentialsOnly = 2
    }
}
