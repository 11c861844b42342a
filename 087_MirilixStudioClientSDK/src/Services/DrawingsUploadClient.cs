using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Provides a model of the Drawings web API.
    /// </summary>
    public class DrawingsUploadClient : IDrawingsUploadClient
    {
        /// <summary>
        /// Stores the pure http client.
        /// </summary>
        protected readonly HttpClient _client;

        /// <summary>
        /// Instantiates the <see cref="DrawingsUploadClient"/> type.
        /// </summary>
        public DrawingsUploadClient(HttpClient client)
        {
            // A null client fails here at construction rather than on the first request.
            _client = client ?? throw new System.ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Gets a BatchId for file uploads.
        /// </summary>
        /// <returns>The new batch Id.</returns>
        public async Task<string> GetBatchId(string shortProjectId)
        {
            // This is the first step of a batch upload. The returned id groups the files that are
            // later reported through PostUploadsComplete.
            var requestUri = $"FilingCabinets/{shortProjectId}/GetBatchId";
            var data = await _client.GetAsync<string>(requestUri).ConfigureAwait(false);
            return data;
        }

        /// <summary>
        /// Gets an upload Url and file guid for the requested file.
        /// </summary>
        /// <param name="shortProjectId">ShortProject Id of the selected project.</param>
        /// <param name="request">The <see cref="UploadUrlFileRequestDto"/>.</param>
        /// <returns>The <see cref="UploadUrlFileResponseDto"/> for the upload url.</returns>
        public async Task<UploadUrlFileResponseDto> PostUploadUrlFile(string shortProjectId, UploadUrlFileRequestDto request)
        {
            // Call this once per file to get the URL and file guid that the file's bytes are sent
            // to before the batch is reported complete.
            var requestUri = $"FilingCabinets/{shortProjectId}/UploadUrlFile";
            var data = await _client.PostAsJsonAsync<UploadUrlFileRequestDto, UploadUrlFileResponseDto>(requestUri, request).ConfigureAwait(false);
            return data;
        }

        /// <summary>
        /// Signals that the Batch is uploaded and that the server should begin processing the supplied drawings.
        /// </summary>
        /// <param name="shortProjectId">ShortProject Id of the selected project.</param>
        /// <param name="request">The <see cref="UploadsCompleteRequestDto"/>.</param>
        /// <returns>The <see cref="UploadsCompleteResponseDto"/>.</returns>
        public async Task<UploadsCompleteResponseDto> PostUploadsComplete(string shortProjectId, UploadsCompleteRequestDto request)
        {
            // Call this only after every file in the batch has been uploaded. The server begins
            // processing the drawings when it receives this request.
            var requestUri = $"FilingCabinets/{shortProjectId}/UploadsComplete";
            var data = await _client.PostAsJsonAsync<UploadsCompleteRequestDto, UploadsCompleteResponseDto>(requestUri, request).ConfigureAwait(false);
            return data;
        }

        /// <summary>
        /// Initiates a multi part upload to S3
        /// </summary>
        /// <param name="shortProjectId">ShortProject Id of the selected project.</param>
        /// <param name="request">The <see cref="InitiateMultipartUploadFileRequestDto"/>.</param>
        /// <returns>The <see cref="InitiateMultipartUploadFileResponseDto"/>.</returns>
        public async Task<InitiateMultipartUploadFileResponseDto> PostInitiateMultipartUploadFile(string shortProjectId, InitiateMultipartUploadFileRequestDto request)
        {
            // This begins the large-file path. The response from this call supplies the values
            // that must later be passed to either PostCompleteMultipartUpload or
            // GetAbortMultipartUpload.
            var requestUri = $"FilingCabinets/{shortProjectId}/InitiateMultipartUploadFile";
            var data = await _client.PostAsJsonAsync<InitiateMultipartUploadFileRequestDto, InitiateMultipartUploadFileResponseDto>(requestUri, request).ConfigureAwait(false);
            return data;
        }

        /// <summary>
        /// Completes a S3 multi part upload
        /// </summary>
        /// <param name="shortProjectId">ShortProject Id of the selected project.</param>
        /// <param name="request">The <see cref="CompleteMultipartUploadRequestDto"/></param>
        /// <returns>A boolean to indicate if the upload was completed.</returns>
        public async Task<bool> PostCompleteMultipartUpload(string shortProjectId, CompleteMultipartUploadRequestDto request)
        {
            // This finishes a multipart upload started by PostInitiateMultipartUploadFile. The
            // result is the server's boolean and says whether the upload completed.
            var requestUri = $"FilingCabinets/{shortProjectId}/CompleteMultipartUpload";
            var data = await _client.PostAsJsonAsync<CompleteMultipartUploadRequestDto, bool>(requestUri, request).ConfigureAwait(false);
            return data;
        }

        /// <summary>
        /// Signals that the upload has failed
        /// </summary>
        /// <param name="shortProjectId">ShortProject Id of the selected project.</param>
        /// <param name="fileGuid">The File Guid.</param>
        /// <param name="uploadId">The upload id.</param>
        /// <returns>A boolean to indicate if the Abort upload was successful</returns>
        public async Task<bool> GetAbortMultipartUpload(string shortProjectId, string fileGuid, string uploadId)
        {
            // Both values are inserted into the query string unescaped, so they must already be
            // URL-safe. This ends a multipart upload that will not be completed.
            var requestUri = $"FilingCabinets/{shortProjectId}/AbortMultipartUpload?fileGuid={fileGuid}&uploadId={uploadId}";
            var data = await _client.GetAsync<bool>(requestUri).ConfigureAwait(false);
            return data;
        }
    }
}
