/*
 * Maps one drawing sheet from JSON; the same shape can also be kept as a Sqlite row keyed by Id.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Newtonsoft.Json;
using System;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class DrawingSheetInfoDto
    {
        [JsonProperty("filingCabinetId")]
        public string FilingCabinetId { get; set; }

        /// <summary>
        /// The JSON key is "projectId" while the property is StudioProjectId.
        /// </summary>
        [JsonProperty("projectId")]
        public string StudioProjectId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [PrimaryKey]
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("created")]
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Nullable, so a missing or null JSON value leaves it null, while a missing Created falls
        /// back to default(DateTimeOffset).
        /// </summary>
        [JsonProperty("modified")]
        public DateTimeOffset? Modified { get; set; }
    }
}
