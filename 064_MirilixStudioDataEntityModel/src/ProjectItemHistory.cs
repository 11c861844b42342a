/*
 * Records one history entry for a project item, keyed by ProjectItemID, with references to the
 * item, the user, content and an S3 version. ProjectItemS3Version holds a ProjectItemHistoryID and
 * refers back to this type.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class ProjectItemHistory
    {
        public int ProjectItemHistoryID { get; set; }
        public int ProjectItemID { get; set; }
        public int OperationType { get; set; }
        public System.DateTime Timestamp { get; set; }
        public int UserID { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Both are Nullable, so an entry may have neither a revision number nor a blob.
        /// </summary>
        public Nullable<int> RevisionNumber { get; set; }
        public Nullable<int> ProjectItemBlobID { get; set; }
    
        public virtual ProjectItem ProjectItem { get; set; }
        public virtual User User { get; set; }
        public virtual ProjectItemS3Version ProjectItemS3Version { get; set; }
        public virtual ProjectItemContent ProjectItemContent { get; set; }
    }
}
