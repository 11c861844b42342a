/*
 * Rebuilds folder trees, with their files, from cached folder and file metadata for one user and
 * project. Repositories come from a ProjectItemRepositoryFactory when one is given. Otherwise they
 * are ProjectItemKeyRepository wrappers over two shared stores, scoped to the user and project,
 * whose item listing walks the folder tree through GetProjectItemIDs. LoadFolder returns one
 * folder with its direct children, while LoadTree finds a folder by walking from root ID 0 and
 * fills its whole subtree. Missing child metadata is skipped rather than treated as an error.
 */
using System.Collections.Generic;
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

        private readonly IRepository<ProjectItemKey, ProjectFolderMetadata> folderRepository;
        private readonly IRepository<ProjectItemKey, ProjectFileMetadata> fileRepository;

        /// <summary>
        /// With this constructor the shared folder and file stores stay null, so every repository
        /// comes from the factory.
        /// </summary>
        public ProjectHierarchyCacheService(IHostnameProvider hostnameProvider, ProjectItemRepositoryFactory repoFactory)
        {
            this.hostnameProvider = hostnameProvider;
            this.repoFactory = repoFactory;
        }

        /// <summary>
        /// A hierarchy cache over folder and file stores that hold the items of every project,
        /// keyed by host, user, project and item.
        /// </summary>
        public ProjectHierarchyCacheService(IHostnameProvider hostnameProvider, IRepository<ProjectItemKey, ProjectFolderMetadata> folderRepository, IRepository<ProjectItemKey, ProjectFileMetadata> fileRepository)
        {
            // repoFactory stays null here, which makes GetFolderRepo and GetFileRepo build
            // wrappers over these two stores.
            this.hostnameProvider = hostnameProvider;
            this.folderRepository = folderRepository;
            this.fileRepository = fileRepository;
        }

        /// <summary>
        /// The cached folders of one project, by item ID.
        /// </summary>
        public SDK.IRepository<int, ProjectFolderMetadata> GetFolderRepo(string userEmail, string publicProjectID)
        {
            if (repoFactory != null)
            {
                return repoFactory.GetFolderRepo(userEmail, publicProjectID);
            }

            // Declared before assignment so the lambda can capture the wrapper it is passed to;
            // the captured variable is read when the callback runs, not when it is created. The
            // callback lists folder IDs by walking this same wrapper from root 0.
            ProjectItemKeyRepository<ProjectFolderMetadata> folderRepo = null;
            folderRepo = new ProjectItemKeyRepository<ProjectFolderMetadata>(hostnameProvider, folderRepository, userEmail, publicProjectID,
                                                                             () => GetProjectItemIDs(folderRepo, true));
            return folderRepo;
        }

        /// <summary>
        /// The cached files of one project, by item ID.
        /// </summary>
        public SDK.IRepository<int, ProjectFileMetadata> GetFileRepo(string userEmail, string publicProjectID)
        {
            if (repoFactory != null)
            {
                return repoFactory.GetFileRepo(userEmail, publicProjectID);
            }

            // File IDs are read from folder metadata, so the file wrapper's callback walks a
            // separate folder wrapper for the same user and project.
            var folderRepo = GetFolderRepo(userEmail, publicProjectID);
            return new ProjectItemKeyRepository<ProjectFileMetadata>(hostnameProvider, fileRepository, userEmail, publicProjectID,
                                                                     () => GetProjectItemIDs(folderRepo, false));
        }

        /// <summary>
        /// The IDs of the cached folders (with the root, ID 0) or of the cached files of a project,
        /// found by walking down the folder tree from the root.
        /// </summary>
        public static List<int> GetProjectItemIDs(SDK.IRepository<int, ProjectFolderMetadata> folderRepo, bool folders)
        {
            var itemIDs = new List<int>();
            // The visited set keeps a folder listed under several parents, or inside a loop, from
            // being walked twice. File IDs are not deduplicated, so a file listed in two folders
            // appears twice.
            var visited = new HashSet<int>();
            var toVisit = new Stack<int>();
            // The walk always starts at root ID 0: folders not reachable from it are never listed,
            // and if root 0 is uncached the result is empty.
            toVisit.Push(0);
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
                    // An uncached folder is skipped together with everything below it that has no
                    // other cached route.
                    continue;
                }

                if (folders)
                {
                    itemIDs.Add(folderID);
                }
                else
                {
                    itemIDs.AddRange(folder.GetProjectFileIDs());
                }

                foreach (var subFolderID in folder.GetProjectFolderIDs())
                {
                    // Children are pushed in listed order, so the last one is walked first: root 0
                    // with childless subfolders [1, 2] yields folder IDs [0, 2, 1].
                    toVisit.Push(subFolderID);
                }
            }
            return itemIDs;
        }

        /// <summary>
        /// Returns null when the folder is not cached. Otherwise it returns the folder with its
        /// direct subfolders, each translated from metadata and not filled further, and then its
        /// files, all in listed order.
        /// </summary>
        public ProjectFolder LoadFolder(string userEmail, string publicProjectID, int projectFolderID)
        {
            var folderRepo = GetFolderRepo(userEmail, publicProjectID);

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
            
            // Fetched after the folders are done; with no factory, this builds a second folder
            // wrapper in addition to the one above.
            var fileRepo = GetFileRepo(userEmail, publicProjectID);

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

        public ProjectFolder LoadTree(string userEmail, string publicProjectID, int projectFolderID)
        {
            // The search starts at root 0 instead of retrieving the ID directly, so a cached
            // folder unreachable from the root yields null. FirstOrDefault stops the walk as soon
            // as the ID matches.
            var iterator = new ProjectFolderMetadataDepthFirstIterator(hostnameProvider, GetFolderRepo(userEmail, publicProjectID), userEmail, publicProjectID, 0);


            var rootFolder = iterator.FirstOrDefault(p => p.ID == projectFolderID);

            if (rootFolder == null)
            {
                return null;
            }

            var response = rootFolder.Translate();

            // Fills the whole subtree of the translated folder in place.
            LoadFolderRecursive(userEmail, publicProjectID, response);


            return response;

        }

        /// <summary>
        /// Recurses once per tree level, attaching each cached subfolder and filling it before
        /// moving to the next sibling, then adds this folder's files. A new pair of repositories is
        /// obtained on every call.
        /// </summary>
        private void LoadFolderRecursive(string userEmail, string publicProjectID, ProjectFolder currentResponse)
        {
            // go through the folders for this folder

            var folderRepo = GetFolderRepo(userEmail, publicProjectID);

            // Looked up again by the response's ID, so that ID must survive Translate. It is not
            // null-checked because LoadTree found the root, and each child is recursed into only
            // after its metadata was retrieved.
            var projectFolderMetadata = folderRepo.Retrieve(currentResponse.ID);

            foreach (var folderID in projectFolderMetadata.GetProjectFolderIDs())
            {
                var projFolderMetadata = folderRepo.Retrieve(folderID);

                if (projFolderMetadata != null)
                {
                    var folder = projFolderMetadata.Translate();

                    currentResponse.ProjectFolders.Add(folder);
                    LoadFolderRecursive(userEmail, publicProjectID, folder);
                }
            }

            // now go through the items in each folder

            var fileRepo = GetFileRepo(userEmail, publicProjectID);

            // Files are added after all subfolders, the same order LoadFolder uses.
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
