/*
 * Maps snake_case JSON keys such as authorization_endpoint onto properties through Newtonsoft.Json
 * attributes. Only five endpoint values are mapped, a subset of the fields that
 * OpenIdConnectConfiguration holds.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Authenticators
{
    internal class OpenIdConnectConfigurationInfo
    {
        [JsonProperty(PropertyName = "authorization_endpoint")]
        public string AuthorizationEndpoint { get; set; }
        [JsonProperty(PropertyName = "token_endpoint")]
        public string TokenEndpoint { get; set; }
        [JsonProperty(PropertyName = "end_session_endpoint")]
        public string EndSessionEndpoint { get; set; }
        [JsonProperty(PropertyName = "userinfo_endpoint")]
        public string UserInfoEndpoint { get; set; }
        [JsonProperty(PropertyName = "check_session_iframe")]
        public string CheckSessionIframe { get; set; }
    }
}
