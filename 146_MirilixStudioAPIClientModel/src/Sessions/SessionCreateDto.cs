/*
 * Holds the request fields for creating a session: a name, numeric permission, notification, type
 * and version codes, and an optional expiration.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using Newtonsoft.Json;

    public class SessionCreateDto
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Permission and ExpirationDate are nullable, unlike the other codes. Their attributes set
        /// no null rule.
        /// </summary>
        [JsonProperty(PropertyName = "Permission")]
        public int? Permission { get; set; }

        [JsonProperty(PropertyName = "Notification")]
        public int Notification { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "Version")]
        public int Version { get; set; }

        [JsonProperty(PropertyName = "ExpirationDate")]
        public long? ExpirationDate { get; set; }
    }
}
