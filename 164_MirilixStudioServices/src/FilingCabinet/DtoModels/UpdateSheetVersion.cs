/*
 * One sheet version's edits as sent in JSON: id, sheet, name, batch tag, drawing number, issued
 * time, and a discipline given only by its id.
 */
using Newtonsoft.Json;
using System;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UpdateSheetVersion
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("sheetId")]
        public string SheetId { get; set; }

        [JsonProperty("batchTag")]
        public string BatchTag { get; set; }

        /// <summary>
        /// Serializes as an object holding just "id", not the bare integer that
        /// UpdateSheetVersionInfoDto sends as "disciplineId".
        /// </summary>
        [JsonProperty("discipline")]
        public UpdateSheetVersionDiscipline Discipline { get; set; }

        [JsonProperty("issued")]
        public DateTimeOffset? Issued { get; set; }

        [JsonProperty("drawingNumber")]
        public string DrawingNumber { get; set; }

        public class UpdateSheetVersionDiscipline
        {
            [JsonProperty("id")]
            public int Id { get; set; }
        }
    }
}
