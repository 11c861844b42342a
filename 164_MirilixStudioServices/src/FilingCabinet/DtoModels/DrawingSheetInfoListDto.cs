/*
 * Wraps the JSON "items" array of sheets; Items is a public field, which Json.NET fills just as it
 * fills properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class DrawingSheetInfoListDto
    {
        [JsonProperty("items")]
        public IEnumerable<DrawingSheetInfoDto> Items;
    }
}
