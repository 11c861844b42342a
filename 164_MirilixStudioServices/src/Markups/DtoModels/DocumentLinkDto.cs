/*
 * Document-link destination that only overrides to mark url and sheetNumber JsonIgnore, so
 * Json.NET writes just type and path.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class DocumentLinkDto : DestinationDto
    {
        public override string type { get; set; }
        [JsonIgnore]
        public override string url { get; set; }
        [JsonIgnore]
        public override string sheetNumber { get; set; }
        public override string path { get; set; }
    }
}
