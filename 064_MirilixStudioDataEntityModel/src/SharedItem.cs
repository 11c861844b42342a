/*
 * Holds one share record as plain properties: nullable IDs for the project, item and user it links
 * to, counters, timestamps, and virtual navigation properties.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class SharedItem
    {
        public int SharedItemID { get; set; }
        /// <summary>
        /// Each of these three IDs is nullable, so a share can exist without a linked project, item
        /// or user.
        /// </summary>
        public Nullable<int> ProjectItemID { get; set; }
        public Nullable<int> ProjectID { get; set; }
        public Nullable<int> SharingUserID { get; set; }
        public string ShareLink { get; set; }
        public string DownloadLink { get; set; }
        public bool Enabled { get; set; }
        public bool PasswordProtected { get; set; }
        public string PasswordHash { get; set; }
        public int ClickCount { get; set; }
        public int DownloadCount { get; set; }
        /// <summary>
        /// These three can stay null, unlike Created, which always holds a value.
        /// </summary>
        public Nullable<System.DateTime> LastClicked { get; set; }
        public Nullable<System.DateTime> LastDownloaded { get; set; }
        public Nullable<System.DateTime> Expires { get; set; }
        public System.DateTime Created { get; set; }
        public bool Hidden { get; set; }
        public int FlattenState { get; set; }
        public bool Flattened { get; set; }
        /// <summary>
        /// Declared virtual, so a subclass can override them to load related rows on access.
        /// </summary>
        public virtual Project Project { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
        public virtual User SharingUser { get; set; }
    }
}
