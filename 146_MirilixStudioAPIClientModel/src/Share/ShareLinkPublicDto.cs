/*
 * Gives the public view of a share link: who shared it, the file name, the share and download
 * links, state flags and expiry. It has no IDs, counters or password.
 */
namespace Mirilix.Studio.API.Client.Model.Share
{
    using System;
    using Newtonsoft.Json;

    public class ShareLinkPublicDto
    {
        [JsonProperty(PropertyName = "SharingUserName")]
        public string SharingUserName { get; set; }

        [JsonProperty(PropertyName = "Filename")]
        public string Filename { get; set; }

        [JsonProperty(PropertyName = "ShareLink")]
        public string ShareLink { get; set; }

        [JsonProperty(PropertyName = "DownloadLink")]
        public string DownloadLink { get; set; }

        [JsonProperty(PropertyName = "Enabled")]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "Expired")]
        public bool Expired { get; set; }

        [JsonProperty(PropertyName = "Expires")]
        public Nullable<DateTime> Expires { get; set; }

        [JsonProperty(PropertyName = "PasswordProtected")]
        public bool PasswordProtected { get; set; }

        [JsonProperty(PropertyName = "Flattened")]
        public bool Flattened { get; set; }

        /// <summary>
        /// FlattenPending and Flattened are both held as given, and this class does not relate one
        /// to the other.
        /// </summary>
        [JsonProperty(PropertyName = "FlattenPending")]
        public bool FlattenPending { get; set; }
    }
}
