using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a server side project.
    /// </summary>
    public class Project
    {
        #region Public Properties

        /// <summary>
        /// The name of the project.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The public ID of the project.
        /// </summary>
        public string PublicID { get; set; }

        /// <summary>
        /// The email address of the owner of the project.
        /// </summary>
        public string OwnerEmail { get; set; }

        /// <summary>
        /// The creation date/time of the project.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The GUID of the project.
        /// This should be displayed in the project properties of studio.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Determines who has permissions to the project.
        /// </summary>
        public UserAccessControlMode AccessControlMode { get; set; }

        /// <summary>
        /// True if email notifications are enabled.
        /// </summary>
        public bool Notifications { get; set; }

        /// <summary>
        /// The version number of the project.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// The content host where the project resides.
        /// </summary>
        public string ContentHost { get; set; }

        /// <summary>
        /// The number of users that have permissions to the project.
        /// </summary>
        public int? UserCount { get; set; }

        /// <summary>
        /// The number of files in the project.
        /// </summary>
        public int? FileCount { get; set; }

        /// <summary>
        /// The number of folders in the project.
        /// </summary>
        public int? FolderCount { get; set; }

        /// <summary>
        /// The size in bytes of all the files in the project.
        /// </summary>
        public long? TotalBytes { get; set; }

        /// <summary>
        /// The maximum allowable size in bytes for the project.
        /// </summary>
        public long? MaxBytes { get; set; }

        /// <summary>
        /// True if the project has studio premium features.
        /// </summary>
        public bool? IsPremium { get; set; }

        /// <summary>
        /// Current access control version number of the project.
        /// </summary>
        public int? PermissionVersion { get; set; }

        /// <summary>
        /// A list of all the sessions in the project.
        /// </summary>
        [XmlElement("Session")]
        public List<Session> Sessions { get; set; }

        /// <summary>
        /// Serializer support for UserCount. This property will be serialized when UserCount is instantiated.
        /// </summary>
        public bool ShouldSerializeUserCount()
        {
            // XmlSerializer calls ShouldSerialize plus the property name to decide whether to
            // write the element. Returning false on null omits UserCount entirely instead of
            // writing an empty or nil element.
            return this.UserCount.HasValue;
        }

        /// <summary>
        /// Serializer support for FileCount. This property will be serialized when FileCount is instantiated.
        /// </summary>
        public bool ShouldSerializeFileCount()
        {
            // FileCount is written only when set; a null count produces no FileCount element at
            // all.
            return this.FileCount.HasValue;
        }

        /// <summary>
        /// Serializer support for FolderCount. This property will be serialized when FolderCount is instantiated.
        /// </summary>
        public bool ShouldSerializeFolderCount()
        {
            // FolderCount is omitted when null, so zero and unknown stay distinct: zero writes an
            // element with 0, null writes nothing.
            return this.FolderCount.HasValue;
        }

        /// <summary>
        /// Serializer support for TotalBytes. This property will be serialized when TotalBytes is instantiated.
        /// </summary>
        public bool ShouldSerializeTotalBytes()
        {
            // TotalBytes is omitted when null. Renaming the property without renaming this method
            // silently stops the check, because the serializer matches by name.
            return this.TotalBytes.HasValue;
        }

        /// <summary>
        /// Serializer support for MaxBytes. This property will be serialized when MaxBytes is instantiated.
        /// </summary>
        public bool ShouldSerializeMaxBytes()
        {
            // MaxBytes is written only when it has a value, the same way TotalBytes is.
            return this.MaxBytes.HasValue;
        }

        /// <summary>
        /// Serializer support for IsPremium. This property will be serialized when IsPremium is instantiated.
        /// </summary>
        public bool ShouldSerializeIsPremium()
        {
            // IsPremium is written only when set, so false and unknown are kept apart in the XML.
            return this.IsPremium.HasValue;
        }
        #endregion
    }
}
