/*
 * Builds the local disk paths of the cache: working copies of project files, hidden per-file
 * backup copies, and per-user XML metadata and database files. Every location lies under
 * LocalApplicationData, and user-specific paths pass through a folder named by the user code with
 * at least two digits. Metadata paths go through GetMetadataFolderFor, which picks between two
 * base folders and creates the hidden metadata folder. Project-level files add a per-project
 * subfolder. Every path method except GetRootFolder creates the directories it returns paths into,
 * and the path methods are virtual.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Utilities
{
    public class PathFactory
    {
        /// <summary>
        /// Chooses between two sibling folders under LocalApplicationData; true gives the alternate
        /// one that GetMetadataFolderFor falls back to. Nothing is created here.
        /// </summary>
        protected string GetBasePath(bool pNewPath = false)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(path, pNewPath ? "Revu" : "Mirilix");
        }

        /// <summary>
        /// Hashes the UTF-16 little-endian bytes of the email with SHA-256 and returns 64 lowercase
        /// hex characters, two per byte. Any difference in case or whitespace changes the result,
        /// and a null email throws.
        /// </summary>
        public string GetUserHash(string userEmail)
        {
            var bytes = Encoding.Unicode.GetBytes(userEmail);

            byte[] hash;
            using (var cryptoTransformSha1 = new SHA256Cng())
            {
                hash = cryptoTransformSha1.ComputeHash(bytes);
            }

            var resultBuilder = new StringBuilder();

            foreach (var b in hash)
            {
                resultBuilder.Append(string.Format("{0:x2}", b));
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Drops the last segment, splitting on forward slashes if any appear and otherwise on
        /// backslashes, so "a\b/c.pdf" gives "a\b". Empty segments are removed, so "/a/b/c.pdf"
        /// gives "a/b" without the leading slash, and a one-segment or empty path gives an empty
        /// string.
        /// </summary>
        public string GetDirectoryName(string path)
        {
            string separator;

            if (path.Contains("/"))
            {
                separator = "/";
            }
            else
            {
                separator = "\\";
            }

            var pathSplit = path.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);

            var withoutFileName = pathSplit.Take(pathSplit.Length - 1).ToArray();

            return string.Join(separator, withoutFileName);
        }

        public string[] GetDirectoryNameSplit(string path)
        {
            // Splits on both separators and drops the last segment: "\Docs/Plans\a.pdf" gives
            // ["Docs", "Plans"]. Empty segments from leading or doubled separators are discarded.
            var pathSplit = path.Split(new[]{@"\", "/"}, StringSplitOptions.RemoveEmptyEntries);

            return pathSplit.Take(pathSplit.Length - 1).ToArray();
        }

        /// <summary>
        /// The result is Mirilix\{userCode as two digits, e.g. 7 -&gt;
        /// "07"}\{projectID}\{folders}\{file}. The folder chain is created on disk before
        /// returning.
        /// </summary>
        public virtual string GetWorkingCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            var filePath   = projectFile.Path;
            // The server path's folders become nested local folders, so "Plans/Level1/a.pdf" lands
            // in Plans\Level1 under the project folder.
            var directorySplit = GetDirectoryNameSplit(filePath);
            var fileName = Path.GetFileName(filePath);

            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            basePath = Path.Combine(basePath, "Mirilix");
            basePath = Path.Combine(basePath, userCode.ToString("00"));
            basePath = Path.Combine(basePath, projectID);

            foreach (var folder in directorySplit)
            {
                basePath = Path.Combine(basePath, folder);
            }

            // CreateDirectory makes every missing folder in the chain and leaves existing ones as
            // they are, so repeated calls return the same path.
            Directory.CreateDirectory(basePath);

            return Path.Combine(basePath, fileName);
        }

        /// <summary>
        /// Backups go under a hidden .ProjectCopies folder, in a subfolder named by file ID. Two
        /// files with the same name but different IDs therefore get separate copies. The final
        /// segment is the file's Name, not its Path.
        /// </summary>
        public virtual string GetBackupCopyPathFor(int userCode, string projectID, ProjectFile projectFile)
        {
            var fileId = projectFile.ID;
            var fileName = projectFile.Name;

            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            basePath = Path.Combine(basePath, "Mirilix");
            basePath = Path.Combine(basePath, userCode.ToString("00"));
            basePath = Path.Combine(basePath, projectID);
            basePath = Path.Combine(basePath, ".ProjectCopies");

            var directoryInfo = Directory.CreateDirectory(basePath);
            // Assigning Hidden replaces the folder's other settable attributes rather than adding
            // to them, and it runs on every call, even when the folder already exists.
            directoryInfo.Attributes    = FileAttributes.Hidden;

            basePath = Path.Combine(basePath, fileId.ToString());

            Directory.CreateDirectory(basePath);

            return Path.Combine(basePath, fileName);
        }

        /// <summary>
        /// Uses this user's metadata folder under the primary base if it already exists, and
        /// otherwise the one under the alternate base. Existing metadata therefore stays where it
        /// is, while a user without any starts under the alternate base. The chosen folder is then
        /// created if needed and marked hidden.
        /// </summary>
        private string GetMetadataFolderFor(int userCode)
        {
            var basePath = GetBasePath();
            basePath = Path.Combine(basePath, userCode.ToString("00"));
            basePath = Path.Combine(basePath, ".Metadata");

            if (!Directory.Exists(basePath))
            {
                basePath = GetBasePath(true);
                basePath = Path.Combine(basePath, userCode.ToString("00"));
                basePath = Path.Combine(basePath, ".Metadata");
            }

            var directoryInfo = Directory.CreateDirectory(basePath);
            directoryInfo.Attributes = FileAttributes.Hidden;

            return basePath;
        }

        public virtual string CreateAccountMetadataPath(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "AccountInfo.xml");
        }

        public virtual string CreateAccountCredentialsMetadataPath(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "AccountCredentials.xml");
        }

        /// <summary>
        /// Project-level files share one subfolder per project ID inside the metadata folder,
        /// created here. Account-level files such as AccountInfo.xml sit directly in the metadata
        /// folder.
        /// </summary>
        public virtual string ProjectMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "Project.xml");
        }

        public virtual string ConfigurationMetadata(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "Configurations.xml");
        }

        public virtual string ProjectPrivilegesMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "ProjectPrivileges.xml");
        }

        public virtual string ProjectRestrictedUsersMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "ProjectRestrictedUsers.xml");
        }

        public virtual string ProjectSessionMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "ProjectSessions.xml");
        }

        /// <summary>
        /// Each folder item gets its own file, so item 12 maps to ProjectFolder.12.xml in the
        /// project's metadata folder.
        /// </summary>
        public virtual string ProjectFolderMetadata(int userCode, string projectID, int itemID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, $"ProjectFolder.{itemID}.xml");
        }

        /// <summary>
        /// Guards the check-then-copy of the items database. The lock belongs to each PathFactory
        /// instance, so it only serializes callers that share the same instance.
        /// </summary>
        private readonly object _lockObj = new object();
        public virtual string ProjectItemsDatabase(int userCode, string publicProjectId)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);
            metadataFolder = Path.Combine(metadataFolder, publicProjectId);
            Directory.CreateDirectory(metadataFolder);
            var oldDbPath = Path.Combine(metadataFolder, "ProjectItems.db");
            var newDbPath = Path.Combine(metadataFolder, "ProjectItems.v2.db");
            // we want to copy instead of move to allow downgrades
            lock (_lockObj)
            {
                // The copy runs only while the old database exists and no v2 file does, so changes
                // made to the old file after v2 exists are not carried over. When neither file
                // exists, the v2 path is returned for the caller to create.
                if (File.Exists(oldDbPath) && !File.Exists(newDbPath))
                {
                    try
                    {
                        // Copy failures are rethrown after any partial v2 file is removed, so a
                        // later call copies again.
                        File.Copy(oldDbPath, newDbPath);
                    }
                    catch
                    {
                        if (File.Exists(newDbPath))
                        {
                            File.Delete(newDbPath);
                        }
                        throw;
                    }
                }
            }

            return newDbPath;
        }

        /// <summary>
        /// Each file item gets its own file, so item 7 maps to ProjectFile.7.xml beside the folder
        /// metadata.
        /// </summary>
        public virtual string ProjectFileMetadata(int userCode, string projectID, int itemID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, $"ProjectFile.{itemID}.xml");
        }

        public virtual string PendingChangesMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "PendingChanges.xml");
        }

        public virtual string ProjectSetMetadata(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "ProjectSet.xml");
        }

        public virtual string ProjectMemberMetadata(int userCode, string projectID)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            metadataFolder = Path.Combine(metadataFolder, projectID);

            Directory.CreateDirectory(metadataFolder);

            return Path.Combine(metadataFolder, "ProjectMembers.xml");
        }

        public virtual string AccountSessionNodesMetadata(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "AccountSessionNodes.xml");
        }

        public virtual string MigrationLogPath(int userCode)
        {
            var metadataFolder = GetMetadataFolderFor(userCode);

            return Path.Combine(metadataFolder, "MigrationLog.log");
        }

        /// <summary>
        /// Returns the primary base folder without creating it, even when this user's metadata is
        /// kept under the alternate base.
        /// </summary>
        public virtual string GetRootFolder()
        {
            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            basePath = Path.Combine(basePath, "Mirilix");
            return basePath;
        }

        /// <summary>
        /// Always true here; because it is virtual, a subclass can return false.
        /// </summary>
        public virtual bool SupportsPendingChanges()
        {
            return true;
        }

        /// <summary>
        /// Email mappings live in a hidden .Emails folder directly under the primary base, shared
        /// by all user codes, with one file per sid value used as the file name.
        /// </summary>
        public virtual string GetEmailMapping(string sid)
        {
            var basePath = GetBasePath();
            basePath = Path.Combine(basePath, ".Emails");
            var directoryInfo = Directory.CreateDirectory(basePath);
            directoryInfo.Attributes    = FileAttributes.Hidden;

            return Path.Combine(basePath, $"{sid}.xml");
        }
    }
}
