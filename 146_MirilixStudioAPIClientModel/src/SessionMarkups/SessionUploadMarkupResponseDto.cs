/*
 * Gives the ID and sort key of one uploaded markup, and is used as the Markup entry of a batch
 * item.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    public class SessionUploadMarkupResponseDto
    {
        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        [JsonProperty(PropertyName = "SortKey")]
        public double SortKey { get; set; }
    }
}
