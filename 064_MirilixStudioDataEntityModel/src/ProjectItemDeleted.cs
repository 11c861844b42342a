/*
 * Holds one deleted project item as a data record. It carries the item's own values, plus
 * references to its project, user and content. Two collections hold history rows, and each of
 * those rows points back to this record through ProjectItemDeletedID.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    using System.Collections.Generic;
    
    public class ProjectItemDeleted
    {
        /// <summary>
        /// Starts both history collections as empty HashSets, so a new record can be enumerated or
        /// added to without a null check. A HashSet also ignores a second add of the same instance.
        /// </summary>
        public ProjectItemDeleted()
        {
            this.ProjectItemHistoryDeleted = new HashSet<ProjectItemHistoryDeleted>();
            this.ProjectItemHistoryS3Deleted = new HashSet<ProjectItemHistoryS3Deleted>();
        }
    
        public int ProjectItemDeletedID { get; set; }
        public int ProjectID { get; set; }
        public string Name { get; set; }
        public System.DateTime Created { get; set; }
        public bool IsFolder { get; set; }
        public System.Guid Guid { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// UploaderID, ProjectItemBlobID, CRC, Size, HierarchyLevel and RootItemDeletedID are
        /// Nullable, so each may be left unset.
        /// </summary>
        public Nullable<int> UploaderID { get; set; }
        public Nullable<int> ProjectItemBlobID { get; set; }
        public System.DateTime Deleted { get; set; }
        public string OriginalLocation { get; set; }
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public Nullable<int> CRC { get; set; }
        public Nullable<long> Size { get; set; }
        public Nullable<short> HierarchyLevel { get; set; }
        public int DeletedStatus { get; set; }
        public Nullable<int> RootItemDeletedID { get; set; }
    
        public virtual Project Project { get; set; }
        public virtual User User { get; set; }
        public virtual ICollection<ProjectItemHistoryDeleted> ProjectItemHistoryDeleted { get; set; }
        public virtual ProjectItemContent ProjectItemContent { get; set; }
        public virtual ICollection<ProjectItemHistoryS3Deleted> ProjectItemHistoryS3Deleted { get; set; }
    }
}
