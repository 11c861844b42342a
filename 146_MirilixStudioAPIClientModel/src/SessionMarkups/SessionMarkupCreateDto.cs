/*
 * Describes a new markup for a JSON request, with its page, size, CRC, type and an optional sort
 * key.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    using Newtonsoft.Json;

    public class SessionMarkupCreateDto
    {
        [JsonProperty(PropertyName = "PageNumber")]
        public int PageNumber { get; set; }

        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "SortKey")]
        public double? SortKey { get; set; }

        /// <summary>
        /// IconType is left out of the JSON entirely when it is null. SortKey has no such rule on
        /// its attribute.
        /// </summary>
        [JsonProperty(PropertyName = "IconType", NullValueHandling = NullValueHandling.Ignore)]
        public string IconType { get; set; }
    }
}
