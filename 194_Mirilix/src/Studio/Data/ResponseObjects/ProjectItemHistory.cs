/*
 * Records one history entry for a project item: the operation, when it happened and which user did
 * it, a comment, and the revision it produced. The revision comes with flags for whether it is
 * available and restorable, plus its CRC and size.
 */
using System;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class ProjectItemHistory
    {
        public ProjectItemOperationType OperationType { get; set; }
        public DateTime Timestamp { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string Comment { get; set; }
        public int RevisionID { get; set; }
        public int RevisionNumber { get; set; }
        public bool RevisionAvailable { get; set; }
        public bool RevisionRestorable { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
    }
}
