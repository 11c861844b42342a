/*
 * Declares what a server provider exposes: an optional server whitelist with a flag for whether
 * one exists, whether Studio is enabled, and five settable authentication-only flags.
 */
namespace Mirilix.Core.Application
{
    public interface IServerProvider
    {
        bool HasWhiteList { get; }

        Mirilix.Studio.Client.SDK.ServerManagement.ServerList WhiteList { get; }

        bool IsStudioEnabled { get; }

        bool WindowsAuthenticationOnly { get; set; }
        bool OpenIDAuthenticationOnly { get; set; }
        bool ADFSAuthenticationOnly { get; set; }
        bool BBAuthenticationOnly { get; set; }
        bool AzureOpenIdV1AuthenticationOnly { get; set; }
    }
}
