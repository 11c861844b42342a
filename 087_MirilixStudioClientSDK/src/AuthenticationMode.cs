/*
 * Names four authentication modes; members take default values 0 through 3.
 */
namespace Mirilix.Studio.Client.SDK
{
    public enum AuthenticationMode
    {
        StudioCredentialsOnly,
        MixedModeCredentials,
        ExternalCredentialsOnly,
        disabled
    }
}
