/*
 * Receives the integer ID returned for a newly created sequence.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.API.Client.Model.SessionSequences
{
    public class SequenceCreateResponseDto
    {
        [JsonProperty(PropertyName = "SequenceID")]
        public int SequenceID { get; set; }
    }
}
