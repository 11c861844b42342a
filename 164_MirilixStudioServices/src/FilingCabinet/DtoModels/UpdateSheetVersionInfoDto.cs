/*
 * JSON form of a sheet version update, keyed by Id for Sqlite; UpdateSheetVersionInfoObject.Dto
 * copies its seven values straight across.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UpdateSheetVersionInfoDto
    {
        [JsonProperty("id")]
        [PrimaryKey]
        public string Id { get; set; }

        [JsonProperty("sheetId")]
        public string SheetId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("drawingNumber")]
        public string DrawingNumber { get; set; }

        /// <summary>
        /// Issued and DisciplineId are nullable, so an update can leave them unset; with default
        /// Json.NET settings they are still written as null.
        /// </summary>
        [JsonProperty("issued")]
        public DateTimeOffset? Issued { get; set; }

        [JsonProperty("disciplineId")]
        public int? DisciplineId { get; set; }

        [JsonProperty("revision")]
        public string Revision { get; set; }
    }
}
