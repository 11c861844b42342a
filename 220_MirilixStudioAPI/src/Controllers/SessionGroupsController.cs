using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("sessions")]
    [Authorize]
    public class SessionGroupsController : AStudioApiController
    {
        /// <summary>
        /// Get all groups for a session.  Expand the Members array to see which people are in each group
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        [Route("{sessionID}/groups")]
        [HttpGet]
        public IEnumerable<Model.GroupDto> Get(string sessionID)
        {
            var request = new GetSessionGroupsRequest
            {

                PublicSessionID = sessionID
            };


            var response = this.Execute<StudioOperationGetSessionGroups, GetSessionGroupsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            // A response that is not the expected type gives an empty list instead of an error; a
            // null Groups inside a valid response would still throw when enumerated.
            if (response != null)
            {

                var groups = from s in response.Value.Groups
                             select dtoConverter.Convert<Model.GroupDto>(s);

                return groups;
            }
            else
                return new List<Model.GroupDto>();
        }


        /// <summary>
        /// Get the members of a particular group for a session 
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        /// <param name="groupName">name of the group to get the members</param>
        [HttpGet]
        [Route("{sessionID}/groups/{groupName}")]
        public Model.GroupDto Get(string sessionID,string groupName)
        {
            var request = new GetSessionGroupMembersRequest
            {                
                PublicSessionID = sessionID,
                GroupName  = RestStringEncoding.RestStringDecode(groupName)
            };


            var response = this.Execute<StudioOperationGetSessionGroupMembers, GetSessionGroupMembersRequest>(request) as BasicStudioResponse<Data.ResponseObjects.MirilixCollaborationResponse>;

       
            if (response != null)
            {
                
                var groups = from s in response.Value.Groups
                            select dtoConverter.Convert<Model.GroupDto>(s);

                // Only the first converted group is returned, and null when there is none, which
                // Web API sends as an empty body rather than a 404.
                return groups.FirstOrDefault();
            }

            // A response of the wrong type also ends here, so callers cannot tell it apart from an
            // unknown group.
            return null;
        }
    }
}
