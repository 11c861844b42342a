/*
 * Begins a chunked markup resource upload. It resolves the user from the token and the session
 * from its public ID, checks the user's access to that session, and records the upload's details,
 * including the internal session and user IDs, in a new UploadChunkTransfer. The returned
 * TransferKey is what the chunk, finalize and cancel operations use to find this upload again.
 * Finalize later creates or replaces the resource from these recorded details.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupResourceStartRequest
    {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// -1 starts a new resource; any other value names an existing resource to replace at
        /// finalize.
        /// </summary>
        public int MarkupResourceID { get; set; }
    }

    /// <summary>
    /// Upload details saved with the transfer and read back at finalize. SessionID and UserID are
    /// internal IDs resolved at start, not values sent by the client.
    /// </summary>
    public class UploadMarkupResourceXml
    {
        public int UserID { get; set; }

        public int SessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int MarkupResourceID { get; set; }

        public string Name { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// This keeps the client's CRC value; finalize computes its own CRC from the received
        /// content.
        /// </summary>
        public string CRC { get; set; }
    }

    public class StudioOperationUploadMarkupResourceStart : AStudioOperation<UploadMarkupResourceStartRequest>
    {
        public StudioOperationUploadMarkupResourceStart(StudioOperationParams<UploadMarkupResourceStartRequest> opParams) : base(opParams) { } 

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<string>(_Execute());
        }

        private string _Execute()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            UploadMarkupResourceXml metadata = new UploadMarkupResourceXml()
            {
                CRC = Request.CRC,
                DocumentID = Request.DocumentID,
                MarkupID = Request.MarkupID,
                MarkupResourceID = Request.MarkupResourceID,
                Name = Request.Name,
                SessionID = session.SessionID,
                Size = Request.Size,
                UserID = user.UserID
            };

            // Nothing is written to the database at this stage, and the markup and resource IDs
            // are not checked until finalize.
            UploadChunkTransfer transfer = new UploadChunkTransfer(metadata);

            return transfer.TransferKey;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
