namespace Mirilix.Studio.Client.Cache.Metadata
{
    using Mirilix.Core.Utilities.DB.Sqlite;
    using Mirilix.Studio.Client.SDK.Data;
    using Mirilix.Studio.Client.SDK.Projects;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Translate = Mirilix.Studio.Client.SDK.Data.ProjectFolder;

    /// <summary>
    /// Metadata wrapper for ProjectFolder class
    /// </summary>
    public sealed class ProjectFolderMetadata : ITranslatable<Translate>, IEquatable<Translate>
    {
        /// <summary>
        /// Instantiates a new ProjectFolderMetadata object
        /// </summary>
        public ProjectFolderMetadata()
        {
            // Child ID lists start as an empty JSON array so GetProjectFileIDs and
            // GetProjectFolderIDs return an empty set instead of null on a new record.
            ProjectFileIDs = "[]";
            ProjectFolderIDs = "[]";
        }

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
        /// Date created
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
        /// ParentFolder ID
        /// </summary>
        [DataMember]
        public int ParentFolderID
        {
            get;
            set;
        }

        /// <summary>
        /// Project File IDs
        /// </summary>
        [DataMember]
        public string ProjectFileIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Project Folder IDs
        /// </summary>
        [DataMember]
        public string ProjectFolderIDs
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
        /// Determines whether this project folder object is the same as the passed in one
        /// </summary>
        public bool Equals(Translate other)
        {
            if (other == null)
            {
                return false;
            }

            var comparison = ID == other.ID;
            comparison = comparison && Name == other.Name;
            comparison = comparison && Created == other.Created;
            // Guid is kept as JSON text, so the live Guid is serialized the same way before the
            // string comparison.
            comparison = comparison && Guid == JsonConvert.SerializeObject(other.Guid);
            // Child ID lists and SyncState are left out, so folders that differ only in their
            // children still compare equal.
            comparison = comparison && ParentFolderID == other.ParentFolderID;
            return comparison;
        }

        /// <summary>
        /// Converts this data wrapper object into a regular ProjectFolder object
        /// </summary>
        public Translate Translate()
        {
            // Only scalar fields are restored; child files and folders are not rebuilt from the
            // stored ID lists.
            return new Translate
            {
                ID = ID,
                Name = Name,
                Created = Created,
                Guid = JsonConvert.DeserializeObject<Guid>(Guid),
                ParentFolderID = ParentFolderID
            };
        }

        /// <summary>
        /// Returns a Hash set of currently known sub file ids
        /// </summary>
        public HashSet<int> GetProjectFileIDs()
        {
            // Returns a fresh set on each call; changes to it are not written back unless passed
            // to SetSubfileIDs or SetSubIDs.
            return JsonConvert.DeserializeObject<HashSet<int>>(ProjectFileIDs);
        }

        /// <summary>
        /// Returns a Hash set of currently known sub folder ids
        /// </summary>
        public HashSet<int> GetProjectFolderIDs()
        {
            return JsonConvert.DeserializeObject<HashSet<int>>(ProjectFolderIDs);
        }

        /// <summary>
        /// Copys Project Folder data from the passed in project folder object to this metadata object
        /// </summary>
        public void CopyFrom(Translate source)
        {
            ID = source.ID;
            Name = source.Name;
            Created = source.Created;
            Guid = JsonConvert.SerializeObject(source.Guid);
            ParentFolderID = source.ParentFolderID;
            // Building a HashSet drops duplicate child IDs, so a file listed twice is stored once,
            // e.g. IDs 4,4,7 store as [4,7].
            ProjectFileIDs = JsonConvert.SerializeObject(new HashSet<int>(source.ProjectFiles.Select(p => p.ID)));
            ProjectFolderIDs = JsonConvert.SerializeObject(new HashSet<int>(source.ProjectFolders.Select(p => p.ID)));
        }

        /// <summary>
        /// Updates the project folder from another project folder.
        /// </summary>
        /// <param name="projectFolder">Project folder to update from</param>

        public void UpdateFrom(Translate projectFolder)
        {
            // Unlike CopyFrom, this leaves the stored child ID lists as they are.
            Created = projectFolder.Created;
            Guid = JsonConvert.SerializeObject(projectFolder.Guid);
            ID = projectFolder.ID;
            Name = projectFolder.Name;
            ParentFolderID = projectFolder.ParentFolderID;
        }

        /// <summary>
        /// Updates the project folder from another project folder.
        /// </summary>
        /// <param name="projectFolder">Project folder to update from</param>
        public void UpdateFrom(StudioProjectFolderInfo projectFolder)
        {
            Created = projectFolder.Created;
            Guid = JsonConvert.SerializeObject(projectFolder.Guid);
            // Id.Value throws when the info carries no Id, so callers must pass a folder that
            // already has one.
            ID = projectFolder.Id.Value;
            Name = projectFolder.Name;
            // A missing parent is stored as -1, marking a top-level folder, since ParentFolderID
            // cannot hold null.
            ParentFolderID = projectFolder.ParentId == null ? -1 : projectFolder.ParentId.Value;
        }

        /// <summary>
        /// Sets all the stored subfolder ids in one go
        /// </summary>
        /// <param name="subFolderIDs">The subfolder ids to set</param>
        public void SetSubfolderIDs(IEnumerable<int> subFolderIDs)
        {
            // Replaces the whole stored list rather than merging; duplicates in the input are
            // collapsed by the set.
            ProjectFolderIDs = JsonConvert.SerializeObject(new HashSet<int>(subFolderIDs));
        }

        /// <summary>
        /// Sets all the stored subfile ids in one go
        /// </summary>
        /// <param name="fileIDs">The subfile ids to set</param>
        public void SetSubfileIDs(IEnumerable<int> fileIDs)
        {
            ProjectFileIDs = JsonConvert.SerializeObject(new HashSet<int>(fileIDs));
        }

        /// <summary>
        /// Sets all the stored file and folder ids in one go
        /// </summary>
        /// <param name="subFileIDs">The sub file ids to set</param>
        /// <param name="subFolderIDs">The sub folder ids to set</param>
        public void SetSubIDs(IEnumerable<int> subFileIDs, IEnumerable<int> subFolderIDs)
        {
            // Both lists are replaced together, so neither keeps entries from before the call.
            ProjectFileIDs = JsonConvert.SerializeObject(new HashSet<int>(subFileIDs));
            ProjectFolderIDs = JsonConvert.SerializeObject(new HashSet<int>(subFolderIDs));
        }
    }
}
