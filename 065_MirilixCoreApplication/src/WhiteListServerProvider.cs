/*
 * Supplies server settings from a given server whitelist: HasWhiteList is always true, and Studio
 * counts as enabled only when that list holds at least one server.
 */
using System.Linq;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application
{
    public class WhiteListServerProvider : IServerProvider
    {
        public WhiteListServerProvider(Mirilix.Studio.Client.SDK.ServerManagement.ServerList pWhiteList)
        {
            WhiteList = pWhiteList;
            // A null list or null Servers makes the ?. chain yield null, which GetValueOrDefault
            // turns into false; an empty list also gives false.
            IsStudioEnabled = (pWhiteList?.Servers?.Any()).GetValueOrDefault(false);
        }

        public bool HasWhiteList => true;

        public Mirilix.Studio.Client.SDK.ServerManagement.ServerList WhiteList { get; }

        public bool IsStudioEnabled { get; }

        public bool WindowsAuthenticationOnly { get; set; }

        public bool OpenIDAuthenticationOnly { get; set; }

        public bool ADFSAuthenticationOnly { get; set; }

        public bool BBAuthenticationOnly { get; set; }

        public bool AzureOpenIdV1AuthenticationOnly { get; set; }
    }
}
