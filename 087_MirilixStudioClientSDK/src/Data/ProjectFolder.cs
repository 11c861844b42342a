using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Project Folder info
    /// </summary>
    public class ProjectFolder
    {
        /// <summary>
        /// Folder Constructor
        /// </summary>
        public ProjectFolder()
        {
            // Both lists start empty rather than null, so a folder with no children serializes
            // with no ProjectFile or ProjectFolder elements and callers can enumerate without a
            // null check.
            ProjectFiles = new List<ProjectFile>();
            ProjectFolders = new List<ProjectFolder>();
        }

        /// <summary>
        /// Folder ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Folder name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Folder Path
        /// </summary>
        public String Path { get; set; }

        /// <summary>
        /// Timestatp
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Folder Guid
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The Parent Folder ID for this file
        /// </summary>
        public int ParentFolderID { get; set; }

        /// <summary>
        /// Projec Permission settings of the specified user and folder
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// The list of Project Fils in this folder
        /// </summary>
        [XmlElement("ProjectFile")]
        public List<ProjectFile> ProjectFiles { get; set; }

        /// <summary>
        /// The list of Project Folders in this folder
        /// </summary>
        [XmlElement("ProjectFolder")]
        public List<ProjectFolder> ProjectFolders { get; set; }
    }

    /// <summary>
    /// Project information
    /// </summary>
    public class Project
    {
        /// <summary>
        /// Name of the project
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Project ID
        /// </summary>
        public string PublicID { get; set; }

        /// <summary>
        /// Project owner's email
        /// </summary>
        public string OwnerEmail { get; set; }

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Project Glocal Unique Identifier (GUID)
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Access control mode of the project
        /// </summary>
        public UserAccessControlMode AccessControlMode { get; set; }

        /// <summary>
        /// Notifications if project is enabled
        /// </summary>
        public bool Notifications { get; set; }

        /// <summary>
        /// Project version number.  This is copied at the time the session is connected.  Information regarding
        /// project version can be found in the Create or Connect session responses.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Content host
        /// </summary>
        public string ContentHost { get; set; }

        /// <summary>
        /// Amount of users that are accessing the project
        /// </summary>
        public int? UserCount { get; set; }

        /// <summary>
        /// Amount of files that are part of project
        /// </summary>
        public int? FileCount { get; set; }

        /// <summary>
        /// Amount of folders that are part of project
        /// </summary>
        public int? FolderCount { get; set; }

        /// <summary>
        /// Total storage consumed by files in project
        /// </summary>
        public long? TotalBytes { get; set; }

        /// <summary>
        /// Max storage that can be used in project
        /// </summary>
        public long? MaxBytes { get; set; }

        /// <summary>
        /// If project is Premium type
        /// </summary>
        public bool? IsPremium { get; set; }

        /// <summary>
        /// Permission ruleset version
        /// </summary>
        public int? PermissionVersion { get; set; }

        /// <summary>
        /// Sessions in the project
        /// </summary>
        [XmlElement("Session")]
        public List<Session> Sessions { get; set; }

        /// <summary>
        ///     Determines whether this instance can serialize UserCount.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize UserCount; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeUserCount()
        {
            // XmlSerializer calls ShouldSerialize{Name} by convention; returning false drops the
            // UserCount element entirely instead of writing an xsi:nil entry for the unset
            // nullable.
            return this.UserCount.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize FileCount.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize FileCount; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeFileCount()
        {
            // Same convention as above: FileCount is written only when it has a value.
            return this.FileCount.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize FolderCount.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize FolderCount; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeFolderCount()
        {
            // FolderCount is written only when it has a value, so an unset count produces no
            // element.
            return this.FolderCount.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize TotalBytes.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize TotalBytes; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeTotalBytes()
        {
            // TotalBytes is omitted from the XML when null.
            return this.TotalBytes.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize MaxBytes.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize MaxBytes; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeMaxBytes()
        {
            // MaxBytes is omitted from the XML when null.
            return this.MaxBytes.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize IsPremium.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize IsPremium; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeIsPremium()
        {
            // IsPremium is omitted when null, so a missing flag and an explicit false stay
            // distinguishable on the wire.
            return this.IsPremium.HasValue;
        }
    }
}
