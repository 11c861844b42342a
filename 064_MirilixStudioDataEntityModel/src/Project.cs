/*
 * Holds one project's scalar data and its links to items, sessions, members, credentials, shared
 * items, deleted items and several kinds of project and folder permission. The constructor gives
 * every collection an empty HashSet, so code can add to them straight away, while the single Owner
 * reference starts null. All members are public auto-properties with no checks, so any value can
 * be assigned, including null for the collections.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Project
    {
        public Project()
        {
            // Each HashSet compares elements with their own Equals and GetHashCode, which is
            // reference equality unless those types override it, so adding the same instance twice
            // keeps one entry.
            this.ProjectItems = new HashSet<ProjectItem>();
            this.Sessions = new HashSet<Session>();
            // The property and its element type share the name ProjectGroupPermission; in a type
            // position such as this generic argument, C# still resolves the name to the type, not
            // the property.
            this.ProjectGroupPermission = new HashSet<ProjectGroupPermission>();
            this.ProjectPermission = new HashSet<ProjectPermission>();
            this.ProjectUserPermission = new HashSet<ProjectUserPermission>();
            this.ProjectRestrictedUsers = new HashSet<ProjectRestrictedUser>();
            this.AwsProjectCredentials = new HashSet<AwsProjectCredential>();
            this.Members = new HashSet<ProjectMember>();
            this.ProjectItemDeleted = new HashSet<ProjectItemDeleted>();
            this.CachedProjectPermissions = new HashSet<CachedProjectPermission>();
            this.SharedItems = new HashSet<SharedItem>();
            this.ProjectFolderPermission = new HashSet<ProjectFolderPermission>();
            this.ProjectGroupFolderPermission = new HashSet<ProjectGroupFolderPermission>();
            this.ProjectUserFolderPermission = new HashSet<ProjectUserFolderPermission>();
            this.CachedProjectFolderPermission = new HashSet<CachedProjectFolderPermission>();
        }

        public int ProjectID { get; set; }
        public string PublicID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable DateTime values default to DateTime.MinValue when never set, unlike
        /// Deleted, which stays null.
        /// </summary>
        public System.DateTime Created { get; set; }
        public System.Guid Guid { get; set; }
        public int UserID { get; set; }
        public int AccessControlMode { get; set; }
        public int Version { get; set; }
        public string ContentHost { get; set; }
        public long StorageQuota { get; set; }
        public System.DateTime LastActivity { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Deleted, HasIpadUsers and PermissionVersion are Nullable, so readers must check HasValue
        /// first, since reading Value when empty throws InvalidOperationException.
        /// </summary>
        public Nullable<System.DateTime> Deleted { get; set; }
        public Nullable<bool> HasIpadUsers { get; set; }
        public Nullable<int> PermissionVersion { get; set; }

        /// <summary>
        /// The navigation properties are virtual, so a derived type can override their accessors.
        /// </summary>
        public virtual ICollection<ProjectItem> ProjectItems { get; set; }
        public virtual ICollection<Session> Sessions { get; set; }
        public virtual ICollection<ProjectGroupPermission> ProjectGroupPermission { get; set; }
        public virtual ICollection<ProjectPermission> ProjectPermission { get; set; }
        public virtual ICollection<ProjectUserPermission> ProjectUserPermission { get; set; }
        public virtual User Owner { get; set; }
        public virtual ICollection<ProjectRestrictedUser> ProjectRestrictedUsers { get; set; }
        public virtual ICollection<AwsProjectCredential> AwsProjectCredentials { get; set; }
        public virtual ICollection<ProjectMember> Members { get; set; }
        public virtual ICollection<ProjectItemDeleted> ProjectItemDeleted { get; set; }
        public virtual ICollection<CachedProjectPermission> CachedProjectPermissions { get; set; }
        public virtual ICollection<SharedItem> SharedItems { get; set; }
        public virtual ICollection<ProjectFolderPermission> ProjectFolderPermission { get; set; }
        public virtual ICollection<ProjectGroupFolderPermission> ProjectGroupFolderPermission { get; set; }
        public virtual ICollection<ProjectUserFolderPermission> ProjectUserFolderPermission { get; set; }
        public virtual ICollection<CachedProjectFolderPermission> CachedProjectFolderPermission { get; set; }
    }
}
