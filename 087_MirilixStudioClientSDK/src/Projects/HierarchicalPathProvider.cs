/*
 * Works out where a user's local copies of Studio project items live on disk, and creates the
 * needed folders as a side effect of each lookup. Every path starts at a cache root chosen by
 * StudioBehaviors (legacy or current), followed by the user code and then the project id. Under
 * that prefix there are three layouts: a working tree that mirrors the item's hierarchical path, a
 * hidden .ProjectCopies area keyed by item id, and .Deleted or .ConflictRecovery areas keyed by
 * item id. GetProjectCopyPathFor picks between the working tree and the backup area from the
 * file's state. Each async method has a synchronous twin with the same logic.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class HierarchicalPathProvider : IProjectItemPathProvider
    {
        /// <summary>
        /// Backing field for StudioBehaviors; it stays null until the getter first runs.
        /// </summary>
        private IStudioBehaviors _studioBehaviors;

        /// <summary>
        /// Created lazily, so a provider never has to be configured before use. Setting it to null
        /// makes the next get create a fresh DefaultStudioBehaviors.
        /// </summary>
        public IStudioBehaviors StudioBehaviors
        {
            get
            {
                if (_studioBehaviors == null)
                {
                    _studioBehaviors = new DefaultStudioBehaviors();
                }

                return _studioBehaviors;
            }
            set
            { 
                _studioBehaviors = value;
            }
        }
        /// <summary>
        /// Returns the backup-area path when the local file may differ from the server copy, and
        /// the working-tree path otherwise. Both arguments and the resolved user code are checked
        /// first, so bad input throws before any folder is created.
        /// </summary>
        public async Task<string> GetProjectCopyPathFor(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {

            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException("targetFileInfo");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (targetFileInfo.Status == ProjectFileState.CheckedOutByMe || StudioBehaviors.ContainsPendingChangesFor(targetFileInfo) || (!_studioBehaviors.UseHierarchicalPathFix && targetFileInfo.Status == ProjectFileState.Available))
            {
                return await ComputeProjectBackupPath(userId, targetFileInfo);
            }
            else
            {
                return await ComputeWorkingTreePath(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
            }
        }

        /// <summary>
        /// Synchronous twin of GetProjectCopyPathFor with the same three-way condition; any change
        /// to the selection rule must be made in both.
        /// </summary>
        public string GetProjectCopyPathForNonAsync(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException("targetFileInfo");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (targetFileInfo.Status == ProjectFileState.CheckedOutByMe || StudioBehaviors.ContainsPendingChangesFor(targetFileInfo) || (!_studioBehaviors.UseHierarchicalPathFix && targetFileInfo.Status == ProjectFileState.Available))
            {
                return ComputeProjectBackupPathNonAsync(userId, targetFileInfo);
            }
            else
            {
                return ComputeWorkingTreePathNonAsync(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
            }
        }

        /// <summary>
        /// Computes the project backup file path for provided user id and project file info.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="targetFileInfo">The file info.</param>
        /// <returns>The project backup path.</returns>
        public async Task<string> GetProjectBackupPath(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException("targetFileInfo");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            // Unlike GetProjectCopyPathFor, this returns the .ProjectCopies path whatever the
            // file's state.
            return await ComputeProjectBackupPath(userId, targetFileInfo);
        }

        public async Task<string> GetWorkginCopyPathFor(StudioUserId userId, StudioProjectFolderInfo targetFolderInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFolderInfo.Id.ProjectId.Value, targetFolderInfo.Path);
        }

        public async Task<string> GetWorkingCopyPathFor(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        public string GetWorkingCopyPathForNonAsync(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            return ComputeWorkingTreePathNonAsync(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        public async Task<string> GetProjectFolderPathFor(StudioUserId userId, StudioProjectFolderInfo targetFolderInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFolderInfo.Id.ProjectId.Value, targetFolderInfo.Path);
        }

        /// <summary>
        /// Computes the working tree path for provided user id, project id, and hierarchical path.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="hierarchyPath">The hierarchical path.</param>
        /// <returns>The working tree path.</returns>
        public async Task<string> ComputeWorkingTreePath(StudioUserId userId, string projectId, string hierarchyPath)
        {
            // Task.FromResult wraps a result that has already been computed, so all checks and
            // directory creation run synchronously on the caller's thread.
            return await Task.FromResult(ComputeWorkingTreePathNonAsync(userId, projectId, hierarchyPath));
        }

        /// <summary>
        /// A non Asynchronous Computes working tree path for provided user id, project id, and hierarchical path.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="hierarchyPath">The hierarchical path.</param>
        /// <returns>The working tree path.</returns>
        public string ComputeWorkingTreePathNonAsync(StudioUserId userId, string projectId, string hierarchyPath)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (string.IsNullOrEmpty(projectId))
            {
                throw new ArgumentNullException("projectId");
            }

            if (string.IsNullOrEmpty(hierarchyPath))
            {
                throw new ArgumentNullException("hierarchyPath");
            }

            // An item at the top level has no folder part: for "a.txt", GetDirectoryName returns
            // an empty string and the next check throws. Items therefore need at least one parent
            // segment.
            string folderHierarchy = Path.GetDirectoryName(hierarchyPath);

            if (string.IsNullOrWhiteSpace(folderHierarchy))
            {
                throw new ArgumentException("projectFileInfo.Path cannot be null, empty, or whitespace.", "projectFileInfo");
            }

            // RemoveEmptyEntries drops the blanks left by leading, trailing or doubled separators.
            // For example, "Docs\Specs" splits into ["Docs", "Specs"].
            var pathSplitHierarchy = folderHierarchy.Split(new[] { Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);
            var workingFileName = Path.GetFileName(hierarchyPath);
            // The legacy flag is decided per user code and project, so projects for the same user
            // can sit under different roots.
            string workingPath = StudioBehaviors.UseLegacyCachePath(userCode, projectId) ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath() : StudioBehaviors.CacheRootPathProvider.GetBasePath();
            workingPath = Path.Combine(workingPath, userCode);
            workingPath = Path.Combine(workingPath, projectId);
            workingPath = pathSplitHierarchy.Aggregate(workingPath, (a, b) => Path.Combine(a, b));

            // Only the folder chain is created, never the file. CreateDirectory does nothing when
            // the folders already exist.
            Directory.CreateDirectory(workingPath);

            // The file name is appended after the folders are created, and the whole path goes
            // through the ToLongPath extension.
            return Path.Combine(workingPath, workingFileName).ToLongPath();
        }

        private async Task<string> ComputeProjectBackupPath(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (projectFileInfo == null)
            {
                throw new ArgumentNullException("projectFileInfo");
            }

            string backupPath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value) ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath() : StudioBehaviors.CacheRootPathProvider.GetBasePath();
            backupPath = Path.Combine(backupPath, userCode);
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.ProjectId.Value);
            backupPath = Path.Combine(backupPath, ".ProjectCopies");
            Directory.CreateDirectory(backupPath);
            DirectoryInfo backupDirInfo = new DirectoryInfo(backupPath);
            // Assigning Attributes replaces all existing attributes with Hidden alone, and this
            // runs on every call.
            backupDirInfo.Attributes = FileAttributes.Hidden;
            // Here ToLongPath is applied to the item-id folder before it is created. The returned
            // file path, which has Name appended, is not passed through it again.
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.Value.ToString()).ToLongPath();
            Directory.CreateDirectory(backupPath);
            // Task.FromResult wraps a value that already exists, so this await completes at once.
            var result = await Task.FromResult(Path.Combine(backupPath, projectFileInfo.Name));
            return result;
        }

        private string ComputeProjectBackupPathNonAsync(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (projectFileInfo == null)
            {
                throw new ArgumentNullException("projectFileInfo");
            }

            string backupPath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value) ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath() : StudioBehaviors.CacheRootPathProvider.GetBasePath();
            backupPath = Path.Combine(backupPath, userCode);
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.ProjectId.Value);
            // The synchronous twin applies ToLongPath at the .ProjectCopies level, so the item
            // folder and the returned path inherit that form.
            backupPath = Path.Combine(backupPath, ".ProjectCopies").ToLongPath();
            Directory.CreateDirectory(backupPath);
            DirectoryInfo backupDirInfo = new DirectoryInfo(backupPath);
            backupDirInfo.Attributes = FileAttributes.Hidden;
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.Value.ToString());
            Directory.CreateDirectory(backupPath);
            // The returned path has the same layout as the async version:
            // .ProjectCopies\itemId\Name.
            return Path.Combine(backupPath, projectFileInfo.Name);
        }

        public string GetDeletedCopyPath(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            return GetPathHelper(userId, projectFileInfo, ".Deleted");
        }

        public string GetConflictRecoveryFilePath(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            return GetPathHelper(userId, projectFileInfo, ".ConflictRecovery");
        }

        private string GetPathHelper(StudioUserId userId, StudioProjectFileInfo projectFileInfo, string pathType)
        {
            if (userId == null)
            {
                throw new ArgumentNullException("userId");
            }

            string userCode = StudioBehaviors.GetUserCodeFromUserId(userId);

            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException("userCode");
            }

            if (projectFileInfo == null)
            {
                throw new ArgumentNullException("projectFileInfo");
            }

            string backupPath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value) ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath() : StudioBehaviors.CacheRootPathProvider.GetBasePath();
            backupPath = Path.Combine(backupPath, userCode);
            // The category folder comes before the project id here. The backup layout is the other
            // way round, with .ProjectCopies placed after the project id.
            backupPath = Path.Combine(backupPath, pathType);
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.ProjectId.Value);
            Directory.CreateDirectory(backupPath);
            backupPath = Path.Combine(backupPath, projectFileInfo.Id.Value.ToString());
            Directory.CreateDirectory(backupPath);
            // Both folder levels are created before returning, but the file itself is not.
            return Path.Combine(backupPath, projectFileInfo.Name).ToLongPath();
        }
    }
}
