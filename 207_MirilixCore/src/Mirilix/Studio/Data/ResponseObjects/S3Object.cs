namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Names one stored object by bucket, key and version. A null VersionID leaves only bucket and
    /// key to identify the object.
    /// </summary>
    public class S3Object
    {
        #region Public Properties

        /// <summary>
        /// Bucket where the S3 object resides.
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// File key of the S3 object.
        /// </summary>
        public string ObjectKey { get; set; }

        /// <summary>
        /// Version Id of the S3 object.
        /// </summary>
        public string VersionID { get; set; }
        #endregion
    }
}
