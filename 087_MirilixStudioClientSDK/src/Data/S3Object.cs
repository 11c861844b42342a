using System;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// AWS Access Key
    /// </summary>
    public class AWSAccessKey
    {
        /// <summary>
        /// Access Key ID
        /// </summary>
        public String AccessKeyID { get; set; }

        /// <summary>
        /// Secret Key
        /// </summary>
        public String SecretKey { get; set; }

        /// <summary>
        /// Session token
        /// </summary>
        public String SessionToken { get; set; }
    }

    /// <summary>
    /// AWS S3 Object info
    /// </summary>
    public class S3Object
    {
        /// <summary>
        /// Bucket name
        /// </summary>
        public String BucketName { get; set; }

        /// <summary>
        /// Object key
        /// </summary>
        public String ObjectKey { get; set; }

        /// <summary>
        /// Vierion ID
        /// </summary>
        public String VersionID { get; set; }
    }

    /// <summary>
    /// AWS S3 Tiled Object
    /// </summary>
    public class S3TiledObject
    {
        /// <summary>
        /// URL for the tile manifest
        /// </summary>
        public String TileManifestURL { get; set; }

        /// <summary>
        /// Current render state of the tiled rasters
        /// </summary>
        public int TileRenderState { get; set; }

        /// <summary>
        /// The revision that these tiles were created for
        /// </summary>
        public int TileRevision { get; set; }
    }
}
