/*
 * Lists a project's members, with email and default name only, for a version-2 compatible client
 * that has access to the project. GetProjectMembers checks access and then copies each entry of
 * project.Members into the response in collection order.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Input for the member list; no item ID is needed, because only project-level access is
    /// checked.
    /// </summary>
    public class GetProjectMembersRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    public class StudioOperationGetProjectMembers : AStudioOperation<GetProjectMembersRequest>
    {
        public StudioOperationGetProjectMembers(StudioOperationParams<GetProjectMembersRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetProjectMembers());
        }

        private MirilixCollaborationResponse GetProjectMembers()
        {
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            EntityModel.Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            // Only project access is checked here; no folder permission applies to the member
            // list.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            // Only each member's Email and DefaultName are copied into the response; no other user
            // data is included.
            foreach (ProjectMember member in project.Members)
            {
                response.ProjectMembers.Add(new ResponseObjects.User
                {
                    Email = member.User.Email,
                    DefaultName = member.User.DefaultName
                });
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
