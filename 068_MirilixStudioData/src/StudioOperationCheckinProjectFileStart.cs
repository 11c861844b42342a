/*
 * Begins a chunked check-in of a project file and returns the key for the later steps. After the
 * version-2 client check, CheckinProjectFileStart loads the user, project and item. It requires
 * project access, ReviseFiles or FullControl, folder write access and the caller's own lock,
 * records project activity, then creates an UploadChunkTransfer from the whole request. The
 * returned TransferKey is what the client sends as UploadKey to the chunk, finalize and cancel
 * operations.
 */
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class CheckinProjectFileStartRequest
    {
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserToken { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }

        /// <summary>
        /// This CRC and Comment are read back at finalize from the stored request and are not sent
        /// again by the later steps.
        /// </summary>
        public int CRC { get; set; }

        public string Comment { get; set; }
    }

    public class StudioOperationCheckinProjectFileStart : AStudioOperation<CheckinProjectFileStartRequest>
    {
        public StudioOperationCheckinProjectFileStart(StudioOperationParams<CheckinProjectFileStartRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // The transfer key string is the whole response payload.
            return new BasicStudioResponse<string>(CheckinProjectFileStart());
        }

        private string CheckinProjectFileStart()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            // The item is loaded before the checks because they need its ProjectItemID and lock.
            ProjectItem projectItem = StudioUtilities.GetProjectItem(this.DbContext, project, this.Request.ProjectItemID);

            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The item must already be locked by this user, because starting a check-in does not
            // take the lock.
            if (projectItem.ProjectItemLock == null || projectItem.ProjectItemLock.UserID != user.UserID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            //note the activity (and send out notes later)
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // Finalize reads this request back with GetMetadata<CheckinProjectFileStartRequest>,
            // so the stored type and the type read there must stay the same.
            UploadChunkTransfer uploadChunkTransfer = new UploadChunkTransfer(this.Request);//store off the filestart

            return uploadChunkTransfer.TransferKey;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
