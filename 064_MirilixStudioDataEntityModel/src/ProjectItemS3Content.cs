/*
 * Stores BucketName, ObjectKey, CRC, Size and tile fields for one item keyed by ProjectItemID.
 * Here CRC and Size are required, unlike in ProjectItemDeleted.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectItemS3Content
    {
        public int ProjectItemID { get; set; }
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
        public string TileManifestURL { get; set; }
        public int TileRenderState { get; set; }
        public int TileRevision { get; set; }
    
        public virtual ProjectItem ProjectItem { get; set; }
    }
}
