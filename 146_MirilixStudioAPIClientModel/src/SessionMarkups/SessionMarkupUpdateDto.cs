/*
 * Carries the fields sent to change an existing markup, which is identified by MarkupID. These
 * include popup text, page, type, icon and ordering hints.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    using System;
    using Newtonsoft.Json;

    public class SessionMarkupUpdateDto
    {
        [JsonProperty(PropertyName = "Popup")]
        public string Popup { get; set; }

        /// <summary>
        /// AfterMarkupID and SortKey may be null. Their attributes set no ignore rule, so a null
        /// follows the serializer's own null handling.
        /// </summary>
        [JsonProperty(PropertyName = "AfterMarkupID")]
        public int? AfterMarkupID { get; set; }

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

        [JsonProperty(PropertyName = "IconType")]
        public string IconType { get; set; }

        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        /// <summary>
        /// NullValueHandling cannot apply to a non-nullable int. ResourceCount is therefore
        /// written, as 0 when unset.
        /// </summary>
        [JsonProperty(PropertyName = "ResourceCount", NullValueHandling = NullValueHandling.Ignore)]
        public int ResourceCount { get; set; }
    }
}
