using System;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a file in a Studio project.
    /// </summary>
    public class ProjectFile
    {
        #region Public Properties

        /// <summary>
        /// Unique identifier for the file.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// The name of the project file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The fully qualified path to this file relative to the content root.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The file creation date-time.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The guid for the file.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// A CRC value for the file.
        /// </summary>
        public int CRC { get; set; }

        /// <summary>
        /// The file size in bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// True if the file is locked by another user.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// If the file is locked, the email of the lock owner.
        /// </summary>
        public string LockOwnerEmail { get; set; }

        /// <summary>
        /// If the file is locked, the user name of the lock owner.
        /// </summary>
        public string LockOwnerName { get; set; }

        /// <summary>
        /// The ID of the folder that contains the file.
        /// </summary>
        public int ParentFolderID { get; set; }

        /// <summary>
        /// The location of the file content.
        /// </summary>
        public string ContentLocation { get; set; }

        /// <summary>
        /// True if the file is being edited in a session.
        /// </summary>
        public bool InSession { get; set; }

        /// <summary>
        /// If the file is being edited in a session, the name of the session.
        /// </summary>
        public string SessionName { get; set; }

        /// <summary>
        /// If the file is being edited in a session, the ID of the session.
        /// </summary>
        public string SessionID { get; set; }

        /// <summary>
        /// For the authenticated user, the permission level
        /// on this file.
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// Revision number associated with
        /// the file if
        /// file is a branch revision.
        /// </summary>
        public string VersionNumber { get; set; }
        #endregion
    }
}
