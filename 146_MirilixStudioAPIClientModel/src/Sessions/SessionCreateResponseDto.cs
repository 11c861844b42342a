/*
 * Receives the session created by the service. It holds the public ID, name, the numeric
 * permission, notification, type and version codes, a content host string and the creation time.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using System;
    using Newtonsoft.Json;

    public class SessionCreateResponseDto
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

        /// <summary>
        /// Created is read as a DateTime here, whereas SessionDto carries Created as a nullable
        /// long.
        /// </summary>
        [JsonProperty(PropertyName = "Created")]
        public DateTime Created { get; set; }
    }
}
