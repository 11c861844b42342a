using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DradeZa.Util;


namespace Mirilix.Windows.Tabs.ToolChest
{
    /// <summary>
    /// Rest Client for cloud toolsets.
    /// The REST calls return a wrapper with the relevant data in a nested struct called either Response or Profile
    /// and data that says what to display to the user. 
    /// </summary>
    public class CloudToolsetClient
    {
        private HttpClient _client;
        private HttpClient _s3UploadClient;
        private Func<Task<string>> _getAccessToken;
        public CloudToolsetClient(string Endpoint, Func<Task<string>> GetToken)
        {
            _getAccessToken = GetToken;
            // Relative paths such as "user/profile" resolve against this endpoint.
            _client = new HttpClient() { BaseAddress = new Uri(Endpoint) };
            // Every service request carries the installed OS UI culture name, such as "en-US".
            _client.DefaultRequestHeaders.Add("bb-os-locale", CultureInfo.InstalledUICulture.Name);
            // This separate client for pre-signed URLs has no base address and never gets the
            // bearer header, because the signature in the URL authorizes the PUT.
            _s3UploadClient = new HttpClient();
        }

        public enum ToolsetStatus
        {
            /// <summary>
            /// ERROR is -1; the other values follow as 0, 1 and 2 and must match the service's
            /// numbers.
            /// </summary>
            ERROR = -1,
            SUCCESS,
            PENDING,
            PROCESSING
        }

        public struct Toolset
        {
            public string cloudId;
            public long filesize;
            public string fileHash;
            public long submittedUnixSec;
            public ToolsetStatus status;
            public long statusUnixSec;
            public string statusText;
        }
        public struct PatchUserProfileRequest
        {
            /// <summary>
            /// These fields form one JSON Patch operation, such as replace at "/optIn".
            /// </summary>
            public string op;
            public string path;
            public Boolean value;
        }

        public struct GetToolsetResponse
        {
            public long maxBtxFileSize;
            public Toolset[] toolsets;
            public bool displayMessage;
            public string displayText;
        }

        public struct StagingBtxUpload
        {
            public string btxfilename;
            public string url;
            public string stagingId;
        }
        public struct GetUserProfileResponse
        {
            public bool DisplayMessage;
            public string DisplayText;
            public UserProfile Profile;
        }
        public struct UserProfile
        {
            public bool SyncEnabled;
            public bool? OptIn;
        }
        public struct GetStagingUploadBtxUrlResponse
        {
            public bool displayMessage;
            public string displayText;
            public StagingBtxUpload[] stagingBtxUploads;
        }

        private struct BtxUploadConfirmationRequest
        {
            public string stagingId;
        }
        /// <summary>
        /// Gets profile for the user, with a "Sync Enabled" setting,
        /// which this client uses to determine if it should perform uploads at all.
        /// </summary>
        /// <returns></returns>
        public async Task<GetUserProfileResponse> GetUserProfile()
        {
            return await GetAsync<GetUserProfileResponse>("user/profile");
        }

        /// <summary>
        /// Informs the service as to whether the user has chosen to opt into cloud sync or not.
        /// </summary>
        /// <param name="optIn">True if user has opted in to upload of toolsets to cloud</param>
        /// <returns></returns>
        public async Task<bool> PatchUserProfile(bool optIn)
        {
            var accessToken = await _getAccessToken();
            // A fresh token is fetched for each call and set on the shared default headers.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
            };
            var reqBody = new PatchUserProfileRequest
            {
                op = "replace",
                value = optIn,
                path = "/optIn"
            };
            // JSON Patch expects an array of operations, so the single operation is wrapped in a
            // one-element array.
            var patch = new StringContent(JsonConvert.SerializeObject(new[] { reqBody }, Formatting.None, settings));

            var request = new HttpRequestMessage(new HttpMethod("PATCH"), "user/profile");
            request.Content = patch;
            try
            {
                var response = await _client.SendAsync(request);
                // A non-success status returns false instead of throwing. Transport errors are
                // reported and rethrown.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(nameof(PatchUserProfile), ex);
                throw;
            }
        }

        /// <summary>
        /// Calls a REST Service to get toolsets in the cloud.
        /// </summary>
        /// <returns>Toolsets in the cloud belonging to a user and the maximum file size for the btx.
        /// CloudToolsetService determines if there are toolsets that need to be uploaded for a user.</returns>
        public async Task<GetToolsetResponse> GetToolsets()
        {
            return await GetAsync<GetToolsetResponse>("user/toolsets");
        }
        /// <summary>
        /// Gets a pre-signed upload url to S3 from the cloud toolset service.
        /// </summary>
        /// <remarks>
        /// A user requests a pre-signed url that S3 gives them a token for a file upload, and the user puts the file in S3 using the token.
        /// </remarks>
        public Task<GetStagingUploadBtxUrlResponse> GetStagingUploadBtxUrl(string filename)
        {
            return GetStagingUploadBtxUrl(new[] { filename });
        }

        private string UrlEncode(string source)
        {
            // Spaces become "+", so "my tools.btx" becomes "my+tools.btx".
            return Uri.EscapeDataString(source).Replace("%20", "+");
        }

        /// <summary>
        /// Calls a REST Service to get pre-signed btx upload url(s).
        /// </summary>
        /// <param name="filenames">The btx filename(s). DOES **NOT** include full qualified path to btx file, but should HAVE the extension (.btx).</param>
        /// <returns>Pre-signed btx upload Url(s) for each filename in input.</returns>
        public async Task<GetStagingUploadBtxUrlResponse> GetStagingUploadBtxUrl(IEnumerable<string> filenames)
        {
            // A null or empty list is rejected before any request is sent.
            if (filenames == null || !filenames.Any())
            {
                throw new ArgumentException(nameof(filenames));
            }
            // Names are joined with commas. A comma inside a name is escaped as %2C, so it cannot
            // split the list.
            var encodedFilenames = string.Join(",", filenames.Select(UrlEncode));
            var querystringurl = $"user/toolsets/staginguploadbtxurl?btxfilenames={encodedFilenames}";
            var response = await GetAsync<GetStagingUploadBtxUrlResponse>(querystringurl);
            return response;
        }

        /// <summary>
        /// Uploads a btx file to the cloud via pre-signed Url.
        /// </summary>
        /// <remarks>Uses pre-signed url and with FileStream </remarks>
        /// <param name="btxPath">Fully qualified btxfile path.</param>
        /// <param name="toolsetName">The filename of btxfile including .btx extension</param>
        /// <param name="url">pre-signed upload url for the btx filename</param>
        /// <returns>Success or failure to upload</returns>
        public async Task<bool> UploadToStagingUrl(string btxPath, string toolsetName, string url)
        {
            try
            {
                // The file stream stays open until the PUT completes, then it is disposed.
                using (var stream = File.OpenRead(btxPath))
                {
                    var stagingRequest = new HttpRequestMessage(HttpMethod.Put, url);
                    // The file name header is encoded the same way as the query string.
                    stagingRequest.Headers.Add("X-Amz-Meta-Filename", UrlEncode(toolsetName));
                    stagingRequest.Content = new StreamContent(stream);
                    var uploadResponse = await _s3UploadClient.SendAsync(stagingRequest);

                    return uploadResponse.IsSuccessStatusCode;
                }
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(nameof(UploadToStagingUrl), ex);
                // Any failure, including a missing temporary file, returns false instead of
                // throwing.
                return false;
            }
        }

        /// <summary>
        /// Informs to the cloud staging service that upload to S3 has been completed
        /// If not informed, the staging record will expire. If expired, the object in s3 will not be moved to permanent storage.
        /// </summary>
        /// <param name="stagingId">A per item unique identifier retrieved from getcloudstaginguploadbtxurl</param>
        /// <returns></returns>
        public async Task ConfirmUploadComplete(string stagingId)
        {
            var confirmation = new BtxUploadConfirmationRequest
            {
                stagingId = stagingId
            };
            await PostAsync<BtxUploadConfirmationRequest>($"user/toolsets/btx", confirmation);
        }

        private async Task<T> GetAsync<T>(string query)
        {
            try
            {
                var accessToken = await _getAccessToken();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
                // With ConfigureAwait(false), the rest of this method may run off the UI thread.
                var response = await _client.GetAsync(query).ConfigureAwait(false);
                // A non-success status throws here, and the error is reported and rethrown to the
                // caller.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("CloudToolsetClient Get", ex);
                throw;
            }
        }

        private async Task PostAsync<T>(string query, T value)
        {
            try
            {
                var accessToken = await _getAccessToken();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
                var response = await _client.PostAsJsonAsync(query, value).ConfigureAwait(false);
                // A non-success status throws, so the caller knows the confirmation failed.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("CloudToolsetClient Post", ex);
                throw;
            }
        }
    }
}
