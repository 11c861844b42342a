/*
 * Pairs an access key with the bucket, key and version of one stored object.
 */
namespace Mirilix.Studio.API.Model
{
    public class DownloadFileCredentialsResponseDto
    {
        public AWSAccessKeyDto AccessKey { get; set; }
        public S3ObjectDto S3Object { get; set; }
    }
}
