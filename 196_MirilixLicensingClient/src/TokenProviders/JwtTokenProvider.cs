/*
 * Obtains an access token by posting the client id as JSON and parsing the reply into a JwtToken.
 * Each constructor sets up one HttpClient rooted at the server's scheme and authority. The first
 * constructor builds its own proxy-aware handler. The second takes a handler and derives the root
 * from the authority string. A non-success reply throws ProviderException carrying the numeric
 * status code and the response body.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Licensing.Client.Enums;
using Newtonsoft.Json;

namespace Mirilix.Licensing.Client.TokenProviders
{
    public class JwtTokenProvider : IJwtTokenProvider
    {
        private readonly string _authority;
        private string _clientId;
        private string _secret;
        private string _resource;
        private readonly HttpClientHandler _handler;
        private readonly HttpClient _client;

        /// <summary>
        /// UseProxy follows whether a proxy was passed, so null means no proxy at all rather than
        /// the system default.
        /// </summary>
        public JwtTokenProvider(string clientId, Uri baseAddress, System.Net.IWebProxy proxy)
        {
            _clientId = clientId;
            var handler = new HttpClientHandler
            {
                Proxy = proxy,
                UseProxy = proxy != null
            };

            _client = new HttpClient(handler)
            {
                BaseAddress = SanitizeBaseAddress(baseAddress)
            };
        }

        /// <summary>
        /// This constructor takes the base address from the authority and sets no client id.
        /// </summary>
        public JwtTokenProvider(string authority, HttpMessageHandler handler)
        {
            _authority = authority;
            _client = new HttpClient(handler);
            Uri authorityUri;
            // A relative or malformed authority leaves BaseAddress unset, so the relative token
            // route in GetJwtToken then has no root to resolve against.
            if (Uri.TryCreate(authority, UriKind.Absolute, out authorityUri))
            {
                _client.BaseAddress = SanitizeBaseAddress(authorityUri);
            }
        }

        public async Task<JwtToken> GetJwtToken()
        {
            var result = new JwtToken();
            // With the second constructor _clientId stays null, so the body is sent with a null
            // ClientID.
            var content = new StringContent(JsonConvert.SerializeObject(new Requests.TokenRequest
            {
                ClientID = _clientId
            }), Encoding.UTF8, "application/json");

            // The response is disposed only after its body has been read in either branch.
            using (var response = await _client.PostAsync("api/v1/token/acquiretoken", content).ConfigureAwait(false))
            {
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<JwtToken>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
                else
                {
                    var content_read = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var exceptionContents = $"Token Server response code: {(int)response.StatusCode}. Response Content: {content_read}";
                    // The message joins the numeric status and the raw body, for example "Token
                    // Server response code: 401. Response Content: ...", so the server's own error
                    // text reaches the caller.
                    throw new ProviderException(AuthErrorCode.AzureFailure, $"Token retrieval failed. {exceptionContents}", null);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only the scheme and authority, dropping path, query and fragment, the same
        /// trimming that WebApiProvider applies.
        /// </summary>
        internal static Uri SanitizeBaseAddress(Uri baseAddress)
        {
            return new Uri($"{baseAddress.Scheme}://{baseAddress.Authority}/");
        }
    }
}
