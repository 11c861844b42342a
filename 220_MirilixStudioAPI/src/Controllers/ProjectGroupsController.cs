using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Shares the "projects" prefix with other controllers; the routes here are only the groups
    /// subpaths.
    /// </summary>
    [System.Web.Http.RoutePrefix("projects")]
    [System.Web.Http.Authorize]
    public class ProjectGroupsController : AStudioApiController
    {
        #region Public Methods

        /// <summary>
        /// Retrieves all groups for a given project
        /// </summary>
        /// <param name="projectID">Public ID of the project</param>
        /// <returns>List of all groups in richgroup</returns>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("{projectID}/groups")]
        public IEnumerable<GroupDto> GetGroups(string projectID)
        {
            // projectID is passed as is; unlike groupName it is not REST-decoded.
            GetProjectGroupsRequest request = new GetProjectGroupsRequest
            {
                PublicProjectID = projectID
            };

            BasicStudioResponse<MirilixCollaborationResponse> response = this.Execute<StudioOperationGetProjectGroups, GetProjectGroupsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (null != response)
            {
                // Deferred projection, converted while the response is serialized. A null Groups
                // throws here.
                return response.Value.Groups.Select(g => dtoConverter.Convert<GroupDto>(g));
            }

            return null;
        }

        /// <summary>
        /// Retrieves a group and its members by the group name for a given project
        /// </summary>
        /// <param name="projectID">Public ID of the project</param>
        /// <param name="groupName">Creator name of the group you wish to retrieve</param>
        /// <returns>richgroup containing the requested group</returns>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("{projectID}/groups/{groupName}")]
        public GroupDto GetGroup(string projectID, string groupName)
        {
            GetProjectGroupMembersRequest request;

            request = new GetProjectGroupMembersRequest
            {
                PublicProjectID = projectID,
                GroupName = Model.RestStringEncoding.RestStringDecode(groupName)
            };

            BasicStudioResponse<MirilixCollaborationResponse> response = this.Execute<StudioOperationGetProjectGroupMembers, GetProjectGroupMembersRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (null != response)
            {
                var groups = response.Value.Groups;

                // there should only be one group in the response, return the first one
                return groups.Select(g => dtoConverter.Convert<GroupDto>(g)).FirstOrDefault();
            }

            return null;
        }

        #endregion

    }
}
