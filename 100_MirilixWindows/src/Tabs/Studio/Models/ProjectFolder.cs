using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Represents a folder in the full hierarchy.
    /// </summary>
    public class ProjectFolder : IProjectFolder
    {
        /// <summary>
        /// Each cached value is paired with a flag, because false and SyncState values are valid
        /// results and cannot mark "not yet fetched".
        /// </summary>
        private bool _hasCachedItems;
		private bool _hasCachedItemsValue;

		/// <summary>
		/// SyncState is cached after the first read; only ToggleSyncState and ClearSyncState
		/// overwrite it, so changes made elsewhere in the cache service are not seen until then.
		/// </summary>
		private bool _checkedForSyncState;
		private SyncState _cachedSyncState;

		/// <summary>
		/// The computed state is cached separately from the folder's own state, so resetting one
		/// leaves the other intact.
		/// </summary>
		private bool _checkedForComputedSyncState;
		private SyncState _cachedComputedSyncState;

        /// <summary>
        /// Database identifier
        /// </summary>
        public int ID { get; set; }
        
        /// <summary>
        /// Database identifier
        /// </summary>
        public int ParentFolderID { get; set; }
        
        /// <summary>
        /// Network and database identifier.
        /// </summary>
        public Guid GUID { get; set; }

		/// <summary>
		/// The project to which this folder belongs.
		/// </summary>
		public IProject Project { get; private set; }
        
        /// <summary>
        /// The name of the folder.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The date on the server this folder was created.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// A hash set of IDs corresponding to direct children subfolders.
        /// </summary>
        public HashSet<int> FolderIds { get; private set; }

		/// <summary>
        /// A hash set of IDs corresponding to direct children files.
		/// </summary>
        public HashSet<int> FileIds { get; private set; }

        /// <summary>
        /// The folder's permission from the server, or null when none is set.
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// The project context the folder belongs to: its project when that is a context, else
        /// the active project.
        /// </summary>
        Mirilix.Studio.Client.IProjectContext Mirilix.Studio.Client.IStudioProjectItem.Project
        {
            get { return Project as Mirilix.Studio.Client.IProjectContext ?? StudioManager.Client.ActiveProject; }
        }

        #region Constructors

        /// <summary>
        /// Leaves ID at 0, Name null and Path null, since only the two-argument constructor sets
        /// the root folder's name and path.
        /// </summary>
        public ProjectFolder(IProject pProject)
            : this()
        {
            Project = pProject;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pFolderID">The database identifier for this folder.</param>
        public ProjectFolder(IProject pProject, int pFolderID)
            : this(pProject)
        {
            ID = pFolderID;

            // special case the top folder
            if (ID == 0)
            {
                // ID 0 marks the project root: it takes the project's name and the path "/", and
                // pProject must not be null here.
                Name = pProject.Name;
                Path = "/";
            }
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public ProjectFolder()
        {
            // Project stays null with this constructor, so the sync members, which read
            // Project.PublicID, throw until a project is supplied.
            Project = null;

            FolderIds = new HashSet<int>();
            FileIds = new HashSet<int>();
        }
        
        #endregion // Constructors

        #region Synchronization

        /// <summary>
        /// The answer is fetched once per active user's email, project and folder ID and reused
        /// until ClearIncludedItemsCache resets the flag.
        /// </summary>
        public bool HasIncludedItems()
        {
            if (_hasCachedItems)
                return _hasCachedItemsValue;
            else
            {
                _hasCachedItemsValue = StudioManager.StudioCacheService.HasIncludedItems(
                    StudioManager.Client.ActiveProject.Email,
                    Project.PublicID,
                    ID);
                _hasCachedItems = true;

                return _hasCachedItemsValue;
            }
        }

        public void ClearIncludedItemsCache()
        {
            // Only the flags are reset; the next HasIncludedItems and ComputeSyncState calls ask
            // the cache service again.
            _hasCachedItems = false;
            _checkedForComputedSyncState = false;
        }
        
        public SyncState SyncState
        {
            get
            {
                if (_checkedForSyncState)
                    return _cachedSyncState;
                else
                {
                    _cachedSyncState = StudioManager.StudioCacheService.GetState(
                        StudioManager.Client.ActiveProject.Email,
                        Project.PublicID,
                        ID);
                    _checkedForSyncState = true;

                    return _cachedSyncState;
                }
                
            }
        }

        /// <summary>
        /// The search argument is not used; the result is cached until a toggle or clear resets the
        /// flag.
        /// </summary>
        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            if (_checkedForComputedSyncState)
                return _cachedComputedSyncState;
            else
            {
                _cachedComputedSyncState = StudioManager.StudioCacheService.ComputeSyncState(
                    StudioManager.Client.ActiveProject.Email,
                    Project.PublicID,
                    ID);
                _checkedForComputedSyncState = true;

                return _cachedComputedSyncState;
            }
        }

        /// <summary>
        /// After a toggle the folder's own state comes back from the service, while the computed
        /// and included-items caches are reset so they are fetched again.
        /// </summary>
        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            _cachedSyncState = StudioManager.StudioCacheService.ToggleSyncState(
                StudioManager.Client.ActiveProject.Email,
                Project.PublicID,
                ID);
            // Marked as checked because the toggle's return value already holds the new state, so
            // the getter need not query again.
            _checkedForSyncState = true;
            _checkedForComputedSyncState = false;
            _hasCachedItems = false;

            // clear the one-to-many cached sync states, since they need to be recomputed
            IEnumerable<IProjectFolder> parentTraversal = search.ParentTraversal(ID).ToList();
            // ParentTraversal is materialised with ToList before the loop, so the repository is
            // enumerated once. Each folder it yields then drops its included-items cache, because
            // this change can alter what those folders contain.
            foreach (var folder in parentTraversal)
                folder.ClearIncludedItemsCache();

            return _cachedSyncState;
        }

        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            // The state is set locally to Passive without calling the cache service, and the same
            // caches as in a toggle are reset.
            _cachedSyncState = SyncState.Passive;
            _checkedForSyncState = true;
            _checkedForComputedSyncState = false;
            _hasCachedItems = false;

            // clear the one-to-many cached sync states, since they need to be recomputed
            IEnumerable<IProjectFolder> parentTraversal = search.ParentTraversal(ID).ToList();
            foreach (var folder in parentTraversal)
                folder.ClearIncludedItemsCache();

            return _cachedSyncState;
        }

        SyncState Mirilix.Studio.Client.IStudioProjectItem.ComputeSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
        {
            return ComputeSyncState(search as IProjectItemRepository);
        }

        /// <summary>
        /// The same steps as the toggle and clear above, over the studio client's repository.
        /// </summary>
        SyncState Mirilix.Studio.Client.IStudioProjectItem.ToggleSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
        {
            _cachedSyncState = StudioManager.StudioCacheService.ToggleSyncState(
                StudioManager.Client.ActiveProject.Email,
                Project.PublicID,
                ID);
            _checkedForSyncState = true;
            _checkedForComputedSyncState = false;
            _hasCachedItems = false;

            foreach (var folder in search.ParentTraversal(ID).ToList())
                folder.ClearIncludedItemsCache();

            return _cachedSyncState;
        }

        SyncState Mirilix.Studio.Client.IStudioProjectItem.ClearSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
        {
            _cachedSyncState = SyncState.Passive;
            _checkedForSyncState = true;
            _checkedForComputedSyncState = false;
            _hasCachedItems = false;

            foreach (var folder in search.ParentTraversal(ID).ToList())
                folder.ClearIncludedItemsCache();

            return _cachedSyncState;
        }

        #endregion // Synchronization

        #region Member Methods

        /// <summary>
        /// Indicates whether or not this folder contains any file or folders (i.e. children).
        /// </summary>
        /// <returns><c>true</c> if this folder has no children, or <c>false</c> otherwise.</returns>
        public bool IsEmpty()
        {
            // An empty folder has no subfolder IDs and no file IDs; this uses only the ID sets
            // held here, not the cache service.
            return !FolderIds.Any() && !FileIds.Any();
        }

        /// <summary>
        /// Indicates if this folder is a direct parent of a file or folder with a given ID.
        /// </summary>
        /// <param name="pFileOrFolderID">The database ID to check.</param>
        /// <returns><c>true</c> if this folder directly contains the file or subfolder with the associated ID, <c>false</c> otherwise.</returns>
        public bool IsParentOf(int pFileOrFolderID)
        {
            // Files and folders are checked in one call, so an ID found in either set counts.
            return FileIds.Contains(pFileOrFolderID) || FolderIds.Contains(pFileOrFolderID);
        }

        /// <summary>
        /// Updates property information for this folder based on a <see cref="ProjectFolder"/> object created from it's JSON information
        /// </summary>
        /// <param name="source">The source folder to collect information from</param>
        public void UpdatePropertiesFrom(global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder source)
        {
            // ID is copied too, so an instance built with one ID can be repointed at another
            // folder; the cached sync values are not reset.
            ID = source.ID;
            Name = source.Name;
            ParentFolderID = source.ParentFolderID;
            GUID = source.Guid;
            Created = source.Created;
            Path = source.Path;
            Permission = source.Permission;
        }

        /// <summary>
        /// The studio client's form of the server's folder carries the same fields.
        /// </summary>
        void Mirilix.Studio.Client.IStudioProjectFolder.UpdatePropertiesFrom(Mirilix.Studio.Client.SDK.Data.ProjectFolder source)
        {
            UpdatePropertiesFrom(new global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder
            {
                ID = source.ID,
                Name = source.Name,
                ParentFolderID = source.ParentFolderID,
                Guid = source.Guid,
                Created = source.Created,
                Path = source.Path,
                Permission = source.Permission
            });
        }

        /// <summary>
        /// Sets the name of the Project Folder.
        /// </summary>
        ///<param name="pNewName">The new name of the Project Folder.</param>
        public void SetName(string pNewName)
        {
            Name = pNewName;
        }

        /// <summary>
        /// gets the full path to this folder item. Returns Empty if the item has no Path
        /// set (usually indicative of having been created outside of the proper process).
        /// </summary>
        public string Path { get; private set; }

        #endregion // Member Methods
    }
}
