/*
 * Receives the session state after an update. It has the same fields as the create response:
 * public ID, name, the numeric codes, content host, and the creation time as a DateTime.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using System;
    using Newtonsoft.Json;

    public class SessionUpdateResponseDto
    {
        [JsonProperty(PropertyName = "PublicID")]
        public string PublicID { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Permission")]
        public int Permission { get; set; }

        [JsonProperty(PropertyName = "Notification")]
        public int Notification { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "Version")]
        public int Version { get; set; }

        [JsonProperty(PropertyName = "ContentHost")]
        public string ContentHost { get; set; }

        [JsonProperty(PropertyName = "Created")]
        public DateTime Created { get; set; }
    }
}
