using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Services
{
    /// <summary>
    /// Loads cached project folders, either a single level or a full subtree.
    /// </summary>
    public class ProjectCacheService : IProjectCacheService
    {
        private readonly IProjectHierarchyCacheService projectHierarchyServiceFacade;

        public ProjectCacheService(IProjectHierarchyCacheService projectHierarchyServiceFacade)
        {
            this.projectHierarchyServiceFacade = projectHierarchyServiceFacade;
        }

        /// <summary>
        /// recursive loads the whole subtree. Otherwise the folder comes back with only its direct
        /// children, not their contents.
        /// </summary>
        public ProjectFolder FindProjectFolderByID(string userEmail, string publicProjectID, int folderItemID, bool recursive)
        {
            if (recursive)
            {
                var projectFolder = projectHierarchyServiceFacade.LoadTree(userEmail, publicProjectID, folderItemID);
                // ID 0 is the project root, and it is given the display name "/".
                if (projectFolder != null && projectFolder.ID == 0)
                {
                    projectFolder.Name = "/";
                }

                return projectFolder;
            }

            return projectHierarchyServiceFacade.LoadFolder(userEmail, publicProjectID, folderItemID);
        }
    }
}
