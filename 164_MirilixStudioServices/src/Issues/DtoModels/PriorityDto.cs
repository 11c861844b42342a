/*
 * Maps a priority's integer id, its name and its integer rank from JSON.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class PriorityDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }
    }
}
