using System;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Project file info
    /// </summary>
    public class ProjectFile
    {
        /// <summary>
        /// Project file ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// File Name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// File Path
        /// </summary>
        public String Path { get; set; }

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// File Guid
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// File CRC
        /// </summary>
        public int CRC { get; set; }

        /// <summary>
        /// File size
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Is file locked
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The email of the Lock owner
        /// </summary>
        public string LockOwnerEmail { get; set; }

        /// <summary>
        /// The name of the Lock owner
        /// </summary>
        public string LockOwnerName { get; set; }

        /// <summary>
        /// The Parent Folder ID for this file
        /// </summary>
        public int ParentFolderID { get; set; }

        /// <summary>
        /// The URL for accessing this files content
        /// </summary>
        public String ContentLocation { get; set; }

        /// <summary>
        /// Is this file attached to a session.
        /// </summary>
        public bool InSession { get; set; }

        /// <summary>
        /// The name of the session that this file is attached to.
        /// This shoud be ignored if InSession is false.
        /// </summary>
        public string SessionName { get; set; }

        /// <summary>
        /// The network ID of the session that this file is attached to.
        /// This shoud be ignored if InSession is false.
        /// </summary>
        public string SessionID { get; set; }

        /// <summary>
        /// The <see cref="ProjectPermission"/> settings of the specified user and file.
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// The Project Revision ID
        /// </summary>
        public int RevisionID { get; set; }

        /// <summary>
        /// The cloud project revision number as a string.
        /// </summary>
        public String VersionNumber { get; set; }
    }
}
