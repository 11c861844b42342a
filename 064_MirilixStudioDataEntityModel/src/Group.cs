/*
 * Models a named group with one owner, its member users, and its session, project and
 * project-folder permission records.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Group
    {
        /// <summary>
        /// Starts every collection as an empty HashSet, so callers can add items at once without a
        /// null check; a new group has no members or permissions until some are added.
        /// </summary>
        public Group()
        {
            this.GroupSessionPermissions = new HashSet<GroupSessionPermission>();
            this.Members = new HashSet<User>();
            this.ProjectGroupPermission = new HashSet<ProjectGroupPermission>();
            this.ProjectGroupFolderPermission = new HashSet<ProjectGroupFolderPermission>();
        }

        public int GroupID{ get; set; }
        public string Name{ get; set; }
        public virtual ICollection<GroupSessionPermission> GroupSessionPermissions{ get; set; }
        public virtual User Owner{ get; set; }
        public virtual ICollection<User> Members{ get; set; }
        public virtual ICollection<ProjectGroupPermission> ProjectGroupPermission{ get; set; }
        public virtual ICollection<ProjectGroupFolderPermission> ProjectGroupFolderPermission{ get; set; }
    }
}
