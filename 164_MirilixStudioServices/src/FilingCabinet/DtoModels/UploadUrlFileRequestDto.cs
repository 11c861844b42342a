/*
 * Request body asking for a single upload URL for one named file in a batch, with an uploader
 * identifier.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UploadUrlFileRequestDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("batchId")]
        public string BatchId { get; set; }

        [JsonProperty("uploadUserIdentifier")]
        public string UploadUserIdentifier { get; set; }
    }
}
