using System;
using System.Text;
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
            var parts = token?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            }
            catch (Exception e) when (e is FormatException || e is Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
