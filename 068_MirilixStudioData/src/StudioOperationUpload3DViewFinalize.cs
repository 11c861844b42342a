/*
 * Completes a chunked 3D view upload by turning the cached transfer into an Annotation3DView row.
 * After the shared client, session and permission checks, it reads back the metadata saved at
 * Start and the content sent by the Chunk calls. It then resolves the document within the
 * request's session, saves the new row, and only after that wipes the cache. The new row's ID is
 * returned.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewFinalizeRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public string UploadKey { get; set; }
    }

    public class StudioOperationUpload3DViewFinalize : AStudioOperation<Upload3DViewFinalizeRequest>
    {
        public StudioOperationUpload3DViewFinalize(StudioOperationParams<Upload3DViewFinalizeRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            return new BasicStudioResponse<int>(Upload3DViewFinalizeInternal());
        }

        private int Upload3DViewFinalizeInternal()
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

            // Get all cached info prior to wiping.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            // The metadata is read as an Upload3DViewStartRequest, so DocumentID, AnnotationXRef,
            // PageIndex and ViewName come from the Start call, not from this request.
            var operationReq = transfer.GetMetadata<Upload3DViewStartRequest>();
            byte[] cachedBlob = transfer.GetContent();

            // Store in DB.
            var document = StudioUtilities.GetSessionDocument(DbContext, session, operationReq.DocumentID);
            Annotation3DView entry = new Annotation3DView
            {
                AnnotationXRef = operationReq.AnnotationXRef,
                Blob = cachedBlob,
                Document = document,
                Name = operationReq.ViewName,
                PageIndex = operationReq.PageIndex
            };
            DbContext.Annotation3DView.Add(entry);
            DbContext.SaveChanges();
            // The wipe comes after SaveChanges, so if saving throws, the cached metadata and
            // content remain under the key.
            transfer.WipeCache();

            return entry.Annotation3DViewID;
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
