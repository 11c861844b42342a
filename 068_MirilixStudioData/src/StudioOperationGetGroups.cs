/*
 * Lists the names of all groups the requesting user belongs to, for clients that pass the
 * version-2 gate. Execute checks compatibility first. DoExecute then resolves the user from the
 * token and adds one GroupNode per group.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    public class StudioOperationGetGroups : AStudioOperation<GetGroupsRequest>
    {
        public StudioOperationGetGroups(StudioOperationParams<GetGroupsRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw (new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT));
            }

            return (new BasicStudioResponse<MirilixCollaborationResponse>(DoExecute()));
        }

        private MirilixCollaborationResponse DoExecute()
        {
            var request = Request;
            EntityModel.User user = StudioUtilities.GetUser(DbContext, request.UserToken, Identity, ClientStudioVersion);

            var response = new MirilixCollaborationResponse();
            foreach (var group in user.Groups)
            {
                // Only Name is set; members are not filled in here, since
                // StudioOperationGetGroupMembers returns them for one named group.
                response.Groups.Add(new Data.ResponseObjects.GroupNode{ Name = group.Name});
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Same Version2Compatible gateway as the group-members operation; a failing user agent
            // makes Execute throw ERROR_C_INCOMPATIBLE_CLIENT.
            return (BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent));
        }
    }
}
