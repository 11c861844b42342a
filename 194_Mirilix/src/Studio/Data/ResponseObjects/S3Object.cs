/*
 * Locates an S3 object by bucket, key and version ID.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class S3Object
    {
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public string VersionID { get; set; }
    }
}
