/*
 * Manages the two local copies kept for each project file at paths supplied by the injected path
 * provider: a project copy that is kept read-only and a working copy that is kept writable. Every
 * replace, extract and delete step first resets the target's attributes to Normal, because
 * File.Delete fails on a read-only file. DeleteProjectFile removes both copies and then publishes
 * an event carrying both paths. Folder renames take two calls: BeginRenameFolder moves the folder
 * to a hidden, GUID-named sibling and returns that path, which must then be passed to
 * EndRenameFolder as the key.
 */
using System;
using System.IO;

namespace Mirilix.Studio.Client.Projects.Services
{
    public class HierarchicalProjectFileSystem : IStudioProjectFileSystem
    {
        /// <summary>
        /// Every path this class uses comes from this provider.
        /// </summary>
        private readonly IProjectPathProvider m_oProjectPathProvider;

        #region Constructors
        public HierarchicalProjectFileSystem(IProjectPathProvider pProjectPathProvider)
        {
            m_oProjectPathProvider = pProjectPathProvider;
        }
        #endregion

        #region IFileSystem
        public Boolean IsWorkingCopyReady(IStudioProjectFile pProjectFile)
        {
            String lWorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            // File.Exists also returns false for a null or invalid path and when the caller lacks
            // permission, so false does not always mean the file is missing.
            return File.Exists(lWorkingCopyPath);
        }

        public Boolean IsProjectCopyReady(IStudioProjectFile pProjectFile)
        {
            String lProjectCopyPath = m_oProjectPathProvider.GetProjectCopyPathFor(pProjectFile);

            return File.Exists(lProjectCopyPath);
        }

        /// <summary>
        /// After this call, the project copy holds the working copy's content and is read-only.
        /// </summary>
        public void ReplaceProjectCopyWithWorkingCopy(IStudioProjectFile pProjectFile)
        {
            String lWorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            ReplaceProjectCopyWithSpecifiedPath(pProjectFile, lWorkingCopyPath);
        }

        public void ReplaceWorkingCopyWithProjectCopy(IStudioProjectFile pProjectFile)
        {
            String lProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

            ReplaceWorkingCopyWithSpecifiedPath(pProjectFile, lProjectCopyPath);
        }

        public void ReplaceProjectCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, String pPath)
        {
            String lProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

            // Skipped when the source already is the project copy, because deleting the target
            // first would destroy the source. The check is exact string equality.
            if(lProjectCopyPath != pPath)
            {
                if(File.Exists(lProjectCopyPath))
                {
                    // The project copy is normally read-only, and File.Delete throws on read-only
                    // files, so the attribute is cleared first.
                    File.SetAttributes(lProjectCopyPath, FileAttributes.Normal);

                    File.Delete(lProjectCopyPath);
                }

                // No overwrite flag is passed. This works only because any existing target was
                // deleted above, and it throws if pPath does not exist.
                File.Copy(pPath, lProjectCopyPath);

                // Sets ReadOnly as the only attribute, replacing whatever the copied file carried.
                File.SetAttributes(lProjectCopyPath, FileAttributes.ReadOnly);
            }
        }

        public void ReplaceWorkingCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, String pPath)
        {
            String lWorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            if(lWorkingCopyPath != pPath)
            {
                if(File.Exists(lWorkingCopyPath))
                {
                    File.SetAttributes(lWorkingCopyPath, FileAttributes.Normal);

                    File.Delete(lWorkingCopyPath);
                }

                File.Copy(pPath, lWorkingCopyPath);
            }

            // Runs even when no copy was made, so the working copy ends writable in both cases. A
            // copy taken from the read-only project copy would otherwise keep that attribute,
            // since File.Copy carries the source's attributes over.
            if(File.Exists(lWorkingCopyPath))
            {
                File.SetAttributes(lWorkingCopyPath, FileAttributes.Normal);
            }
        }

        /// <summary>
        /// Overwrites any file already at pPath. The extracted file is left writable even though
        /// its source is read-only.
        /// </summary>
        public void ExtractProjectCopyToSpecifiedPath(IStudioProjectFile pProjectFile, String pPath)
        {
            String lFilePath = GetProjectCopyPathFor(pProjectFile);

            if(File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);

                File.Delete(pPath);
            }

            // Throws if the project copy does not exist. Because the target was already deleted
            // above, any old file at pPath is lost in that case.
            File.Copy(lFilePath, pPath);

            File.SetAttributes(pPath, FileAttributes.Normal);
        }

        public void ExtractWorkingCopyToSpecifiedPath(IStudioProjectFile pProjectFile, String pPath)
        {
            String lFilePath = GetWorkingCopyPathFor(pProjectFile);

            if(File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);

                File.Delete(pPath);
            }

            File.Copy(lFilePath, pPath);

            File.SetAttributes(pPath, FileAttributes.Normal);
        }

        public void DeleteProjectCopy(IStudioProjectFile pProjectFile)
        {
            String lFilePath = GetProjectCopyPathFor(pProjectFile);

            if(File.Exists(lFilePath))
            {
                File.SetAttributes(lFilePath, FileAttributes.Normal);

                File.Delete(lFilePath);
            }
        }

        public void DeleteWorkingCopy(IStudioProjectFile pProjectFile)
        {
            String lFilePath = GetWorkingCopyPathFor(pProjectFile);

            if(File.Exists(lFilePath))
            {
                File.SetAttributes(lFilePath, FileAttributes.Normal);

                File.Delete(lFilePath);
            }
        }

        /// <summary>
        /// Missing copies are not an error, since both delete steps check for the file first. The
        /// event is published whether or not either file existed.
        /// </summary>
        public void DeleteProjectFile(IStudioProjectFile pProjectFile)
        {
            DeleteProjectCopy(pProjectFile);

            DeleteWorkingCopy(pProjectFile);

            String lProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

            String lWorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            StudioEventPublisher.Instance.PublishProjectFileCacheItemDeletedEvent(
                new ProjectFileCacheItemDeletedEventArgs(lProjectCopyPath, lWorkingCopyPath)
            );
        }

        /// <summary>
        /// Sets ReadOnly as the only attribute, dropping others such as Hidden. Nothing happens if
        /// the file is missing.
        /// </summary>
        public void ApplyProjectCopyFileAttributesTo(String pPath)
        {
            if(File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.ReadOnly);
            }
        }

        public void ApplyProjectCopyFileAttributesTo(IStudioProjectFile pProjectFile)
        {
            String lProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

            ApplyProjectCopyFileAttributesTo(lProjectCopyPath);
        }

        /// <summary>
        /// Does nothing when the file is missing, so it is safe to call before a working copy is
        /// created.
        /// </summary>
        public void ApplyWorkingCopyFileAttributesTo(String pPath)
        {
            if(File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);
            }
        }

        public void ApplyWorkingCopyFileAttributesTo(IStudioProjectFile pProjectFile)
        {
            String lWorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            ApplyWorkingCopyFileAttributesTo(lWorkingCopyPath);
        }

        public String GetActiveCopyPathFor(IStudioProjectFile pProjectFile)
        {
            return m_oProjectPathProvider.GetActiveCopyPathFor(pProjectFile);
        }

        public String GetWorkingCopyPathFor(IStudioProjectFile pProjectFile)
        {
            return m_oProjectPathProvider.GetWorkingCopyPathFor(pProjectFile);
        }

        public String GetProjectCopyPathFor(IStudioProjectFile pProjectFile)
        {
            return m_oProjectPathProvider.GetProjectCopyPathFor(pProjectFile);
        }

        /// <summary>
        /// Any other file at the target is replaced; the source must exist or SetAttributes
        /// throws.
        /// </summary>
        public void RenameFile(String pPreviousPath, String pDesiredPath)
        {
            // The full-path, case-insensitive comparison stops the delete when both names point to
            // the same file. For example, "C:\a\x.txt" and "c:\A\.\x.txt" refer to one file, and
            // deleting it would remove the source.
            if(File.Exists(pDesiredPath) &&
               !String.Equals(Path.GetFullPath(pPreviousPath), Path.GetFullPath(pDesiredPath), StringComparison.OrdinalIgnoreCase))
            {
                File.SetAttributes(pDesiredPath, FileAttributes.Normal);

                File.Delete(pDesiredPath);
            }

            // Clears the source's attributes, so the moved file ends up writable even if it was a
            // read-only project copy.
            File.SetAttributes(pPreviousPath, FileAttributes.Normal);

            File.Move(pPreviousPath, pDesiredPath);
        }

        public void OpenWorkingCopy(IProjectFileToken pProjectFileToken, Boolean pPrepareWorkingCopy)
        {
        }

        public void OpenProjectCopy(IProjectFileToken pProjectFileToken)
        {
        }

        public void CheckOut(IProjectFileToken pProjectFileToken, Boolean pPrepareWorkingCopy)
        {
        }

        public void CheckIn(IProjectFileToken pProjectFileToken)
        {
        }

        public void DiscardChanges(IProjectFileToken pProjectFileToken)
        {
        }

        public void EditOffline(IProjectFileToken pProjectFileToken)
        {
        }

        public void ReplaceFile(IProjectFileToken pProjectFileToken, String pPath)
        {
        }

        public void RevertChanges(IProjectFileToken pProjectFileToken)
        {
        }

        public void Sync(IProjectFileToken pProjectFileToken)
        {
        }

        public void UndoCheckOut(IProjectFileToken pProjectFileToken)
        {
        }

        /// <summary>
        /// For example, "C:\p\Docs" is moved to "C:\p\" followed by a new GUID, and that path is
        /// returned. The folder stays there, hidden, until EndRenameFolder is called with the same
        /// path.
        /// </summary>
        public String BeginRenameFolder(String pFolderPath)
        {
            Guid lFolderKey = Guid.NewGuid();

            String lFolderDirName = Path.GetDirectoryName(pFolderPath);

            String lNewFolderPath = Path.Combine(lFolderDirName, lFolderKey.ToString());

            Directory.Move(pFolderPath, lNewFolderPath);

            DirectoryInfo lFolderDirInfo = new DirectoryInfo(lNewFolderPath);

            // Assigning Hidden replaces all of the folder's other attributes.
            lFolderDirInfo.Attributes = FileAttributes.Hidden;

            return lNewFolderPath;
        }

        /// <summary>
        /// pFolderKey must be the path returned by BeginRenameFolder. The folder is moved to
        /// pDesiredName under the same parent, and Directory.Move throws if that name already
        /// exists.
        /// </summary>
        public void EndRenameFolder(String pFolderKey, String pDesiredName)
        {
            String lFolderDirName = Path.GetDirectoryName(pFolderKey);

            String lNewFolderPath = Path.Combine(lFolderDirName, pDesiredName);

            Directory.Move(pFolderKey, lNewFolderPath);

            DirectoryInfo lFolderDirInfo = new DirectoryInfo(lNewFolderPath);

            lFolderDirInfo.Attributes = FileAttributes.Normal;
        }
        #endregion

        #region IStudioFileSystem
        /// <summary>
        /// Folder overload; the path comes from the provider just as it does for files.
        /// </summary>
        public String GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
        {
            return m_oProjectPathProvider.GetWorkingCopyPathFor(targetFolder);
        }
        #endregion
    }
}
