/*
 * Request body that closes a multipart upload, naming the file guid and upload id and listing each
 * uploaded part's number with its ETag.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class CompleteMultipartUploadRequestDto
    {
        [JsonProperty("fileGuid")]
        public string FileGuid { get; set; }

        [JsonProperty("uploadId")]
        public string UploadId { get; set; }

        [JsonProperty("partsEtagList")]
        public PartsEtag[] PartsEtagList { get; set; }
    }

    public class PartsEtag
    {
        [JsonProperty("partNumber")]
        public int PartNumber { get; set; }

        /// <summary>
        /// This key is written "ETag" with capitals, unlike the camel-case keys around it.
        /// </summary>
        [JsonProperty("ETag")]
        public string ETag { get; set; }
    }
}
