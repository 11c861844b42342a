namespace Mirilix.Windows.Tabs.Studio.Projects
{
    using Mirilix.Studio.Client.Cache;
    using Mirilix.Studio.Data;
    using Mirilix.Windows.Tabs.Studio.Projects.Repositories;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections.Generic;
using System.Linq;

    /// <summary>
    /// One folder in a shared project, holding the IDs of its child folders and files. Cached sync
    /// and inclusion values must be invalidated through the methods below.
    /// </summary>
    public class StudioProjectFolder : IStudioProjectFolder, IStudioProjectItem
    {
        #region Members

        private bool _HasIncludedItemsCacheValue;
        private bool _HasIncludedItems;
        private bool _HasCacheValue;
        private SyncState _SyncState;
        private bool _HasComputeCacheValue;
        private SyncState _ComputeSyncState;

        private int _ID;
        private int _ParentFolderID;
        private Guid _GUID;
        private IStudioProject _Project;
        private string _Name;
        private DateTime _Created;
        private HashSet<int> _FolderIDs;
        private HashSet<int> _FileIDs;
        private string _Path;
        #endregion

        #region Constructors

        public StudioProjectFolder(IStudioProject pProject)
        {
            this.Project = pProject;

            // Both sets always start non-null, so IsEmpty and IsParentOf never meet a null set.
            this.FolderIds = new HashSet<int>();
            this.FileIds = new HashSet<int>();
        }

        public StudioProjectFolder(IStudioProject pProject, int pFolderID)
            : this(pProject)
        {
            this.ID = pFolderID;

            // when folder id == 0, it's the root folder.
            // if id == 0, then pull the name from the project
            if (this.ID == 0)
            {
                // The root takes its display name from the project, so pProject must not be null
                // when the ID is 0.
                this.Name = pProject.Name;
                this.Path = "/";
            }
        }

        public StudioProjectFolder()
        {
            this.Project = null;
            this.FolderIds = new HashSet<int>();
            this.FileIds = new HashSet<int>();
        }

        #endregion

        #region IStudioProjectFolder Members

        /// <summary>
        /// Gets or sets the folder ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent folder ID.
        /// </summary>
        /// <value>The parent folder ID.</value>
        public int ParentFolderID
        {
            get
            {
                return this._ParentFolderID;
            }
            set
            {
                this._ParentFolderID = value;
            }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public Guid GUID
        {
            get
            {
                return this._GUID;
            }
            set
            {
                this._GUID = value;
            }
        }

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        /// <value>The project.</value>
        public IStudioProject Project
        {
            get
            {
                return this._Project;
            }
            private set
            {
                this._Project = value;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        /// <summary>
        /// Gets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public DateTime Created
        {
            get
            {
                return this._Created;
            }
            set
            {
                this._Created = value;
            }
        }

        /// <summary>
        /// Gets the folder IDs.
        /// </summary>
        /// <value>The folder IDs.</value>
        public HashSet<int> FolderIds
        {
            get
            {
                return this._FolderIDs;
            }
            private set
            {
                this._FolderIDs = value;
            }
        }

        /// <summary>
        /// Gets the file IDs.
        /// </summary>
        /// <value>The file IDs.</value>
        public HashSet<int> FileIds
        {
            get
            {
                return this._FileIDs;
            }
            private set
            {
                this._FileIDs = value;
            }
        }
        #endregion

        /// <summary>
        /// Determines if the folder has any child items marked for inclusion.
        /// </summary>
        /// <returns></returns>
        public bool HasIncludedItems()
        {
            if (_HasIncludedItemsCacheValue == false)
            {
                // Cached until ClearIncludedItemsCache is called. A toggle or clear on any
                // descendant calls that through ParentTraversal.
                _HasIncludedItems = StudioManager.StudioCacheService.HasIncludedItems(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
                _HasIncludedItemsCacheValue = true;
            }

            return _HasIncludedItems;
        }

        /// <summary>
        /// Clear the cached values that memorize the results of the <see cref="StudioProjectFolder.HasIncludedItems()"/> and <see cref="StudioProjectFolder.ComputeSyncState"/> methods.
        /// </summary>
        public void ClearIncludedItemsCache()
        {
            _HasIncludedItemsCacheValue = false;
            _HasComputeCacheValue = false;
        }

        /// <summary>
        /// Gets the folder sync state.
        /// </summary>
        public SyncState SyncState
        {
            get
            {
                if (_HasCacheValue == false)
                {
                    // Fetched once, then reused until ToggleSyncState or ClearSyncState replaces
                    // it.
                    _SyncState = StudioManager.StudioCacheService.GetState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
                    _HasCacheValue = true;
                }

                return _SyncState;
            }
        }

        /// <summary>
        /// Computes the folder sync state from child items.
        /// </summary>
        /// <returns>New sync state.</returns>
        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            if (_HasComputeCacheValue == false)
            {
                _ComputeSyncState = StudioManager.StudioCacheService.ComputeSyncState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
                _HasComputeCacheValue = true;
            }

            return _ComputeSyncState;
        }

        /// <summary>
        /// Toggles the folder sync state and the computed sync state for all child items.
        /// </summary>
        /// <returns>New sync state.</returns>
        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            _SyncState = StudioManager.StudioCacheService.ToggleSyncState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
            _HasCacheValue = true;
            _HasComputeCacheValue = false;

            // This folder's own included-items answer may change too, so that cache is dropped
            // along with the ancestors' caches.
            _HasIncludedItemsCacheValue = false;

            // Only ancestors are invalidated. Child items keep whatever sync values they have
            // already cached.
            var rootFolder = search.ParentTraversal(ID).ToList();

            foreach (IStudioProjectFolder item in rootFolder)
            {
                item.ClearIncludedItemsCache();
            }

            return _SyncState;
        }

        /// <summary>
        /// Clears the project folder and all folder child items sync state.
        /// </summary>
        /// <returns>New sync state.</returns>
        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            // Resets only the local copy. Nothing is written to the cache service, and the
            // children's states are not touched.
            _SyncState = SyncState.None;
            _HasCacheValue = true;
            _HasComputeCacheValue = false;

            _HasIncludedItemsCacheValue = false;

            var rootFolder = search.ParentTraversal(ID).ToList();

            foreach (IStudioProjectFolder item in rootFolder)
            {
                item.ClearIncludedItemsCache();
            }

            return _SyncState;
        }

        /// <summary>
        /// Returns true if this instance is empty.
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // True only when the folder has no child folder IDs and no child file IDs.
            return ((FolderIds.Any()) || (FileIds.Any())) == false;
        }

        /// <summary>
        /// Returns true if pFileOrFolderID is a child of this instance.
        /// </summary>
        /// <param name="pFileOrFolderID"></param>
        /// <returns></returns>
        public bool IsParentOf(int pFileOrFolderID)
        {
            // File IDs and folder IDs are checked as one number space. An ID that exists as both a
            // file and a folder matches either one.
            return ((FileIds.Contains(pFileOrFolderID)) || (FolderIds.Contains(pFileOrFolderID)));
        }

        public void UpdatePropertiesFrom(Mirilix.Studio.Data.ResponseObjects.ProjectFolder source)
        {
            this.ID = source.ID;
            this.Name = source.Name;
            this.ParentFolderID = source.ParentFolderID;
            this.GUID = source.Guid;
            this.Created = source.Created;
            // Path has a private setter, so only this method and the root constructor can change
            // it.
            this.Path = source.Path;
        }

        public void SetName(string pNewName)
        {
            this.Name = pNewName;
        }

        public string Path
        {
            get
            {
                return this._Path;
            }
            private set
            {
                this._Path = value;
            }
        }
    }
}
