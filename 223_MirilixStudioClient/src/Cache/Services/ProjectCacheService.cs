using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Services
{
    /// <summary>
    /// Loads cached project folders, either a single level or a full subtree.
    /// </summary>
    public class ProjectCacheService : IProjectCacheService
    {
        private readonly IProjectHierarchyCacheService projectHierarchyServiceFacade;

        private readonly IProjectInfoCacheService projectInfoCacheService;

        public ProjectCacheService(IProjectHierarchyCacheService projectHierarchyServiceFacade)
        {
            this.projectHierarchyServiceFacade = projectHierarchyServiceFacade;
        }

        /// <summary>
        /// A project cache that also answers from the cached project information (members,
        /// privileges, sessions).
        /// </summary>
        public ProjectCacheService(IProjectHierarchyCacheService projectHierarchyServiceFacade, IProjectInfoCacheService projectInfoCacheService)
            : this(projectHierarchyServiceFacade)
        {
            this.projectInfoCacheService = projectInfoCacheService;
        }

        /// <summary>
        /// The cache of the projects' folders and files.
        /// </summary>
        public IProjectHierarchyCacheService HierarchyCacheService => projectHierarchyServiceFacade;

        /// <summary>
        /// The cache of the projects' information, or null when this cache holds none.
        /// </summary>
        public IProjectInfoCacheService InfoCacheService => projectInfoCacheService;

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
