using Newtonsoft.Json;

namespace Mirilix.Studio.API.Client.Model.SessionSequences
{
    /// <summary>
    /// REST object containing meta-data for a sequence
    /// </summary>
    public class SequenceDto
    {
        [JsonProperty(PropertyName = "SequenceID")]
        public int SequenceID { get; set; }

        /// <summary>
        /// A string identifying the sequence; this will typically by XML but has no formatting constraints.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }

        /// <summary>
        /// UserID is not nullable, so it reads as 0 when the response omits it.
        /// </summary>
        [JsonProperty(PropertyName = "UserID")]
        public int UserID { get; set; }
    }
}
