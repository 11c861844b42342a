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
    }
}
