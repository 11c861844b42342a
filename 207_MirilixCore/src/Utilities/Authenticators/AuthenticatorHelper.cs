using System;
using Mirilix.Core.Entitlement.Jwt;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Reads the claims of a signed-in user's JWT (its payload, the second dot-separated part).
    /// The signature is not checked here: the token comes from the authenticator that received it.
    /// </summary>
    public static class AuthenticatorHelper
    {
        public const string CLAIMS_KEY_EMAIL = "email";
        public const string CLAIMS_KEY_NAME = "name";
        private const string CLAIMS_KEY_SUBJECT = "sub";
        private const string CLAIMS_KEY_EXPIRES = "exp";
        // The user's Mirilix id, the older id claim (the cloud plugins fall back on it when "uid" is no node id).
        private const string CLAIMS_KEY_MIRILIX_ID = "bbid";
        // The region (environment) whose servers issued the token.
        public const string CLAIMS_KEY_ENVIROMENT = "environment";
        // The user's access to Studio; only the two values below restrict it.
        public const string CLAIMS_KEY_BB_STUDIO_ACCESS = "bb_studio_access";
        public const string ACCESS_DISABLED = "disabled";
        public const string ACCESS_DISALLOWED = "disallowed";

        /// <summary>
        /// The claim's value as text, or null for a missing, malformed or claimless token.
        /// </summary>
        public static string ExtractFieldFromJwtToken(string token, string key)
        {
            var claim = ReadPayload(token)?[key];
            if (claim == null || claim.Type == JTokenType.Null)
            {
                return null;
            }
            return claim.Type == JTokenType.String ? (string)claim : claim.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static string ExtractSubjectFromJwtToken(string token)
        {
            return ExtractFieldFromJwtToken(token, CLAIMS_KEY_SUBJECT);
        }

        public static string ExtractMirilixIdFromJwtToken(string token)
        {
            return ExtractFieldFromJwtToken(token, CLAIMS_KEY_MIRILIX_ID);
        }

        /// <summary>
        /// The expiry (seconds since 1970, UTC), or null when the token has none.
        /// </summary>
        public static DateTimeOffset? ExtractExpiresOnFromJwtToken(string token)
        {
            var expires = ExtractFieldFromJwtToken(token, CLAIMS_KEY_EXPIRES);
            if (long.TryParse(expires, out var seconds))
            {
                return DateTimeOffset.FromUnixTimeSeconds(seconds);
            }
            return null;
        }

        private static JObject ReadPayload(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }

            string body;
            try
            {
                JwtParseTools.SplitJwt(token, out _, out body, out _);
            }
            catch (ArgumentException)
            {
                return null;
            }
            return JwtParseTools.TryDeserializeJwtSection<JObject>(body, out var payload) ? payload : null;
        }
    }
}
