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

        private IProjectInfoCacheService InfoCache => projectCacheService.InfoCacheService;

        private static string ToXml(MirilixCollaborationResponse response)
        {
            return SDK.Data.Serialization.SerializeObjectToXML(response);
        }

        public bool VerifyCredentials(string userEmail, string userPassword)
        {
            return AccountCacheService.VerifyCredentials(userEmail, userPassword);
        }

        public void SaveCredentials(string userEmail, string userPassword)
        {
            AccountCacheService.SaveCredentials(userEmail, userPassword);
        }

        public void ClearCredentials(string userEmail)
        {
            AccountCacheService.ClearCredentials(userEmail);
        }

        public void AddJoinedProject(string userEmail, string publicProjectID)
        {
            AccountCacheService.AddJoinedProject(userEmail, publicProjectID);
        }

        public bool JoinProject(string userEmail, string publicProjectID)
        {
            return AccountCacheService.JoinProject(userEmail, publicProjectID);
        }

        /// <summary>
        /// The project leaves the account's joined projects, and its information (details, members,
        /// privileges, sessions, user access) leaves the cache.
        /// </summary>
        public void ForgetProject(string userEmail, string publicProjectID)
        {
            List<string> joined;
            try
            {
                joined = AccountCacheService.LoadProjectIDs(userEmail).ToList();
            }
            catch (UserNotFoundException)
            {
                joined = new List<string>();
            }

            if (joined.Remove(publicProjectID))
            {
                AccountCacheService.SaveProjectIDs(userEmail, joined);
            }

            InfoCache?.DeleteProject(userEmail, publicProjectID);
        }

        public void ForgetSession(string userEmail, string publicSessionID)
        {
            List<SessionNode> sessionNodes;
            try
            {
                sessionNodes = AccountCacheService.LoadSessionNodes(userEmail).ToList();
            }
            catch (UserNotFoundException)
            {
                return;
            }

            if (sessionNodes.RemoveAll(node => node.PublicID == publicSessionID) > 0)
            {
                AccountCacheService.SaveSessionNodes(userEmail, sessionNodes);
            }
        }

        /// <summary>
        /// The joined projects, each with its cached information; a project joined without its
        /// information cached is listed by its public ID alone.
        /// </summary>
        public string GetProjectsJoined(string userEmail)
        {
            var response = new MirilixCollaborationResponse();
            foreach (var publicProjectID in AccountCacheService.LoadProjectIDs(userEmail))
            {
                Project project = null;
                try
                {
                    project = InfoCache?.LoadProjectInfo(userEmail, publicProjectID);
                }
                catch (ProjectNotFoundException)
                {
                }

                response.Projects.Add(project ?? new Project { PublicID = publicProjectID });
            }

            return ToXml(response);
        }

        public string GetStudioConfiguration(string userEmail)
        {
            var response = new MirilixCollaborationResponse();
            response.Configurations.AddRange(AccountCacheService.LoadConfigurations(userEmail));
            return ToXml(response);
        }

        public string GetUserSessions(string userEmail)
        {
            var response = new MirilixCollaborationResponse();
            response.SessionNodes.AddRange(AccountCacheService.LoadSessionNodes(userEmail));
            return ToXml(response);
        }

        public string GetProjectInfo(string userEmail, string publicProjectID)
        {
            var project = InfoCache?.LoadProjectInfo(userEmail, publicProjectID);
            if (project == null)
            {
                throw new ProjectNotFoundException(publicProjectID);
            }

            var response = new MirilixCollaborationResponse();
            response.Projects.Add(project);
            return ToXml(response);
        }

        public string GetProjectMembers(string userEmail, string publicProjectID)
        {
            var members = InfoCache?.LoadMembers(userEmail, publicProjectID);
            if (members == null)
            {
                throw new ProjectUsersNotFoundException(publicProjectID);
            }

            var response = new MirilixCollaborationResponse();
            response.ProjectMembers.AddRange(members);
            return ToXml(response);
        }

        public string GetProjectSessions(string userEmail, string publicProjectID)
        {
            var response = new MirilixCollaborationResponse();
            var sessions = InfoCache?.LoadSessions(userEmail, publicProjectID);
            if (sessions != null)
            {
                response.Sessions.AddRange(sessions);
            }

            return ToXml(response);
        }

        public string GetProjectUserAccessSettings(string userEmail, string publicProjectID)
        {
            var userAccessSettings = InfoCache?.LoadRestrictedUsers(userEmail, publicProjectID);
            if (userAccessSettings == null)
            {
                throw new ProjectRestrictedUsersNotFoundException(publicProjectID);
            }

            var response = new MirilixCollaborationResponse();
            response.UserAccessSettings.AddRange(userAccessSettings);
            return ToXml(response);
        }

        public void Save(string userEmail, Project project)
        {
            InfoCache?.SaveProjectInfo(userEmail, project.PublicID, project);
        }

        public void Save(string userEmail, IEnumerable<Project> projects)
        {
            var projectList = projects.ToList();
            AccountCacheService.SaveProjectIDs(userEmail, projectList.Select(project => project.PublicID));
            foreach (var project in projectList)
            {
                Save(userEmail, project);
            }
        }

        public void Save(string userEmail, IEnumerable<Configuration> configurations)
        {
            AccountCacheService.SaveConfigurations(userEmail, configurations);
        }

        public void Save(string userEmail, IEnumerable<SessionNode> sessionNodes)
        {
            AccountCacheService.SaveSessionNodes(userEmail, sessionNodes);
        }

        public void Save(string userEmail, string publicProjectID, IEnumerable<User> projectMembers)
        {
            InfoCache?.SaveMembers(userEmail, publicProjectID, projectMembers);
        }

        public void Save(string userEmail, string publicProjectID, UserPermissions privileges)
        {
            InfoCache?.SavePrivileges(userEmail, publicProjectID, privileges);
        }

        public void Save(string userEmail, string publicProjectID, IEnumerable<Session> projectSessions)
        {
            InfoCache?.SaveSessions(userEmail, publicProjectID, projectSessions);
        }

        public void Save(string userEmail, string publicProjectID, IEnumerable<UserAccessSetting> userAccessSettings)
        {
            InfoCache?.SaveRestrictedUsers(userEmail, publicProjectID, userAccessSettings);
        }

        /// <summary>
        /// A new folder is stored with its subfolders and files as given; a cached one keeps its sync
        /// choice, and its cached contents too when it is given without any.
        /// </summary>
        public void Save(string userEmail, string publicProjectID, ProjectFolder projectFolder)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            var metadata = folderRepo.Retrieve(projectFolder.ID);
            if (metadata == null)
            {
                metadata = new Metadata.ProjectFolderMetadata();
                metadata.CopyFrom(projectFolder);
            }
            else if (projectFolder.ProjectFolders.Count > 0 || projectFolder.ProjectFiles.Count > 0)
            {
                metadata.CopyFrom(projectFolder);
            }
            else
            {
                metadata.UpdateFrom(projectFolder);
            }

            folderRepo.CreateOrReplace(projectFolder.ID, metadata);
        }

        /// <summary>
        /// A cached file keeps its sync choice.
        /// </summary>
        public void Save(string userEmail, string publicProjectID, ProjectFile projectFile)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return;
            }

            var fileRepo = hierarchy.GetFileRepo(userEmail, publicProjectID);
            var metadata = fileRepo.Retrieve(projectFile.ID) ?? new Metadata.ProjectFileMetadata();
            metadata.CopyFrom(projectFile);
            fileRepo.CreateOrReplace(projectFile.ID, metadata);
        }

        /// <summary>
        /// A folder that is not cached yet is stored by its ID alone (its name and the rest come
        /// with the next save of it).
        /// </summary>
        public void UpdateChildrenIDs(string userEmail, string publicProjectID, int folderID, IEnumerable<int> folderIDs, IEnumerable<int> fileIDs)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            var metadata = folderRepo.Retrieve(folderID);
            if (metadata == null)
            {
                metadata = new Metadata.ProjectFolderMetadata();
                metadata.CopyFrom(new ProjectFolder { ID = folderID, ParentFolderID = -1 });
            }

            metadata.SetSubIDs(fileIDs, folderIDs);
            folderRepo.CreateOrReplace(folderID, metadata);
        }

        public void DeleteProjectItem(string userEmail, string publicProjectID, int projectItemID)
        {
            var hierarchy = Hierarchy;
            if (hierarchy == null)
            {
                return;
            }

            var folderRepo = hierarchy.GetFolderRepo(userEmail, publicProjectID);
            var fileRepo = hierarchy.GetFileRepo(userEmail, publicProjectID);

            // The folders that list the item drop it first, while the walk from the root still
            // reaches them.
            foreach (int folderID in ProjectHierarchyCacheService.GetProjectItemIDs(folderRepo, true))
            {
                var folder = folderRepo.Retrieve(folderID);
                var subFolderIDs = folder.GetProjectFolderIDs();
                var subFileIDs = folder.GetProjectFileIDs();
                if (subFolderIDs.Remove(projectItemID) | subFileIDs.Remove(projectItemID))
                {
                    folder.SetSubIDs(subFileIDs, subFolderIDs);
                    folderRepo.Update(folderID, folder);
                }
            }

            if (folderRepo.Retrieve(projectItemID) == null)
            {
                if (fileRepo.Retrieve(projectItemID) != null)
                {
                    fileRepo.Delete(projectItemID);
                }
                return;
            }

            var visited = new HashSet<int>();
            var toVisit = new Stack<int>();
            toVisit.Push(projectItemID);
            while (toVisit.Count > 0)
            {
                int folderID = toVisit.Pop();
                var folder = visited.Add(folderID) ? folderRepo.Retrieve(folderID) : null;
                if (folder == null)
                {
                    continue;
                }

                foreach (var fileID in folder.GetProjectFileIDs())
                {
                    if (fileRepo.Retrieve(fileID) != null)
                    {
                        fileRepo.Delete(fileID);
                    }
                }
                foreach (var subFolderID in folder.GetProjectFolderIDs())
                {
                    toVisit.Push(subFolderID);
                }
                folderRepo.Delete(folderID);
            }
        }

        public string GetProjectItemInfo(string userEmail, string publicProjectID, int projectItemID)
        {
            var hierarchy = Hierarchy;
            var response = new MirilixCollaborationResponse();
            var folder = hierarchy?.GetFolderRepo(userEmail, publicProjectID).Retrieve(projectItemID);
            if (folder != null)
            {
                response.ProjectFolders.Add(folder.Translate());
                return ToXml(response);
            }

            var file = hierarchy?.GetFileRepo(userEmail, publicProjectID).Retrieve(projectItemID);
            if (file == null)
            {
                throw new ProjectNotFoundException(publicProjectID);
            }

            response.ProjectFiles.Add(file.Translate());
            return ToXml(response);
        }

        /// <summary>
        /// The path's names ("/Drawings/A-101.pdf") are matched, ignoring case, from the root down
        /// against the cached subfolders and files of each folder.
        /// </summary>
        public int GetProjectItemIDFromPath(string userEmail, string publicProjectID, string projectPath)
        {
            var hierarchy = Hierarchy;
            var folderRepo = hierarchy?.GetFolderRepo(userEmail, publicProjectID);
            var folder = folderRepo?.Retrieve(0);
            if (folder == null)
            {
                throw new ProjectNotFoundException(publicProjectID);
            }

            var fileRepo = hierarchy.GetFileRepo(userEmail, publicProjectID);
            int itemID = 0;
            foreach (var name in (projectPath ?? string.Empty).Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (folder == null)
                {
                    // The path goes on below a file.
                    return -1;
                }

                var subFolder = folder.GetProjectFolderIDs()
                                      .Select(folderRepo.Retrieve)
                                      .FirstOrDefault(f => f != null && string.Equals(f.Name, name, System.StringComparison.OrdinalIgnoreCase));
                if (subFolder != null)
                {
                    itemID = subFolder.ID;
                    folder = subFolder;
                    continue;
                }

                var file = folder.GetProjectFileIDs()
                                 .Select(fileRepo.Retrieve)
                                 .FirstOrDefault(f => f != null && string.Equals(f.Name, name, System.StringComparison.OrdinalIgnoreCase));
                if (file == null)
                {
                    return -1;
                }

                itemID = file.ID;
                folder = null;
            }

            return itemID;
        }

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
