/*
 * Opens a chunked 3D view upload and returns the key that the Chunk, Finalize and Cancel
 * operations take as UploadKey. It runs the same client checks as those steps, the same version
 * 2.0 session check, and the same Markup-or-FullControl check. It then creates a transfer from the
 * request itself, so the document, annotation, page and view name given here are the ones Finalize
 * later stores. No database row is written at this stage.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewStartRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string ViewName { get; set; }
    }

    public class StudioOperationUpload3DViewStart : AStudioOperation<Upload3DViewStartRequest>
    {
        public StudioOperationUpload3DViewStart(StudioOperationParams<Upload3DViewStartRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            return new BasicStudioResponse<string>(Upload3DViewStreamInternal());
        }

        private string Upload3DViewStreamInternal()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            // DocumentID is not looked up at this step; it is first resolved against the session
            // in Finalize.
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

            // Passing the request as object hands the whole request to the transfer, and Finalize
            // later reads metadata of this same type back under the returned key.
            var transfer = new UploadChunkTransfer((object)Request);
            return transfer.TransferKey;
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
