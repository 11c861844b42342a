/*
 * Describes one item of a project, which IsFolder marks as a folder or not, with links to its
 * project, uploader, lock, stored content, history, shares and folder permissions. The constructor
 * fills only the collections with empty HashSets; single references such as ProjectItemLock and
 * ProjectItemContent start null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectItem
    {
        /// <summary>
        /// Separates the folders of a project item's path.
        /// </summary>
        public const string FOLDER_SEPARATOR = "/";

        public ProjectItem()
        {
            this.ProjectItemHistories = new HashSet<ProjectItemHistory>();
            this.SharedItem = new HashSet<SharedItem>();
            this.ProjectFolderPermission = new HashSet<ProjectFolderPermission>();
            this.ProjectGroupFolderPermission = new HashSet<ProjectGroupFolderPermission>();
            this.ProjectUserFolderPermission = new HashSet<ProjectUserFolderPermission>();
            this.CachedProjectFolderPermission = new HashSet<CachedProjectFolderPermission>();
        }

        public int ProjectItemID { get; set; }
        public int ProjectID { get; set; }
        public string Name { get; set; }
        public System.DateTime Created { get; set; }
        /// <summary>
        /// HierarchyLevel, UploaderID and ProjectItemBlobID are nullable, so an item may have no
        /// level, uploader or content ID.
        /// </summary>
        public Nullable<short> HierarchyLevel { get; set; }
        public bool IsFolder { get; set; }
        public Guid Guid { get; set; }
        public int Status { get; set; }
        public Nullable<int> UploaderID { get; set; }
        public Nullable<int> ProjectItemBlobID { get; set; }

        public virtual Project Project { get; set; }
        public virtual ICollection<ProjectItemHistory> ProjectItemHistories { get; set; }
        public virtual ProjectItemLock ProjectItemLock { get; set; }
        public virtual ProjectItemS3Content ProjectItemS3Content { get; set; }
        public virtual User Uploader { get; set; }
        /// <summary>
        /// ProjectItemContent exposes a collection of ProjectItem, so several items can point at
        /// one content row.
        /// </summary>
        public virtual ProjectItemContent ProjectItemContent { get; set; }
        public virtual ICollection<SharedItem> SharedItem { get; set; }
        public virtual ICollection<ProjectFolderPermission> ProjectFolderPermission { get; set; }
        public virtual ICollection<ProjectGroupFolderPermission> ProjectGroupFolderPermission { get; set; }
        public virtual ICollection<ProjectUserFolderPermission> ProjectUserFolderPermission { get; set; }
        public virtual ICollection<CachedProjectFolderPermission> CachedProjectFolderPermission { get; set; }
    }
}
