/*
 * One entry of a project item's history: the operation, who made it and when, plus the revision it
 * touches and whether that revision is available and restorable.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class GetProjectItemHistoryResponseDto
    {
        public string Comment { get; set; }
        public int CRC { get; set; }
        /// <summary>
        /// Typed as the RESTProjectItemOperationType enum rather than a raw int.
        /// </summary>
        public RESTProjectItemOperationType OperationType { get; set; }
        public bool RevisionAvailable { get; set; }
        public int RevisionID { get; set; }
        public int RevisionNumber { get; set; }
        public bool RevisionRestorable { get; set; }
        public long Size { get; set; }
        public DateTime Timestamp { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string VersionNumber { get; set; }
    }
}
