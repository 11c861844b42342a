/*
 * Sheet-link destination that marks url and path JsonIgnore, so Json.NET writes only type and
 * sheetNumber.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class SheetLinkDto : DestinationDto
    {
        public override string type { get; set; }
        [JsonIgnore]
        public override string url { get; set; }
        public override string sheetNumber { get; set; }
        [JsonIgnore]
        public override string path { get; set; }
    }
}
