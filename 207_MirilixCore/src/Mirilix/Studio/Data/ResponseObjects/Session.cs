using System;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a server side session.
    /// </summary>
    public class Session
    {
        #region Public Properties

        /// <summary>
        /// The name of the session.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The public ID of the session.
        /// </summary>
        public string PublicID { get; set; }

        /// <summary>
        /// The email address of the owner of the session.
        /// </summary>
        public string OwnerEmail { get; set; }

        /// <summary>
        /// The creation date/time of the session.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The last connection date/time.
        /// </summary>
        public DateTime LastConnected { get; set; }

        /// <summary>
        /// The status of the session.
        /// </summary>
        public int Status { get; set; }
        #endregion
    }
}
