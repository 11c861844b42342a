/*
 * Builds every cache path from a user code formatted as at least two digits. Working copies are
 * rooted at LocalAppData\Mirilix and follow the file's server path. Backups go to a hidden
 * .ProjectCopies folder inside each project folder, metadata goes to a hidden .Metadata folder per
 * user under GetBasePath, and email mappings go to a hidden .Emails folder shared by all users.
 * Each method creates the folders on the way to the path it returns. The two copy paths pass
 * EnsureInside, so a path or name cannot leave its project or file-ID folder.
 */
using System;
using System.IO;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Utilities
{
    /// <summary>
    /// Layout in which working copies mirror the server folder tree under
    /// LocalAppData\Mirilix\&lt;code&gt;\&lt;project&gt;, and metadata lives in hidden per-user
    /// folders.
    /// </summary>
    public class Revu12PathFactory : PathFactory
    {
        public override string GetWorkingCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            string path = projectFile.Path;
            // GetDirectoryNameSplit comes from the base class. Its parts become nested folders
            // below the project folder, and the file name is taken from the same path.
            string[] pathAttributes = GetDirectoryNameSplit(path);
            string filename = Path.GetFileName(path);
            
            string result = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            result = Path.Combine(result, "Mirilix");
            // Format "00" pads the user code to two digits, so code 3 gives 03.
            result = Path.Combine(result, userCode.ToString("00"));
            result = Path.Combine(result, projectID);
            // Kept as the bound that both checks below test against.
            string projectFolder = result;

            // If the split gives Plans and Level1 for file A.pdf, with code 3 and project P1, the
            // folder becomes LocalAppData\Mirilix\03\P1\Plans\Level1 and the file path ends in
            // \A.pdf.
            foreach(string pathAttribute in pathAttributes)
            {
                result = Path.Combine(result, pathAttribute);
            }

            // Only the throw matters here: a folder part that resolves above the project folder
            // stops the call before anything is created. The return value is discarded.
            EnsureInside(projectFolder, result);
            // The file name is checked too, since a name with its own .. could leave the project
            // folder even when the folders stay inside.
            string filePath = EnsureInside(projectFolder, Path.Combine(result, filename));

            // Creates the whole mirrored folder chain, but not the file.
            Directory.CreateDirectory(result);

            result = filePath;

            return result;
        }

        private static string EnsureInside(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);
            // Passes when the full path equals the folder or starts with it plus a separator,
            // ignoring case. The appended separator keeps a sibling like ...\P10\x from passing as
            // inside ...\P1.
            if (!string.Equals(fullPath, fullFolder, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(fullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format("'{0}' does not lie inside '{1}'.", path, folder));
            }
            return path;
        }

        public override string GetBackupCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            int fileID = projectFile.ID;
            string fileName = projectFile.Name;
            
            string cachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            cachePath = Path.Combine(cachePath, "Mirilix");
            cachePath = Path.Combine(cachePath, userCode.ToString("00"));
            cachePath = Path.Combine(cachePath, projectID);
            cachePath = Path.Combine(cachePath, ".ProjectCopies");

            // CreateDirectory returns the folder's DirectoryInfo even when the folder already
            // exists, so the attribute is set on every call.
            DirectoryInfo directory = Directory.CreateDirectory(cachePath);
            // Assigning Hidden replaces the folder's attribute set rather than adding to it.
            directory.Attributes = FileAttributes.Hidden;

            // Each backup gets its own file-ID folder, for example
            // ...\03\P1\.ProjectCopies\12\A.pdf for file 12.
            cachePath = Path.Combine(cachePath, fileID.ToString());

            string filePath = EnsureInside(cachePath, Path.Combine(cachePath, fileName));

            Directory.CreateDirectory(cachePath);

            return filePath;
        }

        private string GetMetadataFolderFor(int userCode)
        {
            // Unlike the copy paths, metadata is rooted at GetBasePath and not at
            // LocalAppData\Mirilix directly.
            string path = GetBasePath();
            path = Path.Combine(path, userCode.ToString("00"));
            path = Path.Combine(path, ".Metadata");

            DirectoryInfo directory = Directory.CreateDirectory(path);
            // Reapplied on every call, since each metadata path method goes through here.
            directory.Attributes = FileAttributes.Hidden;

            return path;
        }

        public override string CreateAccountMetadataPath(int userCode)
        {
            string metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "AccountInfo.xml");
        }

        public override string CreateAccountCredentialsMetadataPath(int userCode)
        {
            string metadataFolder = GetMetadataFolderFor(userCode);
            
            return Path.Combine(metadataFolder, "AccountCredentials.xml");
        }

        public override string ProjectMetadata(int userCode, string projectID)
        {
            // Project files get a projectID subfolder inside the hidden .Metadata folder; that
            // subfolder is not itself marked hidden.
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "Project.xml");
        }

        public override string ConfigurationMetadata(int userCode)
        {
            string metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "Configurations.xml");
        }

        public override string ProjectPrivilegesMetadata(int userCode, string projectID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectPrivileges.xml");
        }

        public override string ProjectRestrictedUsersMetadata(int userCode, string projectID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectRestrictedUsers.xml");
        }

        public override string ProjectSessionMetadata(int userCode, string projectID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectSessions.xml");
        }

        public override string ProjectFolderMetadata(int userCode, string projectID, int itemID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            // The item ID goes into the file name, so item 42 is ProjectFolder.42.xml.
            return Path.Combine(path, string.Format("ProjectFolder.{0}.xml", itemID));
        }

        public override string ProjectItemsDatabase(int userCode, string publicProjectId)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, publicProjectId);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectItems.db");
        }

        public override string ProjectFileMetadata(int userCode, string projectID, int itemID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, string.Format("ProjectFile.{0}.xml", itemID));
        }

        public override string PendingChangesMetadata(int userCode, string projectID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "PendingChanges.xml");
        }

        public override string ProjectSetMetadata(int userCode)
        {
            string metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "ProjectSet.xml");            
        }

        public override string ProjectMemberMetadata(int userCode, string projectID)
        {
            string path = GetMetadataFolderFor(userCode);
            path = Path.Combine(path, projectID);

            Directory.CreateDirectory(path);

            return Path.Combine(path, "ProjectMembers.xml");
        }

        public override string AccountSessionNodesMetadata(int userCode)
        {
            string metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "AccountSessionNodes.xml");
        }

        public override string MigrationLogPath(int userCode)
        {
            string path = GetMetadataFolderFor(userCode);

            // Here the migration log has a .log extension and sits in .Metadata.
            return Path.Combine(path, "MigrationLog.log");
        }

        public override string GetRootFolder()
        {
            string rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // The same root that working copies are built under; nothing is created here.
            return Path.Combine(rootFolder, "Mirilix");
        }

        public override bool SupportsPendingChanges()
        {
            return true;
        }

        public override string GetEmailMapping(string sid)
        {
            // Email mappings are not kept per user code: they sit beside the user folders under
            // GetBasePath, one <sid>.xml file for each sid.
            string emailPath = GetBasePath();
            emailPath = Path.Combine(emailPath, ".Emails");

            DirectoryInfo directory = Directory.CreateDirectory(emailPath);
            directory.Attributes = FileAttributes.Hidden;

            return Path.Combine(emailPath, string.Format("{0}.xml", sid));
        }
    }
}
