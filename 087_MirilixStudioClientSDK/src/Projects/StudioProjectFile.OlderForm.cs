/*
 * Implements a server-backed project file: checkout, offline edit, rename, upload, download of
 * current or historical versions, version restore and checkout to a session, each routed through
 * the project connection and the path provider. Most operations first check that a connection
 * exists and the project is online, then call the server, then bring local state into line: files
 * on disk under the working-copy, project-copy and backup paths, the project's file repository,
 * and its pending-change list. Server errors that carry an error code are remapped through an
 * exception factory before being rethrown. Download decisions compare CRCs of local files against
 * the CRC held in Info, and refresh Info from the server first when online.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.FileSystem;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using File = System.IO.File;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// The debugger display reads through Info, so a null Info or Id shows as an evaluation error
    /// in the debugger rather than a crash.
    /// </summary>
    [DebuggerDisplay( "StudioProjectFile Id:{Info.Id.Value},RevisionID:{Info.RevisionID},Status:{Info.Status},Name:{Info.Name},Path:{Info.Path}" )]
    public class StudioProjectFile : AStudioProjectFile
    {
        public StudioProjectFile( IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo )
            : base( project, connection, fileInfo )
        {

        }

        public override Task Checkin( bool isMajorRevision, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null )
        {
            throw new NotImplementedException();
        }

        public override Task<bool> Checkin( bool isMajorRevision, Stream workingCopyStream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null )
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Order matters: the server checkout happens before fresh item info is fetched, so the
        /// working copy is built from post-checkout server data. With saveProjectCopy false, the
        /// working copy is returned without registering it in the file repository or pending
        /// changes.
        /// </summary>
        public override async Task<IStudioProjectFile> Checkout( bool saveProjectCopy )
        {
            // Guards run before any server call, so a rejected checkout leaves both server and
            // disk untouched.
            if ( !Project.Online() )
            {
                throw new NotSupportedInOfflineModeException();
            }

            if ( FileState.Equals(ProjectFileState.CheckedOut) )
            {
                throw new ProjectItemCheckedOutException();
            }
            else if ( FileState.Equals( ProjectFileState.InSession ) )
            {
                throw new ProjectItemLockedException();
            }

            if (Connection == null)
            {
                throw new Exception( "connection cannot be null");
            }

            try
            {
                // A failure here stops the method before anything is written locally.
                await Connection.CheckoutProjectFile( Info.Id);
            }
            catch ( StudioException pException )
            {
                Project.Logger.Error( pException.Message );
                Project.Logger.Error( pException.StackTrace );

                // The factory maps the server error code to a specific exception type; only the
                // code is carried over, so the original exception survives only in the two log
                // lines above.
                StudioExceptionFactory factory = new StudioExceptionFactory();

                throw factory.GetStudioException( pException.ErrorCode );
            }

            GetProjectItemInfoResponseDto fileDto = await Connection.GetProjectItemInfo( Info.Id);
            // Info for the new working copy is tied to the current user, taken from the connection
            // rather than from the project.
            StudioProjectFileInfo workingCopyInfo = new StudioProjectFileInfo( Project.Info.Id, Connection.UserInfo.Id, fileDto.Item );

            if (!saveProjectCopy)
            {
                return await Project.GetWorkingCopy(workingCopyInfo);
            }

            // Despite the step comment below, the copy goes to the backup path, not the project
            // copy path, which keeps the pre-edit content beside the editable working copy.
            string projectCopyFilePath = await GetProjectBackupPath();

            string workingCopyFilePath = await GetWorkingCopyPath();

            // The backup directory may not exist yet on first checkout.
            if (!Directory.Exists(Path.GetDirectoryName(projectCopyFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(projectCopyFilePath));
            }

            // If file exists remove read only and delete.
            // This can happen if it wasn't removed in a failed uncheckout
            if ( File.Exists( projectCopyFilePath ) )
            {
                // A read-only file cannot be deleted, so its attributes are reset first.
                File.SetAttributes( projectCopyFilePath, FileAttributes.Normal );
                // Deleting matters because the destination is opened with OpenOrCreate, which does
                // not truncate: if a stale 10 KB backup were left and the working copy held 4 KB,
                // the last 6 KB of old bytes would survive after the copy.
                File.Delete(projectCopyFilePath);
            }

            // Step 1- Save project copy
            // Clone - Copy working copy to correct working copy file name
            using ( FileStream sourceStream = new FileStream( workingCopyFilePath, FileMode.Open, FileAccess.Read) )
            {
                // The working copy is read with read access only, so it can be open elsewhere for
                // reading while the backup is made.
                using ( FileStream destinationStream = new FileStream( projectCopyFilePath, FileMode.OpenOrCreate))
                {
                    await sourceStream.CopyToAsync(destinationStream);
                }
            }

            // Step 2- Get working copy
            IStudioProjectFile studioProjectFile = await Project.GetWorkingCopy(workingCopyInfo);

            // Step 3- Add the working copy to the file repository
            Project.FileRepository.AddOrUpdate(studioProjectFile, null);

            // Step 4- Add the file to the pending changes
            Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(studioProjectFile, PendingChangeState.CompliantEdit));

            // The returned object is the working copy, not this instance; callers continue with
            // the edit through it.
            return studioProjectFile;
        }

        /// <summary>
        /// Creates a local edit made while offline and records it as a pending change, so it can be
        /// reconciled later.
        /// </summary>
        public override async Task<IStudioProjectFile> CheckoutOffline()
        {
            if (Project.Online())
            {
                throw new NotSupportedException("Cannot perform offline mode edit while online.");
            }

            // Step 1- Create file
            IStudioProjectFile studioProjectFile = await Project.GetRogueEdit(Info);

            ProjectFileState saveState = studioProjectFile.Info.Status;
            studioProjectFile.Info.Status = ProjectFileState.CheckedOutByMe;

            string projectCopyFilePath = await GetProjectCopyPath();
            string workingCopyFilePath = await GetWorkingCopyPath();

            // When both paths resolve to the same file there is nothing to copy, and attributes
            // are left unchanged.
            if ( !workingCopyFilePath.Equals( projectCopyFilePath ) )
            {
                if ( !Directory.Exists( Path.GetDirectoryName( projectCopyFilePath ) ) )
                {
                    Directory.CreateDirectory( Path.GetDirectoryName( projectCopyFilePath ) );
                }

                // Same stale-file handling as in Checkout: clear read-only, then delete, because
                // OpenOrCreate would not truncate an existing longer file.
                if ( File.Exists( projectCopyFilePath ) )
                {
                    File.SetAttributes( projectCopyFilePath, FileAttributes.Normal );
                    File.Delete( projectCopyFilePath );
                }

                // Step 1- Save project copy
                // Copy working copy to correct project copy file name
                using ( FileStream sourceStream = new FileStream( workingCopyFilePath, FileMode.Open, FileAccess.Read ) )
                {
                    using ( FileStream destinationStream = new FileStream( projectCopyFilePath, FileMode.OpenOrCreate ) )
                    {
                        await sourceStream.CopyToAsync( destinationStream );
                    }
                }

                // After the copy the project copy is locked read-only as the untouched reference
                // and the working copy is made writable for editing.
                File.SetAttributes( projectCopyFilePath, FileAttributes.ReadOnly );
                File.SetAttributes( workingCopyFilePath, FileAttributes.Normal );
            }

            studioProjectFile.Info.Status = saveState;

            // Step 2- Add the working copy to the file repository
            Project.FileRepository.AddOrUpdate( studioProjectFile, null );

            // Step 3- Add the file to the pending changes
            Project.PendingChanges.AddOrUpdate( Project.CreatePendingChangeItem( studioProjectFile, PendingChangeState.RogueEdit ) );

            return studioProjectFile;
        }

        public override Task DiscardChanges()
        {
            throw new NotImplementedException();
        }

        public override async Task<bool> Download( Stream stream, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null )
        {
            // Delegates to the shared download logic in the base type; the result is true only
            // when a transfer completed.
            bool downloaded = await DownloadFile(stream, cancellationToken, timeout, progressHandler);

            return downloaded;
        }

        /// <summary>
        /// Downloads a specific revision into the caller's stream; a false result means nothing was
        /// transferred, whether because the content was already present, the call was cancelled,
        /// credentials were missing, or the storage location is not recognized.
        /// </summary>
        public override async Task<bool> DownloadVersion(Stream stream, CancellationToken cancellationToken, TimeSpan timeout, int revisionId, StudioCRC crc, EventHandler<TransferEventArgs> progressHandler = null)
        {
            if ( Connection == null )
            {
                throw new NotSupportedException("connection cannot be null");
            }

            // When the requirements check reports the content as already present, the method
            // returns false without contacting storage.
            bool present = await CheckDownloadRequirements(stream, cancellationToken, crc);
            if (present)
            {
                return false;
            }

            // Cancellation is checked only before the transfer starts; after that the token is
            // passed to the connection.
            if ( cancellationToken.IsCancellationRequested )
            {
                return false;
            }

            // The storage location is compared in lower case, so "S3" and "s3" both select the S3
            // branch.
            switch ( Info.StorageLocation.ToLower() )
            {
                case "s3":
                    {
                        // The revision-specific credentials are stored on Info so the connection's
                        // S3 download reads them from there, which replaces any credentials held
                        // before.
                        Info.S3TransferInfo = await GetVersionS3DownloadToken( revisionId );
                        
                        if ( Info.S3TransferInfo != null )
                        {
                            bool downloadCompleted = await Connection.DownloadS3ProjectFile( Info, cancellationToken, stream, timeout, progressHandler );
                            return downloadCompleted;
                        }

                    }
                    // Reached only when no credentials came back, so the method falls through to
                    // return false.
                    break;
                case "db":
                    {
                        // Database storage needs the project id and revision id and no credential
                        // step.
                        bool downloadCompleted = await Connection.DownloadStudioDBProjectFileVersion( Project.Info.Id, Info, revisionId, cancellationToken, stream, timeout, progressHandler );
                        return downloadCompleted;
                    }
            }

            return false;
        }

        public override Task UpdateServerCopy()
        {
            throw new NotImplementedException();
        }

        public override Task SaveLocalCopy( Stream stream )
        {
            throw new System.NotImplementedException();
        }
        
        /// <summary>
        /// Returns the current Info without calling the server, and only when online.
        /// </summary>
        public override Task<StudioProjectFileInfo> Copy()
        {
            if ( !Project.Online() )
            {
                throw new NotSupportedInOfflineModeException("Must be online to copy project files.");
            }

            return Task.FromResult( Info );
        }

        public override Task Move(StudioProjectItemId destFolderId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Renames on the server, then refreshes Info, optionally moves the local working copy to
        /// the new name, updates the repository and raises InfoChanged.
        /// </summary>
        public override async Task Rename(string name, bool renameCachedCopy)
        {
            if ( Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            // Whitespace-only names are rejected too, with the same exception type as null.
            if ( string.IsNullOrWhiteSpace( name ) )
            {
                throw new ArgumentNullException("name");
            }

            try
            {
                NameChangeDto nameChangeDto = new NameChangeDto()
                {
                    newName = name,
                };

                string relativeOldPath = Info.Path.ToLower();

                StudioUserId userId = Project.Connection.UserInfo.Id;

                await Connection.RenameProjectItem( Info.Id, nameChangeDto );
                
                // Refresh old cloud file item
                GetProjectItemInfoResponseDto fileDto = await Connection.GetProjectItemInfo(Info.Id);
                // The refreshed info carries the server's new name and path, which the new local
                // path is derived from.
                StudioProjectFileInfo renamedFileInfo = new StudioProjectFileInfo( Project.Info.Id, userId, fileDto.Item );
 
                // Computed from the old Info, so this is where the working copy currently sits.
                string inputFilePath = await Project.PathsProvider.HierarchicalPathProvider.GetWorkingCopyPathFor( userId, Info );

                // Only rename cached copy if it exists
                if ( renameCachedCopy && File.Exists(inputFilePath) )
                {
                    // The destination comes from the renamed info, so the file follows the new
                    // name.
                    string outputFilePath = await Project.PathsProvider.HierarchicalPathProvider.GetWorkingCopyPathFor( userId, renamedFileInfo );

                    // Just in case
                    // Gaurd against crazy rename back and forth with no server synchonization
                    if ( File.Exists( outputFilePath ) )
                    {
                        // A leftover file at the destination would block the move, so it is made
                        // writable and removed.
                        File.SetAttributes( outputFilePath, FileAttributes.Normal );
                        File.Delete( outputFilePath );
                    }

                    // The attributes are cleared so the move can proceed and are restored on the
                    // new file.
                    FileAttributes originalAttributes = File.GetAttributes( inputFilePath );
                    File.SetAttributes( inputFilePath, FileAttributes.Normal );

                    FileSystemOperations operations = new FileSystemOperations();
                    await operations.Move( inputFilePath, outputFilePath );

                    File.SetAttributes( outputFilePath, originalAttributes );
                }

                // We can't raise the info changed event in base
                // Derived classes may need to update their info structure before after info changed event is rasied
                Info = renamedFileInfo;

                Project.FileRepository.AddOrUpdate( this, relativeOldPath );

                 // Raised last, after the repository holds the renamed entry.
                 OnInfoChanged(new EventArgs());
            }
            catch( StudioException pException )
            {
                StudioExceptionFactory factory = new StudioExceptionFactory();

                // Unlike Checkout, the inner exception is passed on, so the remapped exception
                // keeps the underlying cause.
                StudioException studioException = factory.GetStudioException(pException.ErrorCode, pException.InnerException);

                Project.Logger.ErrorException( studioException.Message, studioException );

                // Only StudioException is remapped; other exceptions escape unchanged and
                // unlogged.
                throw studioException;
            }
        }

        /// <summary>
        /// Uploads the stream to whichever storage Info names; checks run in order, so a missing
        /// connection is reported before a null stream or offline state.
        /// </summary>
        public override async Task<bool> Upload(Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            if ( Connection == null )
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if ( stream == null )
            {
                throw new ArgumentNullException("stream");
            }

            if ( !stream.CanRead )
            {
                throw new ArgumentException("The stream must support read operations.", "stream");
            }

            if ( !Project.Online())
            {
                throw new NotSupportedInOfflineModeException("Cannot upload project file while offline.");
            }

            switch ( Info.StorageLocation.ToLower() )
            {
                case "s3":
                    {
                        bool success = await Connection.UploadS3ProjectFile( Info, stream, cancellationToken, timeout, progressHandler );
                        return success;
                    }
                case "db":
                    {
                        // Database uploads need the parent folder id and the name and CRC from
                        // Info.
                        int parentFolderId = Info.ParentFolderId.Value;

                        int connectionId = await Connection.UploadStudioDBProjectFile(Project.Info.Id, parentFolderId, stream, Info.Name, Info.CRC.AsInt, timeout, progressHandler);
                        // The connection signals failure with -1; any other returned value counts
                        // as success.
                        return connectionId != -1;

                    }
                default:
                    // An unrecognized storage location uploads nothing and returns false rather
                    // than throwing.
                    return false;
            }
        }

        public override async Task<HistoryIDResponseDto> RestoreVersion( int revisionID )
        {
            if ( Connection == null )
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if ( !Project.Online() )
            {
                throw new NotSupportedInOfflineModeException("Cannot restore project file version while offline.");
            }

            // The server result is returned as-is; Info and local files are not refreshed here.
            HistoryIDResponseDto historyIDResponseDto = await Connection.RestoreProjectFileVersion(Project.Info.Id, Info.Id, revisionID);

            return historyIDResponseDto;
        }

        public override async Task CheckoutToSession(StudioSession session)
        {
            string sessionId = session.Info.Id.Value;
            await CheckoutToSession(sessionId);
        }

        /// <summary>
        /// The working copy is backed up before the server moves the file into the session, and
        /// Info is then refreshed; the refresh's success flag is ignored.
        /// </summary>
        public override async Task CheckoutToSession(string pSessionId)
        {
            string projectId = Project.Info.Id.Value;
            int itemId = Info.Id.Value;
            await BackupWorkingCopy();
            await Connection.CheckoutFileToSession(projectId, itemId, pSessionId);
            await TryUpdateLocalInfoFromServer();
        }

        /// <summary>
        /// The three path getters resolve through the path provider with the project's user id and
        /// the current Info, so they change when Info changes, for example after Rename.
        /// </summary>
        public override async Task<string> GetProjectCopyPath()
        {
            var path = await PathProvider.GetProjectCopyPathFor(Project.UserId, Info);
            return path;
        }

        public override async Task<string> GetProjectBackupPath()
        {
            var path = await PathProvider.GetProjectBackupPath(Project.UserId, Info);
            return path;
        }

        public override async Task<string> GetWorkingCopyPath()
        {
            var path = await PathProvider.GetWorkingCopyPathFor( Project.UserId, Info );
            return path;
        }

        /// <summary>
        /// Compares the expected CRC with the working copy on disk; a missing file gives false
        /// rather than an error.
        /// </summary>
        public override async Task<bool> CheckCRC(StudioCRC crc)
        {
            try
            {
                // The user id comes from the connection here, while GetWorkingCopyPath uses the
                // project's user id.
                String filePath = await PathProvider.GetWorkingCopyPathFor(Connection.UserInfo.Id, Info);

                // Exit early if the file doesn't exist.
                if (!File.Exists(filePath))
                {
                    return false;
                }

                StudioCRC actualCrc = await CrcCalculator.Calculate(filePath);

                return crc.Equals(actualCrc);
            }
            catch (FileNotFoundException)
            {
                // Covers the file vanishing between the existence check and the CRC calculation.
                return false;
            }
        }

        /// <summary>
        /// Helper method to get datatypes required to transfer versions.
        /// </summary>
        protected async Task<ProjectFileS3TransferInfo> GetVersionS3DownloadToken( int pRevisionId )
        {
            // Returns null when the server gives no credentials; DownloadVersion treats that as
            // nothing downloaded.
            if ( Connection == null )
            {
                throw new NotSupportedException("connection cannot be null");
            }

            DownloadFileCredentialsResponseDto dataTokenDto = await Connection.GetS3ProjectFileVersionDownloadCredentials(Info.Id, pRevisionId);
            if (dataTokenDto == null)
            {
                return null;
            }

            return new ProjectFileS3TransferInfo()
            {
                AccessKey = dataTokenDto.AccessKey,
                S3Object = dataTokenDto.S3Object,
            };
        }

        /// <summary>
        /// Decides from the stream's content alone: for example, a stream whose CRC equals Info.CRC
        /// needs no download, and any difference does.
        /// </summary>
        protected override async Task<bool> DownloadRequired(Stream stream)
        {
            StudioCRC crc = await CrcCalculator.Calculate(stream);

            // If the crc's are the same, no download is needed.
            return !crc.Equals(Info.CRC);
        }

        /// <summary>
        /// Revoking delegates to the shared undo logic in the base type.
        /// </summary>
        public override async Task RevokeCheckout()
        {
            await UndoLogic();
        }

        public override Task UndoCheckout( bool pNoFileTransition = true )
        {
            throw new NotImplementedException("Cannot undo checkout if the file is not checked out by the user");
        }

        /// <summary>
        /// Online, Info is refreshed and the working copy's CRC is checked against it; a failed
        /// refresh answers true. Any exception falls through to the offline path, which compares
        /// the project copy's CRC with Info.CRC and answers true when no project copy exists.
        /// </summary>
        public override async Task<bool> IsDownloadRequired()
        {
            if ( Project.Online() )
            {
                try
                {
                    if ( !await TryUpdateLocalInfoFromServer() )
                    {
                        return true;
                    }

                    bool success = await CheckCRC(Info.CRC);
                    return !success;
                }
                catch
                {
                    // Fall back to the local project copy
                }
            }

            string projectCopyPath = await GetProjectCopyPath();
            if (File.Exists(projectCopyPath))
            {
                StudioCRC fileCrc = await CrcCalculator.Calculate(projectCopyPath);
                // For example, a project copy whose CRC matches Info.CRC returns false, so no
                // download is needed.
                return !Info.CRC.Equals(fileCrc);
            }

            return true;
        }
    }
}
