/*
 * Represents one project folder in memory, keeping the IDs of its direct child folders and child
 * files in two sets. It caches HasIncludedItems, SyncState and the computed sync state from the
 * project's cache service. Children call ClearIncludedItemsCache on each parent when their own
 * sync state changes, and this drops the included-items and computed caches. The folder's own
 * SyncState cache is left as it is. ID 0 is the root folder, named after the project with the path
 * "/".
 */
using Mirilix.Studio.Client.Cache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Projects
{
    public class StudioProjectFolder : IStudioProjectFolder
    {
        #region Constructors
        public StudioProjectFolder(IProjectContext pProject)
        {
            Project = pProject;
            FolderIds = new HashSet<int>();
            FileIds = new HashSet<int>();
        }

        public StudioProjectFolder(IProjectContext pProject, Int32 pFolderID)
            : this(pProject)
        {
            ID = pFolderID;

            // Only the root gets a name and path here. Other folders keep Name and Path null until
            // UpdatePropertiesFrom runs.
            if (ID == 0)
            {
                Name = pProject.Name;
                Path = "/";
            }
        }
        #endregion

        #region IStudioProjectFolder
        public Int32 ID { get; set; }
        public Int32 ParentFolderID { get; set; }
        public Guid GUID { get; set; }

        public IProjectContext Project { get; private set; }
        public String Name { get; set; }
        public DateTime Created { get; set; }

        private Boolean m_bHasIncludedItemsCached;
        private Boolean m_bHasIncludedItems;
        private IStudioCacheService CacheService
        {
            get { return Project.CacheService; }
        }

        public Boolean HasIncludedItems()
        {
            if (m_bHasIncludedItemsCached)
            {
                return m_bHasIncludedItems;
            }

            // Cached until ClearIncludedItemsCache, ToggleSyncState or ClearSyncState resets the
            // flag.
            m_bHasIncludedItems = CacheService.HasIncludedItems(Project.Email, Project.PublicID, ID);

            m_bHasIncludedItemsCached = true;

            return m_bHasIncludedItems;
        }

        /// <summary>
        /// The folder's own SyncState cache is deliberately left alone, since a child's change does
        /// not alter this folder's explicit state.
        /// </summary>
        public void ClearIncludedItemsCache()
        {
            m_bHasIncludedItemsCached = false;

            m_bComputeSyncStateCached = false;
        }

        private Boolean m_bSyncStateCached;
        private SyncState m_bSyncState;
        public SyncState SyncState
        {
            get{
                if (m_bSyncStateCached)
                {
                    return m_bSyncState;
                }

                m_bSyncState = CacheService.GetState(Project.Email, Project.PublicID, ID);

                m_bSyncStateCached = true;

                return m_bSyncState;
            }
        }

        private Boolean m_bComputeSyncStateCached;
        private SyncState m_oComputedSyncState;

        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            if (m_bComputeSyncStateCached)
            {
                return m_oComputedSyncState;
            }

            m_oComputedSyncState = CacheService.ComputeSyncState(Project.Email, Project.PublicID, ID);

            m_bComputeSyncStateCached = true;

            return m_oComputedSyncState;
        }

        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            // The state returned by the cache service becomes the cached SyncState, so reading it
            // makes no service call.
            m_bSyncState = CacheService.ToggleSyncState(Project.Email, Project.PublicID, ID);

            m_bSyncStateCached = true;

            m_bComputeSyncStateCached = false;

            // Unlike a file, a folder also drops its own included-items cache here, because the
            // toggle can change what it includes.
            m_bHasIncludedItemsCached = false;

            var lHierarchy = search.ParentTraversal(ID).ToList();

            foreach (var parent in lHierarchy)
            {
                parent.ClearIncludedItemsCache();
            }

            return m_bSyncState;
        }

        /// <summary>
        /// Sets the state to Passive locally with no cache-service call, then invalidates as a
        /// toggle does.
        /// </summary>
        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            m_bSyncState = SyncState.Passive;

            m_bSyncStateCached = true;

            m_bComputeSyncStateCached = false;

            m_bHasIncludedItemsCached = false;

            var lHierarchy = search.ParentTraversal(ID).ToList();

            foreach (var parent in lHierarchy)
            {
                parent.ClearIncludedItemsCache();
            }

            return m_bSyncState;
        }

        /// <summary>
        /// The setter is private, but the set itself is mutable, so callers add and remove child
        /// IDs directly.
        /// </summary>
        public HashSet<Int32> FolderIds{ get; private set; }
        public HashSet<Int32> FileIds { get; private set; }

        /// <summary>
        /// True only when both sets are empty. A folder that holds just one file is not empty.
        /// </summary>
        public Boolean IsEmpty()
        {
            return !FolderIds.Any() && !FileIds.Any();
        }

        /// <summary>
        /// Only direct children are checked. An ID counts if it appears in either set, so file and
        /// folder IDs are not told apart here.
        /// </summary>
        public Boolean IsParentOf(Int32 pFileOrFolderID)
        {
            return FileIds.Contains(pFileOrFolderID) || FolderIds.Contains(pFileOrFolderID);
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Overwrites ID and Path as well, including the root's "/" if the source gives a different
        /// path.
        /// </summary>
        public void UpdatePropertiesFrom(SDK.Data.ProjectFolder source)
        {
            ID = source.ID;
            Name = source.Name;
            ParentFolderID = source.ParentFolderID;
            GUID = source.Guid;
            Created = source.Created;
            Path = source.Path;
            Permission = source.Permission;
        }

        /// <summary>
        /// Changes only Name. Path keeps its old value until the next UpdatePropertiesFrom.
        /// </summary>
        public void SetName(String pNewName)
        {
            Name = pNewName;
        }

        public String Path { get; private set; }

        public int? Permission { get; set; }
        #endregion
    }
}
