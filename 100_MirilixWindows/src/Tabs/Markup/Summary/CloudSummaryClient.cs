/*
 * Gets an upload destination from a cloud summary service, uploads a summary XML file to it and
 * then notifies the service that the upload finished. Callers are expected to call
 * GetQuantitiesRevuNew, then Upload with the response it returns, then ConfirmUploadComplete with
 * that response's id. Each call asks the token delegate for fresh tokens before it sends anything.
 * Two HttpClient instances are kept: one bound to the service endpoint for the API calls, and one
 * with no base address for PUTs to the absolute upload URL.
 */
using DradeZa.Util;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Mirilix.Windows.Tabs.Markup.Summary
{
    public class CloudSummaryClient
    {
        /// <summary>
        /// Filled by Json.NET from the fields of the JSON response. uploadUrl is the absolute PUT
        /// target, id is later passed to ConfirmUploadComplete, and authentication decides whether
        /// the PUT carries a bearer token.
        /// </summary>
        public struct GetQuantitiesRevuNewResponse // must be public to be deserialized
        {
            public string uploadUrl;
            public string id;
            public string authentication;
        }

        /// <summary>
        /// Returns a pair of tokens. Only the second item, the access token, is used by this class.
        /// </summary>
        private readonly Func<Task<Tuple<string, string>>> _getUserIdTokenAndAccessToken;
        private readonly HttpClient _client;
        private readonly HttpClient _uploadClient;

        public CloudSummaryClient(string endpoint, Func<Task<Tuple<string, string>>> getUserIdTokenAndAccessToken)
        {
            _getUserIdTokenAndAccessToken = getUserIdTokenAndAccessToken;
            // Relative queries such as quantities/revu/new are resolved against this base address,
            // so the endpoint passed in must be an absolute URI.
            _client = new HttpClient { BaseAddress = new Uri(endpoint) };
            // Every request on the API client carries the installed UI culture name, for example
            // en-US, in this custom header.
            _client.DefaultRequestHeaders.Add("bb-os-locale", CultureInfo.InstalledUICulture.Name);
            _uploadClient = new HttpClient();
        }

        /// <summary>
        /// Calls to API to start of cloud summary workflow.
        /// </summary>
        public async Task<GetQuantitiesRevuNewResponse> GetQuantitiesRevuNew()
        {
            return await GetAsync<GetQuantitiesRevuNewResponse>($"quantities/revu/new");
        }

        private async Task<T> GetAsync<T>(string query)
        {
            try
            {
                // The token is fetched again on each call, so a renewed token is picked up without
                // rebuilding the client.
                var (_, accessToken) = await _getUserIdTokenAndAccessToken();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                var response = await _client.GetAsync(query).ConfigureAwait(false);
                // A non-success status throws HttpRequestException, which is logged below and
                // rethrown to the caller.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err("CloudSummaryClient Get", e);
                throw;
            }
        }

        /// <summary>
        /// Uploads a Revu XML summary file to Studio.
        /// </summary>
        /// <param name="filePath">Path to summary file to upload.</param>
        /// <param name="getQuantitiesRevuNewResponse">Upload destination parameters.</param>
        public async Task<bool> Upload(string filePath, GetQuantitiesRevuNewResponse getQuantitiesRevuNewResponse)
        {
            try
            {
                // The using declaration keeps the file stream open until the method returns, which
                // is after SendAsync has finished reading it as the request body.
                using var stream = File.OpenRead(filePath);
                var request = new HttpRequestMessage(HttpMethod.Put, getQuantitiesRevuNewResponse.uploadUrl);
                request.Content = new StreamContent(stream);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("text/xml");
                var fileName = Path.GetFileName(filePath);
                request.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = fileName,
                };
                
                // The bearer token is added only when the destination asks for it. Otherwise the
                // header is cleared so that a token set by an earlier upload is not sent to this
                // URL.
                if (string.Equals(getQuantitiesRevuNewResponse.authentication, "BBID"))
                {
                    var (_, accessToken) = await _getUserIdTokenAndAccessToken();
                    _uploadClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }
                else
                {
                    _uploadClient.DefaultRequestHeaders.Authorization = null;
                }
                
                var response = await _uploadClient.SendAsync(request);
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // Unlike the other two calls, an upload failure is reported through the false
                // return value and not through an exception.
                PDFUtil.Report.Err("Upload", e);
                return false;
            }
        }

        /// <summary>
        /// Notifies Studio that upload is complete.
        /// </summary>
        /// <param name="uuid">Upload destination id returned from <see cref="GetQuantitiesRevuNew"/>.</param>
        public async Task ConfirmUploadComplete(string uuid)
        {
            try
            {
                var (_, accessToken) = await _getUserIdTokenAndAccessToken();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                var request = $"quantities/revu/notify/{uuid}";
                // The notification is a POST with no body. The upload id is carried only in the
                // path.
                var response = await _client.PostAsync(request, content: null).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err("CloudSummaryClient Post", e);
                throw;
            }
        }
    }
}
