/*
 * Holds the token service reply. JsonProperty maps its snake_case fields onto internal properties,
 * and the attribute lets Newtonsoft fill them even though they are not public. expires_on arrives
 * as epoch seconds and SecondEpochConverter turns it into a DateTimeOffset.
 */
using System;
using Mirilix.Licensing.Client.Converters;
using Newtonsoft.Json;

namespace Mirilix.Licensing.Client.TokenProviders
{
    public class JwtToken
    {
        [JsonProperty("token_type")]
        internal string TokenType { get; set; }

        [JsonProperty("access_token")]
        internal string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        internal string ExpiresIn { get; set; }

        [JsonProperty("scope")]
        internal string Scope { get; set; }

        [JsonProperty("error")]
        internal string Error { get; set; }

        [JsonProperty("expires_on")]
        [JsonConverter(typeof(SecondEpochConverter))]
        internal DateTimeOffset ExpiresOn { get; set; }
    }
}
