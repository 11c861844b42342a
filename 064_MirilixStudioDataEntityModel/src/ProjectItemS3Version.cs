/*
 * Stores VersionID, CRC and Size for one history entry, keyed by ProjectItemHistoryID.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectItemS3Version
    {
        public int ProjectItemHistoryID { get; set; }
        public string VersionID { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
    
        public virtual ProjectItemHistory ProjectItemHistory { get; set; }
    }
}
