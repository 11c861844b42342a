namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using Newtonsoft.Json;

    /// <summary>
    /// REST object containing meta-data for a particular
    /// markup resource. REST Service to send and receive markup resources.
    /// </summary>
    public class MarkupResourceRestDto
    {
        [JsonProperty(PropertyName = "MarkupResourceID")]
        public long MarkupResourceID { get; set; }

        /// <summary>
        /// Size is an int, which caps it at 2147483647.
        /// </summary>
        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Modified is a raw long here, not a DateTime as on MarkupRestDto. No conversion is done.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        public long Modified { get; set; }

        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        [JsonProperty(PropertyName = "DocumentID")]
        public int DocumentID { get; set; }
        
        [JsonProperty(PropertyName = "UserID")]
        public int UserID { get; set; }
    }
}
