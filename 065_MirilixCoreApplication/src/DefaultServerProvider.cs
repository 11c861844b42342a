/*
 * Supplies server settings without a whitelist: WhiteList is null, Studio always reports as
 * enabled, and the five authentication-only flags are plain settable properties that start false.
 */
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application
{
    public class DefaultServerProvider : IServerProvider
    {
        public bool HasWhiteList => false;

        public Mirilix.Studio.Client.SDK.ServerManagement.ServerList WhiteList => null;

        //Studio is required
        public bool IsStudioEnabled => true;

        public bool WindowsAuthenticationOnly { get; set; }

        public bool OpenIDAuthenticationOnly { get; set; }

        public bool ADFSAuthenticationOnly { get; set; }

        public bool BBAuthenticationOnly { get; set; }

        public bool AzureOpenIdV1AuthenticationOnly { get; set; }
    }
}
