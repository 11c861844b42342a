namespace Mirilix.Studio.Data
{
    using System;

    /// <summary>
    /// A class that represents a public share link to a file or folder in a project.
    /// </summary>
    public class ShareLinkResponse
    {
        private int sharedItemID;

        private int? sharingUserID;

        private int? projectItemID;

        private string publicProjectID;

        private string sharingUserName;

        private string shareLink;

        private string fileName;

        private bool enabled;

        private bool hidden;

        private bool expired;

        private bool passwordProtected;

        private bool flattened;

        private int clickCount;

        private int downloadCount;

        private DateTime? lastClicked;

        private DateTime? lastDownloaded;

        private DateTime? expires;

        private DateTime? created;

        /// <summary>
        /// Gets the ID of the shared item in the Studio database.
        /// </summary>
        public int SharedItemID
        {
            get
            {
                return this.sharedItemID;
            }

            set
            {
                this.sharedItemID = value;
            }
        }

        /// <summary>
        /// Gets the ID of the user who generated the link in the Studio database.
        /// </summary>
        public int? SharingUserID
        {
            get
            {
                return this.sharingUserID;
            }

            set
            {
                this.sharingUserID = value;
            }
        }

        /// <summary>
        /// Gets the ID of the project item in the Studio database.
        /// </summary>
        public int? ProjectItemID
        {
            get
            {
                return this.projectItemID;
            }

            set
            {
                this.projectItemID = value;
            }
        }

        /// <summary>
        /// Gets the ID of the project.
        /// </summary>
        public string PublicProjectID
        {
            get
            {
                return this.publicProjectID;
            }

            set
            {
                this.publicProjectID = value;
            }
        }

        /// <summary>
        /// Gets the default name of the user who generated the link.
        /// </summary>
        public string SharingUserName
        {
            get
            {
                return this.sharingUserName;
            }

            set
            {
                this.sharingUserName = value;
            }
        }

        /// <summary>
        /// Gets the absolute URI of the share link.
        /// </summary>
        public string ShareLink
        {
            get
            {
                return this.shareLink;
            }

            set
            {
                this.shareLink = value;
            }
        }

        /// <summary>
        /// Gets the file name of the shared item.
        /// </summary>
        public string Filename
        {
            get
            {
                return this.fileName;
            }

            set
            {
                this.fileName = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is hidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return this.hidden;
            }

            set
            {
                this.hidden = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is expired.
        /// </summary>
        public bool Expired
        {
            get
            {
                return this.expired;
            }

            set
            {
                this.expired = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is password protected.
        /// </summary>
        public bool PasswordProtected
        {
            get
            {
                return this.passwordProtected;
            }

            set
            {
                this.passwordProtected = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is flattened.
        /// </summary>
        public bool Flattened
        {
            get
            {
                return this.flattened;
            }

            set
            {
                this.flattened = value;
            }
        }

        /// <summary>
        /// Gets the number of times the item has been viewed.
        /// </summary>
        public int ClickCount
        {
            get
            {
                return this.clickCount;
            }

            set
            {
                this.clickCount = value;
            }
        }

        /// <summary>
        /// Gets the number of times the item has been downloaded.
        /// </summary>
        public int DownloadCount
        {
            get
            {
                return this.downloadCount;
            }

            set
            {
                this.downloadCount = value;
            }
        }

        /// <summary>
        /// Gets the timestamp of the last time the item was viewed.
        /// </summary>
        public DateTime? LastClicked
        {
            get
            {
                return this.lastClicked;
            }

            set
            {
                this.lastClicked = value;
            }
        }

        /// <summary>
        /// Gets the timestamp of the last time the item was downloaded.
        /// </summary>
        public DateTime? LastDownloaded
        {
            get
            {
                return this.lastDownloaded;
            }

            set
            {
                this.lastDownloaded = value;
            }
        }

        /// <summary>
        /// Gets the timestamp of when the link expires.
        /// </summary>
        public DateTime? Expires
        {
            get
            {
                return this.expires;
            }

            set
            {
                this.expires = value;
            }
        }

        /// <summary>
        /// Gets the timestamp of when the link was created.
        /// </summary>
        public DateTime? Created
        {
            get
            {
                return this.created;
            }

            set
            {
                this.created = value;
            }
        }
    }
}
