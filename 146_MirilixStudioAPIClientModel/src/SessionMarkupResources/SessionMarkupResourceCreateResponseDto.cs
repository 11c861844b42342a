/*
 * Receives the numeric markup resource ID that comes back after a resource is created.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkupResources
{
    using Newtonsoft.Json;

    public class SessionMarkupResourceCreateResponseDto
    {
        [JsonProperty(PropertyName = "MarkupResourceID")]
        public long MarkupResourceID { get; set; }
    }
}
