/*
 * Serves a request for one document of a collaboration session. Execute first checks the caller's
 * user agent against the version 1 and 2 gateway. It then resolves the user from the token and the
 * session from its public ID, checks access, and loads the document by ID. Once the document is
 * confirmed to belong to that session, its fields are copied into a collaboration response with a
 * single entry. Each failed check ends the request with a StudioException carrying its own error
 * code.
 */
using System.ServiceModel;
using System.Web;
using Mirilix.Studio.Data;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Request body: the caller's token, the public ID of the session, and the numeric ID of the
	/// wanted document.
	/// </summary>
	public class GetSessionDocumentInfoRequest
	{
        public string UserToken { get ; set ; }
        public string PublicSessionID { get ; set ; }
        public int DocumentID { get ; set ; }
	}

    public partial class StudioOperationGetSessionDocumentInfo : AStudioOperation<GetSessionDocumentInfoRequest>
    {
        public StudioOperationGetSessionDocumentInfo(StudioOperationParams<GetSessionDocumentInfoRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Disable old clients if needed  NOTE: must be first action taken
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // Wraps the built response so the caller receives it as a StudioResponse.
            return new BasicStudioResponse<MirilixCollaborationResponse>(BuildSessionDocumentInfoResponse());
        }

        /// <summary>
        /// Reports whether the given user agent may use this operation; here it accepts only what
        /// the version 1 and 2 gateway accepts.
        /// </summary>
        /// <summary>
        /// One document of the session, for a user with access to the session; a document of
        /// another session fails with ERROR_C_DOCUMENT_SESSION_NOMATCH.
        /// </summary>
        private MirilixCollaborationResponse BuildSessionDocumentInfoResponse()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // Access is checked before the document is looked up, so no document lookup happens
            // for a user without access.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            var document = StudioUtilities.GetSessionDocument(DbContext, Request.DocumentID);
            // Compared by internal SessionID, not the public one, so a document from a different
            // session is rejected even if the user can access that session too.
            if (document.Session.SessionID != session.SessionID)
                throw new StudioException(CErrorCodes.ERROR_C_DOCUMENT_SESSION_NOMATCH);

            var response = new MirilixCollaborationResponse();
            response.SessionDocuments.Add(new SessionDocument()
            {
                CRC = document.CRC,
                Created = document.Created,
                DocumentID = document.DocumentID,
                Guid = document.Guid,
                Location = document.Location,
                Name = document.Name,
                Size = document.Size,
                Source = document.Source,
                Status = (DocumentStatus)document.Status,
                Uploaded = document.Uploaded
            });
            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Execute calls this before any database work, so an incompatible client never reaches
            // the user or session lookups.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
