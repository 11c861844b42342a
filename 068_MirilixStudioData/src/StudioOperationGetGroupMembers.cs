/*
 * Lists the members of one named group that the requesting user belongs to, for clients passing
 * the version-2 gate. DoExecute resolves the user and picks the first of the user's groups whose
 * name equals Request.GroupName. When none matches it throws StudioException with ERROR_C_NOGROUP.
 * Otherwise BuildResponseFromGroup packs the group name and each member's email and default name
 * into one GroupNode.
 */
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data {
	public class StudioOperationGetGroupMembers : AStudioOperation<GetGroupMembersRequest> {
		public StudioOperationGetGroupMembers( StudioOperationParams<GetGroupMembersRequest> opParams ) : base( opParams ) {
		}

		public override StudioResponse Execute() {
			if ( !ValidateClientCompatibility( UserAgent ) ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT ) );
			}

			return ( new BasicStudioResponse<MirilixCollaborationResponse>( DoExecute() ) );
		}

		private MirilixCollaborationResponse DoExecute() {
			EntityModel.User user = StudioUtilities.GetUser( DbContext, Request.UserToken , Identity, ClientStudioVersion);

			// The == comparison is ordinal and case-sensitive, so "Design" does not match
			// "design"; groups the user is not in are never searched.
			Group matchingGroup = user.Groups.Where( g => g.Name == Request.GroupName ).FirstOrDefault();

			if ( matchingGroup == null ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_NOGROUP ) );
			}

			return BuildResponseFromGroup( matchingGroup );
		}

		private MirilixCollaborationResponse BuildResponseFromGroup(Group group)
		{
			var response = new MirilixCollaborationResponse();
			var  groupInfo =  new GroupNode();
			groupInfo.Name = group.Name;

			foreach( EntityModel.User memberUser in group.Members ) {
				groupInfo.GroupMembers.Add(new Data.ResponseObjects.User { Email = memberUser.Email, DefaultName = memberUser.DefaultName});
			}

			response.Groups.Add(groupInfo);

			return response;
		}

		public override bool ValidateClientCompatibility( string userAgent ) {
			return( BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility( userAgent ) );
		}
	}
}
