/*
 * Maps a tag as a string id and a name.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class TagDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
