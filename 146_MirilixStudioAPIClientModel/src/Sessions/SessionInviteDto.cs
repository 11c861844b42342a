/*
 * Carries an invitation: the recipients in a single EmailList string, plus the message text.
 */
namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using Newtonsoft.Json;

    public class SessionInviteDto
    {
        [JsonProperty(PropertyName = "EmailList")]
        public string EmailList { get; set; }

        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }
    }
}
