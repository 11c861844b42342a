using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Model;
#if ANDROID || IOS
using Newtonsoft.Json;
#endif
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Studio.API.Client
{
    public class RestAPIClientBase
    {
        private readonly HttpClient authClient;

        protected readonly HttpClient client;

        public RestAPIClientBase(string host, string authHost, string userAgent, string twoLetterISOLanguageName)
        {
            client = new HttpClient { BaseAddress = new Uri(host) };
            client.DefaultRequestHeaders.Add("User-Agent", userAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", twoLetterISOLanguageName);

            authClient = new HttpClient { BaseAddress = new Uri(authHost) };
            authClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
            authClient.DefaultRequestHeaders.Add("Accept-Language", twoLetterISOLanguageName);
        }

        public async Task<TokenDto> Authenticate(string usertoken)
        {
            var formParams = new Dictionary<string, string>();
            formParams.Add("grant_type", "password");
            formParams.Add("username", string.Empty);
            formParams.Add("password", string.Empty);
            var content = new FormUrlEncodedContent(formParams);
            content.Headers.Add("X-Mirilix-StudioUserToken", usertoken);

            TokenDto token = null;
            HttpResponseMessage response = null;
            try
            {
                response = await authClient.PostAsync("token", content).ConfigureAwait(false);

                response.EnsureSuccessStatusCode();

                token = await response.Content.ReadAsAsync<TokenDto>();

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token.TokenType, token.AccessToken);
            }
            catch (Exception e)
            {
                if (response is null)
                {
                    throw;
                }

                RethrowIfStudioErrorDetectedInHeader(response.Headers, e);
                RethrowIfStudioError(e);
                throw;
            }

            return token;
        }

        public bool IsAuthenticated()
        {
            return client.DefaultRequestHeaders.Authorization != null;
        }

        public async Task<TokenDto> Authenticate(string username, string password)
        {
            var formParams = new Dictionary<string, string>();
            formParams.Add("grant_type", "password");
            formParams.Add("username", username);
            formParams.Add("password", password);
            return await GetToken(formParams).ConfigureAwait(false);
        }

        public async Task<TokenDto> AuthenticateClient(string clientId, string clientSecret)
        {
            var formParams = new Dictionary<string, string>();
            formParams.Add("grant_type", "client_credentials");
            formParams.Add("client_id", clientId);
            formParams.Add("client_secret", clientSecret);
            return await GetToken(formParams).ConfigureAwait(false);
        }

        private async Task<TokenDto> GetToken(Dictionary<string, string> formParams)
        {
            TokenDto token = null;
            HttpResponseMessage response = null;
            try
            {
                response = await authClient.PostAsync("token", new FormUrlEncodedContent(formParams)).ConfigureAwait(false);

                response.EnsureSuccessStatusCode();

                token = await response.Content.ReadAsAsync<TokenDto>();

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token.TokenType, token.AccessToken);
            }
            catch (Exception e)
            {
                if (response is null)
                {
                    throw;
                }

                RethrowIfStudioErrorDetectedInHeader(response.Headers, e);
                RethrowIfStudioError(e);
                throw;
            }

            return token;
        }

        protected async Task<T> GetAsync<T>(string query)
        {
            try
            {
                var response = await client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<T>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<byte[]> GetByteArrayAsync(string query)
        {
            try
            {
                var response = await client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<Stream> GetStreamAsync(string query)
        {
            try
            {
                var response = await client.GetAsync(query, System.Net.Http.HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<Tuple<TResponse, Stream>> GetMultipartStreamAsync<TResponse>(string query)
        {
            try
            {
                var response = await client.GetAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                if (!response.Content.IsMimeMultipartContent())
                {
                    throw new Exception("GetMultipartStreamAsync response content is not MimeMultipartContent");
                }
                var content = await response.Content.ReadAsMultipartAsync();
                if (content.Contents.Count != 2)
                {
                    throw new Exception($"GetMultipartStreamAsync response content has {content.Contents.Count} parts instead of 2");
                }
                var part1 = await content.Contents[0].ReadAsAsync<TResponse>();
                var part2 = await content.Contents[1].ReadAsStreamAsync();
                return new Tuple<TResponse, Stream>(part1, part2);
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PostAsync(string query)
        {
            try
            {
                var response = await client.PostAsync(query, new StringContent(string.Empty)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PostAsync<T>(string query, T value)
        {
            try
            {
                var response = await client.PostAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostAsync<TResponse>(string query)
        {
            try
            {
                var response = await client.PostAsync(query, new StringContent(string.Empty)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostAsync<T, TResponse>(string query, T value)
        {
            try
            {
                var response = await client.PostAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostDataAsync<TResponse>(string query, Stream stream)
        {
            try
            {
                var sc = new StreamContent(stream);
                var response = await client.PostAsync(query, sc).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PostDataAsync<T, TResponse>(string query, T value, byte[] blob)
        {
            try
            {
                MultipartContent content = new MultipartContent("related");
                content.Add(new ObjectContent(typeof(T), value, new System.Net.Http.Formatting.JsonMediaTypeFormatter()));
                content.Add(new ByteArrayContent(blob));

                var response = await client.PostAsync(query, content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task PutAsync<T>(string query, T value)
        {
            try
            {
                var response = await client.PutAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PutAsync<T, TResponse>(string query, T value)
        {
            try
            {
                var response = await client.PutAsJsonAsync(query, value).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task<TResponse> PutDataAsync<T, TResponse>(string query, T value, byte[] blob)
        {
            try
            {
                MultipartContent content = new MultipartContent("related");
                content.Add(new ObjectContent(typeof(T), value, new System.Net.Http.Formatting.JsonMediaTypeFormatter()));
                content.Add(new ByteArrayContent(blob));

                var response = await client.PutAsync(query, content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<TResponse>();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected async Task DeleteAsync(string query)
        {
            try
            {
                var response = await client.DeleteAsync(query).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                RethrowIfStudioError(e);
                throw;
            }
        }

        protected static string GetParamString(int? fromID, int? count, bool? desc)
        {
            var sb = new StringBuilder();
            if (fromID != null)
            {
                sb.AppendFormat("&fromID={0}", fromID);
            }
            if (count != null)
            {
                sb.AppendFormat("&count={0}", count);
            }
            if (desc != null)
            {
                sb.AppendFormat("&desc={0}", desc);
            }
            ReplaceAmpWithQuestionInParamString(sb);
            return sb.ToString();
        }

        protected static string GetParamString(List<int> markupResourceIDs)
        {
            var sb = new StringBuilder();
            if (!(markupResourceIDs is null))
            {
                sb.AppendFormat("&markupResourceIDs={0}", string.Join(",", markupResourceIDs));
            }
            ReplaceAmpWithQuestionInParamString(sb);
            return sb.ToString();
        }

        protected string GetParamString(int? offset, int? limit)
        {
            var sb = new StringBuilder();
            if (offset != null)
            {
                sb.AppendFormat("&offset={0}", offset);
            }
            if (limit != null)
            {
                sb.AppendFormat("&limit={0}", limit);
            }
            ReplaceAmpWithQuestionInParamString(sb);
            return sb.ToString();
        }

        protected static void ReplaceAmpWithQuestionInParamString(StringBuilder builder)
        {
            if (builder.Length > 0 && builder[0] == '&')
            {
                builder[0] = '?';
            }
        }

        protected void RethrowIfStudioError(Exception e)
        {
            if (e is HttpRequestException httpRequestException)
            {
                KeyValuePair<int, string> error = MapError(httpRequestException);
                string message = error.Value ?? "Unknown error";
                string longMessage = $"Studio error: {error.Key} - {message}";
                throw new RestApiException(error.Key, message, longMessage, e);
            }
        }

        protected void RethrowIfStudioErrorDetectedInHeader(HttpResponseHeaders headers, Exception e)
        {
            var headerValues = headers.Where(header => header.Key.Equals("X-Mirilix-Error", StringComparison.OrdinalIgnoreCase)).Select(header => header.Value);
            var headerValuesArray = headerValues?.FirstOrDefault();

            string errorFromHeader = headerValuesArray?.FirstOrDefault();
            if (!string.IsNullOrEmpty(errorFromHeader))
            {
                KeyValuePair<int, string> error = MapError(errorFromHeader);
                string message = error.Value ?? "Unknown error";
                string longMessage = $"Studio error: {error.Key} - {message}";
                throw new RestApiException(error.Key, message, longMessage, e);
            }
        }

        protected KeyValuePair<int, string> MapError(HttpRequestException e)
        {
            string message = e.Message;
            return MapError(message);
        }

        public static KeyValuePair<int, string> MapError(string message)
        {
            KeyValuePair<int, string> mappedError = new KeyValuePair<int, string>(-1, null);

            if (string.IsNullOrEmpty(message))
            {
                return mappedError;
            }

            int closingBracketIndex = message.LastIndexOf(')');
            int openingBracketIndex = message.IndexOf('(');
            if (closingBracketIndex != -1 && openingBracketIndex != -1 && closingBracketIndex > openingBracketIndex)
            {
                string error = message.Substring(openingBracketIndex + 1, closingBracketIndex - openingBracketIndex - 1);

                string[] errorTokens = error.Split(new string[] { " - " }, StringSplitOptions.None);

                if (errorTokens.Length >= 2 && int.TryParse(errorTokens[0], out int statusCode))
                {
                    mappedError = new KeyValuePair<int, string>(statusCode, string.Join("", errorTokens.Skip(1)));
                }
            }

            return mappedError;
        }
    }
}
