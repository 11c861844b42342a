/*
 * Holds the same values as ProjectItemHistory for a deleted item. It is linked to a
 * ProjectItemDeleted through ProjectItemDeletedID instead of to a ProjectItem, and it has no S3
 * version reference.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class ProjectItemHistoryDeleted
    {
        public int ProjectItemHistoryDeletedID { get; set; }
        public int ProjectItemDeletedID { get; set; }
        public int OperationType { get; set; }
        public System.DateTime Timestamp { get; set; }
        public int UserID { get; set; }
        public string Comment { get; set; }
        public Nullable<int> RevisionNumber { get; set; }
        public Nullable<int> ProjectItemBlobID { get; set; }
    
        public virtual ProjectItemDeleted ProjectItemDeleted { get; set; }
        public virtual User User { get; set; }
        public virtual ProjectItemContent ProjectItemContent { get; set; }
    }
}
