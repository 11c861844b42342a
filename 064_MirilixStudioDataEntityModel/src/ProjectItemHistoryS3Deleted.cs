/*
 * Holds a history entry for a deleted item that keeps VersionID, CRC and Size inline rather than
 * in a separate version record. Its ID property shares the name ProjectItemHistoryDeletedID with
 * ProjectItemHistoryDeleted.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class ProjectItemHistoryS3Deleted
    {
        public int ProjectItemHistoryDeletedID { get; set; }
        public int ProjectItemDeletedID { get; set; }
        public int OperationType { get; set; }
        public System.DateTime Timestamp { get; set; }
        public int UserID { get; set; }
        public string Comment { get; set; }
        public Nullable<int> RevisionNumber { get; set; }
        public string VersionID { get; set; }
        public Nullable<int> CRC { get; set; }
        public Nullable<long> Size { get; set; }
    
        public virtual ProjectItemDeleted ProjectItemDeleted { get; set; }
        public virtual User User { get; set; }
    }
}
