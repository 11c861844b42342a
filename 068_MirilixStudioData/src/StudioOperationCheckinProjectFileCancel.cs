/*
 * Cancels a chunked project-file check-in by discarding the upload's cached content. Execute
 * rejects clients that are not version-2 compatible. InternalExecute then loads the user, project
 * and item, runs the permission and lock checks, and wipes the cache named by UploadKey, the key
 * returned by the check-in start operation. The database is not changed and success returns null.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class CheckinProjectFileCancelRequest
    {
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserToken { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }

        public string UploadKey { get; set; }
    }

    public class StudioOperationCheckinProjectFileCancel : AStudioOperation<CheckinProjectFileCancelRequest>
    {
        public StudioOperationCheckinProjectFileCancel(StudioOperationParams<CheckinProjectFileCancelRequest> opParams)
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

            // The checks run in a fixed order, and every failure gives the same
            // ERROR_C_PERMISSION_DENIED code, so the client cannot tell which check failed.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Either ReviseFiles or FullControl on the project is enough.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Write access is also needed on the folder holding the item, located by its
            // ProjectItemID.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The item must be locked, and by this same user. A missing lock and someone else's
            // lock both fail, so one user cannot cancel another user's upload.
            if (projectItem.ProjectItemLock == null || projectItem.ProjectItemLock.UserID != user.UserID)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            //wipe out the temp content
            UploadChunkTransfer uploadChunkTransfer = new UploadChunkTransfer(this.Request.UploadKey);
            // The cache is addressed by UploadKey alone, so every check above must pass before it
            // is touched.
            uploadChunkTransfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
