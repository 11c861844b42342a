/*
 * Extends UserTokenResult with a refresh token and an OpenID Connect configuration, so one saved
 * object carries everything beyond the base token fields.
 */
using System;
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Authenticators
{
    public class UserTokenCache : UserTokenResult
    {
        /// <summary>
        /// The base stores accessToken as IdToken and realAccessToken as AccessToken.
        /// </summary>
        public UserTokenCache(string accessToken, string realAccessToken, string email, string identifier, DateTimeOffset expiresOn, string code, string refreshToken, OpenIdConnectConfiguration config) 
            : base(accessToken, realAccessToken, email, identifier, expiresOn, code)
        {
            Config = config;
            RefreshToken = refreshToken;
        }

        public OpenIdConnectConfiguration Config { get; }
        public string RefreshToken { get; }
    }
}
