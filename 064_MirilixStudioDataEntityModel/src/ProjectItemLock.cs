/*
 * Links a user to a project item with a Timestamp and a ServerHasLock flag. DocumentID is
 * Nullable, so the Document reference may be empty.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class ProjectItemLock
    {
        public int UserID { get; set; }
        public System.DateTime Timestamp { get; set; }
        public int ProjectItemID { get; set; }
        public Nullable<int> DocumentID { get; set; }
        public bool ServerHasLock { get; set; }
    
        public virtual User User { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
        public virtual Document Document { get; set; }
    }
}
