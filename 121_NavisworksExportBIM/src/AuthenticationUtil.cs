/*
 * Builds login and logout URLs from the plugin configuration and keeps the signed-in user's
 * session in a static field shared by all instances. After the login flow yields an access token,
 * CreateSession reads its claims to fill that session. IsUserAuthenticated checks only whether a
 * token is present, and ClearSession empties the shared session.
 */
namespace NavisworksExportBIM
{
    using System.Linq;

    using Config;

    using System.IdentityModel.Tokens.Jwt;
    using IdentityModel.Client;

    public class AuthenticationUtil
    {
        public string ClientId { get; set; }

        public string AuthorizeURL { get; set; }

        public string EndSessionURL { get; set; }

        public string RedirectUrl { get; set; }

        public string Scope { get; set; }

        public string ResponseType { get; set; }

        /// <summary>
        /// Static, so a session created through one instance is visible to every other; it starts
        /// with all fields null, which means signed out.
        /// </summary>
        private static AuthenticationInfo authInfo = new AuthenticationInfo(null, null, null);

        public AuthenticationUtil(PluginConfig pluginConfig)
        {
            ClientId = pluginConfig.ClientId;
            AuthorizeURL = pluginConfig.AuthorizeURL;
            EndSessionURL = pluginConfig.EndSessionURL;
            RedirectUrl = pluginConfig.RedirectURL;
            Scope = pluginConfig.Scope;
            ResponseType = pluginConfig.ResponseType;
        }

        public bool IsUserAuthenticated()
        {
            return authInfo.AccessToken != null;
        }

        public AuthenticationInfo GetAuthInfo()
        {
            return authInfo;
        }

        public void CreateSession(string accessToken)
        {
            JwtSecurityToken token = new JwtSecurityTokenHandler().ReadToken(accessToken) as JwtSecurityToken;
            // First throws when the token has no "sub" claim (or no "uid" claim below), so such a
            // token fails before any session is stored.
            string userName = token.Claims.Where(claim => claim.Type == "sub")
                                    .First()
                                    .Value;
            string userID = token.Claims.Where(claim => claim.Type == "uid")
                                    .First()
                                    .Value;

            // A "uid" value shorter than 36 characters is replaced by the "bbid" claim; for
            // example, a 10-character uid makes "bbid" the user ID.
            if (userID.Count() < 36)
            {
                userID = token.Claims.Where(claim => claim.Type == "bbid")
                                       .First()
                                       .Value;
            }

            // This replaces the shared reference, so objects returned earlier by GetAuthInfo keep
            // the old values, unlike ClearSession, which resets them in place.
            authInfo = new AuthenticationInfo(accessToken, userID, userName);
        }
        public void ClearSession()
        {
            authInfo.Reset();
        }

        public string GetLoginUrl()
        {
            var request = new IdentityModel.Client.RequestUrl(AuthorizeURL);
            string nonce = IdentityModel.CryptoRandom.CreateUniqueId(32);

            var url = request.CreateAuthorizeUrl(
                            clientId: ClientId,
                            responseType: ResponseType,
                            scope: Scope,
                            redirectUri: RedirectUrl,
                            state: "/",
                            nonce: nonce
                        );

            return url;
        }

        public string GetLogoutUrl()
        {
            return EndSessionURL + "?id_token_hint=" + authInfo.AccessToken;
        }
    }
}
