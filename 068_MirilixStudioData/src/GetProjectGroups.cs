using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    #region Request and Response Objects
    public class GetProjectGroupsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    /// <summary>
    /// Lists the names of all groups owned by the project's owner, not only groups tied to this
    /// project.
    /// </summary>
    public class StudioOperationGetProjectGroups : AStudioOperation<GetProjectGroupsRequest>
    {
        public StudioOperationGetProjectGroups(StudioOperationParams<GetProjectGroupsRequest> opParams)
            : base(opParams)
        {

        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(this.ExecuteOp());
        }

        MirilixCollaborationResponse ExecuteOp()
        {
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            EntityModel.Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(16000);

            // Project activity is recorded after the access check, so rejected callers leave no
            // activity mark.
            StudioUtilities.NoteProjectActivity(DbContext, project);

            // The query is deferred and runs once when enumerated in the loop below; an owner with
            // no groups returns an empty group list.
            var groups = from o in DbContext.Groups
                      where o.Owner.UserID == project.UserID
                      select new GroupNode
                      {
                          Name = o.Name,
                      };

            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            foreach (GroupNode g in groups)
            {
                response.Groups.Add(g);
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
    #endregion
}
