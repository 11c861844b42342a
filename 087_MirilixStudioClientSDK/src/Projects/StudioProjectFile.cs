using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.FileSystem;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Projects
{
    using Mirilix.Studio.API.Model;
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;

    /// <summary>
    /// Provides information about, and exposes operations to operate on a Studio project item that is a file.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("StudioProjectFile Id:{Info.Id.Value},RevisionID:{Info.RevisionID},Status:{Info.Status},Name:{Info.Name},Path:{Info.Path}")]
    public class StudioProjectFile : AStudioProjectFile
    {
        public StudioProjectFile(IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo)
        : base(project, connection, fileInfo)
        {
        }

        /// <summary>
        /// Uploads a file and checks it into a project item in a Studio project.
        /// </summary>
        /// <param name="isMajorRevision">A boolean value indicating whether this is a major or minor revision.
        /// 'True' indicates a major version update while 'False' indicates a minor version update.</param>
        /// <param name="comment">A comment that describes the change, or updates, to a file that is either being updated or being uploaded for the first time to a Studio project.</param>
        /// <param name="cancelToken">A cancellation token that can be used to cancel the operation.</param>
        /// <param name="timeout">The amount of time to wait for the file to checkin.</param>
        /// <returns>A task that represents the asynchronous file checkin operation.</returns>
        public override Task Checkin(bool isMajorRevision, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uploads a file and checks it into a project item in a Studio project.
        /// </summary>
        /// <param name="isMajorRevision">A boolean value indicating whether this is a major or minor revision.
        /// 'True' indicates a major version update while 'False' indicates a minor version update.</param>
        /// <param name="workingCopyStream">The stream version of the underlying file to checkin</param>
        /// <param name="comment">A comment that describes the change, or updates, to a file that is either being updated or being uploaded for the first time to a Studio project.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the operation.</param>
        /// <param name="timeout">The amount of time to wait for the file to checkin.</param>
        /// <param name="progressHandler">An event handler for updating the progress bar.</param>
        /// <returns>A task that represents the asynchronous file checkin operation.</returns>
        public override Task<bool> Checkin(bool isMajorRevision, Stream workingCopyStream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks out a project item in a Studio project and downloads the 'working copy' of the project item.
        /// </summary>
        /// <param name="saveProjectCopy">
        /// Boolean value to indicate whether a copy of the project for export should be saved in a specific location on disk.
        /// If 'True', a copy of the project for export will be saved in a location specified by the 'project cache path'.
        /// </param>
        /// <returns>A task that represents the asynchronous file checkout operation. After a successful completion of the 
        /// file checkout operation, the task would return a file that represents the project item that was checked out.</returns>
        public override async Task<IStudioProjectFile> Checkout(bool saveProjectCopy)
        {
            // Checks run in this order: offline, locked by someone else, then in a session. A file
            // already CheckedOutByMe passes and is checked out again.
            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException();
            }

            if (this.FileState == ProjectFileState.CheckedOut)
            {
                throw new ProjectItemCheckedOutException();
            }

            if (this.FileState == ProjectFileState.InSession)
            {
                throw new ProjectItemLockedException();
            }

            if (Connection == null)
            {
                throw new Exception("connection cannot be null");
            }

            try
            {
                // Server errors are logged, then rethrown as the factory's exception for the error
                // code. The original stack trace survives only in the log.
                await Connection.CheckoutProjectFile(Info.Id);
            }
            catch (StudioException ex)
            {
                Project.Logger.Error(ex.Message);
                Project.Logger.Error(ex.StackTrace);
                StudioExceptionFactory factory = new StudioExceptionFactory();
                throw factory.GetStudioException(ex.ErrorCode);
            }

            // Item info is re-read after checkout so the new file info carries the lock and
            // revision the server now reports.
            GetProjectItemInfoResponseDto fileStateInfo = await Connection.GetProjectItemInfo(Info.Id);
            StudioProjectFileInfo workingCopyInfo = new StudioProjectFileInfo(this.Project.Info.Id, this.Connection.UserInfo.Id, fileStateInfo.Item);

            // Without saveProjectCopy no backup is made and no pending change is recorded.
            if (!saveProjectCopy)
            {
                var newWorkingCopy = await Project.GetWorkingCopy(workingCopyInfo);
                return newWorkingCopy;
            }

            // GetProjectBackupPath always resolves to .ProjectCopies, whatever the status.
            string projectCopyFilePath = await GetProjectBackupPath();
            string workingCopyFilePath = await GetWorkingCopyPath();

            if (!Directory.Exists(Path.GetDirectoryName(projectCopyFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(projectCopyFilePath));
            }

            // An earlier backup may be ReadOnly (CheckoutOffline marks it so), and File.Delete
            // fails on read-only files. Deleting also matters because OpenOrCreate does not
            // truncate: copying a shorter source over an old file would leave stale trailing
            // bytes.
            if (File.Exists(projectCopyFilePath))
            {
                File.SetAttributes(projectCopyFilePath, FileAttributes.Normal);
                File.Delete(projectCopyFilePath);
            }

            // The working copy must already exist, or FileStream throws FileNotFoundException.
            using (FileStream sourceStream = new FileStream(workingCopyFilePath, FileMode.Open, FileAccess.Read))
            {
                using (FileStream destinationStream = new FileStream(projectCopyFilePath, FileMode.OpenOrCreate))
                {
                    await sourceStream.CopyToAsync(destinationStream);
                }
            }

            var newFile = await Project.GetWorkingCopy(workingCopyInfo);
            Project.FileRepository.AddOrUpdate(newFile);
            Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(newFile, PendingChangeState.CompliantEdit));
            return newFile;
        }

        /// <summary>
        /// Checks out a local copy of a file to perform edits on. Rename on commit.
        /// </summary>
        /// <returns>A task that represents the checkout operation. After a successful completion of the 
        /// file checkout operation, the task would return a file that represents the project item that was checked out.</returns>
        public override async Task<IStudioProjectFile> CheckoutOffline()
        {
            if (Project.Online())
            {
                throw new NotSupportedException("Cannot perform offline mode edit while online.");
            }

            // The status is CheckedOutByMe only while paths are computed and the backup is made.
            // It is then restored, so the repository keeps the prior status and the edit is
            // tracked as a RogueEdit.
            var newFile = await Project.GetRogueEdit(Info);
            var existingStatus = newFile.Info.Status; //We need to create backup working copy before we set it to checked out
            newFile.Info.Status = ProjectFileState.CheckedOutByMe;

            var projectCopyFilePath = await GetProjectCopyPath();
            var workingCopyFilePath = await GetWorkingCopyPath();

            // When both paths are the same, the delete below would remove the working copy itself
            // before the copy, so the backup step is skipped.
            if (!workingCopyFilePath.Equals(projectCopyFilePath))
            {
                if (!Directory.Exists(Path.GetDirectoryName(projectCopyFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(projectCopyFilePath));
                }

                if (File.Exists(projectCopyFilePath))
                {
                    File.SetAttributes(projectCopyFilePath, FileAttributes.Normal);
                    File.Delete(projectCopyFilePath);
                }

                using (FileStream sourceStream = new FileStream(workingCopyFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream destinationStream = new FileStream(projectCopyFilePath, FileMode.OpenOrCreate))
                    {
                        await sourceStream.CopyToAsync(destinationStream);
                    }
                }

                // Both calls replace all attributes. The backup becomes read-only and the working
                // copy writable, so edits land in the working copy.
                File.SetAttributes(projectCopyFilePath, FileAttributes.ReadOnly);
                File.SetAttributes(workingCopyFilePath, FileAttributes.Normal);
            }

            newFile.Info.Status = existingStatus;
            Project.FileRepository.AddOrUpdate(newFile);

            Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(newFile, PendingChangeState.RogueEdit));
            return newFile;
        }

        public override Task DiscardChanges()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Downloads a file from an underlying storage location into a given stream.
        /// </summary>
        /// <param name="stream">The stream that the file content will be downloaded to.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the operation.</param>
        /// <param name="timeout">The amount of time to wait for the file to download.</param>
        /// <param name="progressHandler">An event handler for updating the progress bar.</param>
        /// <returns>A task that represents the asynchronous file download operation.</returns>
        public override async Task<bool> Download(Stream stream, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            return await DownloadFile(stream, cancellationToken, timeout, progressHandler);
        }
        
        /// <summary>
        /// Downloads a file from an underlying storage location into a given stream.
        /// </summary>
        /// <param name="stream">The stream that the file content will be downloaded to.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the operation.</param>
        /// <param name="timeout">The amount of time to wait for the file to download.</param>
        /// <param name="revisionId">The revision id for which to download</param>
        /// <param name="progressHandler">An event handler for updating the progress bar.</param>
        /// <returns>A task that represents the asynchronous file download operation.</returns>
        public override async Task<bool> DownloadVersion(Stream stream, CancellationToken cancellationToken, TimeSpan timeout, int revisionId, StudioCRC crc, EventHandler<TransferEventArgs> progressHandler = null)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            // False is returned both when no transfer is needed and when the call is cancelled,
            // unknown storage is met, or no S3 credentials come back.
            var crcMatches = await CheckDownloadRequirements(stream, cancellationToken, crc);

            if (crcMatches)
            {
                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // A null StorageLocation throws here. Values other than s3 and db fall through to
            // false.
            switch (Info.StorageLocation.ToLower())
            {
                case "s3":
                    // Info.S3TransferInfo is overwritten, so afterwards it points at this revision
                    // rather than the latest one.
                    this.Info.S3TransferInfo = await GetVersionS3DownloadToken(revisionId);
                    if (Info.S3TransferInfo != null)
                    {
                        return await Connection.DownloadS3ProjectFile(Info, cancellationToken, stream, timeout, progressHandler);
                    }

                    break;

                case "db":
                    return await Connection.DownloadStudioDBProjectFileVersion(Project.Info.Id, Info, revisionId, cancellationToken, stream, timeout, progressHandler);
            }

            return false;
        }

        /// <summary>
        /// Updates the server version of a local copy.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains the task result.</returns>
        public override Task UpdateServerCopy()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Save a stream to the local copy of a file.
        /// </summary>
        /// <param name="stream">A file stream to save to the local file.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the task result.</returns>
        public override Task SaveLocalCopy(Stream stream)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a copy of a file.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains
        /// information about the project item.</returns>
        public override Task<StudioProjectFileInfo> Copy()
        {
            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException("Must be online to copy project files.");
            }

            return Task.FromResult(Info);
        }

        /// <summary>
        /// Moves a physical folder or a project file from one parent directory to another and updates both physical file name and file repository accordingly. Metadata for project items is unchanged.
        /// </summary>
        /// <param name="destFolderId">Id of new destination directory.</param>
        /// <returns></returns>
        public override Task Move(StudioProjectItemId destFolderId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Renames a physical folder or a project file and updates both physical file name and file repository accordingly. Metadata for project items is unchanged.
        /// </summary>
        /// <param name="name">The new project item's name.</param>
        /// <param name="renameCachedCopy">If true will rename the local copy. Otherwise it will be moved</param>
        /// <returns></returns>
        public override async Task Rename(string name, bool renameCachedCopy)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            try
            {
                NameChangeDto nameChangeRequest = new NameChangeDto
                {
                    newName = name
                };

                // The old path is captured, lowercased, before Info is replaced, because the
                // repository locates the old entry by it.
                string relativeOldPath = Info.Path.ToLower();
                var userId = Project.Connection.UserInfo.Id;
                await Connection.RenameProjectItem(Info.Id, nameChangeRequest);
                GetProjectItemInfoResponseDto fileStateInfo = await Connection.GetProjectItemInfo(Info.Id);
                StudioProjectFileInfo renamedFileInfo = new StudioProjectFileInfo(Project.Info.Id, userId, fileStateInfo.Item);
                // The source path comes from the old Info and the destination from
                // renamedFileInfo, both in the working tree layout.
                string inputFilePath = await Project.PathsProvider.HierarchicalPathProvider.GetWorkingCopyPathFor(userId, this.Info);

                // When renameCachedCopy is false or no working copy exists, only the info and
                // repository change. Any local file keeps its old name.
                if (renameCachedCopy && File.Exists(inputFilePath))
                {
                    string outputFilePath = await Project.PathsProvider.HierarchicalPathProvider.GetWorkingCopyPathFor(userId, renamedFileInfo);

                    //If a working copy exists in the new file path, delete it. This should almost never happen, but it can be encountered if the user were to copy a checked out file on another client to be synced into this one.
                    //After the delete, the previously cached file will not match the file in studio and a checkout will be required.
                    if (File.Exists(outputFilePath))
                    {    
                        File.SetAttributes(outputFilePath, FileAttributes.Normal);
                        File.Delete(outputFilePath);
                    }

                    // The original attributes are cleared for the move and then restored on the
                    // new path.
                    FileAttributes originalAttributes = File.GetAttributes(inputFilePath);
                    File.SetAttributes(inputFilePath, FileAttributes.Normal);
                    FileSystemOperations fileSystemOperations = new FileSystemOperations();
                    await fileSystemOperations.Move(inputFilePath, outputFilePath);
                    File.SetAttributes(outputFilePath, originalAttributes);
                }

                // If the server rename succeeded but a local file step threw, that exception
                // propagates unmapped and Info still holds the old name.
                Info = renamedFileInfo;
                Project.FileRepository.AddOrUpdate(this, relativeOldPath);
                OnInfoChanged(new EventArgs());
            }
            catch (StudioException stEx)
            {
                StudioExceptionFactory factory = new StudioExceptionFactory();
                StudioException exception = factory.GetStudioException(stEx.ErrorCode, stEx.InnerException);
                Project.Logger.ErrorException(exception.Message, exception);
                throw exception;
            }
        }

        /// <summary>
        /// Uploads a file to an underlying storage location.
        /// </summary>
        /// <param name="stream">A file stream to upload to the underlying storage location.</param>
        /// <param name="comment">A file version comments.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the operation.</param>
        /// <param name="timeout">The amount of time to wait for the file to download.</param>
        /// <param name="progressHandler">An event handler for updating the progress bar.</param>
        /// <returns>A task that represents the asynchronous file upload operation.</returns>
        public override async Task<bool> Upload(Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (!stream.CanRead)
            {
                throw new ArgumentException("The stream must support read operations.", "stream");
            }

            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException("Cannot upload project file while offline.");
            }

            switch (Info.StorageLocation.ToLower())
            {
                case "s3":
                    return await Connection.UploadS3ProjectFile(Info, stream, cancellationToken, timeout, progressHandler);

                case "db":
                    // Only the db path uses ParentFolderId. It returns -1 on failure; any other
                    // revision id counts as success.
                    int parentFolderId = Info.ParentFolderId.Value;

                    var revisionId = await Connection.UploadStudioDBProjectFile(Project.Info.Id, parentFolderId, stream, Info.Name, Info.CRC.AsInt, timeout, progressHandler);

                    return revisionId != -1;
            }

            return false;
        }
        /// <summary>
        /// Restores a project item version
        /// </summary>
        /// <param name="revisionID">The revision ID that the project item will be restored to.</param>
        public override async Task<HistoryIDResponseDto> RestoreVersion(int revisionID)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException("Cannot restore project file version while offline.");
            }

            var restore = await Connection.RestoreProjectFileVersion(Project.Info.Id, Info.Id, revisionID);

            return restore;
        }

        public override async Task CheckoutToSession(StudioSession session)
        {
            string sessionId = session.Info.Id.Value;
            await this.CheckoutToSession(sessionId);
        }

        /// <summary>
        /// The project and item ids are read before the calls below change anything. The result of
        /// the server refresh is not checked.
        /// </summary>
        public override async Task CheckoutToSession(string pSessionId)
        {
            var projectId = this.Project.Info.Id.Value;
            var itemId = this.Info.Id.Value;

            //Backup working copy before you discard the file info.
            await BackupWorkingCopy();
            // Make a request to the Studio API to check the file out to the session.
            await Connection.CheckoutFileToSession(projectId, itemId, pSessionId);
            await TryUpdateLocalInfoFromServer();
        }

        /// <summary>
        /// Gets the local project copy file path.
        /// </summary>
        /// <returns>A task that represents the asynchronous task.</returns>
        public override async Task<string> GetProjectCopyPath()
        {
            // The path depends on the current status, so it may point to the backup copy or the
            // working tree copy.
            var path = await PathProvider.GetProjectCopyPathFor(Project.UserId, Info);
            return path;
        }

        /// <summary>
        /// Gets the project backup file path.
        /// </summary>
        /// <returns>A task that represents the asynchronous task.</returns>
        public override async Task<string> GetProjectBackupPath()
        {
            var path = await PathProvider.GetProjectBackupPath(Project.UserId, Info);
            return path;
        }

        /// <summary>
        /// Gets the local working copy file path.
        /// </summary>
        /// <returns>A task that represents the asynchronous task.</returns>
        public override async Task<string> GetWorkingCopyPath()
        {
            var path = await PathProvider.GetWorkingCopyPathFor(Project.UserId, Info);
            return path;
        }

        /// <summary>
        /// Checks the CRC on a local copy of a file.
        /// </summary>
        /// <param name="crc">The CRC string to check against</param>
        /// <returns>A task that represents the asynchronous task. The task result true if the CRCs match, false otherwise.</returns>
        public override async Task<bool> CheckCRC(StudioCRC crc)
        {
            try
            {
                // The user id comes from the connection here, while the path getters above use
                // Project.UserId.
                var filePath = await PathProvider.GetWorkingCopyPathFor(Connection.UserInfo.Id, Info);

                // A missing working copy reports false, the same as a mismatch.
                if (!System.IO.File.Exists(filePath))
                {
                    return false;
                }

                var calculateCrc = await CrcCalculator.Calculate(filePath);
                return crc.Equals(calculateCrc);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        protected async Task<ProjectFileS3TransferInfo> GetVersionS3DownloadToken(int pRevisionId)
        {
            //send request to get download token
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            var creds = await Connection.GetS3ProjectFileVersionDownloadCredentials(Info.Id, pRevisionId);

            // Returning null makes the S3 branch of DownloadVersion report false without a
            // transfer.
            if (creds == null)
            {
                return null;
            }

            return new ProjectFileS3TransferInfo
            {
                AccessKey = creds.AccessKey,
                S3Object = creds.S3Object
            };
        }

        protected override async Task<bool> DownloadRequired(Stream stream)
        {
            // The stream is read to compute its CRC. A download is required when that CRC differs
            // from Info.CRC.
            StudioCRC downloadedCrc = await CrcCalculator.Calculate(stream);
            return !downloadedCrc.Equals(Info.CRC);
        }

        public override async Task RevokeCheckout()
        {
            await UndoLogic();
        }

        public override Task UndoCheckout(bool pNoFileTransition = true)
        {
            throw new NotImplementedException("Cannot undo checkout if the file is not checked out by the user");
        }

        /// <summary>
        /// Retrieves the download status of the ProjectFile's working file
        /// </summary>
        /// <returns>true if download required, else false</returns>
        public override async Task<bool> IsDownloadRequired()
        {
            // Online, a failed refresh means a download is required. Any exception is swallowed
            // and the offline check below runs instead.
            if (Project.Online())
            {
                try
                {
                    //update local info with remote stuff
                    var updated = await this.TryUpdateLocalInfoFromServer();
                    if (!updated)
                    {
                        return true;
                    }

                    //Local CRC does not match remote CRC - either file has been deleted or version out of date
                    var matching = await this.CheckCRC(Info.CRC);
                    return !matching;
                }
                catch
                {
                }
            }

            //If not online, cant tell :(
            var copyFilePath = await this.GetProjectCopyPath();

            if (File.Exists(copyFilePath))
            {
                var localStudioCRC = await CrcCalculator.Calculate(copyFilePath);
                return !this.Info.CRC.Equals(localStudioCRC);
            }

            // With no local copy to compare, a download is always reported as required.
            return true;
        }
    }
}
