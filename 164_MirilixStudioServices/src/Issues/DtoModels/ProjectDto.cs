// IssueDto.Project and LinkedIssueDto.Project name it; IssueDtoConverter.ToIssueCacheObject reads only its Id
// (stored as IssueCacheObject.ProjectId, a string).
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    /// <summary>
    /// The project an issue belongs to, as the service sends it.
    /// </summary>
    public class ProjectDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
