/*
 * Abandons a chunked 3D view upload. After the same client, session and permission checks that the
 * other upload steps use, it discards the transfer cached under UploadKey and writes nothing to
 * the database. For a key issued by Start, this is the alternative to Finalize.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewCancelRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public string UploadKey { get; set; }
    }

    public class StudioOperationUpload3DViewCancel : AStudioOperation<Upload3DViewCancelRequest>
    {
        public StudioOperationUpload3DViewCancel(StudioOperationParams<Upload3DViewCancelRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            Upload3DViewCancelInternal();

            // No response object is produced, so success shows only as the absence of an
            // exception.
            return null;
        }

        private void Upload3DViewCancelInternal()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            // The session comes from PublicSessionID because a cancel request carries no document,
            // only the upload key.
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

            // The transfer is rebuilt from the key alone. WipeCache clears whatever earlier Start
            // and Chunk calls cached under that key.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            transfer.WipeCache();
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
