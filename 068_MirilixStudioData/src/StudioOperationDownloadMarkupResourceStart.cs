using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to begin downloading a markup resource, returns a token required for the
    /// chunked download.
    /// </summary>
    public class DownloadMarkupResourceStartRequest
    {
        /// <summary>
        /// provided by the auth service to pipe download file requests through
        /// </summary>
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int MarkupID { get; set; }
        public int MarkupResourceID { get; set; }
    }

    public class StudioOperationDownloadMarkupResourceStart : AStudioOperation<DownloadMarkupResourceStartRequest>
    {
        public StudioOperationDownloadMarkupResourceStart(StudioOperationParams<DownloadMarkupResourceStartRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<string>(StartMarkupResourceDownload());
        }

        /// <summary>
        /// Begin markup resource download.
        /// </summary>
        /// <returns>Returns a transfer key to use for chunk markup resource download operations</returns>
        private string StartMarkupResourceDownload()
        {
            // get the user  - validate they are allowed access to the file
            User downloadingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // get the markup resource
            MarkupResource markupResource = StudioUtilities.GetSessionMarkupResource(DbContext,
                Request.MarkupResourceID);

            // validate that users have access to the session to get the markup information
            var session = markupResource.Session;
            // The session-access check must come before any key is issued. Once the key exists,
            // chunk requests read content by key alone.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, downloadingUser, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // verify the markup resource belongs to the markup
            if (markupResource.MarkupID != Request.MarkupID)
            {
                // This ties the resource to the requested markup, matching the whole-resource
                // download.
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP);
            }

            // A resource with no blob is rejected here, so the transfer is never created from
            // null.
            if (markupResource.Blob == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NODATA);
            }

            // create download transfer
            DownloadChunkTransfer dct = new DownloadChunkTransfer(markupResource.Blob);
            // The client passes this key to the chunk and finalize operations for this resource.
            return dct.TransferKey;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
