/*
 * Request body asking for a PDF export of the listed sheet version ids, sent with a current-time
 * string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class ExportDrawingPDFDto
    {
        [JsonProperty("currentTime")]
        public string CurrentTime { get; set; }

        [JsonProperty("sheetVersionIds")]
        public IEnumerable<string> SheetVersionIds { get; set; }
    }
}
