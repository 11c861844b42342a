using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Downloads several markup resources of one document at once; each content is sent as Base-64 text.
    /// </summary>
    public class StudioOperationDownloadMarkupResources : AStudioOperation<DownloadMarkupResourcesRequest>
    {
        public StudioOperationDownloadMarkupResources(StudioOperationParams<DownloadMarkupResourcesRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<DownloadMarkupResourcesResponse>(DownloadMarkupResources());
        }

        /// <summary>
        /// The requested resources of the document that hold data, for a user with access to the
        /// document's session; IDs of other documents' resources, unknown IDs and resources
        /// without data are left out of the answer.
        /// </summary>
        private DownloadMarkupResourcesResponse DownloadMarkupResources()
        {
            User downloadingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            Document document = StudioUtilities.GetSessionDocument(DbContext, Request.DocumentID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, downloadingUser, document.Session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            List<int> ids = Request.MarkupResourceIDs ?? new List<int>();
            var resources = DbContext.MarkupResources
                .Where(r => r.DocumentID == document.DocumentID && ids.Contains(r.MarkupResourceID) && r.Blob != null)
                .ToList();

            return new DownloadMarkupResourcesResponse
            {
                MarkupResourceContents = resources.Select(r => new Tuple<int, string>(r.MarkupResourceID, Convert.ToBase64String(r.Blob))).ToList()
            };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
