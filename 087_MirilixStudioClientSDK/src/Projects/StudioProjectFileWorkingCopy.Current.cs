/*
 * Models a project file that is held locally as a working copy, and implements check-in for it.
 * Check-in opens the file at the working-copy path and asks the server whether the item is still
 * checked out by this user. It then computes a CRC and size and uploads, either through an S3
 * begin, upload and confirm sequence or through a single database call, chosen by
 * Info.StorageLocation. Refusals and completed check-ins are sent to analytics with hashed project
 * and document ids, and the repository entry is refreshed afterwards. The path getters delegate to
 * PathProvider with Project.UserId and the current Info.
 */
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectFileWorkingCopy : AStudioProjectFile
    {
        private readonly IStudioLogger _logger;

        public StudioProjectFileWorkingCopy(IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo) : base(project, connection, fileInfo)
        {
            // This subsystem logger is used for analytics events, while upload errors are written
            // to Project.Logger.
            _logger = project.Logger.GetSubsystemLogger("StudioProjectFileWorkingCopy");
        }

        /// <summary>
        /// Opens the working copy with FileMode.Open, which throws FileNotFoundException if the
        /// file is absent, and forwards to the stream overload. The boolean result of that overload
        /// is not passed on to the caller.
        /// </summary>
        public override async Task Checkin(bool isMajorRevision, CommentDto comment,
            CancellationToken cancelToken, TimeSpan timeout,
            EventHandler<TransferEventArgs> progressHandler = null)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException();
            }


            // Here the path is resolved with Connection.UserInfo.Id, whereas GetWorkingCopyPath
            // uses Project.UserId.
            var workingCopyPath = await PathProvider.GetWorkingCopyPathFor(Connection.UserInfo.Id, Info);
            // The using block closes the file once the upload finishes, including when it throws.
            using (Stream workingCopyStream = new FileStream(workingCopyPath, FileMode.Open))
            {
                await Checkin(isMajorRevision, workingCopyStream, comment, cancelToken, timeout, progressHandler);
            }
        }

        public override async Task<bool> Checkin(bool isMajorRevision, Stream workingCopyStream, CommentDto pComment,
            CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            if (Connection == null)
            {
                throw new NotSupportedException("connection cannot be null");
            }

            if (!Project.Online())
            {
                throw new NotSupportedInOfflineModeException();
            }

            // The state is recomputed from fresh server data rather than from local Info, so a
            // checkout taken over elsewhere since this object was built is caught before anything
            // is uploaded.
            var latestItemInfo = await Connection.GetProjectItemInfo(Info.Id);
            var fileStateCalculator = new ProjectFileStateCalculator();
            var fileState = fileStateCalculator.ComputeFileState(latestItemInfo.Item, Connection.UserInfo.Id);

            // Refused check-ins are tracked with the reason not_checked_out_by_me before the
            // throw, so analytics records attempts that never reach the upload.
            if (fileState != ProjectFileState.CheckedOutByMe)
            {
                var analyticsData = new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>( "check_in", "not_checked_out_by_me" ),
                    new KeyValuePair<string, string>("is_owner", (Project.Permissions.IsOwner()).ToString()),
                    new KeyValuePair<string, string>("storage",Info.StorageLocation.ToLower()),
                    new KeyValuePair<string, string>( "proj_id_hash", _logger.Analytics.Hasher.GetHashedValue(Project.Id.Value)),
                    new KeyValuePair<string, string>( "doc_id_hash", _logger.Analytics.Hasher.GetHashedValue(Info.Id.ToString()))
                };
                _logger.Analytics.EventTrack(AnalyticsCategory.StudioCheckIn, analyticsData);

                throw new ProjectItemCheckedOutException();
            }

            // The stream is rewound before the CRC pass and again before the upload, because the
            // CRC read leaves it at the end; the stream must therefore support seeking.
            workingCopyStream.Position = 0;
            var crc = await CrcCalculator.Calculate(workingCopyStream);
            // Comments are cut to 255 characters, so a 300-character comment keeps characters 0
            // through 254. A null CommentDto or a null Comment throws NullReferenceException here.
            var comment = pComment.Comment.Length > 255 ? pComment.Comment.Substring(0, 255) : pComment.Comment;
            
            var checkinDto = new CheckinProjectItemDto
            {
                CRC = crc.AsInt,
                Comment = comment,
                IsMajor = isMajorRevision,
                Size = workingCopyStream.Length
            };

            workingCopyStream.Position = 0;
            var isCheckedInDb = false;

            // StorageLocation is compared in lower case, so "S3" and "s3" both take the S3 branch.
            // Any other value uploads nothing and continues to the success handling below.
            switch (Info.StorageLocation.ToLower())
            {
                case "s3":
                    // The transfer info returned by Begin is stored on Info before Info is passed
                    // to the upload, so Begin has to run first.
                    Info.S3TransferInfo = await Connection.CheckinProjectFileBegin(Info.Id);

                    var successfulUpload = await Connection.UploadS3ProjectFileCheckin(Info, workingCopyStream, cancelToken, timeout,
                        progressHandler);
                    // On a failed upload the begun check-in is aborted before the error is logged
                    // and thrown. Confirm is sent only after a successful upload, together with
                    // the CRC, size, comment and major flag.
                    if (!successfulUpload)
                    {
                        await Connection.CheckinProjectFileAbort(Info.Id);
                        var errorMessage = $"Failed to upload revision for project item {Info.Id.Value}.";
                        Project.Logger.Error(errorMessage);
                        throw new FileUploadFailedException(errorMessage);
                    }

                    await Connection.CheckinProjectFileConfirm(Info.Id, checkinDto);
                    break;
                case "db":
                    // The database branch sends the CRC, trimmed comment, major flag and stream in
                    // one call, and its boolean result decides the outcome below. Size from
                    // checkinDto is not sent on this branch.
                    isCheckedInDb = await Connection.CheckInStudioDBProjectItem(Project.Info.Id, Info.Id.Value, checkinDto.CRC,
                        checkinDto.Comment, checkinDto.IsMajor, workingCopyStream, progressHandler, cancelToken);
                    break;
            }

            // A failed database check-in leaves Info.Status unchanged and records no completion
            // event. It still refreshes the repository entry and returns false.
            if (Info.StorageLocation.ToLower() == "db" && !isCheckedInDb)
            {
                Project.FileRepository.AddOrUpdate(this);
                return isCheckedInDb;
            }

            // Marks the file Available and replaces the repository entry for its path with this
            // instance.
            Info.Status = ProjectFileState.Available;
            Project.FileRepository.AddOrUpdate(this);

            // custom_message carries only the length of the trimmed comment, not its text.
            var analyticsDataCheckedIn = new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>( "check_in", "completed" ),
                new KeyValuePair<string, string>("is_owner", (Project.Permissions.IsOwner()).ToString()),
                new KeyValuePair<string, string>( "storage",Info.StorageLocation.ToLower()),
                new KeyValuePair<string, string>( "custom_message", comment.Length.ToString()),
                new KeyValuePair<string, string>( "is_major", isMajorRevision.ToString()),
                new KeyValuePair<string, string>( "proj_id_hash", _logger.Analytics.Hasher.GetHashedValue(Project.Id.Value)),
                new KeyValuePair<string, string>( "doc_id_hash", _logger.Analytics.Hasher.GetHashedValue(Info.Id.ToString())),
            };
            _logger.Analytics.EventTrack(AnalyticsCategory.StudioCheckIn, analyticsDataCheckedIn);

            // Reached after a successful database check-in, after the S3 branch, and for any other
            // storage value, so the result here is always true.
            return isCheckedInDb = true;
        }

        /// <summary>
        /// StudioProjectFileWorkingCopy represents a checked out file.
        /// </summary>
        public override async Task<IStudioProjectFile> Checkout(bool dispose)
        {
            // A file in either checked-out state refuses Checkout. Otherwise this instance is
            // returned without calling the server.
            if (FileState == ProjectFileState.CheckedOutByMe || FileState == ProjectFileState.CheckedOut)
            {
                throw new ProjectItemCheckedOutException();
            }

            // since a working copy file is only returned by a connection when it's really checked out we don't need to call checkout on it again.
            return await Task.FromResult(this);
        }

        public override Task<IStudioProjectFile> CheckoutOffline()
        {
            throw new StudioException("The file is already checked out.");
        }

        public override Task DiscardChanges()
        {
            throw new NotImplementedException();
        }

        public override async Task<bool> Download(Stream stream, CancellationToken cancellationToken, TimeSpan timeout,
            EventHandler<TransferEventArgs> progressHandler = null)
        {
            return await DownloadFile(stream, cancellationToken, timeout, progressHandler);
        }

        public override Task<bool> DownloadVersion(Stream stream, CancellationToken cancellationToken, TimeSpan timeout,
            int version, StudioCRC crc, EventHandler<TransferEventArgs> progressHandler = null)
        {
            throw new NotImplementedException();
        }

        public override Task UpdateServerCopy()
        {
            throw new NotImplementedException();
        }

        public override Task<StudioProjectFileInfo> Copy()
        {
            throw new NotImplementedException();
        }

        public override Task Move(StudioProjectItemId destFolderId)
        {
            throw new NotImplementedException();
        }

        public override Task Rename(string name, bool renameCachedCopy)
        {
            throw new NotImplementedException();
        }

        public override Task<bool> CheckCRC(StudioCRC crc)
        {
            throw new NotImplementedException();
        }

        public override Task SaveLocalCopy(Stream stream)
        {
            throw new NotImplementedException();
        }

        public override Task CheckoutToSession(StudioSession session)
        {
            throw new NotImplementedException();
        }

        public override Task CheckoutToSession(string pSessionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each path getter asks PathProvider with Project.UserId and the current Info, so a change
        /// to Info changes where these paths point.
        /// </summary>
        public override async Task<string> GetProjectCopyPath()
        {
            return await PathProvider.GetProjectCopyPathFor(Project.UserId, Info);
        }

        public override async Task<string> GetWorkingCopyPath()
        {
            return await PathProvider.GetWorkingCopyPathFor(Project.UserId, Info);
        }

        public override async Task<string> GetProjectBackupPath()
        {
            return await PathProvider.GetProjectBackupPath(Project.UserId, Info);
        }

        public override Task<bool> Upload(Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            throw new NotImplementedException();
        }

        public override Task<HistoryIDResponseDto> RestoreVersion(int revisionID)
        {
            throw new StudioException("Cannot restore a file version of a currently checked out file.");
        }

        /// <summary>
        /// The stream is ignored; the only test is whether the working-copy file is missing on
        /// disk.
        /// </summary>
        protected override Task<bool> DownloadRequired(Stream stream)
        {
            return IsDownloadRequired();
        }

        public override Task RevokeCheckout()
        {
            throw new NotImplementedException("Cannot revoke checkout on working file");
        }

        /// <summary>
        /// UndoLogic always runs first. The working copy is then reset from the project copy only
        /// when pNoFileTransition is true, which is the default.
        /// </summary>
        public override async Task UndoCheckout(bool pNoFileTransition = true)
        {
            await UndoLogic();
            if (pNoFileTransition)
            {
                await ResetWorkingCopyFromProjectCopy();
            }
        }

        /// <summary>
        /// A download counts as required only when no file exists at the working-copy path; the
        /// file's contents and CRC are not checked.
        /// </summary>
        public override async Task<bool> IsDownloadRequired()
        {
            var path = await GetWorkingCopyPath();
            return !File.Exists(path);
        }
    }
}
