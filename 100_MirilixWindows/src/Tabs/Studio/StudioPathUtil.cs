using System;
using System.IO;
using Mirilix.Studio.Client.Cache.Utilities;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Local paths of one user's studio files, keyed by the user code that IUserCodeProvider gives
    /// for a server and e-mail. They follow the cache's layout (PathFactory): one folder per user
    /// code under the cache root, and the server's copies under a hidden .ProjectCopies folder, one
    /// subfolder per file ID. Each method creates the folder of the path it returns; the file itself
    /// may not exist yet.
    /// </summary>
    public static class StudioPathUtil
    {
        private static readonly PathFactory _pathFactory = new PathFactory();

        /// <summary>
        /// The copy the user edits. Keyed by file ID, so a renamed file keeps its folder.
        /// </summary>
        public static string WorkingCopyPath(int pUserCode, int pFileID, string pFileName)
        {
            return PathIn(Path.Combine(UserFolder(pUserCode), pFileID.ToString()), pFileName);
        }

        /// <summary>
        /// The last copy downloaded from the server, kept apart from the working copy so local
        /// edits can be compared with it or discarded.
        /// </summary>
        public static string ProjectCopyPath(int pUserCode, int pFileID, string pFileName)
        {
            var projectCopies = Directory.CreateDirectory(Path.Combine(UserFolder(pUserCode), ".ProjectCopies"));
            projectCopies.Attributes = FileAttributes.Hidden;

            return PathIn(Path.Combine(projectCopies.FullName, pFileID.ToString()), pFileName);
        }

        /// <summary>
        /// A transfer's temporary file, named by the item's GUID without dashes.
        /// </summary>
        public static string TempFilePath(int pUserCode, Guid pGuid)
        {
            return PathIn(Path.Combine(UserFolder(pUserCode), ".Temp"), pGuid.ToString("N"));
        }

        /// <summary>
        /// The log the cache migration writes, in the user's metadata folder.
        /// </summary>
        public static string MigrationLogPath(int pUserCode)
        {
            return _pathFactory.MigrationLogPath(pUserCode);
        }

        private static string UserFolder(int pUserCode)
        {
            return Path.Combine(_pathFactory.GetRootFolder(), pUserCode.ToString("00"));
        }

        private static string PathIn(string pFolder, string pFileName)
        {
            Directory.CreateDirectory(pFolder);
            return Path.Combine(pFolder, pFileName);
        }
    }
}
