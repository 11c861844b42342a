/*
 * Handles project membership under /projects/{id}/members. POST copies the invitee email and
 * message into an InviteToProjectRequest for the project's public ID. GET fetches the project's
 * members and wraps their UserDto conversions in a ProjectMemberResponseDto. Both go through the
 * base class's Execute with their own operation type.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using System;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Results;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("projects")]
    [Authorize]
    public class MembersController : AStudioApiController
    {
        [Route("{id}/members")]
        [HttpPost]
        public IHttpActionResult Post(string id, [FromBody] InviteToProjectDto value)
        {
            InviteToProjectRequest request = new InviteToProjectRequest
            {
                PublicProjectID = id,
                InviteeEmail = value.InviteeEmail,
                InviteMessage = value.InviteMessage
            };
            // The invitation result is not inspected, and the action answers Ok once Execute
            // returns.
            Execute<StudioOperationInviteToProject, InviteToProjectRequest>(request);

            return Ok();
        }

        [Route("{id}/members")]
        [HttpGet]
        public ProjectMemberResponseDto Get(String id)
        {
            GetProjectMembersRequest request = new GetProjectMembersRequest
            {
                PublicProjectID = id
            };
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<Mirilix.Studio.Data.StudioOperationGetProjectMembers, GetProjectMembersRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                ProjectMemberResponseDto resultDto = new ProjectMemberResponseDto();
                var members = response.Value.ProjectMembers;
                // ToList runs every member conversion now, so the returned DTO holds a finished
                // list rather than a deferred query.
                resultDto.ProjectMembers = members.Select(s => dtoConverter.Convert<UserDto>(s)).ToList();
                return resultDto;
            }

            return null;
        }
    }
}
