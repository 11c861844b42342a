using System;
using System.Security.Principal;
using System.Data.SqlClient;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Notifications;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    #region Request and Response Objects
    
    public class GetProjectInfoRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }
    
    /// <summary>
    /// Returns one project with its active sessions and whether the caller is subscribed to
    /// new-project notifications.
    /// </summary>
    public class StudioOperationGetProjectInfo : AStudioOperation<GetProjectInfoRequest>
    {
        public StudioOperationGetProjectInfo(StudioOperationParams<GetProjectInfoRequest> opParams) : base(opParams) { }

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

            // Unlike the group operations, only project access is checked here; no project
            // permission type is required.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(16000);

            // Filtering runs over the project's loaded session collection; only sessions with
            // Active status are returned, and the status enum is sent as its integer value.
            var sessions = (from a in project.Sessions
                            where a.Status == SessionStatus.Active
                            select new ResponseObjects.Session
                            {
                                Created = a.Created,
                                LastConnected = a.LastConnected,
                                Name = a.Name,
                                OwnerEmail = a.Owner.Email,
                                PublicID = a.PublicID,
                                Status = (int)a.Status
                            }).ToList();

            var nsc = new NotificationSubscriptionController(DbContext);
            // The subscription is looked up for the requesting user, not the project owner, so
            // different callers can see different Notifications values.
            bool subscribed = nsc.IsSubscribed(user.UserID, "ProjectID", project.ProjectID);

            var response = new MirilixCollaborationResponse();

            response.Projects.Add(new ResponseObjects.Project
            {
                Name = project.Name,
                PublicID = project.PublicID,
                OwnerEmail = project.Owner.Email,
                Created = project.Created,
                Guid = project.Guid,
                AccessControlMode = (UserAccessControlMode)project.AccessControlMode, 
                Notifications = subscribed,
                Version = project.Version,
                ContentHost = project.ContentHost,
                Sessions = sessions,
                PermissionVersion = project.PermissionVersion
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
