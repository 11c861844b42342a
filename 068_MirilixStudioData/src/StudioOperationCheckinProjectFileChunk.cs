/*
 * Adds one chunk of a project file being checked in. After the version-2 client check,
 * InternalExecute loads the user, project and item. It requires project access, ReviseFiles or
 * FullControl, folder write access and the caller's own lock, then appends Blob to the transfer
 * named by UploadKey. Chunks are appended in the order their requests arrive, between the start
 * and finalize operations.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class CheckinProjectFileChunkRequest
    {
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserToken { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }

        public byte[] Blob { get; set; }

        public string UploadKey { get; set; }
    }

    public class StudioOperationCheckinProjectFileChunk : AStudioOperation<CheckinProjectFileChunkRequest>
    {
        public StudioOperationCheckinProjectFileChunk(StudioOperationParams<CheckinProjectFileChunkRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            InternalExecute();

            // Success returns null, and the client gets no count or offset back.
            return null;
        }

        private void InternalExecute()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(this.DbContext, project, this.Request.ProjectItemID);

            // All checks repeat on every chunk, so chunks stop being accepted as soon as the
            // caller loses access, permission or the lock.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // A null lock counts as not held, so only the lock's owner may add chunks.
            if (projectItem.ProjectItemLock == null || projectItem.ProjectItemLock.UserID != user.UserID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Each request builds a fresh UploadChunkTransfer from the key, so the content
            // gathered so far lives in the transfer's cache, not in this operation.
            UploadChunkTransfer uploadChunkTransfer = new UploadChunkTransfer(this.Request.UploadKey);
            uploadChunkTransfer.AppendChunk(this.Request.Blob);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }        
    }
}
