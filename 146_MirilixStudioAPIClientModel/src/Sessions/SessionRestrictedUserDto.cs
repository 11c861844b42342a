/*
 * Describes one restricted user of a session: their email and name, a numeric status with message
 * text, and whether a transfer of their markups was requested.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using Newtonsoft.Json;

    public class SessionRestrictedUserDto
    {
        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "MarkupsTransferRequested")]
        public bool MarkupsTransferRequested { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public int Status { get; set; }

        [JsonProperty(PropertyName = "StatusMessage")]
        public string StatusMessage { get; set; }
    }
}
