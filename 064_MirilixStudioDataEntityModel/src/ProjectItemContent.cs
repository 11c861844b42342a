/*
 * Stores a byte blob with its CRC, size and purge flag, and lists the items, deleted items,
 * history rows and deleted history rows that refer to it. The constructor starts all four
 * collections empty.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectItemContent
    {
        public ProjectItemContent()
        {
            this.ProjectItem = new HashSet<ProjectItem>();
            this.ProjectItemDeleted = new HashSet<ProjectItemDeleted>();
            this.ProjectItemHistory = new HashSet<ProjectItemHistory>();
            this.ProjectItemHistoryDeleted = new HashSet<ProjectItemHistoryDeleted>();
        }

        public int ProjectItemBlobID { get; set; }
        /// <summary>
        /// ProjectItemID is nullable, so a content row can exist with no ProjectItemID set.
        /// </summary>
        public int? ProjectItemID { get; set; }
        public byte[] Blob { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
        public bool Purge { get; set; }

        public virtual ICollection<ProjectItem> ProjectItem { get; set; }
        public virtual ICollection<ProjectItemDeleted> ProjectItemDeleted { get; set; }
        public virtual ICollection<ProjectItemHistory> ProjectItemHistory { get; set; }
        public virtual ICollection<ProjectItemHistoryDeleted> ProjectItemHistoryDeleted { get; set; }
    }
}
