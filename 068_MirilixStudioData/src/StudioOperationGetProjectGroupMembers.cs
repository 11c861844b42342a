using System.Linq;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    #region Request and Response Objects

    /// <summary>
    /// Lists one named group of the project owner with each member's e-mail and default name.
    /// </summary>
    public class StudioOperationGetProjectGroupMembers : AStudioOperation<GetProjectGroupMembersRequest>
    {
        public StudioOperationGetProjectGroupMembers(StudioOperationParams<GetProjectGroupMembersRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            // The client version is checked before any database work, so an incompatible client
            // fails with 99995 without touching user or project data.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(this.ExecuteOp());
        }

        MirilixCollaborationResponse ExecuteOp()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(16000);

            // Beyond project access, the caller must hold at least one of the administrator, user
            // or viewer permissions; failing either check gives the same 16000.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project,
                    ProjectPermissionType.FullControl, ProjectPermissionType.ManageParticipants, ProjectPermissionType.Invite))
                throw new StudioException(16000);

            // Groups are matched by the project owner's ID and the requested name, so members of
            // every same-named group the owner has are combined; an unknown name yields an empty
            // member list rather than an error.
            var members = from g in DbContext.Groups
                          from m in g.Members
                          where g.Owner.UserID == project.UserID &&
                                g.Name == Request.GroupName
                          select new
                          {
                              member = m
                          };

            var response = new MirilixCollaborationResponse();
            // The group node echoes the requested name even when no group matched.
            response.Groups.Add(
                new GroupNode
                {
                    Name = Request.GroupName,
                    GroupMembers = members.Select(
                        x =>
                            new User
                            {
                                Email = x.member.Email,
                                DefaultName = x.member.DefaultName
                            }).ToList()
                });

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
    #endregion
}
