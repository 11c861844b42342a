/*
 * Manages two HttpClient instances: one posts OAuth-style form requests to a "token" endpoint, and
 * the other carries every API call. Each authentication method puts the returned token into the
 * API client's default Authorization header, so it must run, or SetAuthenticationHeader must be
 * called, before protected calls that need credentials. Each request helper checks the status code
 * and passes failures through RethrowIfStudioError. That method turns an HttpRequestException into
 * a RestApiException, or into whatever TranslateRestApiException returns. MapError pulls an error
 * code and text out of a message shaped like "(code - description)". The GetParamString helpers
 * build query strings that begin with '?'.
 */
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Errors;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
#pragma warning disable CS1591

namespace Mirilix.Studio.API.Client.Common
{
    /// <summary>
    /// Base for typed clients: derived classes pass paths relative to the host given here, and
    /// BaseAddress resolves them.
    /// </summary>
    public class RestAPIClientBase
    {
        /// <summary>
        /// Used only for token requests; unlike client, the constructor gives it no Timeout.
        /// </summary>
        private readonly HttpClient authClient;
        /// <summary>
        /// Its default Authorization header is written by the authentication methods and
        /// SetAuthenticationHeader, and IsAuthenticated reads it.
        /// </summary>
        protected readonly HttpClient client;

        // Translation function from RestApiException to someSpecificException defined by the calling client
        public Func<RestApiException, Exception> TranslateRestApiException = null;

        /// <summary>
        /// host and authHost must be absolute URIs, or the Uri constructor throws
        /// UriFormatException. Both clients get the same user agent, language and tracing headers,
        /// and the tracing id is read once, here.
        /// </summary>
        public RestAPIClientBase(string host, string authHost, string userAgent, string twoLetterISOLanguageName)
        {
            var httpClientFactory = UtilitiesFactory.Worker.GetHttpClientFactory();

            this.client = httpClientFactory.Create();
            this.client.BaseAddress = new Uri(host);
            // DefaultRequestHeaders.Add validates the value, so a badly formed user agent string
            // throws FormatException at construction.
            this.client.DefaultRequestHeaders.Add("User-Agent", userAgent);
            this.client.DefaultRequestHeaders.Add("Accept-Language", twoLetterISOLanguageName);
            this.client.DefaultRequestHeaders.Add("bb-tracing-id", BBTracingID.Value.ToString());
            // Only the API client gets this two-minute limit.
            this.client.Timeout = TimeSpan.FromMinutes(2);

            this.authClient = httpClientFactory.Create();
            this.authClient.BaseAddress = new Uri(authHost);
            this.authClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
            this.authClient.DefaultRequestHeaders.Add("Accept-Language", twoLetterISOLanguageName);
            this.authClient.DefaultRequestHeaders.Add("bb-tracing-id", BBTracingID.Value.ToString());
        }

        /// <summary>
        /// Sends a password grant with empty username and password; the identity travels in the
        /// user-token header instead. Returns null without sending anything only when authClient is
        /// null.
        /// </summary>
        public async Task<TokenDto> Authenticate(string usertoken)
        {
            TokenDto token = null;
            if (authClient != null)
            {
                HttpContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "grant_type", "password" },
                        { "username", string.Empty},
                        { "password", string.Empty}
                    });

                // Added to the content headers, so it goes out with this form body only and never
                // with later API calls.
                content.Headers.Add("X-Mirilix-StudioUserToken", usertoken);

                HttpResponseMessage response = null;
                try
                {
                    response = await authClient.

                    PostAsync("token", content).ConfigureAwait(false);
                    // A non-2xx status throws HttpRequestException, and the catch below maps it.
                    response.EnsureSuccessStatusCode();
                    token = await response.Content.ReadAsAsync<TokenDto>();
                    // Every later request on client carries this token unless a request sets its
                    // own Authorization header.
                    this.client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token.TokenType, token.AccessToken);
                }
                catch(Exception e)
                {
                    // A null response means PostAsync itself failed, for example on a connection
                    // error. The original exception is rethrown unmapped, and no
                    // StudioUnreachableException is produced on this path.
                    if (response == null)
                    {
                        throw;
                    }

                    // An error id in a response header takes precedence over parsing the exception
                    // message.
                    this.RethrowIfStudioErrorDetectedInHeader(response.Headers, e);
                    this.RethrowIfStudioError(e);
                    // Reached when neither check throws, for example on a deserialization failure.
                    // The bare throw keeps the original stack trace.
                    throw;
                }
            }
            return token;
        }

        /// <summary>
        /// Installs a token the caller already holds without a round trip to the auth host.
        /// </summary>
        public void SetAuthenticationHeader(string type, string token)
        {
            this.client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(type, token);
        }

        /// <summary>
        /// Checks only that a header is present; it knows nothing of token expiry or validity.
        /// </summary>
        public bool IsAuthenticated()
        {
            return this.client.DefaultRequestHeaders.Authorization != null;
        }

        public async Task<TokenDto> Authenticate(string username, string password)
        {
            var formParams = new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", username},
                { "password", password}
            };
            // Same flow as the user-token overload, but the credentials go in the form body.
            return await this.GetToken(formParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Client-credentials grant: clientId and clientSecret replace user credentials in the form
        /// body.
        /// </summary>
        public async Task<TokenDto> AuthenticateClient(string clientId, string clientSecret)
        {
            var formParams = new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", clientId},
                { "client_secret", clientSecret},
            };
            return await this.GetToken(formParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared by both credential overloads. It follows the same steps as
        /// Authenticate(usertoken): post, check status, deserialize, set the default header, and
        /// map errors through the header check first and then the message.
        /// </summary>
        private async Task<TokenDto> GetToken(Dictionary<string, string> formParams)
        {
            TokenDto token = null;
            if (this.authClient != null)
            {
                HttpResponseMessage response = null;
                try
                {
                    response = await this.authClient.PostAsync("token", new FormUrlEncodedContent(formParams)).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                    token = await response.Content.ReadAsAsync<TokenDto>();
                    this.client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token.TokenType, token.AccessToken);
                }
                catch(Exception e)
                {
                    if (response == null)
                    {
                        throw;
                    }

                    this.RethrowIfStudioErrorDetectedInHeader(response.Headers, e);
                    this.RethrowIfStudioError(e);
                    throw;
                }
            }
            return token;
        }

        /// <summary>
        /// A non-null pAuth overrides the client's default Authorization for this request only.
        /// When pAuth is null, HttpClient adds the default header as usual.
        /// </summary>
        protected async Task<T> SendAsync<T>(string pQuery, HttpMethod pMethod, AuthenticationHeaderValue pAuth, HttpContent reqContent = null)
        {
            var req = new HttpRequestMessage(pMethod, pQuery);
            req.Headers.Authorization = pAuth;
            req.Content = reqContent;
            var result = await this.SendAsync(req).ConfigureAwait(false);
            // The body is read outside SendAsync's try block, so deserialization errors reach the
            // caller unmapped.
            return await result.Content.ReadAsAsync<T>();
        }

        /// <summary>
        /// Lower-level send for callers that build their own request. The caller gets the response
        /// undisposed and owns it.
        /// </summary>
        protected async Task<HttpResponseMessage> SendAsync(HttpRequestMessage pRequest)
        {
            try
            {
                var response = await this.client.SendAsync(pRequest).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return response;
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<T> GetAsync<T>(string query)
        {
            try
            {
                var response = await this.client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                // T is read with the System.Net.Http.Formatting media type formatters, so the
                // response content type selects the deserializer.
                return await response.Content.ReadAsAsync<T>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<byte[]> GetByteArrayAsync(string query)
        {
            try
            {
                var response = await this.client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                // The whole body is buffered into memory before it returns.
                return await response.Content.ReadAsByteArrayAsync();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        /// <summary>
        /// ResponseHeadersRead lets this return once the headers arrive, so the body is streamed.
        /// The caller must dispose the stream, because the response is not disposed here.
        /// </summary>
        protected async Task<Stream> GetStreamAsync(string query)
        {
            try
            {
                var response = await this.client.GetAsync(query, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        /// <summary>
        /// Expects exactly two parts: part 0 is metadata deserialized as TResponse, and part 1 is
        /// the raw payload. This matches the layout PostDataAsync and PutDataAsync send. The
        /// response is buffered in full first.
        /// </summary>
        protected async Task<Tuple<TResponse, Stream>> GetMultipartStreamAsync<TResponse>(string query)
        {
            try
            {
                var response = await this.client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                if (!response.Content.IsMimeMultipartContent())
                {
                    // A plain Exception is not an HttpRequestException, so RethrowIfStudioError
                    // ignores it and the catch rethrows it unchanged.
                    throw new Exception("GetMultipartStreamAsync response content is not MimeMultipartContent");
                }

                var streamedMultipart = await response.Content.ReadAsMultipartAsync();
                if (streamedMultipart.Contents.Count != 2)
                {
                    throw new Exception($"GetMultipartStreamAsync response content has {streamedMultipart.Contents.Count} parts instead of 2");
                }

                var metadata = await streamedMultipart.Contents[0].ReadAsAsync<TResponse>();
                var stream = await streamedMultipart.Contents[1].ReadAsStreamAsync();

                return Tuple.Create(metadata, stream);
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PostAsync(string query)
        {
            try
            {
                // Posts an empty text body so the request still carries content, even though no
                // data is sent.
                var response = await this.client.PostAsync(query, new StringContent(string.Empty)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PostAsync<T>(string query, T value)
        {
            try
            {
                // PostAsJsonAsync serializes value as JSON; the response body is ignored once the
                // status check passes.
                var response = await this.client.PostAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostAsync<TResponse>(string query)
        {
            try
            {
                var queryContent = new StringContent(string.Empty);
                var response =  await this.client.PostAsync(query, queryContent).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostAsync<T, TResponse>(string query, T value)
        {
            try
            {
                var response = await this.client.PostAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        /// <summary>
        /// Sends the stream as the raw body. The stream is neither rewound nor disposed here, so
        /// the caller owns its position and lifetime.
        /// </summary>
        protected async Task<TResponse> PostDataAsync<TResponse>(string query, Stream stream)
        {
            try
            {
                var content = new StreamContent(stream);
                var response = await this.client.PostAsync(query, content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected Task<TResponse> PostDataAsync<T, TResponse>(string query, T value, byte[] blob)
        {
            // Wraps the blob without cancellation; a null blob makes MemoryStream throw
            // ArgumentNullException.
            return PostDataAsync<T, TResponse>(query, value, new MemoryStream(blob), CancellationToken.None);
        }

        protected async Task<TResponse> PostDataAsync<T, TResponse>(string query, T value, Stream stream, CancellationToken cancelToken)
        {
            try
            {
                // multipart/related with the JSON of value first and the raw stream second; the
                // part order is what identifies each part.
                var content = new MultipartContent("related")
                {
                    new ObjectContent(typeof(T), value, new JsonMediaTypeFormatter()),
                    new StreamContent(stream),
                };
                // Cancellation surfaces as an OperationCanceledException, not an
                // HttpRequestException, so it passes through the catch unchanged.
                var response = await this.client.PostAsync(query, content, cancelToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PutAsync<T>(string query, T value)
        {
            try
            {
                var response = await this.client.PutAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PutAsync<T, TResponse>(string query, T value)
        {
            try
            {
                var response = await this.client.PutAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PutDataAsync<T, TResponse>(string query, T value, byte[] blob)
        {
            try
            {
                // Same two-part layout as PostDataAsync, with the payload given as bytes.
                var content = new MultipartContent("related")
                              {
                                  new ObjectContent(typeof(T), value, new JsonMediaTypeFormatter()),
                                  new ByteArrayContent(blob),
                              };
                var response = await this.client.PutAsync(query, content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task DeleteAsync(string query)
        {
            try
            {
                // Only the status code matters; any response body is ignored.
                var response = await this.client.DeleteAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch(Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
        }

        /// <summary>
        /// Each present value is appended as "&amp;name=value", then the first '&amp;' becomes '?'.
        /// For example, fromID 5, count null and desc true give "&amp;fromID=5&amp;desc=True", then
        /// "?fromID=5&amp;desc=True". Bools format as True or False, and all-null input gives "".
        /// </summary>
        protected static string GetParamString(long? fromID, int? count, bool? desc)
        {
            var paramBuilder = new System.Text.StringBuilder();
            if (fromID.HasValue)
            {
                paramBuilder.AppendFormat("&fromID={0}", fromID);
            }

            if (count.HasValue)
            {
                paramBuilder.AppendFormat("&count={0}", count);
            }

            if (desc.HasValue)
            {
                paramBuilder.AppendFormat("&desc={0}", desc);
            }

            RestAPIClientBase.ReplaceAmpWithQuestionInParamString(paramBuilder);
            return paramBuilder.ToString();
        }

        /// <summary>
        /// IDs [1,2,3] give "?markupResourceIDs=1,2,3"; an empty list gives "?markupResourceIDs=",
        /// and null gives "".
        /// </summary>
        protected static string GetParamString(List<long> markupResourceIDs)
        {
            var paramBuilder = new System.Text.StringBuilder();
            if (markupResourceIDs != null)
            {
                paramBuilder.AppendFormat("&markupResourceIDs={0}", string.Join(",", markupResourceIDs));
            }

            RestAPIClientBase.ReplaceAmpWithQuestionInParamString(paramBuilder);
            return paramBuilder.ToString();
        }

        /// <summary>
        /// An instance method, unlike its two overloads. Offset 0 and limit 20 give
        /// "?offset=0&amp;limit=20".
        /// </summary>
        protected string GetParamString(int? offset, int? limit)
        {
            var paramBuilder = new System.Text.StringBuilder();
            if (offset.HasValue)
            {
                paramBuilder.AppendFormat("&offset={0}", offset);
            }

            if (limit.HasValue)
            {
                paramBuilder.AppendFormat("&limit={0}", limit);
            }

            RestAPIClientBase.ReplaceAmpWithQuestionInParamString(paramBuilder);
            return paramBuilder.ToString();
        }

        /// <summary>
        /// Touches only the first character, so the result is meant to be appended to a path that
        /// has no query string yet.
        /// </summary>
        protected static void ReplaceAmpWithQuestionInParamString(System.Text.StringBuilder builder)
        {
            // Change the first '&' to '?' if it exists
            if (builder.Length > 0 && builder[0] == '&')
            {
                builder[0] = '?';
            }
        }

        /// <summary>
        /// Returns normally for any exception that is not an HttpRequestException, leaving the
        /// caller's bare throw to rethrow it. Otherwise it always throws: first on an unreachable
        /// host, then as a mapped RestApiException whose code is -1 when no number could be parsed.
        /// </summary>
        protected void RethrowIfStudioError(Exception e)
        {
            var httpRequestException = e as HttpRequestException;
            if (httpRequestException != null)
            {
                if (StudioErrors.StudioIsUnreachable(httpRequestException))
                {
                    throw new StudioUnreachableException(e);
                }

                KeyValuePair<int, string> errorState = this.MapError(httpRequestException);
                string displayValue = errorState.Value ?? "Unknown error";
                string message = $"Studio error: {errorState.Key} - {displayValue}";

                var restApiException = new RestApiException(errorState.Key, displayValue, message, e);

                // The hook's result is thrown as is; if the hook returns null, throw null raises
                // NullReferenceException.
                if (this.TranslateRestApiException != null)
                {
                    throw this.TranslateRestApiException(restApiException);
                }
                else
                {
                    throw restApiException;
                }
            }
        }

        /// <summary>
        /// The debugger steps over this method instead of into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        protected void RethrowIfStudioErrorDetectedInHeader(HttpResponseHeaders headers, Exception e)
        {
            // Matches the header name case-insensitively and takes its value list; only the first
            // value is used below.
            var errorHeader = headers.Where(header => header.Key.Equals("X-Mirilix-Error", StringComparison.OrdinalIgnoreCase)).Select(header => header.Value).FirstOrDefault();
            if (errorHeader != null)
            {
                var studioErrorId = errorHeader.FirstOrDefault();
                if (!string.IsNullOrEmpty(studioErrorId))
                {
                    KeyValuePair<int, string> errorState = MapError(studioErrorId);
                    string displayValue = errorState.Value ?? "Unknown error";
                    string message = $"Studio error: {errorState.Key} - {displayValue}";
                    // Unlike RethrowIfStudioError, this path does not apply
                    // TranslateRestApiException.
                    throw new RestApiException(errorState.Key, displayValue, message, e);
                }
            }
        }

        // Errors occur in the format HTTP_CODE (StudioErrorID - Description), ex:
        // 404 (16008 - Studio is not valid)
        protected KeyValuePair<int, string> MapError(HttpRequestException e)
        {
            return MapError(e.Message);
        }

        /// <summary>
        /// Returns (-1, null) unless the message has a '(' before its last ')'. For example, "404
        /// (16008 - Studio is not valid)" yields (16008, "Studio is not valid").
        /// </summary>
        public static KeyValuePair<int, string> MapError(string message)
        {
            int studioError = -1;
            string errorDisplayValue = null;

            if (!string.IsNullOrEmpty(message))
            {
                int lastIndex = message.LastIndexOf(')');
                int firstIndex = message.IndexOf('(');

                if (lastIndex != -1 && firstIndex != -1 && lastIndex > firstIndex)
                {
                    // Takes the text between the first '(' and the last ')', so nested parentheses
                    // stay inside errorString.
                    var errorString = message.Substring(firstIndex + 1, lastIndex - firstIndex - 1);
                    // Split always yields at least one element, so when there is no " - " the
                    // single-token branch is taken.
                    var tokens = errorString.Split(new[] { " - " }, StringSplitOptions.None);
                    if (tokens.Length >= 2)
                    {
                        int parsedError;
                        if (int.TryParse(tokens[0], out parsedError))
                        {
                            studioError = parsedError;
                            // The tokens after the first are joined with no separator, so "(7 - a
                            // - b)" gives "ab". If the first token is not an integer, the result
                            // stays (-1, null).
                            errorDisplayValue = string.Join("", tokens.Skip(1));
                        }
                    }
                    else if (tokens.Length == 1)
                    {
                        // Could happen if some weird middleware occurs
                        int lastColon = message.IndexOf(':');
                        // Takes the text between the first ':' and the '('. For "...success: 404
                        // (Not Found)." that is " 404 ", which int.TryParse accepts, giving (404,
                        // "Not Found").
                        string errorCode = message.Substring(lastColon + 1, firstIndex - lastColon - 1);

                        // If we can't find a Studio error, use the number server returned us that is less specific
                        int httpError = -1;
                        // A failed parse sets httpError to 0, so unparseable text maps to code 0,
                        // not -1.
                        int.TryParse(errorCode, out httpError);

                        studioError = httpError;
                        errorDisplayValue = errorString;
                    }
                }
            }

            return new KeyValuePair<int, string>(studioError, errorDisplayValue);
        }
    }

    /// <summary>
    /// ErrorCode carries a parsed error id, an HTTP status, 0 or -1, depending on which MapError
    /// branch produced it. DisplayValue carries the matching text or "Unknown error".
    /// </summary>
    public class RestApiException : Exception
    {
        public RestApiException()
        {
        }

        public RestApiException(int errorCode, string displayValue, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
            this.DisplayValue = displayValue;
        }

        public int ErrorCode { get; set; }

        public string DisplayValue { get; set; }
    }

    /// <summary>
    /// Deserialized from the token response. UserName has no JsonProperty, so Json.NET matches it
    /// by property name, case-insensitively.
    /// </summary>
    public class TokenDto
    {
        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        public string UserName { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(".expires")]
        public DateTime Expires { get; set; }

        [JsonProperty(".issued")]
        public DateTime Issued { get; set; }
    }
}
