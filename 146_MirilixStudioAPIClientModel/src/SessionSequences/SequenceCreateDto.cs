using Newtonsoft.Json;

namespace Mirilix.Studio.API.Client.Model.SessionSequences
{
    /// <summary>
    /// The Xml property is written under the JSON key "Data", matching SequenceDto.Data. The
    /// property can be renamed, but the key must stay.
    /// </summary>
    public class SequenceCreateDto
    {
        [JsonProperty(PropertyName = "PublicSessionID")]
        public string PublicSessionID { get; set; }

        [JsonProperty(PropertyName = "DocumentID")]
        public int DocumentID { get; set; }

        /// <summary>
        /// A string identifying the sequence; this will typically by XML but has no formatting constraints.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public string Xml { get; set; }
    }
}
