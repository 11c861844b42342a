/*
 * Maps a JSON list of batches and each batch's status fields onto BatchInfoListDto and
 * BatchInfoDto, whose fields match BatchInfo by name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    // list of batch statuses
    public class BatchInfoListDto
    {
        [JsonProperty("items")]
        public IEnumerable<BatchInfoDto> Items { get; set; }
    }

    // a batch status
    public class BatchInfoDto
    {
        /// <summary>
        /// The JSON key is "id" while the property is BatchId.
        /// </summary>
        [JsonProperty("id")]
        public string BatchId { get; set; }

        [JsonProperty("completedCount")]
        public int CompletedCount { get; set; }

        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        /// <summary>
        /// The JSON key "notificationEmail" lands in Email.
        /// </summary>
        [JsonProperty("notificationEmail")]
        public string Email { get; set; }

        [JsonProperty("batchTag")]
        public string BatchTag { get; set; }

        /// <summary>
        /// The status arrives as a raw int; BatchInfo holds the same value as the BatchStatus enum.
        /// </summary>
        [JsonProperty("batchStatus")]
        public int BatchStatus { get; set; }

        [JsonProperty("automationStatusTime")]
        public string AutomationStatusTime { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("errorCount")]
        public int ErrorCount { get; set; }
    }
}
