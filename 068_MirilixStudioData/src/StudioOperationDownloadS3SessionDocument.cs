/*
 * Defines the request and the operation for fetching a session document as a collaboration
 * response. The version-2 compatibility check runs first, and after it DownloadS3SessionDocument
 * throws NotSupportedException, so no document content is produced. CreateSessionGateway
 * separately builds a composite session gateway that can be called on its own.
 */
using System;

using System.ServiceModel;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class DownloadS3SessionDocumentRequest
    {
        String _userToken;
		String _publicSessionID;
        int _documentID;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}

		public String PublicSessionID
		{
			get { return _publicSessionID; }
			set { _publicSessionID = value; }
		}

        public int DocumentID
        {
        	get { return _documentID; }
        	set { _documentID = value; }
        }
    }

	public class StudioOperationDownloadS3SessionDocument : AStudioOperation<DownloadS3SessionDocumentRequest>
	{
		public StudioOperationDownloadS3SessionDocument(StudioOperationParams<DownloadS3SessionDocumentRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<MirilixCollaborationResponse>(DownloadS3SessionDocument());
		}

		private MirilixCollaborationResponse DownloadS3SessionDocument()
		{
			throw new NotSupportedException();
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			// Only the version-2 user agent check applies; no cloud server check is made.
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

        #region Helper Methods

        public ISessionGateway CreateSessionGateway()
        {
            // The composite is given an empty array, so it wraps no gateways at all.
            return new SessionGatewayComposite(new ISessionGateway[0]);
        }

        #endregion
    }
}
