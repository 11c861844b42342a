/*
 * Web-link destination that marks sheetNumber and path JsonIgnore, so Json.NET writes only type
 * and url.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class WeblinkDto : DestinationDto
    {
        public override string type { get; set; }
        public override string url { get; set; }
        [JsonIgnore]
        public override string sheetNumber { get; set; }
        [JsonIgnore]
        public override string path { get; set; }
    }
}
