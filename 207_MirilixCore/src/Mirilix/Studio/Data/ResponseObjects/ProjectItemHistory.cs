using System;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// One entry in a file's revision history. RevisionAvailable and RevisionRestorable are
    /// separate flags, so a revision may be downloadable without being restorable. VersionNumber is
    /// a string, unlike the integer RevisionNumber.
    /// </summary>
    public class ProjectItemHistory
    {
        #region Public Properties

        /// <summary>
        /// The type of operation used during file revision upload.
        /// </summary>
        public ProjectItemOperationType OperationType { get; set; }

        /// <summary>
        /// Date-time of the file revision upload.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Email of the user that uploaded the file revision.
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// Name of the user that uploaded the file revision.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// User comment associated with the file revision.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// File revision id.
        /// </summary>
        public int RevisionID { get; set; }

        /// <summary>
        /// File revision number.
        /// </summary>
        public int RevisionNumber { get; set; }

        /// <summary>
        /// True if the file revision is available for download.
        /// </summary>
        public bool RevisionAvailable { get; set; }

        /// <summary>
        /// True if the file revision can be restored to trunk.
        /// </summary>
        public bool RevisionRestorable { get; set; }

        /// <summary>
        /// A CRC value for this file revision.
        /// </summary>
        public int CRC { get; set; }

        /// <summary>
        /// This file revision's size in bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Revision number associated with
        /// the file revision.
        /// </summary>
        public string VersionNumber { get; set; }
        #endregion
    }
}
