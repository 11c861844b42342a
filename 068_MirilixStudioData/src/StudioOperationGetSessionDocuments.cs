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
        /// The session's documents that are not deleted, for a user with access to the session.
        /// </summary>
        private MirilixCollaborationResponse GetSessionDocuments()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.SessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            bool retreiveSource = StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.SaveCopy);
            var response = new MirilixCollaborationResponse();
            foreach (var document in DbContext.Documents.Where(d => d.Session.SessionID == session.SessionID && d.Status != (int)DocumentStatus.Deleted).ToList())
            {
                response.FileProperties.Add(ToFileProperty(document, retreiveSource));
            }

            return response;
        }

        /// <summary>
        /// A document as StudioOperationGetFileProperties gives it: dates as ticks, the source only
        /// for users who may save a copy.
        /// </summary>
        private static FileProperty ToFileProperty(Document d, bool retreiveSource)
        {
            return new FileProperty()
            {
                DocumentID = d.DocumentID,
                Name = d.Name,
                Uploaded = d.Uploaded.Ticks,
                Size = d.Size,
                Location = d.Location,
                Created = d.Created.Ticks,
                CRC = d.CRC,
                Source = retreiveSource ? d.Source : string.Empty
            };
        }

        /// <summary>
        /// This operation accepts both version 1 and version 2 clients, unlike the groups
        /// operation, which accepts only version 2.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
