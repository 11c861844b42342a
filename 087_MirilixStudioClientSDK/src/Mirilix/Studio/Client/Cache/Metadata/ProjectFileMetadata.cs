namespace Mirilix.Studio.Client.Cache.Metadata
{
    using Mirilix.Core.Utilities.DB.Sqlite;
    using Mirilix.Studio.Client.SDK.Data;
    using Newtonsoft.Json;
    using System;
    using System.Runtime.Serialization;
    using Translate = Mirilix.Studio.Client.SDK.Data.ProjectFile;

    /// <summary>
    /// Project file's data wrapper
    /// </summary>
    public sealed class ProjectFileMetadata : ITranslatable<Translate>, IEquatable<Translate>
    {
        /// <summary>
        /// ID
        /// </summary>
        [PrimaryKey]
        public int ID
        {
            get;

            set;
        }

        /// <summary>
        /// Name
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Created Date
        /// </summary>
        [DataMember]
        public DateTime Created
        {
            get;
            set;
        }

        /// <summary>
        /// Guid
        /// </summary>
        [DataMember]
        public string Guid
        {
            get;
            set;
        }

        /// <summary>
        /// CRC Checksum
        /// </summary>
        [DataMember]
        public int CRC
        {
            get;
            set;
        }

        /// <summary>
        /// Byte Size
        /// </summary>
        [DataMember]
        public long Size
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether or not the file is checked out
        /// </summary>
        [DataMember]
        public bool IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// Lock user email
        /// </summary>
        [DataMember]
        public string LockOwnerEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Lock user (full) name
        /// </summary>
        [DataMember]
        public string LockOwnerName
        {
            get;
            set;
        }

        /// <summary>
        /// ID of this file's parent folder
        /// </summary>
        [DataMember]
        public int ParentFolderID
        {
            get;
            set;
        }

        /// <summary>
        /// URL to file
        /// </summary>
        [DataMember]
        public string ContentLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Is the file in a session
        /// </summary>
        [DataMember]
        public bool InSession
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the session this file is in
        /// </summary>
        [DataMember]
        public string SessionName
        {
            get;
            set;
        }

        /// <summary>
        /// The guid of the session this file is in
        /// </summary>
        [DataMember]
        public string SessionID
        {
            get;
            set;
        }

        /// <summary>
        /// Sync State
        /// </summary>
        [DataMember]
        public SyncState SyncState
        {
            get;
            set;
        }

        /// <summary>
        /// Full Path of File
        /// </summary>
        [DataMember]
        public string Path
        {
            get;
            set;
        }

        /// <summary>
        /// Permission level of this file
        /// </summary>
        [DataMember]
        public int? Permission
        {
            get;
            set;
        }

        /// <summary>
        /// The current revision ID of this file
        /// </summary>
        [DataMember]
        public int RevisionID
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether this project file object is the same as the passed in one
        /// </summary>
        public bool Equals(Translate other)
        {
            // A null object is never equal; the remaining checks stop at the first mismatch
            // because each step ANDs onto the running result.
            if (other == null)
            {
                return false;
            }

            var comparison = ID == other.ID;
            comparison = comparison && Name == other.Name;
            comparison = comparison && Created == other.Created;
            // Guid is stored as JSON text, so the other side is serialized before comparing; a raw
            // Guid.ToString() would lack the surrounding quotes and never match.
            comparison = comparison && Guid == JsonConvert.SerializeObject(other.Guid);
            comparison = comparison && CRC == other.CRC;
            comparison = comparison && Size == other.Size;
            comparison = comparison && IsLocked == other.IsLocked;
            // A null and an empty lock owner count as equal, so a cached "" against a live null is
            // not reported as a change.
            comparison = comparison && (LockOwnerEmail == other.LockOwnerEmail ||
                                        (string.IsNullOrEmpty(LockOwnerEmail) && string.IsNullOrEmpty(other.LockOwnerEmail)));
            comparison = comparison && (LockOwnerName == other.LockOwnerName ||
                                        (string.IsNullOrEmpty(LockOwnerName) && string.IsNullOrEmpty(other.LockOwnerName)));
            comparison = comparison && ParentFolderID == other.ParentFolderID;
            comparison = comparison && ContentLocation == other.ContentLocation;
            comparison = comparison && InSession == other.InSession;
            // Session fields use plain equality, so a null against an empty string here does count
            // as a difference.
            comparison = comparison && SessionName == other.SessionName;
            comparison = comparison && SessionID == other.SessionID;
            comparison = comparison && Path == other.Path;
            comparison = comparison && Permission == other.Permission;
            comparison = comparison && RevisionID == other.RevisionID;
            return comparison;
        }

        /// <summary>
        /// Creates a ProjectFile Object from this metadata object
        /// </summary>
        public Translate Translate()
        {
            // Guid must hold the quoted JSON form written by CopyFrom; a bare or empty string
            // makes DeserializeObject throw or yield no Guid.
            return new Translate
            {
                ID = ID,
                Name = Name,
                Created = Created,
                Guid = JsonConvert.DeserializeObject<Guid>(Guid),
                CRC = CRC,
                Size = Size,
                IsLocked = IsLocked,
                LockOwnerEmail = LockOwnerEmail,
                LockOwnerName = LockOwnerName,
                ParentFolderID = ParentFolderID,
                ContentLocation = ContentLocation,
                InSession = InSession,
                SessionName = SessionName,
                SessionID = SessionID,
                Path = Path,
                Permission = Permission,
                RevisionID = RevisionID
            };
        }

        /// <summary>
        /// Copies Project File Data from the passed in project file to this metadata object
        /// </summary>
        public void CopyFrom(Translate source)
        {
            // Copies every field that Equals compares, so a copied record compares equal to its
            // source; SyncState is not touched and keeps its cached value.
            ID = source.ID;
            Name = source.Name;
            Created = source.Created;
            // Serialized form carries JSON quotes, which is the form Translate and Equals expect.
            Guid = JsonConvert.SerializeObject(source.Guid);
            CRC = source.CRC;
            Size = source.Size;
            IsLocked = source.IsLocked;
            LockOwnerEmail = source.LockOwnerEmail;
            LockOwnerName = source.LockOwnerName;
            ParentFolderID = source.ParentFolderID;
            ContentLocation = source.ContentLocation;
            InSession = source.InSession;
            SessionName = source.SessionName;
            SessionID = source.SessionID;
            Path = source.Path;
            Permission = source.Permission;
            RevisionID = source.RevisionID;
        }
    }
}
