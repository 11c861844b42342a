/*
 * What a visitor of a share link sees: no IDs or counters, but a DownloadLink and whether
 * flattening is still pending.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class ShareLinkPublicDto
    {
        public string SharingUserName { get; set; }
        public string Filename { get; set; }
        public string ShareLink { get; set; }
        public string DownloadLink { get; set; }
        public bool Enabled { get; set; }
        public bool Expired { get; set; }
        public DateTime? Expires { get; set; }
        public bool PasswordProtected { get; set; }
        public bool Flattened { get; set; }
        public bool FlattenPending { get; set; }
    }
}
