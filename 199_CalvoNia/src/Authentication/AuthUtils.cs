/*
 * Holds one process-wide login session for a plugin and builds the sign-in address for an
 * OAuth/OpenID authorize endpoint. AuthenticationUtil copies its client and endpoint settings from
 * PluginConfig when constructed, and GetLoginUrl turns them into the authorize URL. CreateSession
 * takes an access token and reads its claims to fill the shared AuthenticationInfo.
 * IsUserAuthenticated reports whether a token is held, and ClearSession wipes it.
 */
using IdentityModel;
using IdentityModel.Client;
using CalvoNia.Config;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Cryptography;
using System.IdentityModel.Tokens.Jwt;

namespace Authentication
{
    public class AuthenticationInfo
    {
        public string AccessToken
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public AuthenticationInfo(string accessToken, string userId, string userName)
        {
            AccessToken = accessToken;
            UserId = userId;
            UserName = userName;
        }

        public void Reset()
        {
            AccessToken = null;
            UserId = null;
            UserName = null;
        }
    }

    public class AuthenticationUtil
    {
        public string ClientId
        {
            get; set;
        }

        public string AuthorizeURL
        {
            get;
            set;
        }

        public string EndSessionURL
        {
            get; set;
        }

        public string RedirectUrl
        {
            get;
            set;
        }

        public string Scope
        {
            get; set;
        }

        public string ResponseType
        {
            get; set;
        }

        /// <summary>
        /// Static, so every AuthenticationUtil instance shares one session; it starts with all
        /// fields null, so IsUserAuthenticated is false until CreateSession runs.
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
            // If the string is not a JWT the cast yields null and the claim lookups below throw;
            // First also throws when the sub or uid claim is absent.
            var securityToken = new JwtSecurityTokenHandler().ReadToken(accessToken) as JwtSecurityToken;
            var userId = securityToken.Claims.First(claim => claim.Type == "sub").Value;
            var nodeId = securityToken.Claims.First(claim => claim.Type == "uid").Value;
            // Count counts characters here; a uid of, say, 20 characters is replaced by the bbid
            // claim, which must then exist or First throws.
            if (nodeId.Count() < 36)
            {
                // this token does not have uid prop which is equal to node id
                // falling back into the old bbid property as node id
                nodeId = securityToken.Claims.First(claim => claim.Type == "bbid").Value;
            }

            // Argument order puts the node id into UserId and the sub claim into UserName; the
            // field gets a new object, so references taken earlier from GetAuthInfo keep the old
            // session.
            authInfo = new AuthenticationInfo(accessToken, nodeId, userId);
        }

        public void ClearSession()
        {
            // Clears the shared object in place instead of replacing it, so every caller holding
            // it from GetAuthInfo sees the null fields too.
            authInfo.Reset();
        }


        public string GetLoginUrl()
        {
            // A fresh random value on each call, sent only as the nonce and not kept anywhere in
            // this class.
            var codeVerifier = CryptoRandom.CreateUniqueId(32);

            return new RequestUrl(AuthorizeURL)
                        .CreateAuthorizeUrl(
                                ClientId,
                                ResponseType,
                                Scope,
                                RedirectUrl,
                                state: "/",
                                nonce: codeVerifier);
        }
    }
    public class UnauthorizedException : Exception
    {

        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
