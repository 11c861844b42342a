using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Service for Project specific locally cached data.
    /// </summary>
    public interface IProjectCacheService
    {
        /// <summary>
        /// recursive controls whether the search for the folder goes into subfolders.
        /// </summary>
        ProjectFolder FindProjectFolderByID(string userEmail, string publicProjectID, int folderItemID, bool recursive);
    }
}
