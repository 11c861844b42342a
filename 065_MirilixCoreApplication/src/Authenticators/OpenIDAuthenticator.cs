/*
 * Signs a user in through an OpenID Connect authorization-code flow with PKCE, then caches the
 * resulting ID token and email. GetUserTokenAndEmail reuses the cached result while it has not
 * expired. Otherwise it downloads the provider's discovery document, builds an authorization URL
 * and lets the dialog service show a browser until the loopback redirect carries a code. The code
 * is exchanged at the token endpoint, and the access token fetches the email from the userinfo
 * endpoint. A stored delegate can repeat the exchange with the refresh token, and Logout clears
 * the cache so the next call starts the browser flow again.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using IdentityModel.Client;
using System.Web;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK;
using System.Security.Cryptography;

namespace Mirilix.Core.Application.Authenticators
{
    /// <summary>
    /// The cached result and the refresh delegate are instance state, so one instance tracks one
    /// signed-in user.
    /// </summary>
    public class OpenIDAuthenticator : IExpiringAuthenticator, IAlternateAuthenticator
    {
		/// <summary>
		/// The client credentials go on the authorization request and on both token requests.
		/// </summary>
		public class Settings
		{
			public string ClientId;
			public string Secret; // Only for desktop applications.
		}
		/// <summary>
		/// Fields are named exactly as the JSON keys of the token endpoint response, so Json.NET
		/// maps them without attributes; expires_in stays a string and is parsed into seconds by
		/// the caller.
		/// </summary>
		public class Token
		{
			public string code { get; set; }
			public string id_token { get; set; }
			public string error { get; set; }
			public string error_description { get; set; }
			public string expiration_date { get; set; }
			public string expires_on { get; set; }
			public string expires_in { get; set; }
			public string access_token { get; set; }
			public string refresh_token { get; set; }
			public string token_type { get; set; }
		}

		/// <summary>
		/// Of these fields, only email is read, by the sign-in flow and the refresh delegate.
		/// </summary>
		public class UserInfo
		{
			public string sub { get; set; }
			public string email { get; set; }
			public bool email_verified { get; set; }
			public string name { get; set; }
			public string picture { get; set; }
		}

		/// <summary>
		/// Maps just the three endpoints the flow needs; Json.NET ignores the other keys of the
		/// discovery document.
		/// </summary>
		public class DIYOpenIdConnectConfiguration
		{
			[JsonProperty(PropertyName = "authorization_endpoint")]
			public string AuthorizationEndpoint { get; set; }
			[JsonProperty(PropertyName = "token_endpoint")]
			public string TokenEndpoint { get; set; }
			[JsonProperty(PropertyName = "userinfo_endpoint")]
			public string UserInfoEndpoint { get; set; }
		}
		
        public string OpenIDConfiguration = "https://accounts.google.com/.well-known/openid-configuration";
        private readonly Settings _settings;

        private IStudioDialogService _dialogService;

		/// <summary>
		/// A null settings argument falls back to the built-in client credentials.
		/// </summary>
		public OpenIDAuthenticator(IStudioDialogService dialogService, Settings settings=null)
		{
			_dialogService = dialogService;

			if (settings == null)
			{
				settings = new Settings
				{
					ClientId = "<client-id>.apps.googleusercontent.com",
					Secret = "<client-secret>",
				};
			}
			_settings = settings;
		}

		/// <summary>
		/// Returns null when the sign-in flow fails; otherwise it returns the ID token, which the
		/// result stores in AccessToken.
		/// </summary>
		public async Task<string> GetUserToken(IHostnameProvider hostnameProvider)
        {
			var resultWithEmail = await GetUserTokenAndEmail(hostnameProvider: hostnameProvider);
			return resultWithEmail?.AccessToken;
		}

		/// <summary>
		/// The verifier must be the same string whose hash was sent as code_challenge. The body is
		/// deserialized without checking the HTTP status, so a rejected exchange is seen only
		/// through the error field.
		/// </summary>
		private async Task<Token> GetTokenAsync(string tokenEndpoint, string code, string clientId, string redirectUri, string verifier, string secret)
		{
			using (var httpClient = new HttpClient())
			{
				var data = new Dictionary<string,string>{
                        {"grant_type", "authorization_code"},
                        {"scope", "openid email profile"},
                        {"code", code},
                        {"redirect_uri", redirectUri},
                        {"client_id", clientId},
                        {"code_verifier", verifier},
						{"client_secret", secret },
                    };
				var response = await httpClient.PostAsync(tokenEndpoint, new FormUrlEncodedContent(data));
				var responseString = await response.Content.ReadAsStringAsync();
				var responseJSON = JsonConvert.DeserializeObject<Token>(responseString);
				return responseJSON;
			}
		}

		/// <summary>
		/// Assigned after a successful sign-in; it captures the first refresh token, the endpoints
		/// and the expiry variable from that run.
		/// </summary>
		private Func<Task<GetUserTokenResult>> RefreshToken;

		/// <summary>
		/// Uses the refresh_token grant, with the same deserialization and status handling as the
		/// code exchange.
		/// </summary>
		private async Task<Token> RefreshTokenAsync(string tokenEndpoint, string refreshToken, string clientId, string redirectUri, string secret)
		{
			using (var httpClient = new HttpClient())
			{
				var data = new Dictionary<string, string>{
						{"grant_type", "refresh_token"},
						{"refresh_token", refreshToken },
						{"scope", "openid email profile"},
						{"redirect_uri", redirectUri},
                        {"client_id", clientId},
                        {"client_secret", secret },
					};
				var response = await httpClient.PostAsync(tokenEndpoint, new FormUrlEncodedContent(data));
				var responseString = await response.Content.ReadAsStringAsync();
				var responseJSON = JsonConvert.DeserializeObject<Token>(responseString);
				return responseJSON;
			}
		}

		/// <summary>
		/// authorization is the full header value, such as "Bearer abc", which callers build from
		/// token_type and access_token.
		/// </summary>
		private async Task<UserInfo> GetUserInfoAsync(string userInfoEndpoint, string authorization)
		{
			using (var httpClient = new HttpClient())
			{
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", authorization);
				var response = await httpClient.GetAsync(userInfoEndpoint);
				var responseString = await response.Content.ReadAsStringAsync();
				var responseJSON = JsonConvert.DeserializeObject<UserInfo>(responseString);
				return responseJSON;
			}
		}

        /// <summary>
        /// Builds the S256 challenge: the SHA-256 of the verifier's ASCII bytes, base64url-encoded.
        /// The provider later hashes the verifier sent to the token endpoint and compares.
        /// </summary>
        public static string ToCodeChallenge(string input)
        {
            var sha256 = new SHA256Managed();
            var hash = sha256.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));
            return Encode(hash);
        }

        /// <summary>
        /// Produces unpadded base64url. For example, a 32-byte hash gives 44 base64 characters
        /// ending in one '=', which is trimmed to 43.
        /// </summary>
        public static string Encode(byte[] arg)
        {
            string s = Convert.ToBase64String(arg);    // Regular base64 encoder
            s = s.Split('=')[0]; // Remove any trailing '='s
            s = s.Replace('+', '-'); // 62rd char of encoding
            s = s.Replace('/', '_'); // 63rd char of encoding
            return s;
        }

        public async Task<GetUserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider)
        {
            // A default ExpiresOn means no expiry was reported, so such a result is reused until
            // Logout.
            if (result != null && (result.ExpiresOn == default(DateTime) || result.ExpiresOn > DateTime.Now))
            {
                return result;
            }

            // The same redirect URI goes into the authorization request and both token requests,
            // and the browser callback watches for it.
            string responseURL = "http://127.0.0.1:7890";
            // Fresh nonce, verifier and state are created for every sign-in attempt.
            string nonce = CreateUniqueId();
            var verifier = CreateUniqueId();
            var client = new HttpClient();

            DIYOpenIdConnectConfiguration config;

            // Any failure fetching or parsing the discovery document ends the flow with null.
            try
            {
                var response = await client.GetAsync(new Uri("https://accounts.google.com/.well-known/openid-configuration"));

                var contentString = await response.Content.ReadAsStringAsync();
                config = JsonConvert.DeserializeObject<DIYOpenIdConnectConfiguration>(contentString);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                client.Dispose();
            }
            

            // IdentityModel's RequestUrl.Create appends these pairs to the endpoint as an encoded
            // query string.
            var authorizeRequest = new RequestUrl(config.AuthorizationEndpoint);
            var state = CreateUniqueId();
            var authorizeUrl = authorizeRequest.Create(new Dictionary<string, string>()
            {
                {"client_id",  _settings.ClientId},
                {"redirect_uri", responseURL},
                {"response_type", "code"},
                {"scope", "openid email profile"},
                {"nonce", nonce},
                {"state", state},
                {"code_challenge", ToCodeChallenge(verifier)},
                {"code_challenge_method", "S256"},
            });

            System.Collections.Specialized.NameValueCollection parsed = null;
            // The callback runs on each navigation and decides whether the browser stays open; its
            // return value is used as the final URL.
            var title = _dialogService.GetBrowserTitleWithResult(authorizeUrl.ToString(), responseURL, (url)=>
            {
                if (string.IsNullOrEmpty(url))
                    return BrowserNavigationResult.Ignore;

                var urlQueryStart = url.IndexOf('?');
                parsed = HttpUtility.ParseQueryString(urlQueryStart >= 0 ? url.Substring(urlQueryStart + 1) : url);
                // The redirect URL with the query must reach this callback; only the part after '?'
                // is parsed, so the first pair keeps its own name.
                if (url.Contains("Error 400") && parsed.Count <= 1)
                    return BrowserNavigationResult.CloseImmediately;

                // Keeps the browser open until a query with at least two pairs, one of them code,
                // arrives. For example, ?state=s&code=c closes it, but ?code=c alone parses to one
                // pair and does not.
                return parsed.Count > 1 && parsed.AllKeys.Contains("code") ? BrowserNavigationResult.CloseImmediately : BrowserNavigationResult.Continue;
            });
            
            // The returned string is parsed again; without a '?', the whole string is parsed as a
            // query.
            var queryStart = title.IndexOf('?');
            parsed = HttpUtility.ParseQueryString(queryStart >= 0 ? title.Substring(queryStart + 1) : title);
            var returnedState = parsed["state"];
            // The state must match exactly, in ordinal comparison, so a redirect belonging to
            // another request is rejected.
            if (parsed.Count != 0 && parsed["code"] != null && string.Equals(returnedState, state, StringComparison.Ordinal))
            {
                var isSuccess = await Task.Run(async () =>
                {
                    var token = await GetTokenAsync(config.TokenEndpoint, parsed["code"], _settings.ClientId, responseURL, verifier, _settings.Secret);
                    DateTime expiresOn = default(DateTime);
                    // If expires_in is not a number, TryParse leaves seconds at 0, so the expiry
                    // becomes now and the cache check treats the result as already expired.
                    if (!string.IsNullOrEmpty(token.expires_in) )
                    {
                        int seconds = 0;
                        int.TryParse(token.expires_in, out seconds);
                        expiresOn = DateTime.Now.AddSeconds(seconds);
                    }
                    // An error response returns false, and the method then falls through to return
                    // null.
                    if (!string.IsNullOrEmpty(token.error))
                        return false;
                    // The delegate is only stored here, not called; it writes the same captured
                    // expiresOn as the sign-in run.
                    RefreshToken = async () =>
                    {
                        var refresh_token = await RefreshTokenAsync(config.TokenEndpoint, token.refresh_token, _settings.ClientId, responseURL, _settings.Secret);
                        if (!string.IsNullOrEmpty(refresh_token.expires_in))
                        {
                            int seconds = 0;
                            int.TryParse(refresh_token.expires_in, out seconds);
                            expiresOn = DateTime.Now.AddSeconds(seconds);
                        }
                       // As in the first sign-in, AccessToken carries the ID token, not the access
                       // token.
                       var refreshResult = new GetUserTokenResult
                        { 
                            AccessToken = refresh_token.id_token,
                            ExpiresOn = expiresOn
                        };

                        var userInfoRefresh = await GetUserInfoAsync(config.UserInfoEndpoint, refresh_token.token_type + " " + refresh_token.access_token);
                        refreshResult.Email = userInfoRefresh.email;

                        return refreshResult;
                    };
                    var userInfo = await GetUserInfoAsync(config.UserInfoEndpoint, token.token_type + " " + token.access_token);
					var email = userInfo.email;

					// Without expires_in, ExpiresOn keeps its default, which the cache check
					// treats as never expiring.
					result = new GetUserTokenResult { AccessToken = token.id_token, Email = email };
                    if (expiresOn != default(DateTime))
                    {
                        result.ExpiresOn = expiresOn;
                    }
                    return true;
                });
                if (isSuccess)
                {
                    return result;
                }
                
                
            }
            else
            {
                return null;
            }
           
            return null;
        }

        /// <summary>
        /// Turns the 16 GUID bytes into 32 lowercase hex characters, two per byte; for example,
        /// byte 0x0A becomes "0a".
        /// </summary>
        private string CreateUniqueId()
        {
            var guid = Guid.NewGuid();
            var b = guid.ToByteArray();
            var stringBuilder = new System.Text.StringBuilder(b.Length * 2);
            foreach (var bValue in b)
            {
                stringBuilder.AppendFormat("{0:x2}", bValue);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Only the cached result is cleared, so the next GetUserTokenAndEmail call runs the
        /// browser flow again.
        /// </summary>
        public void Logout()
        {
            result = null;
        }

        /// <summary>
        /// Set only after a full successful sign-in; it is returned as-is while still valid.
        /// </summary>
        GetUserTokenResult result;
        public string nonce;
    }
}
