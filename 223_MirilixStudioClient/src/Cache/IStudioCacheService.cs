namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Used to retrieve and manage caching priminarity in the CCommands class.
    /// At this point this is really just abstracting out calling CCommands class.
    /// </summary>
    public interface IStudioCacheService : ISyncSchedulingService
    {
        /// <summary>
        /// Retrieve Studio Project files from the cache from the CCommands object.
        /// </summary>
        /// <param name="userEmail"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="folderItemID"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        string ListProjectFolderContents(string userEmail, string publicProjectID, int folderItemID, bool recursive);

        /// <summary>
        /// The user's privileges on the project, as the server's response XML.
        /// </summary>
        string GetProjectUserPrivileges(string userEmail, string publicProjectID);

        /// <summary>
        /// The user's id on the server as last saved for the account (the session client reads
        /// it when signing in offline).
        /// </summary>
        int GetUserID(string userEmail);

        void SaveUserID(string userEmail, int userID);

        /// <summary>
        /// The name the user attends sessions under, saved for the account.
        /// </summary>
        void SaveDefaultName(string userEmail, string defaultName);

        /// <summary>
        /// Keeps the account's alerts as the server last gave them, for reading offline.
        /// </summary>
        void SaveAlerts(string userEmail, Mirilix.Studio.Client.StudioServiceReference.AlertResponse[] alerts);

        /// <summary>
        /// The account's alerts as last kept, or null when none were kept.
        /// </summary>
        Mirilix.Studio.Client.StudioServiceReference.AlertResponse[] LoadAlerts(string userEmail);

        /// <summary>
        /// The account's cached entry of the session, or null when the account has none.
        /// </summary>
        Mirilix.Studio.Client.SDK.Data.SessionNode GetSessionInfo(string userEmail, string publicSessionID);

        /// <summary>
        /// Adds the session to the account's cached sessions (an entry with the same public id is
        /// replaced).
        /// </summary>
        void Add(string userEmail, Mirilix.Studio.Client.SDK.Data.SessionNode sessionNode);

        /// <summary>
        /// The project's cached information as the XML of a response holding it; throws
        /// ProjectNotFoundException when none is cached.
        /// </summary>
        string GetProjectInfo(string userEmail, string publicProjectID);

        /// <summary>
        /// The cached folder or file of the project as the XML of a response holding it; throws
        /// ProjectNotFoundException when the item is not cached.
        /// </summary>
        string GetProjectItemInfo(string userEmail, string publicProjectID, int projectItemID);

        /// <summary>
        /// The project's cached members as the XML of a response; throws
        /// ProjectUsersNotFoundException when none are cached.
        /// </summary>
        string GetProjectMembers(string userEmail, string publicProjectID);

        /// <summary>
        /// The project's cached sessions as the XML of a response (none when none are cached).
        /// </summary>
        string GetProjectSessions(string userEmail, string publicProjectID);

        /// <summary>
        /// The project's cached user access settings as the XML of a response; throws
        /// ProjectRestrictedUsersNotFoundException when none are cached.
        /// </summary>
        string GetProjectUserAccessSettings(string userEmail, string publicProjectID);

        /// <summary>
        /// The projects the account has joined, each with its cached information, as the XML of a
        /// response; throws UserNotFoundException when the account has no joined projects cached.
        /// </summary>
        string GetProjectsJoined(string userEmail);

        /// <summary>
        /// The account's cached Studio configurations as the XML of a response; throws
        /// AccountConfigurationsNotFoundException when none are cached.
        /// </summary>
        string GetStudioConfiguration(string userEmail);

        /// <summary>
        /// The account's cached sessions as the XML of a response; throws UserNotFoundException when
        /// none are cached.
        /// </summary>
        string GetUserSessions(string userEmail);

        /// <summary>
        /// The ID of the cached item at the path ("/" is the root, 0), found by name from the root
        /// down; -1 when no cached item is at the path.
        /// </summary>
        int GetProjectItemIDFromPath(string userEmail, string publicProjectID, string projectPath);

        /// <summary>
        /// True when the account has joined the project; throws ProjectNotFoundException when it
        /// has not and UserNotFoundException when it has joined none.
        /// </summary>
        bool JoinProject(string userEmail, string publicProjectID);

        /// <summary>
        /// Adds the project to the account's joined projects.
        /// </summary>
        void AddJoinedProject(string userEmail, string publicProjectID);

        /// <summary>
        /// Drops the project from the account's joined projects, with its cached information.
        /// </summary>
        void ForgetProject(string userEmail, string publicProjectID);

        /// <summary>
        /// Drops the session from the account's cached sessions.
        /// </summary>
        void ForgetSession(string userEmail, string publicSessionID);

        /// <summary>
        /// Saves the project's information under its public ID.
        /// </summary>
        void Save(string userEmail, Mirilix.Studio.Client.SDK.Data.Project project);

        /// <summary>
        /// Saves the projects as the account's joined projects, each with its information.
        /// </summary>
        void Save(string userEmail, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.Project> projects);

        void Save(string userEmail, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.Configuration> configurations);

        void Save(string userEmail, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.SessionNode> sessionNodes);

        /// <summary>
        /// Saves the project's folder. A folder given without contents keeps the contents cached
        /// for it before.
        /// </summary>
        void Save(string userEmail, string publicProjectID, Mirilix.Studio.Client.SDK.Data.ProjectFolder projectFolder);

        void Save(string userEmail, string publicProjectID, Mirilix.Studio.Client.SDK.Data.ProjectFile projectFile);

        void Save(string userEmail, string publicProjectID, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.User> projectMembers);

        void Save(string userEmail, string publicProjectID, Mirilix.Studio.Client.SDK.Data.UserPermissions privileges);

        void Save(string userEmail, string publicProjectID, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.Session> projectSessions);

        void Save(string userEmail, string publicProjectID, System.Collections.Generic.IEnumerable<Mirilix.Studio.Client.SDK.Data.UserAccessSetting> userAccessSettings);

        /// <summary>
        /// Replaces the IDs of the folder's subfolders and files (the folder is cached if it is not).
        /// </summary>
        void UpdateChildrenIDs(string userEmail, string publicProjectID, int folderID, System.Collections.Generic.IEnumerable<int> folderIDs, System.Collections.Generic.IEnumerable<int> fileIDs);

        /// <summary>
        /// Removes the cached file, or the folder with everything under it, and its entry in the
        /// folder above.
        /// </summary>
        void DeleteProjectItem(string userEmail, string publicProjectID, int projectItemID);

        /// <summary>
        /// Saves the account's password (hashed) for signing in offline.
        /// </summary>
        void SaveCredentials(string userEmail, string userPassword);

        void ClearCredentials(string userEmail);

        /// <summary>
        /// True when the password is the one saved for the account.
        /// </summary>
        bool VerifyCredentials(string userEmail, string userPassword);
    }
}
