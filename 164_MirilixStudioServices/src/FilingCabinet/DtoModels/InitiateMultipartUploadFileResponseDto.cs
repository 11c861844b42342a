/*
 * Reply that opens a multipart upload: the upload id, an array of part URLs and a current-time
 * string.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class InitiateMultipartUploadFileResponseDto
    {
        [JsonProperty("uploadId")]
        public string UploadId { get; set; }

        [JsonProperty("uploadPartUrls")]
        public string[] UploadPartUrls { get; set; }

        /// <summary>
        /// The JSON key "fileGuid" lands in UploadGuid.
        /// </summary>
        [JsonProperty("fileGuid")]
        public string UploadGuid { get; set; }

        [JsonProperty("currentTime")]
        public string CurrentTime { get; set; }
    }
}
