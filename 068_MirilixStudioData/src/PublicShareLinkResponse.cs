using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Result of a public share link lookup. Expires is null when the link has no expiration date,
    /// and PasswordProtected tells the client to prompt for a password.
    /// </summary>
    public class PublicShareLinkResponse
    {
        /// <summary>
        /// Person that shared the link
        /// </summary>
        public string SharingUserName { get; set; }

        /// <summary>
        /// Name of the file being viewed
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// The link used to access the file - use this to set the title of the browser page
        /// </summary>
        public string ShareLink { get; set; }

        /// <summary>
        /// The link used to download the file
        /// </summary>
        public string DownloadLink { get; set; }

        /// <summary>
        /// Determines if the share is enabled or nah
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Determines if the share has expired or nah
        /// </summary>
        public bool Expired { get; set; }

        /// <summary>
        /// The date the link gets expired set to - if there is on an expiration date, this will be null - important as the client may use this to tell the user something "Expires on ....."
        /// </summary>
        public Nullable<DateTime> Expires { get; set; }

        /// <summary>
        /// If the link contains a shared password, and is protected, this boolean will be true. - Use this boolean to prompt for a password
        /// </summary>
        public bool PasswordProtected { get; set; }

        public bool Flattened { get; set; }
        public bool FlattenPending { get; set; }
    }
}
