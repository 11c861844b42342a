namespace Mirilix.Studio.Client.Projects
{
    using Cache;
    using Cache.Metadata;
    using SDK;
    using System;
    using System.IO;
    using System.Linq;
    using IHostnameProvider = Mirilix.Studio.Client.Cache.IHostnameProvider;

    /// <summary>
    /// A PathProvider that produces paths to active files in the hierarchy normally presented in the File
    /// Explorer (e.g. <c>LocalStudioProjectRoot\{user}\{project}\{directory}\{file}</c>.
    /// If a file exists both locally and remotely, the local version will be returned.  Backup copies of local
    /// changes must reside in the <em>ProjectCopies</em> folder.
    /// </summary>
    /// <seealso cref="Mirilix.Studio.Client.Projects.IProjectPathProvider" />
    public class HierarchicalPathProvider : IProjectPathProvider
    {
        /// <summary>
        /// The IPendingChangesService instance for this instance
        /// to use.
        /// </summary>
        private readonly IPendingChangesService m_oPendingChangesService;

        /// <summary>
        /// The IUserCodeProvider instance for this instance
        /// to use.
        /// </summary>
        private readonly IUserCodeProvider m_oUserCodeProvider;

        /// <summary>
        /// The ICredentialsProvider instance for this instance
        /// to use.
        /// </summary>
        private readonly ICredentialsProvider m_oCredentialsProvider;

        /// <summary>
        /// The IHostnameProvider instance for this instance
        /// to use.
        /// </summary>
        private readonly IHostnameProvider m_oHostnameProvider;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="pPendingChangesService">
        /// The value to which <c>IPendingChangesService PendingChangesService</c>
        /// will be set.
        /// </param>
        /// <param name="pUserCodeProvider">
        /// The value to which <c>IUserCodeProvider UserCodeProvider</c> will be set.
        /// </param>
        /// <param name="pCredentialsProvider">
        /// The value to which <c>ICredentialsProvider CredentialsProvider</c> will be set.
        /// </param>
        /// <param name="pHostnameProvider">
        /// The value to which <c>IHostnameProvider HostnameProvider</c> will be set.
        /// </param>
        public HierarchicalPathProvider(IPendingChangesService pPendingChangesService, IUserCodeProvider pUserCodeProvider,
            ICredentialsProvider pCredentialsProvider, IHostnameProvider pHostnameProvider)
        {
            m_oPendingChangesService = pPendingChangesService;
            m_oUserCodeProvider = pUserCodeProvider;
            m_oCredentialsProvider = pCredentialsProvider;
            m_oHostnameProvider = pHostnameProvider;
        }

        /// <summary>
        /// Determines whether the file has a pending change.
        /// </summary>
        /// <param name="targetFile">The target file.</param>
        /// <returns>
        ///   <c>true</c> if the file has a pending change; otherwise, <c>false</c>.
        /// </returns>
        private bool HasPendingChange(IStudioProjectFile targetFile)
        {
            // A null result means the file has no unsent change.
            PendingChangeItemMetadata pendingChange = m_oPendingChangesService.GetPendingChange(targetFile.ID);
            return pendingChange != null;
        }

        /// <summary>
        /// Gets the active copy path for the <paramref name="targetFile"/>.
        /// Files that we have a checkout of, will always return the working copy
        /// version.
        /// </summary>
        /// <param name="targetFile">The studio file to get path for</param>
        /// <returns>The path to the file</returns>
        public string GetActiveCopyPathFor(IStudioProjectFile targetFile)
        {
            // checked out by me, use the working copy
            if (targetFile.State == ProjectFileState.CheckedOutByMe)
            {
                // Checkout is tested first. A checked-out file reads the working copy whether or
                // not a pending change exists.
                return GetWorkingCopyPathFor(targetFile);
            }

            // there is a pending change I was trying to do
            if (HasPendingChange(targetFile))
            {
                // read the working copy
                return GetWorkingCopyPathFor(targetFile);
            }

            // fall back to review copy.
            return GetProjectCopyPathFor(targetFile);
        }

        /// <summary>
        /// Gets the working copy path; is the full path to the <paramref name="targetFile"/>.
        /// </summary>
        /// <param name="targetFile">The studio file to get path for</param>
        /// <returns>The path to the file</returns>
        public string GetWorkingCopyPathFor(IStudioProjectFile targetFile)
        {
            PendingChangeItemMetadata pendingChange = m_oPendingChangesService.GetPendingChange(targetFile.ID);
            string localPath = targetFile.Path;
            // A pending change with an original URI takes its location from that URI instead of
            // the file's current Path.
            if (pendingChange != null && !string.IsNullOrEmpty(pendingChange.OriginalURI))
            {
                // path in OriginalURI is URI-escaped. so we have to unescape the name.
                string uriString = Uri.EscapeUriString(pendingChange.OriginalURI);
                string[] components = uriString.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                // The first three non-empty segments are dropped and the rest form a rooted path.
                // For example, segments "s/p/f/a/b.txt" give "/a/b.txt".
                components = components.Skip(3).ToArray();                 // skip server path, project ID, and folder ID
                string targetPath = "/" + string.Join("/", components);
                // Escapes such as "%20" become their characters, so the local name matches the
                // name the user sees.
                targetPath = Uri.UnescapeDataString(targetPath);
                localPath = targetPath;
            }

            // The user code depends on both the host name and the email, so each signed-in user
            // gets a separate tree under the same app data folder.
            int userCode = m_oUserCodeProvider.GetUserCodeFor(m_oHostnameProvider.DisplayHostname, m_oCredentialsProvider.Email);
            return ComputeWorkingTreePath(userCode, targetFile.Project.PublicID, localPath);
        }

        /// <summary>
        /// Gets the working copy path for a folder; is the full path to the <paramref name="targetFolder"/>.
        /// </summary>
        /// <param name="targetFolder">The IStudioProjectFolder to get the working copy for</param>
        /// <returns>The path to the folder</returns>
        public string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
        {
            int userCode = m_oUserCodeProvider.GetUserCodeFor(m_oHostnameProvider.DisplayHostname, m_oCredentialsProvider.Email);
            // Folders use their Path directly, because the pending-change lookup applies only to
            // files.
            return ComputeWorkingTreePath(userCode, targetFolder.Project.PublicID, targetFolder.Path);
        }

        /// <summary>
        /// Gets the project copy path for the <paramref name="targetFile"/>, this is where the remote file is
        /// copied to when we get a checkout.  If there is a pending change for the file, we should prefer
        /// that copy.
        /// </summary>
        /// <param name="targetFile">The studio file to get</param>
        /// <returns>The path to the file</returns>
        public string GetProjectCopyPathFor(IStudioProjectFile targetFile)
        {
            PendingChangeItemMetadata pendingChange = m_oPendingChangesService.GetPendingChange(targetFile.ID);

            int userCode = m_oUserCodeProvider.GetUserCodeFor(m_oHostnameProvider.DisplayHostname, m_oCredentialsProvider.Email);

            // there is a pending change, use its value.
            if (pendingChange != null)
            {
                // The pending change's own ID and Name are used rather than the file's, so its
                // backup is found even if the file's current name differs.
                return ComputeProjectBackupPath(userCode, targetFile.Project.PublicID, pendingChange.ID, pendingChange.Name);
            }

            // A checked-out file without a pending change keeps its project copy in the hidden
            // backup folder, while the working tree holds the editable copy.
            if (targetFile.State == ProjectFileState.CheckedOutByMe)
            {
                return ComputeProjectBackupPath(userCode, targetFile.Project.PublicID, targetFile.ID, targetFile.Name);
            }

            // A file that is not checked out and has no pending change has only one local copy, so
            // the project copy is the working tree path.
            return ComputeWorkingTreePath(userCode, targetFile.Project.PublicID, targetFile.Path);
        }

        /// <summary>
        /// Gets the backup path for the <paramref name="targetFile"/> in the project copies folder.
        /// </summary>
        /// <param name="targetFile">The studio file to get path for</param>
        /// <returns>The path to the file</returns>
        public string GetProjectCopyBackupPathFor(IStudioProjectFile targetFile)
        {
            int userCode = m_oUserCodeProvider.GetUserCodeFor(m_oHostnameProvider.DisplayHostname, m_oCredentialsProvider.Email);
            // This always uses the file's own ID and Name and ignores any pending change, unlike
            // GetProjectCopyPathFor.
            return ComputeProjectBackupPath(userCode, targetFile.Project.PublicID, targetFile.ID, targetFile.Name);
        }

        /// <summary>
        /// Computes the working path for the given parameters. Works for regular files and folders
        /// </summary>
        /// <param name="userCode">The user code.</param>
        /// <param name="projectID">The project ID.</param>
        /// <param name="hierarchyPath">The hierarchy path.</param>
        /// <returns>The path</returns>
        private string ComputeWorkingTreePath(int userCode, string projectID, string hierarchyPath)
        {
            // Empty entries are dropped so leading or doubled backslashes add no empty folder
            // segments.
            string[] hierarchyFolders = Path.GetDirectoryName(hierarchyPath).Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
            string fileName = Path.GetFileName(hierarchyPath);

            string fullPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            fullPath = Path.Combine(fullPath, "Mirilix");
            // The code is padded to at least two digits: 7 gives "07" and 123 stays "123".
            fullPath = Path.Combine(fullPath, userCode.ToString("00"));
            fullPath = Path.Combine(fullPath, projectID);
            string projectRoot = fullPath;
            foreach (string folder in hierarchyFolders)
            {
                fullPath = Path.Combine(fullPath, folder);
            }
            string filePath = Path.Combine(fullPath, fileName);
            // Both checks run before any folder is created, so a hierarchy path with ".." segments
            // throws instead of leaving folders outside the project root.
            EnsureWithinFolder(projectRoot, fullPath);
            EnsureWithinFolder(projectRoot, filePath);
            // Only the containing folder is created here. The file itself is left for the caller
            // to write, and an existing folder is not an error.
            Directory.CreateDirectory(fullPath);
            fullPath = filePath;

            return fullPath;
        }

        /// <summary>
        /// Throws if <paramref name="candidatePath"/> does not resolve to <paramref name="baseFolder"/> or a location below it.
        /// </summary>
        /// <param name="baseFolder">The folder the path must stay within.</param>
        /// <param name="candidatePath">The path to check.</param>
        private static void EnsureWithinFolder(string baseFolder, string candidatePath)
        {
            // Trailing separators are trimmed so "C:\x\proj\" and "C:\x\proj" compare equal. The
            // comparison ignores case because Windows paths are case-insensitive.
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(candidatePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The root is matched with a separator appended, so a sibling such as "...\proj2" does
            // not pass as lying inside "...\proj".
            if (!string.Equals(full, root, StringComparison.OrdinalIgnoreCase) &&
                !full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The path lies outside the project folder.");
            }
        }

        /// <summary>
        /// Computes the hidden path for the given parameters.
        /// </summary>
        /// <param name="userCode">The user code.</param>
        /// <param name="projectID">The project ID.</param>
        /// <param name="projectFileId">The project file id.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        /// <returns>The path</returns>
        private string ComputeProjectBackupPath(int userCode, string projectID, int projectFileId, string projectFileName)
        {
            string fullPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            fullPath = Path.Combine(fullPath, "Mirilix");
            fullPath = Path.Combine(fullPath, userCode.ToString("00"));
            fullPath = Path.Combine(fullPath, projectID);
            fullPath = Path.Combine(fullPath, ".ProjectCopies");
            // The backup root is created on demand, and an existing folder is not an error.
            DirectoryInfo directoryInfo= Directory.CreateDirectory(fullPath);
            // This sets the attributes to Hidden alone, replacing any others, and it runs on every
            // call.
            directoryInfo.Attributes = FileAttributes.Hidden;

            // Each file gets its own subfolder keyed by ID, so files with the same name in
            // different folders do not collide.
            fullPath = Path.Combine(fullPath, projectFileId.ToString());
            string filePath = Path.Combine(fullPath, projectFileName);
            // The file name is checked against its own per-file folder, so a name containing ".."
            // or a separator throws before that folder is created.
            EnsureWithinFolder(fullPath, filePath);
            Directory.CreateDirectory(fullPath);
            fullPath = filePath;

            return fullPath;
        }
    }
}
