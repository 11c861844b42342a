/*
 * Request body that starts a multipart upload of one named file within a batch, telling the server
 * how many parts to expect.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class InitiateMultipartUploadFileRequestDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("batchId")]
        public string BatchId { get; set; }

        [JsonProperty("uploadUserIdentifier")]
        public string UploadUserIdentifier { get; set; }

        [JsonProperty("partsCount")]
        public int PartsCount { get; set; }
    }
}
