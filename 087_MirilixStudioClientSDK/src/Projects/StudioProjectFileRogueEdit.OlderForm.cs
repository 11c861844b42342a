/*
 * Manages one project file's local copies on disk and its checkout through the studio connection.
 * CheckCRC compares a checksum with the file's project copy. Checkout asks the server to check the
 * file out, reloads the item from the server and lets the project build a working copy from it.
 * DiscardChanges either removes the local copies of a file the repository no longer holds by id,
 * or restores the working copy from the project copy. All disk paths come from the shared
 * PathProvider, keyed by a user id and the file info.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Types.Core;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectFileRogueEdit : AStudioProjectFile
    {
        public StudioProjectFileRogueEdit(IStudioProject project, IStudioProjectConnection connection,
            StudioProjectFileInfo fileInfo) : base(project, connection, fileInfo)
        {
        }

        /// <summary>
        /// Returns true only when the given checksum equals the one computed from the project copy;
        /// a missing file yields false instead of an exception.
        /// </summary>
        public override async Task<bool> CheckCRC(StudioCRC crc)
        {
            try
            {
                // Keyed by the connection's user id, whereas the path methods below use
                // Project.UserId.
                string workingCopyFilePath = await this.PathProvider.GetProjectCopyPathFor(this.Connection.UserInfo.Id, this.Info);
                StudioCRC fileCRC = await this.CrcCalculator.Calculate(workingCopyFilePath);
                return crc.Equals(fileCRC);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The guards run in this order: offline mode, already checked out, in a session, then a
        /// missing connection; each throws before any server call is made.
        /// </summary>
        public override async Task<IStudioProjectFile> Checkout(bool ignoreThis)
        {
            if (!this.Project.Online())
            {
                throw new NotSupportedInOfflineModeException();
            }

            if (FileState == ProjectFileState.CheckedOut)
            {
                throw new ProjectItemCheckedOutException();
            }

            if (FileState == ProjectFileState.InSession)
            {
                throw new ProjectItemLockedException();
            }

            if (Connection == null)
            {
                throw new Exception("connection cannot be null");
            }

            GetProjectItemInfoResponseDto itemInfo;
            StudioProjectFileInfo itemInfo2;
            try
            {
                await this.Connection.CheckoutProjectFile(this.Info.Id);
            }
            catch (StudioException ex2)
            {
                // Logs the server failure, then throws the exception the factory maps from its
                // error code, so callers get a typed exception rather than the raw
                // StudioException.
                this.Project.Logger.Error(ex2.Message);
                this.Project.Logger.Error(ex2.StackTrace);
                StudioExceptionFactory studioExceptionFactory = new StudioExceptionFactory();
                throw studioExceptionFactory.GetStudioException(ex2.ErrorCode);
            }
            // Reloads the item after checkout so the new file info reflects the server's current
            // state for this project and user.
            GetProjectItemInfoResponseDto getProjectItemInfoResponseDto = await this.Connection.GetProjectItemInfo(this.Info.Id);
            itemInfo = getProjectItemInfoResponseDto;
            itemInfo2 = new StudioProjectFileInfo(this.Project.Info.Id, this.Connection.UserInfo.Id, itemInfo.Item);

            // The caller receives whatever the project builds for the new info, not this instance.
            IStudioProjectFile result = await this.Project.GetWorkingCopy(itemInfo2);

            return result;
        }

        public override async Task DiscardChanges()
        {
            string workingCopyFilePath = await this.GetWorkingCopyPath();

            // No repository entry for this id means the file is not a tracked project item, so its
            // leftover copies are removed rather than restored.
            if (Project.FileRepository.GetById(new StudioProjectItemId(this.Project.Id, this.Info.Id.Value)) == null)
            {
                string deletedCopyPath = GetDeletedCopyPath();

                if (File.Exists(deletedCopyPath))
                {
                    // Get rid of the backup file and folder.
                    File.SetAttributes(deletedCopyPath, FileAttributes.Normal);
                    // Attributes are reset first because File.Delete throws on a read-only file.
                    File.Delete(deletedCopyPath);

                    DirectoryInfo diBackup = new DirectoryInfo(Path.GetDirectoryName(deletedCopyPath));
                    // The folder is removed only when it is named after the item id, and
                    // non-recursively, so Directory.Delete throws if anything else is still inside
                    // it.
                    if (diBackup.Name == this.Info.Id.Value.ToString())
                    {
                        Directory.Delete(Path.GetDirectoryName(deletedCopyPath), false);
                    }
                }

                // Only delete the working copy if it is not just an existing file in the projects folder.
                if (Project.FileRepository.GetByPath(this.Info.Path) == null && File.Exists(workingCopyFilePath))
                {
                    File.SetAttributes(workingCopyFilePath, FileAttributes.Normal);
                    File.Delete(workingCopyFilePath);
                }
            }
            else
            {
                // Resolves to the same path as GetProjectCopyPath, so discarding restores the
                // working copy from the project copy.
                string projBackupCopyPath = await GetProjectBackupPath();
                if (File.Exists(projBackupCopyPath))
                {
                    // clean up working copy in place
                    if (File.Exists(workingCopyFilePath))
                    {
                        File.SetAttributes(workingCopyFilePath, FileAttributes.Normal);
                        File.Delete(workingCopyFilePath);
                    }

                    // recreate from project backup copy
                    if (File.Exists(projBackupCopyPath))
                    {
                        using (FileStream SourceStream = new FileStream(projBackupCopyPath, FileMode.Open, FileAccess.Read))
                        {
                            // OpenOrCreate does not truncate, so deleting the working copy
                            // beforehand keeps old bytes from remaining past the end of the copied
                            // content.
                            using (FileStream DestinationStream = new FileStream(workingCopyFilePath, FileMode.OpenOrCreate))
                            {
                                await SourceStream.CopyToAsync(DestinationStream);
                            }
                        }

                        // Leaves the restored copy read-only, replacing any other attributes it
                        // had.
                        File.SetAttributes(workingCopyFilePath, FileAttributes.ReadOnly);
                    }
                }
            }
        }

        public override async Task<string> GetProjectCopyPath()
        {
            string path = await this.PathProvider.GetProjectCopyPathFor(this.Project.UserId, this.Info);
            return path;
        }

        /// <summary>
        /// This is the file that DiscardChanges deletes or overwrites.
        /// </summary>
        public override async Task<string> GetWorkingCopyPath()
        {
            string path = await this.PathProvider.GetWorkingCopyPathFor(this.Project.UserId, this.Info);
            return path;
        }

        public override async Task<string> GetProjectBackupPath()
        {
            return await PathProvider.GetProjectCopyPathFor(Project.UserId, Info);
        }
    }
}
