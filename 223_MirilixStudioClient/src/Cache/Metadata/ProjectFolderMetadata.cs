namespace Mirilix.Studio.Client.Cache.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Studio.Data.ResponseObjects;

    /// <summary>
    /// Cached folder record that holds its children only as id sets, so the full tree is never kept
    /// inside one record.
    /// </summary>
    public class ProjectFolderMetadata : IMetadata, ITranslatable<ProjectFolder>, IEquatable<ProjectFolder>
    {
        /// <summary>
        /// Starts with empty sets so a new folder never has null child collections before CopyFrom
        /// runs.
        /// </summary>
        public ProjectFolderMetadata()
        {
            this.ProjectFileIDs = new HashSet<int>();
            this.ProjectFolderIDs = new HashSet<int>();
        }

        /// <summary>
        /// Gets or sets the id of this folder.
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of this folder.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the creation date of this folder.
        /// </summary>
        public DateTime Created
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the guid of this folder.
        /// </summary>
        public Guid Guid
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
        /// Gets or sets the SyncState of the folder
        /// </summary>
        public SyncState SyncState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IDs of the files that are children of this folder.
        /// </summary>
        public HashSet<int> ProjectFileIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IDs of the folders that are children of this folder.
        /// </summary>
        public HashSet<int> ProjectFolderIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Checks only the folder's own fields; child file and folder ids are ignored, so a change
        /// in contents alone still counts as equal.
        /// </summary>
        public bool Equals( ProjectFolder source )
        {
            bool result = true;

            result &= this.ID == source.ID;
            result &= this.Name == source.Name;
            result &= this.Created == source.Created;
            result &= this.Guid == source.Guid;
            result &= this.ParentFolderID == source.ParentFolderID;

            return result;
        }

        /// <summary>
        /// Rebuilds the child id sets from the server lists; those lists must be non-null or Select
        /// throws. Duplicate ids collapse to one entry.
        /// </summary>
        public void CopyFrom( ProjectFolder source )
        {
            this.ID = source.ID;
            this.Name = source.Name;
            this.Created = source.Created;
            this.Guid = source.Guid;
            this.ParentFolderID = source.ParentFolderID;
            this.ProjectFileIDs = new HashSet<int>( source.ProjectFiles.Select( a => a.ID ) );
            this.ProjectFolderIDs = new HashSet<int>( source.ProjectFolders.Select( a => a.ID ) );
        }

        /// <summary>
        /// Child ids are not carried back, so the result's child lists stay at whatever
        /// ProjectFolder sets by default.
        /// </summary>
        public ProjectFolder Translate()
        {
            return new ProjectFolder
            {
                ID = this.ID,
                Name = this.Name,
                Created = this.Created,
                Guid = this.Guid,
                ParentFolderID = this.ParentFolderID
            };
        }
    }
}
