/*
 * Holds a serializable cached copy of an SDK Project. CopyFrom fills it from a Project, Translate
 * builds a new Project from it, and Equals tells whether a Project still matches it. CopyFrom and
 * Equals share one rule for ContentHost, under which an empty source value is ignored, so right
 * after CopyFrom(p), Equals(p) returns true. The statistics are nullable, so an unknown count
 * differs from zero.
 */
using System;

using Mirilix.Studio.Client.SDK.Data;

 

namespace Mirilix.Studio.Client.Cache.Metadata

{

    [Serializable]
    public class ProjectMetadata : ITranslatable<Project>, IEquatable<Project>
    {

        #region Properties
#region Project
        public String Name { get; set; }
        public String PublicID { get; set; }
        public String OwnerEmail { get; set; }
        public DateTime Created { get; set; }
        public Guid Guid { get; set; }
        public UserAccessControlMode AccessControlMode { get; set; }
#endregion

#region Settings
        public Boolean Notifications { get; set; }
#endregion

        public int Version { get; set; }
        public String ContentHost { get; set; }

#region Statistics
#region ProjectStatistics
        /// <summary>
        /// CopyFrom assigns these straight from the source, so null statistics in the source also
        /// clear the cached values.
        /// </summary>
        public Nullable<Int32> UserCount { get; set; }
        public Nullable<Int32> FileCount { get; set; }
        public Nullable<Int32> FolderCount { get; set; }
        public Nullable<Int64> TotalBytes { get; set; }
        public Nullable<Int64> MaxBytes { get; set; }
        public Nullable<Boolean> IsPremium { get; set; }
#endregion
#endregion
        #endregion

        #region For Serialization
        /// <summary>
        /// Each returns false for a null value; XmlSerializer looks for methods named
        /// ShouldSerialize plus a property name and leaves that property out when they return
        /// false.
        /// </summary>
        public Boolean ShouldSerializeUserCount()     { return UserCount.HasValue; }
        public Boolean ShouldSerializeFileCount()     { return FileCount.HasValue; }
        public Boolean ShouldSerializeFolderCount()   { return FolderCount.HasValue; }
        public Boolean ShouldSerializeTotalBytes()    { return TotalBytes.HasValue; }
        public Boolean ShouldSerializeMaxBytes()      { return MaxBytes.HasValue; }
        public Boolean ShouldSerializeIsPremium()     { return IsPremium.HasValue; }
        #endregion

        #region Behaviors
        /// <summary>
        /// Overwrites every cached field from source except ContentHost; a null source throws
        /// NullReferenceException on the first access.
        /// </summary>
        public void CopyFrom(Project source)
        {
            AccessControlMode = source.AccessControlMode;

            // A blank host from the source keeps the cached one: a cached "hostA" with a source ""
            // stays "hostA", while a source "hostB" replaces it.
            if (!String.IsNullOrEmpty(source.ContentHost))
            {
                ContentHost = source.ContentHost;
            }

            Created = source.Created;
            FileCount = source.FileCount;
            FolderCount = source.FolderCount;
            Guid = source.Guid;
            IsPremium = source.IsPremium;
            MaxBytes = source.MaxBytes;
            Name = source.Name;
            Notifications = source.Notifications;
            OwnerEmail = source.OwnerEmail;
            PublicID = source.PublicID;
            TotalBytes = source.TotalBytes;
            UserCount = source.UserCount;
            Version = source.Version;
        }

        /// <summary>
        /// Copies every cached field, including a null ContentHost, into a new Project and leaves
        /// the cache unchanged.
        /// </summary>
        public Project Translate()
        {
            return new Project
                {
                    AccessControlMode = AccessControlMode,
                    ContentHost = ContentHost,
                    Created = Created,
                    FileCount = FileCount,
                    FolderCount = FolderCount,
                    Guid = Guid,
                    IsPremium = IsPremium,
                    MaxBytes = MaxBytes,
                    Name = Name,
                    Notifications = Notifications,
                    OwnerEmail = OwnerEmail,
                    PublicID = PublicID,
                    TotalBytes = TotalBytes,
                    UserCount = UserCount,
                    Version = Version
                };
        }
        #endregion

        #region Equality
        ///<summary>Tests the equality of each member of this instance against its SDK counterpart.</summary>
        ///<param name="source">Something to compare against.</param>
        ///<returns>This <see cref="ProjectMetadata"/> equals <paramref name="source"/>.</returns>
        public Boolean Equals(Project source)
        {
            // Uses &= instead of &&, so all fifteen comparisons run even after a mismatch; the
            // result is the same either way.
            var result = true;

            result &= this.AccessControlMode == source.AccessControlMode;
            // An empty or null source host matches whatever is cached. Other comparisons are
            // exact, so a Name differing only in case, or a null against 0 in a statistic, is a
            // mismatch.
            result &= this.ContentHost == source.ContentHost || String.IsNullOrEmpty(source.ContentHost);
            result &= this.Created == source.Created;
            result &= this.FileCount == source.FileCount;
            result &= this.FolderCount == source.FolderCount;
            result &= this.Guid == source.Guid;
            result &= this.IsPremium == source.IsPremium;
            result &= this.MaxBytes == source.MaxBytes;
            result &= this.Name == source.Name;
            result &= this.Notifications == source.Notifications;
            result &= this.OwnerEmail == source.OwnerEmail;
            result &= this.PublicID == source.PublicID;
            result &= this.TotalBytes == source.TotalBytes;
            result &= this.UserCount == source.UserCount;
            result &= this.Version == source.Version;

            return result;
        }
        #endregion
    }

}
