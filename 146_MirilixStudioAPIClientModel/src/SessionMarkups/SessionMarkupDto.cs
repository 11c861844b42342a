/*
 * Models a full markup as JSON: its blob as text, its metadata, and a list of resource metadata
 * objects taken from the markup-resources model.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    using Mirilix.Studio.API.Client.Model.SessionMarkupResources;

    public class SessionMarkupDto
    {
        [JsonProperty(PropertyName = "Blob")]
        public string Blob { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        /// <summary>
        /// Each element is the metadata-only resource type. The subclass that carries a blob is not
        /// used here, so resource bytes are not part of this object.
        /// </summary>
        [JsonProperty(PropertyName = "MarkupResources")]
        public List<SessionMarkupResourceDto> MarkupResources { get; set; }

        /// <summary>
        /// Modified is a DateTime here, while the resource objects carry Modified as a long, so the
        /// two are read differently.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        public DateTime Modified { get; set; }

        [JsonProperty(PropertyName = "PageNumber")]
        public int PageNumber { get; set; }

        [JsonProperty(PropertyName = "Popup")]
        public string Popup { get; set; }

        /// <summary>
        /// ResourceCount and ResourceSize are separate fields. They are not derived from the
        /// MarkupResources list.
        /// </summary>
        [JsonProperty(PropertyName = "ResourceCount")]
        public int ResourceCount { get; set; }

        [JsonProperty(PropertyName = "ResourceSize")]
        public int ResourceSize { get; set; }

        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "SortKey")]
        public double SortKey { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "UserID")]
        public int UserID { get; set; }

        /// <summary>
        /// OriginalOwnerID is omitted from output JSON when it is null. If the input lacks it, it
        /// stays null.
        /// </summary>
        [JsonProperty(PropertyName = "OriginalOwnerID", NullValueHandling = NullValueHandling.Ignore)]
        public int? OriginalOwnerID { get; set; }
    }
}
