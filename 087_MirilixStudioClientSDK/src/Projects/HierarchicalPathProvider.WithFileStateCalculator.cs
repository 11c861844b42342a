using System;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Utilities.Extensions;
using Path = System.IO.Path;
using Directory = System.IO.Directory;


namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// Provides file path calculations based upon the "hierarchical path
    /// naming scheme".
    /// </summary>
    public class HierarchicalPathProvider : IProjectItemPathProvider
    {
        /// <summary>
        /// Backing field for StudioBehaviors; it stays null until the getter fills it or a caller
        /// assigns it.
        /// </summary>
        private IStudioBehaviors _studioBehaviors;

        public IStudioBehaviors StudioBehaviors
        {
            // Lazily creates DefaultStudioBehaviors on first read, so callers never see null;
            // assigning null makes the next read create a fresh default.
            get
            {
                if(_studioBehaviors == null)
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
        /// Computes the file system destination path that should be
        /// made use of when checking out a project file.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="targetFileInfo">The target file info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId</exception>
        public async Task<string> GetProjectCopyPathFor(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException(nameof(targetFileInfo));
            }

            // Rejects users without a code before choosing a path; the compute methods resolve the
            // code again themselves.
            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }

            // Backup copy when the file is checked out by this user, or has pending local changes,
            // or is available while UseHierarchicalPathFix is off. Otherwise it goes to the
            // working tree, e.g. a file checked out by someone else with no pending changes.
            if (targetFileInfo.Status == ProjectFileState.CheckedOutByMe
                || StudioBehaviors.ContainsPendingChangesFor(targetFileInfo)
                || (!StudioBehaviors.UseHierarchicalPathFix && targetFileInfo.Status == ProjectFileState.Available))
            {
                return await ComputeProjectBackupPath(userId, targetFileInfo);
            }

            // The project id string becomes the project segment and the file's hierarchical Path
            // is mirrored below it.
            return await ComputeWorkingTreePath(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        /// <summary>
        /// Computes the file system destination path that should be
        /// made use of when checking out a project file.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="targetFileInfo">The target file info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId</exception>
        public string GetProjectCopyPathForNonAsync(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException(nameof(targetFileInfo));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }

            // Same decision as the async version, calling the synchronous path builders so no task
            // is created.
            if (targetFileInfo.Status == ProjectFileState.CheckedOutByMe
                || StudioBehaviors.ContainsPendingChangesFor(targetFileInfo)
                || (!StudioBehaviors.UseHierarchicalPathFix && targetFileInfo.Status == ProjectFileState.Available))
            {
                return ComputeProjectBackupPathNonAsync(userId, targetFileInfo);
            }

            return ComputeWorkingTreePathNonAsync(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        /// <summary>
        /// Computes the file system destination path that should be
        /// made use of when backing up a project file.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="targetFileInfo">The target file info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId</exception>
        public async Task<string> GetProjectBackupPath(
            StudioUserId userId, 
            StudioProjectFileInfo targetFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            if (targetFileInfo == null)
            {
                throw new ArgumentNullException(nameof(targetFileInfo));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }

            // Always the backup location, whatever the file's state, unlike GetProjectCopyPathFor.
            return await ComputeProjectBackupPath(userId, targetFileInfo);
        }


        /// <summary>
        /// No checks run here; a null folder info fails when its Id is read, and userId, project id
        /// and path are validated inside ComputeWorkingTreePath.
        /// </summary>
        public async Task<string> GetWorkginCopyPathFor(StudioUserId userId, StudioProjectFolderInfo targetFolderInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFolderInfo.Id.ProjectId.Value, targetFolderInfo.Path);
        }

        /// <summary>
        /// Assigning a CheckInTo destination path for a file
        /// in a studio project.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="targetFileInfo"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public async Task<string> GetWorkingCopyPathFor(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        public string GetWorkingCopyPathForNonAsync(StudioUserId userId, StudioProjectFileInfo targetFileInfo)
        {
            return ComputeWorkingTreePathNonAsync(userId, targetFileInfo.Id.ProjectId.Value, targetFileInfo.Path);
        }

        /// <summary>
        /// Gets the project folder path for.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="targetFolderInfo">The target folder info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">projectFileInfo.Path cannot be null, empty, or whitespace.;projectFileInfo</exception>
        /// <exception cref="ArgumentNullException">userId;projectId;hierarchyPath
        /// or
        /// userCode</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "<Pending>")]
        public async Task<string> GetProjectFolderPathFor(StudioUserId userId, StudioProjectFolderInfo targetFolderInfo)
        {
            return await ComputeWorkingTreePath(userId, targetFolderInfo.Id.ProjectId.Value, targetFolderInfo.Path);
        }

        /// <summary>
        /// Computes the working tree path.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="hierarchyPath">The hierarchy path.</param>
        /// <returns></returns>
        public async Task<string> ComputeWorkingTreePath(StudioUserId userId, string projectId, string hierarchyPath)
        {
            // The work runs synchronously on the caller's thread, directory creation included;
            // Task.FromResult only wraps the finished string.
            return await Task.FromResult<string>(ComputeWorkingTreePathNonAsync(userId, projectId, hierarchyPath));
        }

        /// <summary>
        /// Computes the working tree path.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="hierarchyPath">The hierarchy path.</param>
        /// <returns></returns>
        public string ComputeWorkingTreePathNonAsync(StudioUserId userId, string projectId, string hierarchyPath)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }
            
            if (string.IsNullOrEmpty(projectId))
            {
                throw new ArgumentNullException(nameof(projectId));
            }

            if (string.IsNullOrEmpty(hierarchyPath))
            {
                throw new ArgumentNullException(nameof(hierarchyPath));
            }

            // A path with no directory part, e.g. "a.txt", yields an empty parent and is rejected.
            // "\a.txt" yields a separator-only parent, which passes and later splits into no
            // segments, placing the file at the project root.
            var parentDirectory = Path.GetDirectoryName(hierarchyPath);
            if (string.IsNullOrWhiteSpace(parentDirectory))
            {
                throw new ArgumentException("projectFileInfo.Path cannot be null, empty, or whitespace.", "projectFileInfo");
            }

                // Splits only on the platform separator with empty entries dropped, so doubled
                // separators do not create empty folders.
                var directories = parentDirectory
                .Split(new[] { Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);
                var fileName = Path.GetFileName(hierarchyPath);

            // The legacy-or-current root choice is made per user code and project, so the same
            // user can have projects under both roots.
            var rootCachePath = StudioBehaviors.UseLegacyCachePath(userCode, projectId)
                                    ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath()
                                    : StudioBehaviors.CacheRootPathProvider.GetBasePath();

                rootCachePath = Path.Combine(rootCachePath, userCode);
                rootCachePath = Path.Combine(rootCachePath, projectId);
                var projectRootPath = rootCachePath;
                rootCachePath = directories
                .Aggregate(rootCachePath, (a, b) => Path.Combine(a, b));

            var filePath = Path.Combine(rootCachePath, fileName);
            // Segments such as ".." or a rooted segment, which makes Path.Combine drop earlier
            // parts, resolve outside the project root and throw here before any directory is
            // created.
            EnsureWithinFolder(projectRootPath, filePath, nameof(hierarchyPath));

            // Only the parent folders are created, not the file; the returned path is converted to
            // long-path form.
            Directory.CreateDirectory(rootCachePath);
            return filePath.ToLongPath();
        }

        /// <summary>
        /// Computes the project backup path.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectFileInfo">The project file info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId
        /// or
        /// userCode
        /// or
        /// projectFileInfo</exception>
        private async Task<string> ComputeProjectBackupPath(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }
            
            if (projectFileInfo == null)
            {
                throw new ArgumentNullException(nameof(projectFileInfo));
            }

            // Backup copies use the same root choice as the working tree, so a project's backups
            // sit beside its working copy under the same root.
            var rootCachePath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value)
                                    ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath()
                                    : StudioBehaviors.CacheRootPathProvider.GetBasePath();

            rootCachePath = Path.Combine(rootCachePath, userCode);
            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.ProjectId.Value);
            rootCachePath = Path.Combine(rootCachePath, ".ProjectCopies");
            // Checks the final item-id\name path before creating anything, so a Name containing
            // ".." cannot leave the .ProjectCopies folder.
            EnsureWithinFolder(rootCachePath,
                Path.Combine(rootCachePath, projectFileInfo.Id.Value.ToString(), projectFileInfo.Name),
                nameof(projectFileInfo));
            Directory.CreateDirectory(rootCachePath);

            var info = new System.IO.DirectoryInfo(rootCachePath);
            // Assigning Attributes replaces all existing attributes of .ProjectCopies with Hidden
            // alone, and this runs on every call.
            info.Attributes = System.IO.FileAttributes.Hidden;

            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.Value.ToString())
                                .ToLongPath();
            Directory.CreateDirectory(rootCachePath);

            var projectPath = await Task.FromResult(Path.Combine(rootCachePath, projectFileInfo.Name));
            return projectPath;
        }

        /// <summary>
        /// Computes the project backup path non async.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectFileInfo">The project file info.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId
        /// or
        /// userCode
        /// or
        /// projectFileInfo</exception>
        private string ComputeProjectBackupPathNonAsync(StudioUserId userId, StudioProjectFileInfo projectFileInfo)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }
            
            if (projectFileInfo == null)
            {
                throw new ArgumentNullException(nameof(projectFileInfo));
            }

            var rootCachePath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value)
                                    ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath()
                                    : StudioBehaviors.CacheRootPathProvider.GetBasePath();

            rootCachePath = Path.Combine(rootCachePath, userCode);
            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.ProjectId.Value);
            rootCachePath = Path.Combine(rootCachePath, ".ProjectCopies");
            EnsureWithinFolder(rootCachePath,
                Path.Combine(rootCachePath, projectFileInfo.Id.Value.ToString(), projectFileInfo.Name),
                nameof(projectFileInfo));
            // The long-path conversion happens on .ProjectCopies here, so the item folder and
            // returned path inherit it. The async version converts only after adding the item id.
            rootCachePath = rootCachePath.ToLongPath();
            Directory.CreateDirectory(rootCachePath);

            var info = new System.IO.DirectoryInfo(rootCachePath);
            info.Attributes = System.IO.FileAttributes.Hidden;

            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.Value.ToString());
            Directory.CreateDirectory(rootCachePath);

            var projectPath = Path.Combine(rootCachePath, projectFileInfo.Name);
            return projectPath;
        }

        public string GetDeletedCopyPath(
            StudioUserId userId,
            StudioProjectFileInfo projectFileInfo)
        {
            return GetPathHelper(userId, projectFileInfo, ".Deleted");
        }

        /// <summary>
        /// Conflict recovery copies use the same layout with ".ConflictRecovery" as the type
        /// segment.
        /// </summary>
        public string GetConflictRecoveryFilePath(
            StudioUserId userId,
            StudioProjectFileInfo projectFileInfo)
        {
            return GetPathHelper(userId, projectFileInfo, ".ConflictRecovery");
        }

        /// <summary>
        /// Gets the path helper.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="projectFileInfo">The project file info.</param>
        /// <param name="pathType"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">userId
        /// or
        /// userCode
        /// or
        /// projectFileInfo</exception>
        private string GetPathHelper(StudioUserId userId,
            StudioProjectFileInfo projectFileInfo,
            string pathType)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            var userCode = StudioBehaviors.GetUserCodeFromUserId(userId);
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ArgumentNullException(nameof(userCode));
            }
            
            if (projectFileInfo == null)
            {
                throw new ArgumentNullException(nameof(projectFileInfo));
            }

            var rootCachePath = StudioBehaviors.UseLegacyCachePath(userCode, projectFileInfo.Id.ProjectId.Value)
                                    ? StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath()
                                    : StudioBehaviors.CacheRootPathProvider.GetBasePath();

            rootCachePath = Path.Combine(rootCachePath, userCode);
            rootCachePath = Path.Combine(rootCachePath, pathType);
            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.ProjectId.Value);
            Directory.CreateDirectory(rootCachePath);

            rootCachePath = Path.Combine(rootCachePath, projectFileInfo.Id.Value.ToString());
            Directory.CreateDirectory(rootCachePath);

            var filePath = Path.Combine(rootCachePath, projectFileInfo.Name);
            // The check is against the item folder, so it constrains only how Name resolves; the
            // id segments are not covered.
            EnsureWithinFolder(rootCachePath, filePath, nameof(projectFileInfo));

            var projectPath = filePath.ToLongPath();
            return projectPath;
        }

        /// <summary>
        /// Throws ArgumentException naming paramName when the candidate does not resolve below the
        /// folder.
        /// </summary>
        private static void EnsureWithinFolder(string folder, string candidate, string paramName)
        {
            // Both paths are made absolute. Exactly one trailing separator is forced onto the
            // folder, so "C:\c\p9" becomes "C:\c\p9\" and a candidate in "C:\c\p90\x" fails the
            // prefix test.
            var folderPath = Path.GetFullPath(folder)
                                 .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                             + Path.DirectorySeparatorChar;
            var candidatePath = Path.GetFullPath(candidate);
            // The comparison ignores case; a candidate equal to the folder itself fails because it
            // lacks the trailing separator.
            if (!candidatePath.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Project item path must stay inside its project folder.", paramName);
            }
        }
    }

    /// <summary>
    /// Derives a ProjectFileState from a server item response; ComputeFileState is virtual so it
    /// can be overridden.
    /// </summary>
    public class ProjectFileStateCalculator
    {
        public virtual ProjectFileState ComputeFileState(API.Model.ProjectItemResponseDto responseDto, StudioUserId userId)
        {
            // Stays Available when the item is neither in a session nor locked.
            var state = ProjectFileState.Available;

            // Session membership wins over locks: a locked item that is in a session reports
            // InSession.
            if (responseDto.InSession)
            {
                state = ProjectFileState.InSession;
            }
            else
            {
                // CheckedOutByMe needs an exact Equals match between the user id's Value and the
                // lock owner email; any other lock yields CheckedOut.
                if (responseDto.IsLocked && userId.Value.Equals(responseDto.LockOwnerEmail))
                {
                    state = ProjectFileState.CheckedOutByMe;
                }
                else if (responseDto.IsLocked)
                {
                    state = ProjectFileState.CheckedOut;
                }
            }

            return state;
        }
    }
}
