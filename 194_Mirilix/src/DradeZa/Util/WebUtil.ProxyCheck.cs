// WebUtilInfo (194 and 207) installs a proxy check through WebUtil.OnProxyRequiredCheck /
// WebUtil.HandlerProxyRequired. ProxyRequired asks the installed check first.
using System.Net;

namespace Mirilix.Core.Utilities
{
    public static partial class WebUtil
    {
        public delegate bool HandlerProxyRequired();

        public static HandlerProxyRequired OnProxyRequiredCheck;

        /// <summary>
        /// The system's proxy, signed in to as the current user, for requests that ProxyRequired
        /// sends through a proxy.
        /// </summary>
        public static IWebProxy Proxy
        {
            get
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                return proxy;
            }
        }
    }
}
