/*
 * Completes a chunked check-in. It runs the version-2 client check and the same access, permission
 * and lock checks as the other check-in steps. InternalExecute then reads the cached bytes and the
 * metadata stored by the start operation, and passes the content, CRC and comment to
 * StudioUtilities.UpdateProjectItem. The upload cache is wiped afterwards in every case, and
 * success returns null.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class CheckinProjectFileFinalizeRequest
    {
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserToken { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }

        public string UploadKey { get; set; }
    }

    public class StudioOperationCheckinProjectFileFinalize : AStudioOperation<CheckinProjectFileFinalizeRequest>
    {
        public StudioOperationCheckinProjectFileFinalize(StudioOperationParams<CheckinProjectFileFinalizeRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            InternalExecute();

            return null;
        }

        private void InternalExecute()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(this.DbContext, project, this.Request.ProjectItemID);

            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Only the user holding the item's lock may finalize, the same rule the start and
            // chunk steps apply.
            if (projectItem.ProjectItemLock == null || projectItem.ProjectItemLock.UserID != user.UserID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            UploadChunkTransfer uploadChunkTransfer = new UploadChunkTransfer(this.Request.UploadKey);

            try
            {
                // Holds the content cached under this key by the chunk requests.
                byte[] content = uploadChunkTransfer.GetContent();

                // The type read here must be CheckinProjectFileStartRequest, matching the request
                // object the start operation gave to UploadChunkTransfer. Its CRC and Comment are
                // the values the client sent when the check-in began.
                CheckinProjectFileStartRequest filestartRequest = uploadChunkTransfer.GetMetadata<CheckinProjectFileStartRequest>();

                // The CRC and comment come from the start request, since the finalize request
                // carries neither.
                StudioUtilities.UpdateProjectItem(this.DbContext, projectItem, user, content, filestartRequest.CRC, filestartRequest.Comment);
            }
            finally
            {
                // Runs in finally, so the cache is wiped whether GetContent, GetMetadata or
                // UpdateProjectItem succeeds or throws.
                uploadChunkTransfer.WipeCache();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }        
    }
}
