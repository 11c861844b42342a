/*
 * Reports the caller's own cached permissions on a project. Execute applies the version 2 client
 * check. BuildResponse then resolves the user and project, requires project access, and wraps the
 * caller's email, default name and each cached permission in a single UserPermissions entry. Only
 * the calling user appears in the response, never other members.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Dynamic;
using Newtonsoft.Json;
using System.ServiceModel.Web;

namespace Mirilix.Studio.Data
{
    public class GetProjectUserPrivilegesRequest
    {
        public String UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    public class StudioOperationGetProjectUserPrivileges : AStudioOperation<GetProjectUserPrivilegesRequest>
    {
        public StudioOperationGetProjectUserPrivileges(StudioOperationParams<GetProjectUserPrivilegesRequest> opParams) : base(opParams) { }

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
            // Filled only after the access check passes, from the cached permission rows.
            List<CachedProjectPermission> query;
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            ResponseObjects.MirilixCollaborationResponse outer = new ResponseObjects.MirilixCollaborationResponse();

            // Identity comes from the resolved user, not from the request, so it always describes
            // the token's owner.
            ResponseObjects.UserPermissions userPermissions = new ResponseObjects.UserPermissions() { 
                Email = user.Email,
                Name = user.DefaultName
            };

            query = StudioUtilities.GetCachedProjectPermissions(DbContext, user, project);
            // Each cached row is copied with its Allow flag, so denied permissions appear with
            // Allow false rather than being dropped.
            foreach(var cpp in query)
            {
                userPermissions.Permissions.Add(new ResponseObjects.Permission(){ 
                    Type = cpp.PermissionType,
                    Allow = cpp.Allow
                });
            }

            outer.UserPermissions.Add(userPermissions);

            return outer;
        }
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
