// IssueDto.Status and LinkedIssueDto.Status name it, StatusDtoConverter.ToStatusCacheObject reads Id, Name, Rank
// and Color (IssueDtoConverter reads Id), and IIssuesClient / 087's IssuesService fetch it as
// ItemContainerDto<StatusDto>.
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    /// <summary>
    /// An issue status as the service sends it; Rank orders statuses, Color is the service's colour text.
    /// </summary>
    public class StatusDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }
    }
}
