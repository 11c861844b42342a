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
    }
}
