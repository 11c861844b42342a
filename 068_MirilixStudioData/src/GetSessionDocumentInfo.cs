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
	/// Input for the request: the caller's token, the public session ID and the document to
	/// describe.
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
                // Throwing here means a rejected client never gets document details or any
                // response body.
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // Reached only after the client check passes; the document details are wrapped in the
            // standard collaboration response.
            return new BasicStudioResponse<MirilixCollaborationResponse>(BuildSessionDocumentInfoResponse());
        }

        /// <summary>
        /// Reports whether the given user agent may use this operation; here it accepts only what
        /// the version 1 and 2 gateway accepts.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
