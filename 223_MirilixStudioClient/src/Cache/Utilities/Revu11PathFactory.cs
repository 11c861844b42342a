/*
 * Lays out a per-user cache under the folder GetBasePath gives, with one subfolder per user code
 * written as at least two digits. Working and backup copies of a file sit in a folder named after
 * the file's ID, with the working copy one level deeper in W. Each metadata path names a file in
 * the user folder or in a project subfolder under it. Each method creates the folders it returns a
 * path into, so callers can open the file straight away. Pending changes are supported; email
 * mapping is not.
 */
using System;
using System.IO;
using SSQL=Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Utilities
{
    public class Revu11PathFactory : PathFactory
    {
        #region PathFactory Members

        public override string GetWorkingCopyPathFor(int userCode, string projectID, SSQL.ProjectFile projectFile)
        {
            int fileID = projectFile.ID;
            string fileName = projectFile.Name;

            string cachePath = GetBasePath();
            // Format "00" pads to two digits: user code 7 gives 07, and 123 stays 123.
            cachePath = Path.Combine(cachePath, userCode.ToString("00"));
            cachePath = Path.Combine(cachePath, fileID.ToString());
            // Keeps the working copy apart from the backup, which sits directly in the file-ID
            // folder.
            cachePath = Path.Combine(cachePath, "W");

            // The check runs before the folder is created, so a name that resolves outside W
            // throws InvalidDataException and leaves nothing on disk.
            string filePath = EnsureInside(cachePath, Path.Combine(cachePath, fileName));

            // Only the folder is created; the returned file may not exist yet.
            Directory.CreateDirectory(cachePath);

            return filePath;
        }

        private static string EnsureInside(string folder, string path)
        {
            // Trailing separators are trimmed so the one separator appended below forms an exact
            // prefix. This keeps a sibling such as ...\12\W2\x from passing as inside ...\12\W.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);
            // Case is ignored, and the folder itself also counts as inside.
            if (!string.Equals(fullPath, fullFolder, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(fullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format("'{0}' does not lie inside '{1}'.", path, folder));
            }
            return path;
        }

        public override string GetBackupCopyPathFor(int userCode, string projectID, SSQL.ProjectFile projectFile)
        {
            int fileID = projectFile.ID;
            string fileName = projectFile.Name;

            string cachePath = GetBasePath();
            cachePath = Path.Combine(cachePath, userCode.ToString("00"));
            cachePath = Path.Combine(cachePath, fileID.ToString());

            // For user code 3, file ID 12 and name A.pdf this gives <base>\03\12\A.pdf, beside the
            // working copy's W folder.
            string filePath = EnsureInside(cachePath, Path.Combine(cachePath, fileName));

            Directory.CreateDirectory(cachePath);

            return filePath;
        }

        public override string CreateAccountMetadataPath(int userCode)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));

            Directory.CreateDirectory(path);

            // Account-level files sit directly in the user folder, while project files use a
            // projectID subfolder instead.
            return Path.Combine(path, "AccountInfo.xml");
        }

        public override string CreateAccountCredentialsMetadataPath(int userCode)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));

            Directory.CreateDirectory(path);

            return Path.Combine(path, "AccountCredentials.xml");
        }

        public override string ProjectMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "Project.xml");
        }

        public override string ConfigurationMetadata(int userCode)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));

            Directory.CreateDirectory(path);

            return Path.Combine(path, "Configurations.xml");
        }

        public override string ProjectPrivilegesMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectPrivileges.xml");
        }

        public override string ProjectRestrictedUsersMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectRestrictedUsers.xml");
        }

        public override string ProjectSessionMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectSessions.xml");
        }

        public override string ProjectFolderMetadata(int userCode, string projectID, int itemID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            // The item ID goes into the name, so item 42 is stored as ProjectFolder.42.xml beside
            // the other files of its project.
            return Path.Combine(path, string.Format("ProjectFolder.{0}.xml", itemID));
        }

        public override string ProjectFileMetadata(int userCode, string projectID, int itemID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, string.Format("ProjectFile.{0}.xml", itemID));
        }

        public override string PendingChangesMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "PendingChanges.xml");
        }

        public override string ProjectSetMetadata(int userCode)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectSet.xml");
        }

        public override string ProjectMemberMetadata(int userCode, string projectID)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectMembers.xml");
        }

        public override string AccountSessionNodesMetadata(int userCode)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));

            Directory.CreateDirectory(path);

            return Path.Combine(path, "AccountSessionNodes.xml");
        }

        public override string MigrationLogPath(int userCode)
        {
            // Builds the same user folder as the other account files, only in one step.
            string path = Path.Combine(GetBasePath(), userCode.ToString("00"));

            Directory.CreateDirectory(path);

            return Path.Combine(path, "MigrationLog.xml");
        }

        public override string ProjectItemsDatabase(int userCode, string publicProjectId)
        {
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, publicProjectId);

            Directory.CreateDirectory(path);

            // The items database shares the project folder with the XML files.
            return Path.Combine(path, "ProjectItems.db");
        }

        public override string GetRootFolder()
        {
            // The root is the base path itself, and user folders sit right under it.
            return GetBasePath();
        }

        public override bool SupportsPendingChanges()
        {
            // This layout keeps pending changes, so PendingChangesMetadata gives a usable path.
            return true;
        }

        public override string GetEmailMapping(string sid)
        {
            // No email mappings exist in this layout, so asking for one throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion

    }
}
