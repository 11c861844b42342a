/*
 * Serves one slice of a project file: it resolves the user and project, checks project access and
 * Read permission on the item, then reads ChunkSize bytes at ChunkPosition from the transfer named
 * by DownloadKey. The response holds the position for the next request. A caller passes that value
 * back on each call until it receives -1.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Gets a document in a Studio project chunk by chunk.
    /// </summary>
    public class StudioOperationDownloadProjectFileChunk : AStudioOperation<DownloadProjectFileChunkRequest>
    {
        public StudioOperationDownloadProjectFileChunk(StudioOperationParams<DownloadProjectFileChunkRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return DownloadProjectFileChunk();
        }

        private StudioResponse DownloadProjectFileChunk()
        {
            User u = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project p = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            //If this user does not have access to the project, do not allow the download
            if (!StudioUtilities.UserHasAccessToProject(DbContext, u, p))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Access to the project alone is not enough; the folder holding the item must also
            // allow Read.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, u, p, Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            DownloadProjectFileChunkResponse resp = new DownloadProjectFileChunkResponse();

            // The bytes are located by DownloadKey alone; ProjectItemID served only the permission
            // check above.
            DownloadChunkTransfer chunkIO = new DownloadChunkTransfer(Request.DownloadKey);

            resp.Blob = chunkIO.GetContentChunk(Request.ChunkPosition, Request.ChunkSize);

            if (resp.Blob != null && resp.Blob.Length > 0)
            {
                // The next position is where this chunk ended, e.g. position 4096 with 1024 bytes
                // returned gives 5120; a short final chunk still advances normally.
                resp.ChunkPosition = Request.ChunkPosition + resp.Blob.Length;
            }
            else
            {
                // An empty or null read ends the download: Blob becomes null and -1 tells the
                // caller there is nothing further.
                resp.Blob = null;
                resp.ChunkPosition = -1;
            }

            return resp;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Both the cloud-server check and a version 2 client are required.
            return AStudioOperation<DownloadProjectFileChunkRequest>.ValidateCloudServerCompatibility() &&
                   BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
