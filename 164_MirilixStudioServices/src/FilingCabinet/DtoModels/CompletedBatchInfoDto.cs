using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// Contains the number of completed batches from the backend.
    /// </summary>
    public class CompletedBatchInfoDto
    {
        [JsonProperty("completedBatchCount")]
        public int CompletedBatchCount {get;set;}
    }
}
