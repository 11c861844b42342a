/*
 * Serves one chunk of a file version download after checking client compatibility, project access
 * and Read folder permission. The chunk comes from a DownloadChunkTransfer named by the request's
 * DownloadKey. The response tells the client where to read next, or gives -1 when nothing was
 * returned. The finalize operation later wipes that transfer's cache.
 */
namespace Mirilix.Studio.Data
{
    using System.DirectoryServices;

    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data.EntityModel;
    using Mirilix.Studio.Data.Core;
    using Mirilix.Core.PDF;

    public class StudioOperationDownloadProjectFileVersionChunk : AStudioOperation<DownloadProjectFileVersionChunkRequest>
    {
        public StudioOperationDownloadProjectFileVersionChunk(StudioOperationParams<DownloadProjectFileVersionChunkRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Compatibility is checked before any database lookup, so incompatible clients never
            // reach the user or project queries.
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return this.ExecuteGetProjectFileVersionChunk();
        }

        private StudioResponse ExecuteGetProjectFileVersionChunk()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // Project users may have this permission, so the user must be logged in and have access. This does not
            // open access to users that don't meet other permissions.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // in order to download file, the user must have 'view' permissions on the folder
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(
                this.DbContext,
                user,
                project,
                this.Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            DownloadProjectFileVersionChunkResponse response = new DownloadProjectFileVersionChunkResponse();

            DownloadChunkTransfer fileDownloadTransfer = new DownloadChunkTransfer(this.Request.DownloadKey);
            response.Blob = fileDownloadTransfer.GetContentChunk(this.Request.ChunkPosition, this.Request.ChunkSize);
            // An empty array is treated like null, so the client gets one end signal: a null Blob
            // and position -1. For example, position 8192 with a 1000-byte blob gives 9192.
            if (response.Blob != null && response.Blob.Length > 0)
            {
                response.ChunkPosition = this.Request.ChunkPosition + response.Blob.Length;
            }
            else
            {
                response.Blob = null;
                response.ChunkPosition = -1;
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Requires both cloud server compatibility and a version 2 client; if either fails,
            // Execute throws ERROR_C_INCOMPATIBLE_CLIENT.
            return ValidateCloudServerCompatibility() &&
                BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
