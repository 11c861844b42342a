/*
 * Holds the outcome of a user sign-in (tokens, email, identifier, expiry and code), read-only once
 * built. The full constructor marks it valid and the parameterless one leaves it invalid.
 */
using System;
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Authenticators
{
    public class UserTokenResult
    {
        public UserTokenResult(string accessToken, string realAccessToken, string email, string identifier, DateTimeOffset expiresOn, string code)
        {
            // Parameter and property names are swapped: accessToken goes to IdToken and
            // realAccessToken to AccessToken.
            IdToken = accessToken;
            AccessToken = realAccessToken;
            Email = email;
            Identifier = identifier;
            ExpiresOn = expiresOn;
            Code = code;
            IsValid = true;
        }

        public UserTokenResult()
        {
            IsValid = false;
        }

        /// <summary>
        /// True only for a valid instance with non-empty IdToken, Email, Identifier and Code;
        /// AccessToken and ExpiresOn are not checked.
        /// </summary>
        public bool CheckTokenIntegrity()
        {
            return IsValid && 
                   !string.IsNullOrEmpty(IdToken) &&
                   !string.IsNullOrEmpty(Email) &&
                   !string.IsNullOrEmpty(Identifier) &&
                   !string.IsNullOrEmpty(Code);
        }

        public bool IsValid { get; }

        /// <summary>
        /// The JSON names keep the constructor's naming, so IdToken is written as "AccessToken" and
        /// AccessToken as "RealAccessToken".
        /// </summary>
        [JsonProperty("AccessToken")]
        public string IdToken { get; }
        [JsonProperty("RealAccessToken")]
        public string AccessToken { get; }
        public string Email { get; }
        public string Identifier { get; }
        public DateTimeOffset ExpiresOn { get; }
        public string Code { get; }
    }
}
