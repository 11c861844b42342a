/*
 * A share link as its owner sees it: the target item, the sharer, the link text, state flags,
 * click and download counters with their last times, and expiry and creation.
 */
using System;

namespace Mirilix.Studio.API.Model
{ 
    public class ShareLinkDto
    {
        public int SharedItemID { get; set; }
        public int? SharingUserID { get; set; }
        /// <summary>
        /// ProjectItemID and SharingUserID are nullable, so a link may come back without them.
        /// </summary>
        public int? ProjectItemID { get; set; }
        public string PublicProjectID { get; set; }
        public string SharingUserName { get; set; }
        public string ShareLink { get; set; }
        public string Filename { get; set; }
        public bool Enabled { get; set; }
        public bool Expired { get; set; }
        public bool PasswordProtected { get; set; }
        public bool Flattened { get; set; }
        public int ClickCount { get; set; }
        public int DownloadCount { get; set; }
        public DateTime? LastClicked { get; set; }
        public DateTime? LastDownloaded { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime? Created { get; set; }
    }
}
