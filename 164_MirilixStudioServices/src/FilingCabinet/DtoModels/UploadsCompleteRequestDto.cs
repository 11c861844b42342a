/*
 * Request body that closes a batch's uploads, listing the uploaded files and the deleted files,
 * each as a string array.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UploadsCompleteRequestDto
    {
        [JsonProperty("batchId")]
        public string BatchId { get; set; }

        [JsonProperty("uploadedFiles")]
        public string[] UploadedFiles { get; set; }

        [JsonProperty("deletedFiles")]
        public string[] DeletedFiles { get; set; }
    }
}
