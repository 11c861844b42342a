using System.Linq;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Services
{
    public class ProjectHierarchyCacheService : IProjectHierarchyCacheService
    {
        private readonly IHostnameProvider hostnameProvider;
        private readonly ProjectItemRepositoryFactory repoFactory;

        public ProjectHierarchyCacheService(IHostnameProvider hostnameProvider, ProjectItemRepositoryFactory repoFactory)
        {
            this.hostnameProvider = hostnameProvider;
            this.repoFactory = repoFactory;
        }

        /// <summary>
        /// This loads one level only, so child folders come back without their own children. Child
        /// IDs with no cached record are skipped silently.
        /// </summary>
        /// <summary>
        /// Opens the folder and file tables of each project's cache.
        /// </summary>
        public ProjectItemRepositoryFactory RepositoryFactory => repoFactory;

        public ProjectFolder LoadFolder(string userEmail, string publicProjectID, int projectFolderID)
        {
            var folderRepo = repoFactory.GetFolderRepo(userEmail, publicProjectID);

            var projectFolderMetadata = folderRepo.Retrieve(projectFolderID);

            if (projectFolderMetadata == null)
            {
                return null;
            }

            var folder = projectFolderMetadata.Translate();

            foreach (var folderID in projectFolderMetadata.GetProjectFolderIDs())
            {
                var projFolderMetadata = folderRepo.Retrieve(folderID);

                if (projFolderMetadata != null)
                {
                    folder.ProjectFolders.Add(projFolderMetadata.Translate());
                }
            }
            
            var fileRepo = repoFactory.GetFileRepo(userEmail, publicProjectID);

            foreach (var fileID in projectFolderMetadata.GetProjectFileIDs())
            {
                var fileMetadata = fileRepo.Retrieve(fileID);

                if (fileMetadata != null)
                {
                    folder.ProjectFiles.Add(fileMetadata.Translate());
                }
            }

            return folder;
        }

        /// <summary>
        /// It searches for the folder by walking the tree from root ID 0, so only folders reachable
        /// from the root are found. It returns null otherwise.
        /// </summary>
        public ProjectFolder LoadTree(string userEmail, string publicProjectID, int projectFolderID)
        {
            var iterator = new ProjectFolderMetadataDepthFirstIterator(hostnameProvider, repoFactory.GetFolderRepo(userEmail, publicProjectID), userEmail, publicProjectID, 0);


            var rootFolder = iterator.FirstOrDefault(p => p.ID == projectFolderID);

            if (rootFolder == null)
            {
                return null;
            }

            var response = rootFolder.Translate();

            LoadFolderRecursive(userEmail, publicProjectID, response);


            return response;

        }

        /// <summary>
        /// It assumes currentResponse.ID has a cached record. A null Retrieve result here would
        /// throw. A cycle in the folder IDs would recurse without end.
        /// </summary>
        private void LoadFolderRecursive(string userEmail, string publicProjectID, ProjectFolder currentResponse)
        {
            // go through the folders for this folder

            var folderRepo = repoFactory.GetFolderRepo(userEmail, publicProjectID);

            var projectFolderMetadata = folderRepo.Retrieve(currentResponse.ID);

            foreach (var folderID in projectFolderMetadata.GetProjectFolderIDs())
            {
                var projFolderMetadata = folderRepo.Retrieve(folderID);

                if (projFolderMetadata != null)
                {
                    var folder = projFolderMetadata.Translate();

                    currentResponse.ProjectFolders.Add(folder);
                    // Recursion happens before files are added, so the subfolders are filled
                    // before this folder's files.
                    LoadFolderRecursive(userEmail, publicProjectID, folder);
                }
            }

            // now go through the items in each folder

            var fileRepo = repoFactory.GetFileRepo(userEmail, publicProjectID);

            foreach (var fileID in projectFolderMetadata.GetProjectFileIDs())
            {
                var fileMetadata = fileRepo.Retrieve(fileID);

                if (fileMetadata != null)
                {
                    currentResponse.ProjectFiles.Add(fileMetadata.Translate());
                }
            }
        }
    }
}
