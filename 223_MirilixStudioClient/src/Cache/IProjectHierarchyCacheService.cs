using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Provide access to retrieving project hierarchy from the cache.
    /// If it does not currently exist attempt to retrieve it from the server.
    /// </summary>
    public interface IProjectHierarchyCacheService
    {
        /// <summary>
        /// Retrieve the entire project tree -this object will contain all folders and project files
        /// </summary>
        /// <param name="userEmail"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectFolderID"></param>
        /// <returns></returns>
        ProjectFolder LoadTree(string userEmail, string publicProjectID, int projectFolderID);


        /// <summary>
        /// Retrieve the contents of this folder but only 2 levels down.
        /// </summary>
        /// <param name="userEmail"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectFolderID"></param>
        /// <returns></returns>
        ProjectFolder LoadFolder(string userEmail, string publicProjectID, int projectFolderID);

    }
}
