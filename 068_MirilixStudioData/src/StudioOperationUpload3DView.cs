/*
 * Stores a 3D view for a session document in one request that carries the whole view blob. Execute
 * rejects incompatible clients first. The internal method then resolves the user and the document,
 * takes the session from the document and validates it for server version 2.0. It checks the
 * user's session access and rights, then inserts an Annotation3DView. The new row's ID is the
 * response.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string ViewName { get; set; }
        public byte[] Blob { get; set; }
    }

    public class StudioOperationUpload3DView : AStudioOperation<Upload3DViewRequest>
    {
        public StudioOperationUpload3DView(StudioOperationParams<Upload3DViewRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // This check runs before any database work, so an incompatible client fails with
            // ERROR_C_OPERATION_FAILED without the user or session being looked up.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            return new BasicStudioResponse<int>(Upload3DViewInternal());
        }

        private int Upload3DViewInternal()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            // The document is found by DocumentID alone and the session is taken from it, so the
            // request's PublicSessionID plays no part here.
            var document = StudioUtilities.GetSessionDocument(DbContext, Request.DocumentID);
            var session = document.Session;
            CreateSessionGateway().ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            // Either Markup or FullControl is enough to add a view.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session,
                SessionPermissionType.Markup, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            Annotation3DView entry = new Annotation3DView
            {
                Document = document,
                AnnotationXRef = Request.AnnotationXRef,
                PageIndex = Request.PageIndex,
                Name = Request.ViewName,
                Blob = Request.Blob
            };
            DbContext.Annotation3DView.Add(entry);
            DbContext.SaveChanges();
            // Read after SaveChanges, which is when Entity Framework writes any store-generated
            // key back onto the entity.
            return entry.Annotation3DViewID;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Each call builds a new gateway bound to server version 2.0, and the session is validated
        /// against it before any permission check.
        /// </summary>
        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
        }
    }
}
