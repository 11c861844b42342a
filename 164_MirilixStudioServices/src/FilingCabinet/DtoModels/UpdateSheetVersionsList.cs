/*
 * Wraps several UpdateSheetVersion entries under the JSON key "sheetVersions".
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class UpdateSheetVersionsList
    {
        [JsonProperty("sheetVersions")]
        public UpdateSheetVersion[] SheetVersions { get; set; }
    }
}
