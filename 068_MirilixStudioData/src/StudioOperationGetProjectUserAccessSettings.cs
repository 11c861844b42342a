/*
 * Lists a project's restricted-user settings for callers allowed to manage them. Execute applies
 * the version 2 client check, then the parameterless BuildResponse resolves the user and project
 * and runs two permission gates before the overload builds the list. Both gates throw the same
 * permission-denied error, so a caller cannot tell from the error which one failed.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Dynamic;
using Newtonsoft.Json;
using System.ServiceModel.Web;

namespace Mirilix.Studio.Data
{
    public class GetProjectUserAccessSettingsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    public class StudioOperationGetProjectUserAccessSettings : AStudioOperation<GetProjectUserAccessSettingsRequest>
    {
        public StudioOperationGetProjectUserAccessSettings(StudioOperationParams<GetProjectUserAccessSettingsRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());
        }

        private ResponseObjects.MirilixCollaborationResponse BuildResponse()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Access alone is not enough: the caller must also hold FullControl or
            // ManageParticipants, and holding either one passes.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType.FullControl, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType.ManageParticipants))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            return BuildResponse(project);
        }

        /// <summary>
        /// Maps the project's restricted users to one setting each, pairing the email with the
        /// stored status cast to RestrictedUserStatus.
        /// </summary>
        private ResponseObjects.MirilixCollaborationResponse BuildResponse(Project project)
        {
            ResponseObjects.MirilixCollaborationResponse outer = new ResponseObjects.MirilixCollaborationResponse();
            // The list is assigned here, so a project with no restricted users yields an empty
            // list rather than a missing one.
            outer.UserAccessSettings = new List<ResponseObjects.UserAccessSetting>();
            foreach (var up in project.ProjectRestrictedUsers)
            {
                outer.UserAccessSettings.Add(new ResponseObjects.UserAccessSetting(){ UserEmail = up.Email, Status = (RestrictedUserStatus)up.Status});
            }

            return outer;
        }
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
