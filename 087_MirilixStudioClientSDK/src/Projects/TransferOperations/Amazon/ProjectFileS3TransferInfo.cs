/*
 * Groups an AWS access key, an S3 object descriptor and an S3 tiled-object descriptor as one
 * settable transfer record.
 */
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon
{
    public class ProjectFileS3TransferInfo
    {
        public AWSAccessKeyDto AccessKey { get; set; }

        public S3ObjectDto S3Object { get; set; }

        public S3TiledObjectDto S3TiledObject { get; set; }
    }
}
