/*
 * Sends a share link's enabled and hidden flags with a numeric flatten state. ShareLinkDto reports
 * flattening only as booleans.
 */
namespace Mirilix.Studio.API.Client.Model.Share
{
    using Newtonsoft.Json;

    public class UpdateShareLinkDto
    {
        [JsonProperty(PropertyName = "Enabled")]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "Hidden")]
        public bool Hidden { get; set; }

        [JsonProperty(PropertyName = "FlattenState")]
        public int FlattenState { get; set; }
    }
}
