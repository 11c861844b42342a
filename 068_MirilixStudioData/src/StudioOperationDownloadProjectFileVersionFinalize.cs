namespace Mirilix.Studio.Data
{
    using System.DirectoryServices;

    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data.Core;
    using Mirilix.Studio.Data.EntityModel;

    public class StudioOperationDownloadProjectFileVersionFinalize : AStudioOperation<DownloadProjectFileVersionFinalizeRequest>
    {
        public StudioOperationDownloadProjectFileVersionFinalize(StudioOperationParams<DownloadProjectFileVersionFinalizeRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.ExecuteGetProjectFileVersionFinalize();

            return null;
        }

        private void ExecuteGetProjectFileVersionFinalize()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // Project users may have this permission, so the user must be logged in and have access. This does not
            // open access to users that don't meet other permissions.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // in order to download, the user must have 'view' permissions on the folder
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(
                this.DbContext,
                user,
                project,
                this.Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // We only want file or project items in projects
            StudioUtilities.GetProjectItem(
                this.DbContext,
                project,
                this.Request.ProjectItemID);

            DownloadChunkTransfer fileDownloadTransfer = new DownloadChunkTransfer(this.Request.DownloadKey);
            fileDownloadTransfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
