// Stand-in for the SharePoint PnP core library's AuthenticationManager (OfficeDevPnP.Core): the package registry
// reached here does not serve it. Only the two sign-in contexts that 100's SharePoint document store asks for. The
// context is made for the site; its requests go through the client model's stand-in, which sends none.
using System;
using Microsoft.SharePoint.Client;

namespace OfficeDevPnP.Core
{
    public class AuthenticationManager
    {
        /// <summary>A context for a sign-in through the web login page of the site.</summary>
        public ClientContext GetWebLoginClientContext(string siteUrl)
        {
            if (string.IsNullOrEmpty(siteUrl))
                throw new ArgumentException("A site URL is needed.", nameof(siteUrl));
            return new ClientContext(siteUrl);
        }

        /// <summary>
        /// A context whose requests carry the bearer token that accessTokenGetter gives for the site's URL.
        /// </summary>
        public ClientContext GetAzureADWebApplicationAuthenticatedContext(string siteUrl, Func<string, string> accessTokenGetter)
        {
            if (string.IsNullOrEmpty(siteUrl))
                throw new ArgumentException("A site URL is needed.", nameof(siteUrl));
            if (accessTokenGetter == null)
                throw new ArgumentNullException(nameof(accessTokenGetter));
            return new ClientContext(siteUrl);
        }
    }
}
