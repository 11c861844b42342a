/*
 * Maps the session lifecycle onto HTTP: listing and fetching sessions, creating and updating them,
 * deleting, inviting, exiting, finalizing or rolling back finalization, forgetting, linking to a
 * project, listing restricted users and checking existence. Every action builds a request from
 * route, query or body values and runs it through the inherited Execute with a matching operation
 * type. Where a result is needed, it is cast with as and converted through dtoConverter;
 * command-only actions discard Execute's result and answer Ok. On a missing result, the list
 * endpoint gives an empty list, GetRestrictedUsers and the single-item endpoints give null, and
 * Exists gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("sessions")]
    [System.Web.Http.Authorize]
    public class SessionsController : AStudioApiController
    {
        [Route("")]
        [HttpGet]
        public IEnumerable<SessionDto> Get()
        {
            // No SessionID is set here, and that is what separates this list call from the
            // single-session Get, which uses the same operation.
            var request = new GetUserSessionsRequest();

            var response = Execute<StudioOperationGetUserSessions, GetUserSessionsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var data = response.Value.SessionNodes;

                var collection = data.Select(s => dtoConverter.Convert<SessionDto>(s));

                return collection;
            }

            // An empty list instead of null keeps the response an empty collection when no usable
            // result comes back.
            return new List<SessionDto>();
        }

        [Route("{id}")]
        [HttpGet]
        public SessionDto Get(string id)
        {
            // This is the same operation as the list call, narrowed by SessionID; only the first
            // returned node is used.
            var request = new GetUserSessionsRequest
            {
                SessionID = id
            };

            var response = Execute<StudioOperationGetUserSessions, GetUserSessionsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var data = response.Value.SessionNodes;

                var collection = data.Select(s => dtoConverter.Convert<SessionDto>(s));

                var sess = collection.FirstOrDefault();
                if (sess != null)
                {
                    // SessionType lives on the response, not on each node, so it is copied onto
                    // the DTO after conversion; when no node comes back this step is skipped and
                    // null is returned.
                    sess.Type = response.Value.SessionType;
                    return sess;
                }
            }

            return null;
        }

        [Route("")]
        [HttpPost]
        public SessionCreateResponseDto Post([FromBody]SessionCreateDto value)
        {
            // The whole body is converted into the request, so which fields reach the operation
            // depends on dtoConverter's mapping.
            var request = dtoConverter.Convert<CreateSessionWebRequest>(value);

            var response = Execute<StudioOperationCreateSessionWeb, CreateSessionWebRequest>(request) as BasicStudioResponse<SessionData>;

            if (response != null)
            {
                var data = response.Value;

                var dto = dtoConverter.Convert<SessionCreateResponseDto>(data);

                return dto;
            }

            return null;
        }

        [Route("{id}")]
        [HttpPut]
        public SessionUpdateResponseDto Put(string id, [FromBody]SessionUpdateDto value)
        {
            var request = dtoConverter.Convert<UpdateSessionWebRequest>(value);
            // This is assigned after conversion, so the route ID replaces whatever the converter
            // set for PublicSessionID.
            request.PublicSessionID = id;

            var response = Execute<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(request) as BasicStudioResponse<SessionData>;

            if (response != null)
            {
                var data = response.Value;

                var dto = dtoConverter.Convert<SessionUpdateResponseDto>(data);

                return dto;
            }

            return null;
        }

        [Route("{id}")]
        [HttpDelete]
        public IHttpActionResult Delete(string id)
        {
            var request = new DeleteSessionRequest
            {
                PublicSessionID = id
            };

            Execute<StudioOperationDeleteSession, DeleteSessionRequest>(request);

            return Ok();
        }

        [Route("{id}/invite")]
        [HttpPost]
        public IHttpActionResult Invite(string id, [FromBody]SessionInviteDto value)
        {
            // EmailList and Message are copied from the body as they are, and no check on an empty
            // list happens here.
            var request = new InviteToSessionRequest
            {
                PublicSessionID = id,
                EmailList = value.EmailList,
                Message = value.Message
            };

            Execute<StudioOperationInviteToSession, InviteToSessionRequest>(request);

            return Ok();
        }

        [Route("{id}/exit")]
        [HttpPost]
        public IHttpActionResult Exit(string id)
        {
            var request = new ExitSessionWebRequest
            {
                PublicSessionID = id
            };

            Execute<StudioOperationExitSessionWeb, ExitSessionWebRequest>(request);

            return Ok();
        }

        [Route("{id}/finalize")]
        [HttpPost]
        public IHttpActionResult Finalize(string id)
        {
            var request = new FinalizeSessionWebRequest
            {
                PublicSessionID = id
            };

            Execute<StudioOperationFinalizeSessionWeb, FinalizeSessionWebRequest>(request);

            return Ok();
        }

        [Route("{id}/finalize-abort")]
        [HttpPost]
        public IHttpActionResult FinalizeAbort(string id)
        {
            // The finalize-abort route maps to the rollback operation, the counterpart of Finalize
            // above.
            var request = new FinalizeRollbackRequest
            {
                PublicSessionID = id
            };

            Execute<StudioOperationFinalizeRollback, FinalizeRollbackRequest>(request);

            return Ok();
        }

        [Route("{id}/forget")]
        [HttpPost]
        public IHttpActionResult Forget(string id)
        {
            var request = new ForgetSessionRequest
            {
                PublicSessionID = id
            };

            Execute<StudioOperationForgetSession, ForgetSessionRequest>(request);

            return Ok();
        }


        /// <summary>
        /// projectID is not in the route template, so Web API binds this simple-typed parameter
        /// from the query string.
        /// </summary>
        [Route("{id}/link-to-project")]
        [HttpPost]
        public IHttpActionResult LinkToProject(string id, string projectID)
        {
            var request = new LinkSessionToProjectRequest
            {
                PublicSessionID = id,
                PublicProjectID = projectID
            };

            Execute<StudioOperationLinkSessionToProject, LinkSessionToProjectRequest>(request);

            return Ok();
        }

        [Route("{id}/restricted-users")]
        [HttpGet]
        public IEnumerable<SessionRestrictedUserDto> GetRestrictedUsers(string id)
        {
            // This request, like GetUserSessionsRequest, takes SessionID instead of
            // PublicSessionID.
            var request = new GetSessionRestrictedUsersRequest
            {
                SessionID = id
            };

            var response = Execute<StudioOperationGetSessionRestrictedUsers, GetSessionRestrictedUsersRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var data = response.Value.RestrictedUsers;

                var collection = data.Select(u => dtoConverter.Convert<SessionRestrictedUserDto>(u));

                return collection;
            }

            // Unlike the session list, a missing result gives null here, not an empty collection.
            return null;
        }

        [Route("{id}/exists")]
        [HttpPost]
        public bool Exists(string id)
        {
            var request = new SessionExistsRequest
            {
                PublicSessionID = id
            };

            // Exists is a POST; a result that is not a BasicStudioResponse of bool makes the cast
            // null and the answer false, the same answer as for a session that does not exist.
            var response = Execute<StudioOperationSessionExists, SessionExistsRequest>(request) as BasicStudioResponse<bool>;
            if (response != null)
            {
                return response.Value;
            }

            return false;
        }
    }
}
