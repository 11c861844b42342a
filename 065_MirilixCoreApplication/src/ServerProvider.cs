/*
 * Holds server-access policy: an optional whitelist plus settable flags that limit which
 * authentication method may be used. HasWhiteList and IsStudioBlocked are fixed at construction
 * from the whitelist argument; a null argument leaves both false.
 */
using System.Linq;

namespace Mirilix.Core.Application
{
    public class ServerProvider
    {
        public ServerProvider(Mirilix.Studio.Client.SDK.ServerManagement.ServerList pWhiteList = null)
        {
            WhiteList = pWhiteList;
            HasWhiteList = pWhiteList != null;
            // blocked if there is a whitelist, but it is empty
            IsStudioBlocked = (pWhiteList != null) && (!(pWhiteList.Servers?.Any() ?? false));
        }

        public bool HasWhiteList { get; }

        public Mirilix.Studio.Client.SDK.ServerManagement.ServerList WhiteList { get; }

        public bool IsStudioBlocked { get; }

        public bool WindowsAuthenticationOnly { get; set; }

        public bool OpenIDAuthenticationOnly { get; set; }

        public bool ADFSAuthenticationOnly { get; set; }

        public bool BBAuthenticationOnly { get; set; }

        public bool AzureOpenIdV1AuthenticationOnly { get; set; }
    }
}
