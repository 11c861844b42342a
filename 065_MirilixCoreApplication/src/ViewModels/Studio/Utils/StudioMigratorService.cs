/*
 * Copies cached data from an older cache root into the current layout, one step per call, and
 * records each finished step with a hidden marker file in the new root. The first step copies the
 * legacy Users folder to the new root and the legacy server folders to the project cache path.
 * Once the first marker exists, the next call copies server folders from the new root's "2018"
 * subfolder instead, and when both markers exist it does nothing. All copying goes through
 * DirectoryService.ProcessDirectory, which recurses through subfolders and never replaces a file
 * already at the destination.
 */
namespace Mirilix.Core.Application.ViewModels.Studio.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
    using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class StudioMigratorService
    {
        private readonly string _legacyCacheLocation;
        private readonly string _newRootCacheLocation;
        private readonly string _projectCachePath;
        private readonly string _migrated2018FilePath;
        private readonly string _migratedLegacyFilePath;

        private const string SessionFolderName = "Sessions";
        private const string UserFolderName = "Users";
        private const string MigratedFrom2017 = ".migrated";
        private const string MigratedFrom2018 = ".migrated2018";

        /// <summary>
        /// Both marker paths are fixed here from the new root, so the markers always sit directly
        /// in pNewRootLocation.
        /// </summary>
        public StudioMigratorService(string pPreviousRootLocation, string pNewRootLocation, string pProjectCachePath)
        {
            _legacyCacheLocation = pPreviousRootLocation;
            _newRootCacheLocation = pNewRootLocation;
            _projectCachePath = pProjectCachePath;
            _migratedLegacyFilePath = Path.Combine(_newRootCacheLocation, MigratedFrom2017);
            _migrated2018FilePath = Path.Combine(_newRootCacheLocation, MigratedFrom2018);
        }

        /// <summary>
        /// Only one step runs per call, so a cache that has not been migrated at all needs two
        /// calls to reach the final state. The marker is written only after copying returns. If a
        /// copy throws, no marker is written and the next call repeats the step, and files copied
        /// earlier are skipped.
        /// </summary>
        public void MigrateCache()
        {
            string previousCachePath;
            string hiddenFileLocation;

            // migrate everything from pre 2018 to 2018 cache locations
            if (!HasMigrated(_migratedLegacyFilePath))
            {
                previousCachePath = _legacyCacheLocation;
                hiddenFileLocation = _migratedLegacyFilePath;

                CopyUsersFolderContent(previousCachePath, _newRootCacheLocation);
            }
            // additionally make sure everything gets properly migrated from 2018 cache location to the newest
            else if (!HasMigrated(_migrated2018FilePath))
            {
                // Second step: the source is the "2018" subfolder of the new root, and Users is
                // not copied again.
                previousCachePath = Path.Combine(_newRootCacheLocation, "2018");
                hiddenFileLocation = _migrated2018FilePath;
            }
            else
            {
                // already migrated
                return;
            }

            CopyProjectFolderContent(previousCachePath, _projectCachePath);

            // Writing this marker is what moves the next call on to the following step.
            using (File.Create(hiddenFileLocation)) { }
            File.SetAttributes(hiddenFileLocation, FileAttributes.Hidden);
        }

        private bool HasMigrated(string pFilePath)
        {
            return File.Exists(pFilePath);
        }

        /// <summary>
        /// Copies &lt;previous&gt;/Users into &lt;target&gt;/Users recursively without overwriting;
        /// a missing source folder is a no-op.
        /// </summary>
        private void CopyUsersFolderContent(string pPreviousCachePath, string pTargetCachePath)
        {
            string usersPreviousPath = Path.Combine(pPreviousCachePath, UserFolderName);
            string usersTargetPath = Path.Combine(pTargetCachePath, UserFolderName);

            DirectoryService.ProcessDirectory(usersPreviousPath, usersTargetPath, true, DirectoryService.DirectoryAction.CopyFiles);
        }

        /// <summary>
        /// Each qualifying top-level folder is copied to a folder of the same name under the
        /// project cache path, for example &lt;root&gt;/srv1 to &lt;projectCache&gt;/srv1.
        /// </summary>
        private void CopyProjectFolderContent(string pPreviousRootCachePath, string pTargetProjectCachePath)
        {
            var directoriesToCopy = GetServerNameFolders(pPreviousRootCachePath);

            foreach (var directoryInfo in directoriesToCopy)
            {
                DirectoryService.ProcessDirectory(directoryInfo.FullName, Path.Combine(pTargetProjectCachePath, directoryInfo.Name), true, DirectoryService.DirectoryAction.CopyFiles);
            }
        }

        /// <summary>
        /// Picks the immediate subfolders treated as server folders. Sessions, Users, Revu and
        /// Drawings are excluded case-insensitively, as is any name of two characters or fewer, so
        /// "ab" is skipped and "abc" is kept. A missing root gives an empty list.
        /// </summary>
        private List<DirectoryInfo> GetServerNameFolders(string pSourceDirName)
        {

            DirectoryInfo rootCacheFolder = new DirectoryInfo(pSourceDirName);
            if (!rootCacheFolder.Exists)
            {
                return new List<DirectoryInfo>();
            }

            return rootCacheFolder.GetDirectories()
                        .Where(p => !string.Equals(p.Name, SessionFolderName, StringComparison.CurrentCultureIgnoreCase) &&
                                    !string.Equals(p.Name, UserFolderName, StringComparison.CurrentCultureIgnoreCase) &&
                                    !string.Equals(p.Name, "Revu", StringComparison.CurrentCultureIgnoreCase) &&
                                    !string.Equals(p.Name, "Drawings", StringComparison.CurrentCultureIgnoreCase) &&
                                    p.Name.Length > 2)
                        .ToList();
        }

        /// <summary>
        /// Recursive helper that copies or moves a file tree; a missing source folder is a no-op
        /// and destination folders are created as needed.
        /// </summary>
        internal class DirectoryService
        {
            public enum DirectoryAction
            {
                CopyFiles,
                MoveFiles
            }

            // Copies all the files from one directory or directory tree to another location.
            public static void ProcessDirectory(string pSourceDirName, string pDestDirName, bool pCopySubDirs, DirectoryAction pAction)
            {
                DirectoryInfo dir = new DirectoryInfo(pSourceDirName);

                if (!dir.Exists)
                {
                    return;
                }

                // Get the subdirectories for the specified directory.
                DirectoryInfo[] dirs = dir.GetDirectories();
                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(pDestDirName))
                {
                    Directory.CreateDirectory(pDestDirName);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(pDestDirName, file.Name);
                    if (!File.Exists(temppath))
                    {
                        // Do not overwrite content with other pending content.
                        switch (pAction)
                        {
                            case DirectoryAction.CopyFiles:
                                // The false overwrite flag backs up the File.Exists check: if a
                                // file appears between the check and the copy, CopyTo throws
                                // instead of replacing it.
                                file.CopyTo(temppath, false);
                                break;
                            case DirectoryAction.MoveFiles:
                                file.MoveTo(temppath);
                                break;
                        }
                    }
                }

                // If copying subdirectories, copy them and their contents to new location.
                if (!pCopySubDirs)
                {
                    return;
                }

                // Nested calls always pass true, so the whole tree below this folder is processed.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(pDestDirName, subdir.Name);
                    ProcessDirectory(subdir.FullName, temppath, true, pAction);
                }
            }
        }
    }
}
