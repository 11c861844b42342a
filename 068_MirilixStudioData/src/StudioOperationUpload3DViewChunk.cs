/*
 * Adds one piece of a chunked 3D view upload to the transfer held under an upload key. Each call
 * repeats the client, session and permission checks, so every chunk is authorized on its own. It
 * then hands the request's Blob to the transfer. Nothing reaches the database until Finalize reads
 * the cached content.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewChunkRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public byte[] Blob { get; set; }
        public string UploadKey { get; set; }
    }

    public class StudioOperationUpload3DViewChunk : AStudioOperation<Upload3DViewChunkRequest>
    {
        public StudioOperationUpload3DViewChunk(StudioOperationParams<Upload3DViewChunkRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            Upload3DViewChunkInternal();

            // Returns null rather than a response, so a chunk call has succeeded when it does not
            // throw.
            return null;
        }

        private void Upload3DViewChunkInternal()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            CreateSessionGateway().ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session,
                SessionPermissionType.Markup, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            // A new transfer object is made on each call from the key that Start returned. That
            // key is the only link between calls, and Finalize later reads the content back
            // through GetContent.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            transfer.AppendChunk(Request.Blob);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
        }
    }
}
