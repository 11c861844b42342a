namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// REST object containing meta-data for a particular markup.
    /// REST Service to send and receive markups
    /// </summary>
    public struct MarkupRestDto
    {
        /// <summary>
        /// MarkupRestDto is a struct, so assigning it copies every member. The MarkupResources list
        /// is still shared between copies, because only its reference is copied.
        /// </summary>
        [JsonProperty(PropertyName = "MarkupID")]
        public long MarkupID { get; set; }

        /// <summary>
        /// Size (in bytes) of the markup and its resources.
        /// </summary>
        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "Modified")]
        public DateTime Modified { get; set; }

        [JsonProperty(PropertyName = "UserID")]
        public int UserID { get; set; }

        [JsonProperty(PropertyName = "PageNumber")]
        public int PageNumber { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "ResourceCount")]
        public int ResourceCount { get; set; }

        /// <summary>
        /// Size (in bytes) of the markup's resources, not including the blob.
        /// </summary>
        [JsonProperty(PropertyName = "ResourceSize")]
        public int ResourceSize { get; set; }

        /// <summary>
        /// SortKey is a non-nullable double, so an unset value holds 0.
        /// </summary>
        [JsonProperty(PropertyName = "SortKey")]
        public double SortKey { get; set; }
        
        [JsonProperty(PropertyName = "Popup")]
        public string Popup { get; set; }

        [JsonProperty(PropertyName = "MarkupResources")]
        public List<MarkupResourceRestDto> MarkupResources { get; set; }

        /// <summary>
        /// Blob is a string here, while UploadMarkupParams carries the markup blob as bytes
        /// alongside this struct.
        /// </summary>
        [JsonProperty(PropertyName = "Blob")]
        public string Blob { get; set; }

        [JsonProperty(PropertyName = "IconType")]
        public string IconType { get; set; }
    }
}
