/*
 * Receives the sort key after a markup update, held as text rather than a number.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    using Newtonsoft.Json;

    public class SessionMarkupUpdateResponseDto
    {
        [JsonProperty(PropertyName = "SortKey")]
        public string SortKey { get; set; }
    }
}
