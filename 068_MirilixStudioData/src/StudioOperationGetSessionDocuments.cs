using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The form object representing a request to get the documents for a session.
    /// </summary>
    public class GetSessionDocumentsRequest
    {
        /// <summary>
        /// Gets or sets the user token for the request.
        /// </summary>
        /// <value>
        /// The user token.
        /// </value>
        public string UserToken { get; set; }

        /// <summary>
        /// Gets or sets the session ID for the request.
        /// </summary>
        /// <value>
        /// The session identifier.
        /// </value>
        public string SessionID { get; set; }
    }

    /// <summary>
    /// Operation for getting a list of the documents for a session.
    /// </summary>
    public partial class StudioOperationGetSessionDocuments : AStudioOperation<GetSessionDocumentsRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StudioOperationGetSessionDocuments"/> class.
        /// </summary>
        /// <param name="opParams">The parameters for the operation.</param>
        public StudioOperationGetSessionDocuments(StudioOperationParams<GetSessionDocumentsRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <returns>StudioResponse for the operation</returns>
        public override StudioResponse Execute()
        {
            // The version check runs before any data is read, so a client with an unsupported
            // version gets error 99995 and never reaches the database.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetSessionDocuments());
        }

        /// <summary>
        /// This operation accepts both version 1 and version 2 clients, unlike the groups
        /// operation, which accepts only version 2.
        /// </summary>
        /// <summary>
        /// The session's documents that are not deleted, for a user with access to the session.
        /// </summary>
        private MirilixCollaborationResponse GetSessionDocuments()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.SessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            var response = new MirilixCollaborationResponse();
            foreach (var document in DbContext.Documents.Where(d => d.Session.SessionID == session.SessionID && d.Status != (int)DocumentStatus.Deleted).ToList())
            {
                response.SessionDocuments.Add(ToSessionDocument(document));
            }

            return response;
        }

        private static SessionDocument ToSessionDocument(Document d)
        {
            return new SessionDocument()
            {
                CRC = d.CRC,
                Created = d.Created,
                DocumentID = d.DocumentID,
                Guid = d.Guid,
                Location = d.Location,
                Name = d.Name,
                Size = d.Size,
                Source = d.Source,
                Status = (DocumentStatus)d.Status,
                Uploaded = d.Uploaded
            };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
