/*
 * Lets a client record the tile manifest location and render state of a cloud-stored document in a
 * session. Execute checks client compatibility, resolves the user and session, checks session
 * access, loads the document, then overwrites both tile fields and saves. No revision or state
 * comparison is made, so each call replaces whatever was stored before.
 */
using System;
using System.Linq;
using System.Web;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    public class UpdateS3SessionDocumentTileDataRequest
    {
        public String UserToken { get; set; }
        public String PublicSessionID { get; set; }
        public Int32 DocumentID { get; set; }
        public String TileManifestURL { get; set; }
        public Int32 TileRenderState { get; set; }
    }

    public class StudioOperationUpdateS3SessionDocumentTileData : AStudioOperation<UpdateS3SessionDocumentTileDataRequest>
    {
        #region Constructors
        public StudioOperationUpdateS3SessionDocumentTileData(StudioOperationParams<UpdateS3SessionDocumentTileDataRequest> opParams)
            : base(opParams)
        {

        }
        #endregion

        #region Execution
        /// <summary>
        /// Records where the rendered tiles of a cloud-stored session document are and how far
        /// their rendering got; the caller needs access to the session.
        /// </summary>
        public override StudioResponse Execute()
        {
            // This runs before any database lookup, so an incompatible client is rejected without
            // touching the data.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            // An access failure gives a session-specific denial code rather than a general
            // permission error.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            Document document = StudioUtilities.GetSessionDocument(DbContext, session, Request.DocumentID);
            // A document without cloud-stored content has no tile fields to set, so it fails with
            // a no-document error.
            if (document.DocumentS3Content == null)
                throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);

            document.DocumentS3Content.TileManifestURL = Request.TileManifestURL;
            document.DocumentS3Content.TileRenderState = Request.TileRenderState;
            DbContext.SaveChanges();
            // Success returns no response payload.
            return null;
        }
        #endregion

        #region AStudioOperation Overrides
        /// <summary>
        /// Accepts only clients that pass the Version2Compatible gateway check.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion
    }
}
