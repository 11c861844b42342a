/*
 * Receives the ID and the sort key returned for a newly created markup.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    using Newtonsoft.Json;
    
    public class SessionMarkupCreateResponseDto
    {
        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        [JsonProperty(PropertyName = "SortKey")]
        public double SortKey { get; set; }
    }
}
