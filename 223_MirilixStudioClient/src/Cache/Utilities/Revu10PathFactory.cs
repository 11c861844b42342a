/*
 * Lays out cache paths where only working copies have a location. Each file goes under
 * LocalAppData\Mirilix Software\StudioProjects, then a folder named by GetUserHash for the email
 * given to the constructor, then the file's GUID, then its name. The backup path is the same path.
 * Every metadata and email-mapping method throws NotSupportedException, so callers cannot ask this
 * layout for them. EnsureInside rejects a file name that would resolve outside its GUID folder.
 */
using System;
using System.IO;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Utilities
{
    public class Revu10PathFactory : PathFactory
    {
        /// <summary>
        /// Fixed per instance, so every working copy path from this factory lands in the same user
        /// folder.
        /// </summary>
        private readonly string m_sUserEmail;

        public Revu10PathFactory(string userEmail)
        {
            m_sUserEmail = userEmail;
        }

        /// <summary>
        /// Gives LocalAppData\Mirilix Software\StudioProjects\&lt;user
        /// hash&gt;\&lt;guid&gt;\&lt;name&gt;. The userCode and projectID parameters are not used.
        /// </summary>
        public override string GetWorkingCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = System.IO.Path.Combine(path, "Mirilix Software");
            path = System.IO.Path.Combine(path, "StudioProjects");
            path = System.IO.Path.Combine(path, GetUserHash(m_sUserEmail));
            // Format "N" writes the GUID as 32 hex digits without hyphens or braces.
            path = System.IO.Path.Combine(path, projectFile.Guid.ToString("N"));
            // The name is joined to the GUID folder and then checked. A name such as ..\other.pdf
            // resolves one level up, fails the check and throws InvalidDataException. Nothing is
            // created on disk here.
            path = EnsureInside(path, System.IO.Path.Combine(path, projectFile.Name));

            return path;
        }

        private static string EnsureInside(string folder, string path)
        {
            // Trailing separators are trimmed so the single separator appended below gives one
            // consistent prefix.
            string fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            string fullPath = System.IO.Path.GetFullPath(path);
            // A match must be the folder itself or begin with the folder plus a separator. Without
            // that separator, folder C:\a\b would also accept C:\a\bc\x. The test ignores case.
            if (!string.Equals(fullPath, fullFolder, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(fullFolder + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format("'{0}' does not lie inside '{1}'.", path, folder));
            }
            // Returns the path as given, not the full form used for the check.
            return path;
        }

        public override string GetBackupCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            // Working and backup copies share one file in this layout.
            return GetWorkingCopyPathFor(userCode, projectID, projectFile);
        }

        public override string CreateAccountMetadataPath(int userCode)
        {
            // This layout has no account metadata; the same holds for each method below that
            // throws.
            throw new NotSupportedException();
        }

        public override string CreateAccountCredentialsMetadataPath(int userCode)
        {
            throw new NotSupportedException();
        }

        public override string ProjectMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string ConfigurationMetadata(int userCode)
        {
            throw new NotSupportedException();
        }

        public override string ProjectPrivilegesMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string ProjectRestrictedUsersMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string ProjectSessionMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string ProjectFolderMetadata(int userCode, string projectID, int itemID)
        {
            throw new NotSupportedException();
        }

        public override string ProjectFileMetadata(int userCode, string projectID, int itemID)
        {
            throw new NotSupportedException();
        }

        public override string PendingChangesMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string ProjectSetMetadata(int userCode)
        {
            throw new NotSupportedException();
        }

        public override string ProjectMemberMetadata(int userCode, string projectID)
        {
            throw new NotSupportedException();
        }

        public override string AccountSessionNodesMetadata(int userCode)
        {
            throw new NotSupportedException();
        }

        public override string MigrationLogPath(int userCode)
        {
            throw new NotSupportedException();
        }

        public override string ProjectItemsDatabase(int userCode, string publicProjectId)
        {
            throw new NotSupportedException();
        }

        public override string GetRootFolder()
        {
            // Parent of the per-user folders that GetWorkingCopyPathFor builds; nothing is created
            // here.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = System.IO.Path.Combine(path, "Mirilix Software");
            path = System.IO.Path.Combine(path, "StudioProjects");

            return path;
        }

        public override bool SupportsPendingChanges()
        {
            // Reports that this layout keeps no pending changes, which matches the throwing
            // PendingChangesMetadata.
            return false;
        }

        public override string GetEmailMapping(string sid)
        {
            throw new NotSupportedException();
        }
    }
}
