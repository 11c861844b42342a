/*
 * Describes a project and its sessions for XML serialization. Non-nullable members are written as
 * usual. The nullable counts, byte totals and premium flag each pair with a ShouldSerialize
 * method, so XmlSerializer writes them only when they hold a value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class Project
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public string OwnerEmail { get; set; }
        public DateTime Created { get; set; }
        public Guid Guid { get; set; }
        public UserAccessControlMode AccessControlMode { get; set; }
        public bool Notifications { get; set; }
        public int Version { get; set; }
        public string ContentHost { get; set; }
        public int? UserCount { get; set; }
        public int? FileCount { get; set; }
        public int? FolderCount { get; set; }
        public long? TotalBytes { get; set; }
        public long? MaxBytes { get; set; }
        public bool? IsPremium { get; set; }

        /// <summary>
        /// Each session is written as its own Session element directly under the project, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Session")]
        public List<Session> Sessions { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by its ShouldSerialize plus property name. Returning
        /// false drops the UserCount element, so a null count is absent rather than written empty.
        /// The five methods below follow the same rule for their own properties.
        /// </summary>
        public bool ShouldSerializeUserCount()
        {
            return UserCount != null ? true : false;
        }

        public bool ShouldSerializeFileCount()
        {
            return FileCount != null ? true : false;
        }

        public bool ShouldSerializeFolderCount()
        {
            return FolderCount != null ? true : false;
        }

        public bool ShouldSerializeTotalBytes()
        {
            return TotalBytes != null ? true : false;
        }

        public bool ShouldSerializeMaxBytes()
        {
            return MaxBytes != null ? true : false;
        }

        public bool ShouldSerializeIsPremium()
        {
            return IsPremium != null ? true : false;
        }
    }
}
