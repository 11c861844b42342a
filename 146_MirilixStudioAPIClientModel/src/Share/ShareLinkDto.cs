/*
 * Describes a share link as managed by its owner. It holds the shared item and project, the
 * sharing user, the link and file name, state flags, click and download counters, and timestamps.
 */
namespace Mirilix.Studio.API.Client.Model.Share
{
    using System;
    using Newtonsoft.Json;

    public class ShareLinkDto
    {
        [JsonProperty(PropertyName = "SharedItemID")]
        public int SharedItemID { get; set; }

        /// <summary>
        /// SharingUserID and ProjectItemID are nullable here, while CreateShareLinkDto sends
        /// ProjectItemID as a plain int.
        /// </summary>
        [JsonProperty(PropertyName = "SharingUserID")]
        public Nullable<int> SharingUserID { get; set; }

        [JsonProperty(PropertyName = "ProjectItemID")]
        public Nullable<int> ProjectItemID { get; set; }

        [JsonProperty(PropertyName = "PublicProjectID")]
        public string PublicProjectID { get; set; }

        [JsonProperty(PropertyName = "SharingUserName")]
        public string SharingUserName { get; set; }

        [JsonProperty(PropertyName = "ShareLink")]
        public string ShareLink { get; set; }

        [JsonProperty(PropertyName = "Filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Enabled and Expired are separate flags, and this class does not derive Expired from
        /// Expires.
        /// </summary>
        [JsonProperty(PropertyName = "Enabled")]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "Expired")]
        public bool Expired { get; set; }

        [JsonProperty(PropertyName = "PasswordProtected")]
        public bool PasswordProtected { get; set; }

        [JsonProperty(PropertyName = "Flattened")]
        public bool Flattened { get; set; }

        [JsonProperty(PropertyName = "ClickCount")]
        public int ClickCount { get; set; }

        [JsonProperty(PropertyName = "DownloadCount")]
        public int DownloadCount { get; set; }

        /// <summary>
        /// All four timestamps are nullable DateTime values, so a missing or null JSON value leaves
        /// them null.
        /// </summary>
        [JsonProperty(PropertyName = "LastClicked")]
        public Nullable<DateTime> LastClicked { get; set; }

        [JsonProperty(PropertyName = "LastDownloaded")]
        public Nullable<DateTime> LastDownloaded { get; set; }

        [JsonProperty(PropertyName = "Expires")]
        public Nullable<DateTime> Expires { get; set; }

        [JsonProperty(PropertyName = "Created")]
        public Nullable<DateTime> Created { get; set; }
    }
}
