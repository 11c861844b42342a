namespace Mirilix.Studio.API.Client.Model.SessionMarkupResources
{
    using Newtonsoft.Json;

    /// <summary>
    /// REST object containing meta-data for a particular
    /// markup resource together with its contents.
    /// </summary>
    public class SessionMarkupResourceWithContent : SessionMarkupResourceDto
    {
        /// <summary>
        /// A public field rather than a property. Newtonsoft.Json still binds it and reads the
        /// base64 "Blob" text into bytes.
        /// </summary>
        [JsonProperty(PropertyName = "Blob")]
        public byte[] blob;
    }

    /// <summary>
    /// REST object containing meta-data for a particular
    /// markup resource. REST Service to send and receive markup resources.
    /// </summary>
    public class SessionMarkupResourceDto
    {
        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "DocumentID")]
        public int DocumentID { get; set; }

        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        [JsonProperty(PropertyName = "MarkupResourceID")]
        public long MarkupResourceID { get; set; }

        /// <summary>
        /// Modified is a raw long, not a DateTime, and no conversion happens here.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        public long Modified { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "UserID")]
        public int UserID { get; set; }
    }

}
