using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.API.Model;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Contains methods for management of all Project Permissions
    /// </summary>
    [RoutePrefix("projects")]
    [Authorize]
    public class ProjectPermissionsController : AStudioApiController
    {

        /// <summary>
        /// Updates the permissions of a group
        /// </summary>
        /// <param name="projectID">GUID string of the project</param>
        /// <param name="groupName">Name of group being updated</param>
        /// <param name="value">UpdateGroupPermissionsDto object, string defining permission type, new permission setting, permission setting version</param>
        [Route("{projectID}/permissions/group/{groupName}")]
        [HttpPut]
        public IHttpActionResult PutGroupPermissions(string projectID, string groupName, [FromBody] UpdateGroupPermissionsDto value)
        {
            // Path segments are decoded with RestStringDecode because group names may contain
            // characters that cannot appear raw in a route segment. The version travels with the
            // new setting so the operation can compare it with the stored setting version.
            var request = new UpdateProjectGroupPermissionRequest
            {
                PublicProjectID = projectID,
                GroupName = RestStringEncoding.RestStringDecode(groupName),
                PermissionSetting = (Mirilix.Core.Utilities.Collaboration.PermissionSetting)value.PermissionSetting,
                PermissionType = (Mirilix.Core.Utilities.Collaboration.ProjectPermissionType)value.PermissionType,
                PermissionVersion = value.PermissionVersion
            };

            // The result is ignored; Ok is returned once Execute comes back, so any failure has to
            // surface from Execute itself.
            Execute<StudioOperationUpdateProjectGroupPermission, UpdateProjectGroupPermissionRequest>(request);

            return Ok();
        }


        /// <summary>
        /// Gets the permissions in a project
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        [HttpGet]
        [Route("{projectID}/permissions")]
        public ProjectPermissionDto GetPermissions(string projectID)
        {
            var request = new GetProjectPermissionsRequest
            {
                PublicProjectID = projectID
            };

            // Execute returns a base response, and only a BasicStudioResponse carrying a
            // MirilixCollaborationResponse is read here. Any other response type, or a null one,
            // leads to a null return rather than an error.
            var response = Execute<StudioOperationGetProjectPermissions, GetProjectPermissionsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var value = response.Value.ProjectPermissions;
                // The operation returns a collection, but this endpoint exposes a single object,
                // so only the first converted entry is returned. An empty collection also gives
                // null.
                return value.Select(s => dtoConverter.Convert<ProjectPermissionDto>(s)).FirstOrDefault();
            }

            return null;
        }


        /// <summary>
        /// Gets the folder permissions by user and group for each folder if it has unique permissions.
        /// (Public Project Folders will return user void always, since guests have no user id)
        /// </summary>
        /// <returns>ProjectFolderPermissionDto</returns>
        [Route("{projectID}/permissions/folder")]
        [HttpGet]
        public ProjectFolderPermissionDto GetFolderPermissions(string projectID)
        {
            var request = new GetProjectFolderPermissionsRequest
            {
                PublicProjectID = projectID
            };

            var response = Execute<StudioOperationGetProjectFolderPermissions, GetProjectFolderPermissionsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var value = response.Value.ProjectFolderPermissions;
                // Only the first folder permission set is returned; later entries are dropped and
                // an empty collection gives null.
                return value.Select(s => dtoConverter.Convert<ProjectFolderPermissionDto>(s)).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Updates the collaborator access.
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        /// <param name="email">Email address of user</param>
        /// <param name="value">AccessStatus object, string defining collaborator status: NoAccess, Current, Former, Hidden, Admin</param>
        [Route("{projectID}/permissions/user/{email}/access")]
        [HttpPut]
        public IHttpActionResult PutProjectUserAccess(string projectID, string email, [FromBody] UpdateProjectUserAccessDto value)
        {
            // The email in the route is encoded and has to be decoded before it is used to look up
            // the collaborator. Status takes one of NoAccess, Current, Former, Hidden or Admin.
            var request = new UpdateProjectUserAccessRequest
            {
                PublicProjectID = projectID,
                Status = value.Status,
                UserEmail = RestStringEncoding.RestStringDecode(email)
            };

            Execute<StudioOperationUpdateProjectUserAccess, UpdateProjectUserAccessRequest>(request);

            return Ok();
        }

        /// <summary>
        /// Updates the permissions for a project
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        /// <param name="value">UpdateProjectPermissionDto object, string defining permission type, new permission setting, permission setting version</param>
        [HttpPut]
        [Route("{projectID}/permissions")]
        public IHttpActionResult PutPermissions(string projectID, [FromBody] UpdateProjectPermissionDto value)
        {
            // This request carries no group or user, so it applies the setting to the project as a
            // whole, using the same type, setting and version fields as the group and user
            // updates.
            var request = new UpdateProjectPermissionRequest
            {
                PublicProjectID = projectID,
                PermissionSetting = (Mirilix.Core.Utilities.Collaboration.PermissionSetting)value.PermissionSetting,
                PermissionType = (Mirilix.Core.Utilities.Collaboration.ProjectPermissionType)value.PermissionType,
                PermissionVersion = value.PermissionVersion
            };

            Execute<StudioOperationUpdateProjectPermission, UpdateProjectPermissionRequest>(request);

            return Ok();
        }


        /// <summary>
        /// Update the folder permissions by role.
        /// </summary>
        /// <param name="projectID">The ID of the project where yout want to update the folder permissions.</param>
        /// <param name="value">A dictionary where the key is the role id and the value is a ProjectFolderPermissionLevel</param>
        [HttpPut]
        [Route("{projectID}/permissions/folder")]
        public IHttpActionResult PutFolderPermissions(string projectID, [FromBody] UpdateProjectFolderPermissionDto value)
        {
            // RESTProjectFolderPermissionLevel.None is sent on as null rather than as a level, so
            // a role given None carries no folder level in the request. Every other value is cast
            // straight to the core ProjectFolderPermissionLevel, so the two enums must keep
            // matching underlying values.
            var request = new UpdateProjectFolderPermissionRequest
            {
                PublicProjectID = projectID,
                Permissions = value.Permissions.ToDictionary(p => p.Key, p => p.Value != RESTProjectFolderPermissionLevel.None ? ((Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel?)p.Value) : null)
            };

            Execute<StudioOperationUpdateProjectFolderPermission, UpdateProjectFolderPermissionRequest>(request);

            return Ok();
        }

        /// <summary>
        /// Updates the folder permissions for a group
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        /// <param name="groupName">Name of the group being updated</param>
        /// <param name="value">A dictionary where the key is the folder id and the value is the ProjectFolderPermissionLevel</param>
        [Route("{projectID}/permissions/folder/group/{groupName}")]
        [HttpPut]
        public IHttpActionResult PutGroupFolderPermissions(string projectID, string groupName, [FromBody] UpdateProjectFolderPermissionDto value)
        {
            // Same mapping as the role endpoint: None becomes null and other values are cast by
            // number. ToDictionary throws if Permissions is null; duplicate keys cannot arrive
            // because the source is already keyed.
            var request = new UpdateProjectGroupFolderPermissionRequest
            {
                PublicProjectID = projectID,
                GroupName = RestStringEncoding.RestStringDecode(groupName),
                Permissions = value.Permissions.ToDictionary(p => p.Key, p => p.Value != RESTProjectFolderPermissionLevel.None ? ((Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel?)p.Value) : null)
            };

            Execute<StudioOperationUpdateProjectGroupFolderPermission, UpdateProjectGroupFolderPermissionRequest>(request);

            return Ok();
        }

        /// <summary>
        /// Updates the folder permissions for a user
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        /// <param name="userEmail">Email address of the user being updated</param>
        /// <param name="value">A dictionary where the key is the folder id and the value is the ProjectFolderPermissionLevel</param>
        [Route("{projectID}/permissions/folder/user/{userEmail}")]
        [HttpPut]
        public IHttpActionResult PutUserFolderPermissions(string projectID, string userEmail, [FromBody] UpdateProjectFolderPermissionDto value)
        {
            // Same None-to-null mapping as the role and group folder endpoints; keep all three in
            // step if the enum changes.
            var request = new UpdateProjectUserFolderPermissionRequest
            {
                PublicProjectID = projectID,
                UserEmail = RestStringEncoding.RestStringDecode(userEmail),
                Permissions = value.Permissions.ToDictionary(p => p.Key, p => p.Value != RESTProjectFolderPermissionLevel.None ? ((Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel?)p.Value) : null)
            };

            Execute<StudioOperationUpdateProjectUserFolderPermission, UpdateProjectUserFolderPermissionRequest>(request);

            return Ok();
        }

        /// <summary>
        /// Updates the permissions of a user
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        /// <param name="email">Email address of user being updated</param>
        /// <param name="value">UpdateProjectPermissionDto object, string defining permission type, new permission setting, permission setting version</param>
        [Route("{projectID}/permissions/user/{email}")]
        [HttpPut]
        public IHttpActionResult PutUserPermissions(string projectID, string email, [FromBody] UpdateProjectPermissionDto value)
        {
            // Same fields as the project-wide update, plus the decoded email that selects the
            // user.
            var request = new UpdateProjectUserPermissionRequest
            {
                PublicProjectID = projectID,
                UserEmail = RestStringEncoding.RestStringDecode(email),
                PermissionSetting = (Mirilix.Core.Utilities.Collaboration.PermissionSetting)value.PermissionSetting,
                PermissionType = (Mirilix.Core.Utilities.Collaboration.ProjectPermissionType)value.PermissionType,
                PermissionVersion = value.PermissionVersion
            };

            // As with the other updates, Ok is returned once Execute comes back and its result is
            // not inspected.
            Execute<StudioOperationUpdateProjectUserPermission, UpdateProjectUserPermissionRequest>(request);
            return Ok();
        }

        /// <summary>
        /// Gets the collaborator status settings
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        [HttpGet]
        [Route("{projectID}/permissions/access")]
        public List<ProjectAccessResponseDto> GetProjectAccess(string projectID)
        {
            var request = new GetProjectUserAccessSettingsRequest
            {
                PublicProjectID = projectID
            };

            var response = Execute<StudioOperationGetProjectUserAccessSettings, GetProjectUserAccessSettingsRequest>(request) as 
                            BasicStudioResponse<MirilixCollaborationResponse>;
            if (response != null)
            {
                var userAccesses = response.Value.UserAccessSettings;
                // Unlike the single-object getters, every access setting is converted and
                // returned, in the order the operation supplied them.
                return userAccesses.Select(s => dtoConverter.Convert<ProjectAccessResponseDto>(s)).ToList();
            }

            return null;
        }

        /// <summary>
        /// Gets the privileges the user has for the project.
        /// </summary>
        /// <param name="projectID">Unique project GUID</param>
        [Route("{projectID}/permissions/privileges")]
        [HttpGet]
        public UserPermissionDto GetProjectPrivileges(string projectID)
        {
            var request = new GetProjectUserPrivilegesRequest
            {
                PublicProjectID = projectID
            };

            var response = Execute<StudioOperationGetProjectUserPrivileges, GetProjectUserPrivilegesRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var value = response.Value.UserPermissions;
                // The caller's privileges come back as a collection, but only the first entry is
                // returned; an empty collection gives null.
                return value.Select(s => dtoConverter.Convert<UserPermissionDto>(s)).FirstOrDefault();
            }

            return null;
        }

    }

}
