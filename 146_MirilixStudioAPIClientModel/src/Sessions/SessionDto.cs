/*
 * Describes one session as returned in user session lists. It holds the public ID, owner, attendee
 * name, name, status with its message, and several timestamps.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using System.Diagnostics;
    using Newtonsoft.Json;

    [DebuggerDisplay("SessionDto {PublicID}")]
    public class SessionDto
    {
        [JsonProperty(PropertyName = "AttendeeName")]
        public string AttendeeName { get; set; }

        /// <summary>
        /// The time fields here are numeric longs, not DateTime values, and this class does not fix
        /// their unit. ExpirationDate may be null.
        /// </summary>
        [JsonProperty(PropertyName = "ExpirationDate")]
        public long? ExpirationDate { get; set; }

        [JsonProperty(PropertyName = "LastActivity")]
        public long LastActivity { get; set; }

        [JsonProperty(PropertyName = "LastConnected")]
        public long LastConnected { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Owner")]
        public int Owner { get; set; }
       
        [JsonProperty(PropertyName = "PublicID")]
        public string PublicID { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public int Status { get; set; }

        [JsonProperty(PropertyName = "StatusMessage")]
        public string StatusMessage { get; set; }

        /// <summary>
        /// Version, Type, SessionEndDate and Created are omitted from output JSON when null. They
        /// stay null when the input lacks them, so code that reads them must handle the missing
        /// case.
        /// </summary>
        [JsonProperty(PropertyName = "Version", NullValueHandling = NullValueHandling.Ignore)]
        public int? Version { get; set; }

        [JsonProperty(PropertyName = "Type", NullValueHandling = NullValueHandling.Ignore)]
        public int? Type { get; set; }

        [JsonProperty(PropertyName = "SessionEndDate", NullValueHandling = NullValueHandling.Ignore)]
        public long? SessionEndDate { get; set; }

        [JsonProperty(PropertyName = "Created", NullValueHandling = NullValueHandling.Ignore)]
        public long? Created { get; set; }
    }
}
