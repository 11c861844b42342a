/*
 * Pairs an uploaded markup resource's name with the numeric ID reported for it in an upload
 * response.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    public class SessionUploadMarkupResourceResponseDto
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "MarkupResourceID")]
        public long MarkupResourceID { get; set; }
    }
}
