using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using System.IO;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to get the entire markup resource at once as a stream.
    /// </summary>
    public class DownloadMarkupResourceStreamRequest
    {
        /// <summary>
        /// These are public fields rather than properties, unlike the other request types.
        /// </summary>
        public string UserToken;
        public string PublicSessionID;
        public int MarkupID;
        public int MarkupResourceID;
    }

    /// <summary>
    /// Download a markup resource as a stream.
    /// </summary>
    public class StudioOperationDownloadMarkupResourceStream : AStudioOperation<DownloadMarkupResourceStreamRequest>
    {
        public StudioOperationDownloadMarkupResourceStream(StudioOperationParams<DownloadMarkupResourceStreamRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<System.IO.Stream>(DownloadMarkupResource());
        }

        /// <summary>
        /// Downloads a markup resource.
        /// </summary>
        /// <returns>Returns a stream with the blob content</returns>
        private Stream DownloadMarkupResource()
        {
            // get the user  - validate they are allowed access to the file
            User downloadingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // get the markup resource
            MarkupResource markupResource = StudioUtilities.GetSessionMarkupResource(DbContext,
                Request.MarkupResourceID);

            // validate that users have access to the session to get the markup information
            var session = markupResource.Session;
            // Denial here raises PermissionDenied. The other resource operations raise
            // MarkupResourceValidationFailure for the same check.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, downloadingUser, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (markupResource.MarkupID != Request.MarkupID)
            {
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP);
            }

            // The null blob is rejected before the transfer is built from it.
            if (markupResource.Blob == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NODATA);
            }

            DownloadChunkTransfer transfer = new DownloadChunkTransfer(markupResource.Blob);
            Stream contentStream = transfer.GetContentStream();
            // The transfer's cleanup is tied to completion of this request, because the streaming
            // path has no finalize step.
            CleanupOnRequestCompleted(transfer, contentStream);
            return contentStream;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Only clients that pass the Version2 check can use streaming.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
