/*
 * Reply with one upload URL, the file guid read from "fileGuid" into UploadGuid, and a
 * current-time string.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UploadUrlFileResponseDto
    {
        [JsonProperty("uploadUrl")]
        public string UploadUrl { get; set; }

        [JsonProperty("fileGuid")]
        public string UploadGuid { get; set; }

        [JsonProperty("currentTime")]
        public string CurrentTime { get; set; }
    }
}
