using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to get the entire markup resource at once.
    /// </summary>
    public class DownloadMarkupResourceRequest
    {
        public string UserToken { get; set; } 
        public string PublicSessionID { get; set; }
        public int MarkupID { get; set; }
        public int MarkupResourceID { get; set; }
    }

    /// <summary>
    /// Download a markup resource, this will return the entire blob at once.
    /// </summary>
    public class StudioOperationDownloadMarkupResource : AStudioOperation<DownloadMarkupResourceRequest>
    {
        public StudioOperationDownloadMarkupResource(StudioOperationParams<DownloadMarkupResourceRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<byte[]>(DownloadMarkupResource());

        }

        /// <summary>
        /// Downloads a markup resource.
        /// </summary>
        /// <returns>Returns the blob</returns>
        private byte[] DownloadMarkupResource()
        {
            // get the user  - validate they are allowed access to the file
            User downloadingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // get the markup resource
            MarkupResource markupResource = StudioUtilities.GetSessionMarkupResource(DbContext,
                Request.MarkupResourceID);

            // validate that users have access to the session to get the markup information
            var session = markupResource.Session;
            // The session is taken from the resource record, so access follows the resource's real
            // session rather than anything the client supplies.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, downloadingUser, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // verify the markup resource belongs to the markup
            if (markupResource.MarkupID != Request.MarkupID)
            {
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP);
            }

            // A resource can exist without content. That case is reported as its own error instead
            // of returning null to the client.
            if (markupResource.Blob == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NODATA);
            }

            // The entire blob goes back in one response, so large resources are better fetched
            // through the chunked start operation.
            return markupResource.Blob;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
