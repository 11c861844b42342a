/*
 * Two storage locations, each with a Description attribute holding display text.
 */
using System.ComponentModel;

namespace Mirilix.Studio.Client
{
    public enum StorageLocationType
    {
        [Description("Studio Server Database")]
        StudioServerDB,
        [Description("Amazon S3 Cloud")]
        AmazonS3Cloud
    }
}
