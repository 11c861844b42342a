using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Services
{
    /// <summary>
    /// The Studio cache as the program reads it offline: folder listings and privileges as the
    /// web service's XML responses, and the sync choice (include, exclude, or passive, which
    /// follows the parent folder) of each project item, kept in the project's item tables.
    /// </summary>
    public class StudioCacheService : IStudioCacheService
    {
        private readonly ProjectCacheService projectCacheService;

        public StudioCacheService(ProjectCacheService projectCacheService)
        {
            this.projectCacheService = projectCacheService;
        }

        /// <summary>
        /// The Studio cache with the account cache (credentials, account information,
        /// configurations, project sets and session nodes) beside the project cache.
        /// </summary>
        public StudioCacheService(IAccountCacheService accountCacheService, ProjectCacheService projectCacheService)
            : this(projectCacheService)
        {
            AccountCacheService = accountCacheService;
        }

        /// <summary>
        /// The account cache, or null when this cache holds the projects only.
        /// </summary>
        public IAccountCacheService AccountCacheService { get; }

        /// <summary>
        /// The project cache: the project hierarchy and the project information.
        /// </summary>
        public ProjectCacheService ProjectCacheService => projectCacheService;

        public int GetUserID(string userEmail)
        {
            return AccountCacheService.GetUserID(userEmail);
        }

        public void SaveUserID(string userEmail, int userID)
        {
            AccountCacheService.SaveUserID(userEmail, userID);
        }

        public void SaveDefaultName(string userEmail, string defaultName)
        {
            AccountCacheService.SaveDefaultName(userEmail, defaultName);
        }

        public void SaveAlerts(string userEmail, StudioServiceReference.AlertResponse[] alerts)
        {
            AccountCacheService.SaveAlerts(userEmail, alerts);
        }

        public StudioServiceReference.AlertResponse[] LoadAlerts(string userEmail)
        {
            return AccountCacheService.LoadAlerts(userEmail);
        }

        public SessionNode GetSessionInfo(string userEmail, string publicSessionID)
        {
            return AccountCacheService.LoadSessionNodes(userEmail)?.FirstOrDefault(node => node.PublicID == publicSessionID);
        }

        public void Add(string userEmail, SessionNode sessionNode)
        {
            AccountCacheService.AddSessionNode(userEmail, sessionNode);
        }

        private ProjectHierarchyCacheService Hierarchy => projectCacheService.HierarchyCacheService as ProjectHierarchyCacheService;

        /// <summary>
        /// The folder (with its whole tree when recursive) as the XML of a response holding it.
        /// </summary>
        public string ListProjectFolderContents(string userEmail, string publicProjectID, int folderItemID, bool recursive)
        {
            var projectFolder = projectCacheService.FindProjectFolderByID(userEmail, publicProjectID, folderItemID, recursive);
            if (projectFolder == null)
            {
                throw new ProjectNotFoundException(publicProjectID);
            }

            var response = new MirilixCollaborationResponse();
            response.ProjectFolders.Add(projectFolder);
            return SDK.Data.Serialization.SerializeObjectToXML(response);
        }

        /// <summary>
        /// The user's cached privileges on the project as the XML of a response holding them.
        /// </summary>
        public string GetProjectUserPrivileges(string userEmail, string publicProjectID)
        {
            var privileges = projectCacheService.InfoCacheService?.LoadPrivileges(userEmail, publicProjectID);
            if (privileges == null)
            {
                throw new ProjectPrivilegesNotFoundException(publicProjectID);
            }

            var response = new MirilixCollaborationResponse();
            response.UserPermissions.Add(privileges);
            return SDK.Data.Serialization.SerializeObjectToXML(response);
        }

        /// <summary>
        /// The item's own sync choice; an item that is not cached is passive.
        /// </summary>
        public SyncState GetState(string userEmail, string publicProjectID, int itemID)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return SyncState.Passive;
            }

            var folder = hierarchy.GetFolderRepo(userEmail, publicProjectID).Retrieve(itemID);
            if (folder != null)
            {
                return folder.SyncState;
            }

            var file = hierarchy.GetFileRepo(userEmail, publicProjectID).Retrieve(itemID);
            return file?.SyncState ?? SyncState.Passive;
        }

        /// <summary>
        /// The choice that applies to the item: its own, or for a passive item that of the nearest
        /// folder above it that has one; passive when none has.
        /// </summary>
        public SyncState ComputeSyncState(string userEmail, string publicProjectID, int itemID)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return SyncState.Passive;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            int parentID;
            var folder = folderRepo.Retrieve(itemID);
            if (folder != null)
            {
                if (folder.SyncState != SyncState.Passive || folder.ID == 0)
                {
                    return folder.SyncState;
                }
                parentID = folder.ParentFolderID;
            }
            else
            {
                var file = hierarchy.GetFileRepo(userEmail, publicProjectID).Retrieve(itemID);
                if (file == null)
                {
                    return SyncState.Passive;
                }
                if (file.SyncState != SyncState.Passive)
                {
                    return file.SyncState;
                }
                parentID = file.ParentFolderID;
            }

            // The walk stops at the root (ID 0) and at a folder seen before.
            var visited = new HashSet<int>();
            while (visited.Add(parentID))
            {
                var parent = folderRepo.Retrieve(parentID);
                if (parent == null)
                {
                    break;
                }
                if (parent.SyncState != SyncState.Passive || parent.ID == 0)
                {
                    return parent.SyncState;
                }
                parentID = parent.ParentFolderID;
            }
            return SyncState.Passive;
        }

        /// <summary>
        /// Includes an item that is not included now, and excludes one that is.
        /// </summary>
        public SyncState ToggleSyncState(string userEmail, string publicProjectID, int itemID)
        {
            var state = ComputeSyncState(userEmail, publicProjectID, itemID) == SyncState.Include ? SyncState.Exclude : SyncState.Include;
            UpdateProjectItem(userEmail, publicProjectID, itemID, state);
            return GetState(userEmail, publicProjectID, itemID);
        }

        /// <summary>
        /// True when the item is an included folder or a folder above an included folder or file.
        /// </summary>
        public bool HasIncludedItems(string userEmail, string publicProjectID, int itemID)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return false;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            var fileRepo = hierarchy.GetFileRepo(userEmail, publicProjectID);
            var visited = new HashSet<int>();
            var toVisit = new Stack<int>();
            toVisit.Push(itemID);
            while (toVisit.Count > 0)
            {
                int folderID = toVisit.Pop();
                if (!visited.Add(folderID))
                {
                    continue;
                }

                var folder = folderRepo.Retrieve(folderID);
                if (folder == null)
                {
                    continue;
                }
                if (folder.SyncState == SyncState.Include)
                {
                    return true;
                }
                if (folder.GetProjectFileIDs().Any(fileID => fileRepo.Retrieve(fileID)?.SyncState == SyncState.Include))
                {
                    return true;
                }
                foreach (var subFolderID in folder.GetProjectFolderIDs())
                {
                    toVisit.Push(subFolderID);
                }
            }
            return false;
        }

        /// <summary>
        /// The IDs of the project's cached files whose applying choice is include.
        /// </summary>
        public IEnumerable<int> GetIncludedFileIDs(string userEmail, string publicProjectID)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return Enumerable.Empty<int>();
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            return ProjectHierarchyCacheService.GetProjectItemIDs(folderRepo, false)
                                               .Where(fileID => ComputeSyncState(userEmail, publicProjectID, fileID) == SyncState.Include)
                                               .ToList();
        }

        /// <summary>
        /// Stores the sync choice of a cached folder or file.
        /// </summary>
        public void UpdateProjectItem(string userEmail, string publicProjectID, int itemID, SyncState state)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            var folder = folderRepo.Retrieve(itemID);
            if (folder != null)
            {
                folder.SyncState = state;
                folderRepo.Update(itemID, folder);
                return;
            }

            var fileRepo = hierarchy.GetFileRepo(userEmail, publicProjectID);
            var file = fileRepo.Retrieve(itemID);
            if (file != null)
            {
                file.SyncState = state;
                fileRepo.Update(itemID, file);
            }
        }
    }
}
