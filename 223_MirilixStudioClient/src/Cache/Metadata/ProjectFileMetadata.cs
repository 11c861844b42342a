namespace Mirilix.Studio.Client.Cache.Metadata
{
    using System;
    using Mirilix.Studio.Data.ResponseObjects;

    /// <summary>
    /// Cached copy of a project file kept in the local XML store; Equals and CopyFrom let the cache
    /// tell whether a server record changed and refresh itself from it.
    /// </summary>
    public class ProjectFileMetadata : IMetadata, ITranslatable<ProjectFile>, IEquatable<ProjectFile>
    {
        /// <summary>
        /// Gets or sets the id of this document.
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display name of this document.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the creation date of this document.
        /// </summary>
        public DateTime Created
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the guid (GUID) of this document.
        /// </summary>
        public Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the crc of this document.
        /// </summary>
        public int CRC
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file size of this document in bytes.
        /// </summary>
        public long Size
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if this document is checked out.
        /// </summary>
        public bool IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the user who currently has the document checked out if it is checked out. May be null.
        /// </summary>
        public string LockOwnerEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the real name of the User who currently has the document checked out.
        /// </summary>
        public string LockOwnerName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the id of this folder's parent folder
        /// </summary>
        public int ParentFolderID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the string containing the file's ObjectKey.
        /// </summary>
        public string ContentLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets if the file is open in a session.
        /// </summary>
        public bool InSession
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the session that the file is open in, if it's open in a session.
        /// </summary>
        public string SessionName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ID of the session that the file is open in, if it's open in a session.
        /// </summary>
        public string SessionID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SyncState of the file
        /// </summary>
        public SyncState SyncState { get; set; }

        /// <summary>
        /// Gets or sets the path of the file relative to the project.
        /// </summary>
        public string Path 
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the user's permissions for this document. May be null.
        /// </summary>
        public int? Permission
        {
            get;
            set;
        }

        /// <summary>
        /// Compares field by field against the server object; source must not be null. SyncState is
        /// left out, so a local sync state never makes a record look changed.
        /// </summary>
        public bool Equals( ProjectFile source )
        {
            bool result = true;

            result = result && this.ID == source.ID;
            result = result && this.Name == source.Name;
            result = result && this.Created == source.Created;
            result = result && this.Guid == source.Guid;
            result = result && this.CRC == source.CRC;
            result = result && this.Size == source.Size;
            result = result && this.IsLocked == source.IsLocked;
            // For the lock owner fields null and empty count as equal, so a file with no owner
            // matches whether the server sends null or an empty string.
            result = result && (this.LockOwnerEmail == source.LockOwnerEmail || string.IsNullOrEmpty( this.LockOwnerEmail ) && string.IsNullOrEmpty( source.LockOwnerEmail ));
            result = result && (this.LockOwnerName == source.LockOwnerName || string.IsNullOrEmpty( this.LockOwnerName ) && string.IsNullOrEmpty( source.LockOwnerName ));
            result = result && this.ParentFolderID == source.ParentFolderID;
            result = result && this.ContentLocation == source.ContentLocation;
            result = result && this.InSession == source.InSession;
            // Session and path fields need an exact match, so null and empty count as different
            // here, unlike the lock owner fields.
            result = result && this.SessionName == source.SessionName;
            result = result && this.SessionID == source.SessionID;
            result = result && this.Path == source.Path;
            // Null Permission only equals null; a null on one side and a value on the other counts
            // as a change.
            result = result && this.Permission == source.Permission;

            return result;
        }

        /// <summary>
        /// Overwrites every field compared in Equals; SyncState is not copied, so the local sync
        /// state survives a refresh.
        /// </summary>
        public void CopyFrom( ProjectFile source )
        {
            this.ID = source.ID;
            this.Name = source.Name;
            this.Created = source.Created;
            this.Guid = source.Guid;
            this.CRC = source.CRC;
            this.Size = source.Size;
            this.IsLocked = source.IsLocked;
            this.LockOwnerEmail = source.LockOwnerEmail;
            this.LockOwnerName = source.LockOwnerName;
            this.ParentFolderID = source.ParentFolderID;
            this.ContentLocation = source.ContentLocation;
            this.InSession = source.InSession;
            this.SessionName = source.SessionName;
            this.SessionID = source.SessionID;
            this.Path = source.Path;
            this.Permission = source.Permission;
        }

        /// <summary>
        /// Builds a new server-shaped object from the cached fields; SyncState has no counterpart
        /// and is dropped.
        /// </summary>
        public ProjectFile Translate()
        {
            return new ProjectFile
            {
                ID = this.ID,
                Name = this.Name,
                Created = this.Created,
                Guid = this.Guid,
                CRC = this.CRC,
                Size = this.Size,
                IsLocked = this.IsLocked,
                LockOwnerEmail = this.LockOwnerEmail,
                LockOwnerName = this.LockOwnerName,
                ParentFolderID = this.ParentFolderID,
                ContentLocation = this.ContentLocation,
                InSession = this.InSession,
                SessionName = this.SessionName,
                SessionID = this.SessionID,
                Path = this.Path,
                Permission = this.Permission
            };
        }
    }
}
