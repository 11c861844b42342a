using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to get a markup XML.
    /// </summary>
    public class DownloadMarkupRequest
    {
        public DownloadMarkupRequest() { }

        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int MarkupID { get; set; }
    }

    /// <summary>
    /// Get a markup XML.
    /// </summary>
    public class StudioOperationDownloadMarkup : AStudioOperation<DownloadMarkupRequest>
    {
        public StudioOperationDownloadMarkup(StudioOperationParams<DownloadMarkupRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<byte[]>(DownloadMarkup());
        }

        /// <summary>
        /// Downloads a markup.
        /// </summary>
        /// <returns>Returns the blob</returns>
        private byte[] DownloadMarkup()
        {
            // get the user  - validate they are allowed access to the file
            User downloadingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // get the markup
            Markup markup = StudioUtilities.GetSessionMarkup(DbContext, Request.MarkupID);

            // validate that users have access to the session to get the markup information
            var session = markup.Session;
            // The session comes from the markup's own record, not from the request's
            // PublicSessionID. A client therefore cannot claim a session it lacks access to.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, downloadingUser, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // verify the markup is for the same document
            if (markup.DocumentID != Request.DocumentID)
            {
                // The markup must belong to the document the client named. A markup ID that is
                // valid but attached to another document is refused even when the user may see the
                // session.
                throw new StudioException(CErrorCodes.ERROR_C_MARKUP_NODOCUMENTOWNERSHIP);
            }

            // The whole blob is returned in one response. Unlike the resource download, there is
            // no null check on the blob here.
            return markup.Blob;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
