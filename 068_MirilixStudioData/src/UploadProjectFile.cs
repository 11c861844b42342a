/*
 * Handles file uploads into a project, either whole in one request (UploadProjectFile) or in
 * pieces through the Start, Chunk, Finalize and Cancel operations. Every operation first checks
 * client compatibility, then resolves the user and project and requires project access plus
 * AddItems or CreateContent permission. The chunked path is tied together only by the
 * UploadChunkTransfer named by UploadKey: Start creates it from its request and returns its key,
 * Chunk appends bytes, and Finalize and Cancel read back that stored
 * UploadProjectFileStartRequest. Clients must call Start first, then any number of Chunk calls,
 * then Finalize or Cancel.
 */
using System.Linq;
using System.Transactions;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    #region Operations - Walk File

    /// <summary>
    /// Entity containing all information needed by <see cref="StudioOperationUploadProjectFile"/> to upload a project file.
    /// </summary>
    public class UploadProjectFileRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        /// <summary>
        /// Zero skips the destination existence check in UploadProjectFile; any other value must be
        /// the ID of an item in the same project.
        /// </summary>
        public int DestinationFolderID { get; set; }
        public byte[] Blob { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Copied as given onto the new ProjectItemContent next to Blob.
        /// </summary>
        public int CRC { get; set; }
        /// <summary>
        /// Stored on the ProjectItemHistory row recording the add.
        /// </summary>
        public string Comment { get; set; }
    }

    /// <summary>
    /// Operation that walks a file through to upload to the project plan room.
    /// </summary>
    public class StudioOperationUploadProjectFile : AStudioOperation<UploadProjectFileRequest>
    {
        public StudioOperationUploadProjectFile(StudioOperationParams<UploadProjectFileRequest> opParams) : base(opParams) { }

        /// <summary>
        /// Rejects incompatible clients before any database work, then wraps the new item's
        /// ProjectItemID in a BasicStudioResponse&lt;int&gt;.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<int>(UploadProjectFile());
        }

        /// <summary>
        /// Runs the access and permission checks, each throwing ERROR_C_PERMISSION_DENIED on
        /// failure, then creates the item, its content and its history entry in one transaction and
        /// returns the item's ID.
        /// </summary>
        int UploadProjectFile()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            // Passing either AddItems or CreateContent is enough, since the check asks for any of
            // the listed permissions.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            
            // The folder-level ReadWrite check uses the requested DestinationFolderID, including
            // zero.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.DestinationFolderID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            
            // Project activity is noted before the folder existence check and transaction, so a
            // later failure still follows this call.
            StudioUtilities.NoteProjectActivity(DbContext, project);

            // A nonzero ID has to name an item of this project, otherwise
            // ERROR_C_PROJECT_INVALID_FOLDER is thrown.
            if (Request.DestinationFolderID != 0)
                CheckDestinationFolderExists(DbContext, project, Request);

            // If anything throws before Complete, disposing the scope rolls back the item, content
            // and history together.
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
            {
                var item = StudioUtilities.CreateProjectItem(DbContext,
                                                             project.ProjectID,
                                                             Request.DestinationFolderID,
                                                             Request.FileName,
                                                             false,
                                                             ProjectItemStatus.Active,
                                                             user.UserID);
                var projectContent = new ProjectItemContent { Blob = Request.Blob, CRC = Request.CRC };
                // The content is attached to the item rather than added separately, so it is saved
                // with the item.
                item.ProjectItemContent = projectContent;

                // OperationType stores the enum as an int; the history row references the new item
                // and the uploading user.
                var history = new ProjectItemHistory { ProjectItem = item, User = user, OperationType = (int)ProjectItemOperationType.Add, Comment = Request.Comment };
                DbContext.ProjectItemHistories.Add(history);
                DbContext.SaveChanges(); // update database
                scope.Complete();
                // The ID is read after SaveChanges and Complete, returning from inside the using
                // block, which still disposes the scope.
                return item.ProjectItemID;
            }
        }

        /// <summary>
        /// Matching on both ProjectItemID and project ID means an item ID from another project
        /// fails, e.g. ID 42 passes for project 7 only if item 42 belongs to project 7.
        /// </summary>
        public void CheckDestinationFolderExists(StudioDbContext dbContext, Project project, UploadProjectFileRequest request)
        {

            var folder = dbContext.ProjectItems.FirstOrDefault(item => item.ProjectItemID == request.DestinationFolderID
                                                                    && item.Project.ProjectID == project.ProjectID);
            if (folder == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);
        }

        /// <summary>
        /// Both the cloud server check and the Version2Compatible client gateway must pass; the
        /// client check is skipped when the server check fails.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return
                ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent)
                ;
        }
    }
    #endregion
    #region Operation - Upload File Chunk Cancel

    /// <summary>
    /// Entity containing all information needed by <see cref="StudioOperationUploadProjectFileCancel"/>
    /// to cancel an upload by wiping out the temporary data uploads for it.
    /// </summary>
    public class UploadProjectFileCancelRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        /// <summary>
        /// Key returned by StudioOperationUploadProjectFileStart, naming the temporary transfer to
        /// discard.
        /// </summary>
        public string UploadKey { get; set; }
    }

    /// <summary>
    /// Operation for cancelling an upload of a file chunk during process.
    /// This simply removes the temporary directory used for uploads.
    /// </summary>
    public class StudioOperationUploadProjectFileCancel : AStudioOperation<UploadProjectFileCancelRequest>
    {
        public StudioOperationUploadProjectFileCancel(StudioOperationParams<UploadProjectFileCancelRequest> opParams) : base(opParams) { }

        /// <summary>
        /// Returns null after a successful cancel, so callers get no response body; failures
        /// surface only as StudioException.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            UploadProjectFileChunkCancel();
            return null; // don't actually return anything.
        }

        /// <summary>
        /// Applies the same user, access and permission checks as the other operations, then
        /// confirms the transfer belongs to this project before wiping its temporary data.
        /// </summary>
        void UploadProjectFileChunkCancel()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Create a handle on the resulting temp directory.  And wipe that out.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            // The metadata is the UploadProjectFileStartRequest saved when the transfer was
            // started.
            UploadProjectFileStartRequest startRequest = transfer.GetMetadata<UploadProjectFileStartRequest>();
            // Missing metadata, or metadata whose project differs from the requested one, is
            // treated as a permission failure, so a valid key cannot be used against another
            // project.
            if (startRequest == null || StudioUtilities.GetProject(DbContext, startRequest.PublicProjectID).ProjectID != project.ProjectID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            // Only the temporary data is removed; no database row exists for an unfinished upload.
            transfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return
                ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent)
                ;
        }
    }
    #endregion
    #region Operation - Upload File Chunk

    /// <summary>
    /// Entity containing all information needed by <see cref="StudioOperationUploadProjectFileChunk"/>
    /// to handle an upload chunk.
    /// </summary>
    public class UploadProjectFileChunkRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        /// <summary>
        /// Bytes of one piece of the file, added after any pieces already stored for this key.
        /// </summary>
        public byte[] Blob { get; set; }
        public string UploadKey { get; set; }
    }

    /// <summary>
    /// Operation for uploading a file chunk during process.
    /// This returns no data, as there is no finalized file.
    /// </summary>
    public class StudioOperationUploadProjectFileChunk : AStudioOperation<UploadProjectFileChunkRequest>
    {
        public StudioOperationUploadProjectFileChunk(StudioOperationParams<UploadProjectFileChunkRequest> opParams) : base(opParams) { }

        /// <summary>
        /// Returns null on success because no item exists until Finalize runs.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            UploadProjectFileChunk();
            return null; // don't actually return anything.
        }

        /// <summary>
        /// Checks the caller and that the key's stored start request names this project, then
        /// appends the chunk.
        /// </summary>
        void UploadProjectFileChunk()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Handle the data.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            UploadProjectFileStartRequest startRequest = transfer.GetMetadata<UploadProjectFileStartRequest>();
            if (startRequest == null || StudioUtilities.GetProject(DbContext, startRequest.PublicProjectID).ProjectID != project.ProjectID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            // Chunks are appended in call order, so the client must send them in file order for
            // Finalize to rebuild the file.
            transfer.AppendChunk(Request.Blob);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return
                ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent)
                ;
        }
    }
    #endregion
    #region Operation - Upload File Finalize

    /// <summary>
    /// Entity containing all information needed by <see cref="StudioOperationUploadProjectFileFinalize"/>.
    /// </summary>
    public class UploadProjectFileFinalizeRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        /// <summary>
        /// Key of the transfer whose accumulated chunks become the new file.
        /// </summary>
        public string UploadKey { get; set; }
    }

    /// <summary>
    /// Operation that finalizes the upload of a file chunk to add to the project
    /// plan room and returns the resulting ProjectItemID.
    /// </summary>
    public class StudioOperationUploadProjectFileFinalize : AStudioOperation<UploadProjectFileFinalizeRequest>
    {
        public StudioOperationUploadProjectFileFinalize(StudioOperationParams<UploadProjectFileFinalizeRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<int>(UploadProjectFileFinalize());
        }

        /// <summary>
        /// Rebuilds the file from the transfer's stored chunks and creates the project item with
        /// the folder, file name, CRC and comment saved at Start, returning the new ProjectItemID.
        /// </summary>
        int UploadProjectFileFinalize()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Get all of the contents of the now-stored file.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            UploadProjectFileStartRequest startRequest = transfer.GetMetadata<UploadProjectFileStartRequest>();
            // Same project-ownership check as Chunk and Cancel: null metadata or a different
            // project is denied.
            if (startRequest == null || StudioUtilities.GetProject(DbContext, startRequest.PublicProjectID).ProjectID != project.ProjectID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The content is read before the folder permission check, so it is loaded even when
            // that check then fails.
            byte[] blob = transfer.GetContent();
            // The destination folder comes from the stored start request, not from this request,
            // and its ReadWrite permission is checked again here.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, startRequest.DestinationFolderID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The finally block wipes the temporary data whether the database save succeeds or
            // throws; failures in the checks above leave it in place.
            try
            {
                using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
                {
                    //add file to folder
                    var item = StudioUtilities.CreateProjectItem(DbContext,
                                                                 project.ProjectID,
                                                                 startRequest.DestinationFolderID,
                                                                 startRequest.FileName,
                                                                 false,
                                                                 ProjectItemStatus.Active,
                                                                 user.UserID);
                    // The CRC stored with the content is the one sent at Start, not one computed
                    // from the assembled bytes.
                    var projectContent = new ProjectItemContent { Blob = blob, CRC = startRequest.CRC };
                    item.ProjectItemContent = projectContent;

                    var history = new ProjectItemHistory { ProjectItem = item, User = user, OperationType = (int)ProjectItemOperationType.Add, Comment = startRequest.Comment };
                    DbContext.ProjectItemHistories.Add(history);
                    DbContext.SaveChanges(); // update database
                    scope.Complete();
                    // The return inside the using and try still disposes the scope and runs the
                    // finally block, so the cache is wiped after Complete.
                    return item.ProjectItemID;
                }
            }
            finally
            {
                // Wipe out the temp files.
                transfer.WipeCache();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return
                ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent)
                ;
        }
    }
    #endregion
    #region Operation - Upload File Start

    /// <summary>
    /// Entity containing all information needed by <see cref="StudioOperationUploadProjectFileStart"/>
    /// to generate a transfer ID for uploading a project file.
    /// </summary>
    public class UploadProjectFileStartRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        /// <summary>
        /// Saved in the transfer metadata and used later by Finalize as the item's folder; zero
        /// skips the existence check.
        /// </summary>
        public int DestinationFolderID { get; set; }
        public string FileName { get; set; }
        public int CRC { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// Operation that walks a file through to upload to the project plan room.
    /// </summary>
    public class StudioOperationUploadProjectFileStart : AStudioOperation<UploadProjectFileStartRequest>
    {
        public StudioOperationUploadProjectFileStart(StudioOperationParams<UploadProjectFileStartRequest> opParams) : base(opParams) { }

        /// <summary>
        /// Returns the transfer key as a BasicStudioResponse&lt;string&gt; that the client passes
        /// as UploadKey to later calls.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<string>(UploadProjectFileStart());
        }

        /// <summary>
        /// Validates the caller and destination folder before any transfer exists, then creates the
        /// transfer from the whole request and returns its key.
        /// </summary>
        string UploadProjectFileStart()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            // The folder permission is checked here and again in Finalize against the same stored
            // folder ID.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.DestinationFolderID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            StudioUtilities.NoteProjectActivity(DbContext, project);
            
            // As in the single-request upload, only a nonzero folder ID has to match an item of
            // this project.
            if (Request.DestinationFolderID != 0)
                CheckDestinationFolderExists(DbContext, project, Request);

            // Create a handle on the UploadChunkTransfer object and return its transfer key.
            var transfer = new UploadChunkTransfer(Request);
            // The key is the only thing the client gets back; Chunk, Finalize and Cancel locate
            // the transfer and its stored request through it.
            return transfer.TransferKey;
        }

        /// <summary>
        /// Same ID and project match as the single-request check, taking the start request type.
        /// </summary>
        void CheckDestinationFolderExists(StudioDbContext dbContext, Project project, UploadProjectFileStartRequest request)
        {

            var folder = dbContext.ProjectItems.FirstOrDefault(item => item.ProjectItemID == request.DestinationFolderID
                                                                    && item.Project.ProjectID == project.ProjectID);
            if (folder == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);
        }

        /// <summary>
        /// Same combined server and Version2Compatible client check used by every upload operation.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return
                ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent)
                ;
        }
    }
    #endregion
}
