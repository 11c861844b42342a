/*
 * Plain OpenID Connect settings (endpoint URLs, issuer, key set URI, supported response and
 * subject types, front-channel logout flags) with no logic. UserTokenCache keeps one as its
 * Config, so these values are serialized along with the token cache.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Authenticators
{
    public class OpenIdConnectConfiguration
    {
        public string AuthorizationEndpoint { get; set; }
        public string CheckSessionIframe { get; set; }
        public bool FrontchannelLogoutSessionSupported { get; set; }
        public bool FrontchannelLogoutSupported { get; set; }
        public string EndSessionEndpoint { get; set; }
        public string Issuer { get; set; }
        public string JwksUri { get; set; }
        public IEnumerable<string> ResponseTypesSupported { get; set; }
        public IEnumerable<string> SubjectTypesSupported { get; set; }
        public string TokenEndpoint { get; set; }
        public string UserInfoEndpoint { get; set; }
    }
}
