/*
 * Links one issue to one sheet by their ids, with its own id for the link.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class IssueSheetDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("issueId")]
        public string IssueId { get; set; }

        [JsonProperty("sheetId")]
        public string SheetId { get; set; }
    }
}
