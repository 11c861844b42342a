/*
 * Maps the /groups endpoints onto studio operations: list groups, read one group's members,
 * create, rename and delete a group, and add or remove a member. Each action fills a request
 * object and hands it to the base class's Execute with a matching operation type. The reads cast
 * the result to the collaboration response, turning any other type into null, and convert group
 * entries through dtoConverter. The writes ignore what Execute returns and reply once the call
 * comes back.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Results;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("groups")]
    [Authorize]
    public class GroupsController : AStudioApiController
    {
        [Route("")]
        [HttpGet]
        public IEnumerable<GroupDto> Get()
        {
            GetGroupsRequest request = new GetGroupsRequest();
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetGroups, GetGroupsRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                // The Select is deferred, so group conversion happens while the reply is
                // enumerated, not inside this method.
                var resultDto = response.Value.Groups.Select(g => dtoConverter.Convert<GroupDto>(g));
                return resultDto;
            }

            return null;
        }

        [Route("{groupName}")]
        [HttpGet]
        public GroupDto Get(String groupName)
        {
            // Route segments pass through RestStringDecode before use, and every route value in
            // this controller is handled the same way.
            GetGroupMembersRequest request = new GetGroupMembersRequest()
            {
                GroupName = groupName.RestStringDecode()
            };
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetGroupMembers, GetGroupMembersRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                // Only the first group in the response is converted, and an empty list hands the
                // converter the element type's default value.
                var resultDto = dtoConverter.Convert<GroupDto>(response.Value.Groups.FirstOrDefault());
                return resultDto;
            }

            return null;
        }

        [Route("")]
        [HttpPost]
        public IHttpActionResult Post([FromBody] GroupDto value)
        {
            CreateGroupRequest request = new CreateGroupRequest
            {
                GroupName = value.Name
            };
            // The Execute result is discarded, so Ok is returned whenever the call returns rather
            // than throws.
            Execute<StudioOperationCreateGroup, CreateGroupRequest>(request);

            return Ok();
        }

        [Route("{groupName}")]
        [HttpPut]
        public void Put(String groupName, [FromBody] GroupUpdateDto value)
        {
            // Only OldName comes from the route and is decoded, while NewName is taken from the
            // body as sent.
            RenameGroupRequest request = new RenameGroupRequest()
            {
                NewName = value.Name,
                OldName = groupName.RestStringDecode()
            };
            // Web API answers a void action with 204 No Content rather than Ok as the other writes
            // do.
            Execute<StudioOperationRenameGroup, RenameGroupRequest>(request);
        }

        [Route("{groupName}")]
        [HttpDelete]
        public IHttpActionResult Delete(String groupName)
        {
            DeleteGroupRequest request = new DeleteGroupRequest()
            {
                GroupName = groupName.RestStringDecode()
            };
            Execute<StudioOperationDeleteGroup, DeleteGroupRequest>(request);

            return Ok();
        }

        [Route("{groupName}/members")]
        [HttpPost]
        public IHttpActionResult AddMember(String groupName, [FromBody] GroupUserDto value)
        {
            // AddMember and RemoveMember share one operation and differ only in IsGroupMember,
            // which is true here and false in RemoveMember.
            UpdateGroupMembershipRequest request = new UpdateGroupMembershipRequest()
            {
                GroupName = groupName.RestStringDecode(),
                MemberEmail = value.Email,
                IsGroupMember = true
            };
            Execute<StudioOperationUpdateGroupMembership, UpdateGroupMembershipRequest>(request);

            return Ok();
        }
        [Route("{groupName}/members/{email}")]
        [HttpDelete]
        public IHttpActionResult RemoveMember(String groupName, String email)
        {
            UpdateGroupMembershipRequest request = new UpdateGroupMembershipRequest()
            {
                GroupName = groupName.RestStringDecode(),
                MemberEmail = email.RestStringDecode(),
                IsGroupMember = false
            };
            Execute<StudioOperationUpdateGroupMembership, UpdateGroupMembershipRequest>(request);

            return Ok();
        }
    }
}
