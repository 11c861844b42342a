/*
 * Reads and changes the permission settings of a session identified by its public string ID. Both
 * GET actions run a query operation, convert the relevant list from the response to DTOs and
 * return only the first one. They return null when the list is empty or the result has another
 * type. The three PUT actions share one body shape, a permission type plus an Allow value cast to
 * int. They differ only in whether the setting applies to the session itself, to one user by
 * email, or to one group by name.
 */
using System;
using System.Linq;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("sessions")]
    [System.Web.Http.Authorize]
    public class SessionPermissionsController : AStudioApiController
    {
        [HttpGet]
        [Route("{id}/permissions")]
        public SessionPermissionDto Get(string id)
        {
            var request = new GetSessionPermissionsRequest
            {
                PublicSessionID = id
            };

            var response = Execute<StudioOperationGetSessionPermissions, GetSessionPermissionsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var data = response.Value.SessionPermissions;

                var collection = data.Select(s => dtoConverter.Convert<SessionPermissionDto>(s));

                // FirstOrDefault stops after the first element, so with the deferred Select only
                // one entry is ever converted; an empty list gives null.
                return collection.FirstOrDefault();
            }

            return null;
        }

        [HttpGet]
        [Route("{id}/permissions/user")]
        public UserPermissionDto GetUserPermissions(string id)
        {
            var request = new GetSessionUserPrivilegesRequest
            {
                PublicSessionID = id
            };

            var response = Execute<StudioOperationGetSessionUserPrivileges, GetSessionUserPrivilegesRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                // This reads UserPermissions from the response, not SessionPermissions as Get
                // does.
                var data = response.Value.UserPermissions;

                var collection = data.Select(s => dtoConverter.Convert<UserPermissionDto>(s));

                return collection.FirstOrDefault();
            }

            return null;
        }

        [Route("{id}/permissions")]
        [HttpPut]
        public IHttpActionResult UpdateSessionPermissions(string id, [FromBody]SessionPermissionUpdateDto value)
        {
            // PermissionSetting receives the numeric value of Allow.
            var request = new UpdateSessionPermissionRequest
            {
                PublicSessionID = id,
                PermissionType = value.Type,
                PermissionSetting = (int)value.Allow
            };

            // Whatever Execute returns is ignored; Ok is sent whenever Execute does not throw.
            Execute<StudioOperationUpdateSessionPermission, UpdateSessionPermissionRequest>(request);

            return Ok();
        }

        [HttpPut]
        [Route("{id}/permissions/users/{email}")]
        public IHttpActionResult UpdateSessionUserPermissions(string id, string email, [FromBody]SessionPermissionUpdateDto value)
        {
            // The email route segment is passed through RestStringDecode, so the operation
            // receives the decoded address instead of the raw segment.
            var request = new UpdateSessionUserPermissionRequest
            {
                PublicSessionID = id,
                PermissionType = value.Type,
                PermissionSetting = (int)value.Allow,
                UserEmail = RestStringEncoding.RestStringDecode(email)
            };

            Execute<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(request);

            return Ok();
        }

        [Route("{id}/permissions/groups/{groupName}")]
        [HttpPut]
        public IHttpActionResult UpdateSessionGroupPermissions(string id, string groupName, [FromBody]SessionPermissionUpdateDto value)
        {
            // Group names are decoded the same way as the email in the user endpoint.
            var request = new UpdateSessionGroupPermissionRequest
            {
                PublicSessionID = id,
                PermissionType = value.Type,
                PermissionSetting = (int)value.Allow,
                GroupName = RestStringEncoding.RestStringDecode(groupName)
            };

            Execute<StudioOperationUpdateSessionGroupPermission, UpdateSessionGroupPermissionRequest>(request);

            return Ok();
        }
    }
}
