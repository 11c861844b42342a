/*
 * Lists the resources attached to one markup, for clients passing the version 1-and-2 gate.
 * DoExecute resolves the user and fetches the markup through StudioUtilities.GetSessionMarkup. It
 * throws StudioException with ERROR_C_PERMISSION_DENIED when the user lacks access to the markup's
 * session. Otherwise it copies each MarkupResource into a response object and returns the list in
 * a MirilixCollaborationResponse.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using System.Collections.Generic;

namespace Mirilix.Studio.Data {
	public class StudioOperationGetMarkupResources : AStudioOperation<GetMarkupResourcesRequest> {
		public StudioOperationGetMarkupResources( StudioOperationParams<GetMarkupResourcesRequest> opParams )
			: base( opParams ) {
		}

		public override StudioResponse Execute() {
			if ( !ValidateClientCompatibility( UserAgent ) ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT ) );
			}

			return ( new BasicStudioResponse<MirilixCollaborationResponse>( DoExecute() ) );
		}

		private MirilixCollaborationResponse DoExecute() {
			EntityModel.User user = StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );

			EntityModel.Markup markup = StudioUtilities.GetSessionMarkup( DbContext, Request.MarkupID );
			// Access is judged on the session that owns the markup, not on the markup itself.
			EntityModel.Session session = markup.Session;

			if ( !StudioUtilities.UserHasAccessToSession( DbContext, user, session ) ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_PERMISSION_DENIED ) );
			}

			List<ResponseObjects.MarkupResource> resources = new List<ResponseObjects.MarkupResource>();

			foreach (var _markupResource in markup.MarkupResources)
			{
				var resource = new ResponseObjects.MarkupResource();
				resource.MarkupResourceID = _markupResource.MarkupResourceID;
				resource.Size = _markupResource.Size;
				resource.CRC = _markupResource.CRC;
				resource.Name = _markupResource.Name;
				// Modified is sent as DateTime Ticks in 100-nanosecond units, so one second equals
				// 10,000,000 ticks.
				resource.Modified = _markupResource.Modified.Ticks;
				// MarkupID comes from the parent markup, so every resource in the list carries the
				// requested markup's ID.
				resource.MarkupID = markup.MarkupID;
				resource.DocumentID = _markupResource.DocumentID;
				resource.UserID = _markupResource.UserID;

				resources.Add(resource);

			}

			return new MirilixCollaborationResponse { MarkupResources = resources};
		}

		public override bool ValidateClientCompatibility( string userAgent ) {
			return( BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent ) );
		}
	}
}
