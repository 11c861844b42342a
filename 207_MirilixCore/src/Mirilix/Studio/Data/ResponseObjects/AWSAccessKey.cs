namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Holds a temporary cloud storage credential set. The session token belongs with the access
    /// key and secret key, and the three are used together.
    /// </summary>
    public class AWSAccessKey
    {
        #region Public Properties

        /// <summary>
        /// AWS Access key.
        /// </summary>
        public string AccessKeyID { get; set; }

        /// <summary>
        /// Secret key corresponding to AWS access key.
        /// </summary>
        public string SecretKey { get; set; }

        /// <summary>
        /// Session token associated with the access key.
        /// </summary>
        public string SessionToken { get; set; }
        #endregion
    }
}
