/*
 * Records a deleted project file's S3 bucket and object key, with its project path and deletion
 * time.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class PendingDeleteS3ProjectFile
    {
        public int ProjectItemID{ get; set; }
        public string PublicProjectID{ get; set; }
        public string Path{ get; set; }
        public string BucketName{ get; set; }
        public string ObjectKey{ get; set; }
        public System.DateTime Deleted{ get; set; }
    }
}
