/*
 * Carries a partial session update. Each field is skipped when it holds its default value, so only
 * the values that are set are sent.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using Newtonsoft.Json;

    public class SessionUpdateDto
    {
        /// <summary>
        /// The default of a nullable is null, so DefaultValueHandling.Ignore drops only null. A
        /// false or a 0 is still written, for example RestrictAttendees = false is sent.
        /// </summary>
        [JsonProperty(PropertyName = "RestrictAttendees", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? RestrictAttendees { get; set; }

        [JsonProperty(PropertyName = "SessionName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string SessionName { get; set; }

        [JsonProperty(PropertyName = "SessionPermissions", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? SessionPermissions { get; set; }

        [JsonProperty(PropertyName = "EmailNotifications", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? EmailNotifications { get; set; }

        [JsonProperty(PropertyName = "ExpirationDate", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? ExpirationDate { get; set; }
        
    }
}
