using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// A list version of info about sheet.
    /// </summary>
    public class DrawingSheetVersionInfoListDto
    {
        /// <summary>
        /// Nullable, so a missing count stays null and is not mistaken for zero.
        /// </summary>
        [JsonProperty("count")]
        public long? Count { get; set; }

        [JsonProperty("items")]
        public IEnumerable<DrawingSheetVersionInfoDto> Items { get; set; }
    }
}
