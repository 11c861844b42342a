/*
 * Exposes the project endpoints under /projects: create, join, read, delete, settings, the joined
 * and owned lists, forget, sessions, rename, statistics and an existence check. Each action puts
 * the route ID into a request object as PublicProjectID and passes it to the base class's Execute
 * with a matching operation type. The reads cast the result with as, so a response of any other
 * type becomes null, and then map the entities to DTOs through dtoConverter. The writes ignore the
 * result and reply Ok once Execute returns.
 */
using Mirilix.Core.Utilities.Email;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Results;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("projects")]
    [Authorize]
    public class ProjectsController : AStudioApiController
    {
        [Route("")]
        [HttpPost]
        public ProjectCreateResponseDto Post([FromBody] ProjectCreateDto value)
        {
            // The converter builds the whole create request from the body, rather than the action
            // copying fields one by one.
            var request = dtoConverter.Convert<CreateProjectRequest>(value);
            // Creation answers with a plain string, which becomes the PublicID of the reply.
            var response = Execute<StudioOperationCreateProject, CreateProjectRequest>(request) as BasicStudioResponse<String>;

            if(response != null)
            {
                ProjectCreateResponseDto result = new ProjectCreateResponseDto()
                {
                    PublicID = response.Value
                };

                return result;
            }

            return null;
        }

        [Route("{id}/join")]
        [HttpPost]
        public IHttpActionResult Join(String id)
        {
            JoinProjectRequest request = new JoinProjectRequest
            {
                PublicProjectID = id
            };
            Execute<StudioOperationJoinProject, JoinProjectRequest>(request);

            return Ok();
        }

        [Route("{id}")]
        [HttpGet]
        public ProjectResponseDto Get(String id)
        {
            GetProjectInfoRequest request = new GetProjectInfoRequest
            {
                PublicProjectID = id
            };
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetProjectInfo, GetProjectInfoRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                // This reads Projects[0] three times, so the response must hold at least one
                // project for this ID.
                var sessions = response.Value.Projects[0].Sessions;
                // The project's own session list is set aside and emptied before conversion, so
                // the project DTO is built without sessions. The saved sessions are then converted
                // one by one to ProjectSessionsResponseDto and assigned. This writes into the
                // response object itself.
                response.Value.Projects[0].Sessions = new List<Data.ResponseObjects.Session>();
                ProjectResponseDto resultDto = dtoConverter.Convert<ProjectResponseDto>(response.Value.Projects[0]);

                resultDto.Sessions = sessions.Select(s => dtoConverter.Convert<ProjectSessionsResponseDto>(s)).ToList();
                return resultDto;
            }

            return null;
        }

        [Route("{id}")]
        [HttpDelete]
        public IHttpActionResult Delete(String id)
        {
            DeleteProjectRequest request = new DeleteProjectRequest
            {
                PublicProjectID = id
            };
            Execute<StudioOperationDeleteProject, DeleteProjectRequest>(request);

            return Ok();

        }

        [Route("{id}/put-settings")]
        [HttpPut]
        public IHttpActionResult PutSettings(String id, [FromBody] ProjectSettingsDto value)
        {
            // Only AccessControlMode and Notifications are taken from the body, and the route uses
            // its own put-settings segment.
            UpdateProjectSettingsRequest request = new UpdateProjectSettingsRequest
            {
                PublicProjectID = id,
                AccessControlMode = value.AccessControlMode,
                Notifications = value.Notifications
            };
            Execute<StudioOperationUpdateProjectSettings, UpdateProjectSettingsRequest>(request);

            return Ok();
        }

        [Route("")]
        [HttpGet]
        public List<ProjectResponseDto> Get()
        {
            GetProjectsJoinedRequest request = new GetProjectsJoinedRequest( );
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetProjectsJoined, GetProjectsJoinedRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                List<ProjectResponseDto> result = new List<ProjectResponseDto>();

                // Each joined project is converted with its sessions still attached, and its
                // Sessions are then replaced by a separate per-session conversion. Get(id) works
                // the other way round and empties the list before converting.
                foreach (var project in response.Value.Projects)
                {
                    var resultDto = dtoConverter.Convert<ProjectResponseDto>(project);

                    resultDto.Sessions = project.Sessions.Select(s => dtoConverter.Convert<ProjectSessionsResponseDto>(s)).ToList();
                    result.Add(resultDto);
                }
                return result;
            }

            return null;
        }

        [Route("{id}/forget")]
        [HttpPost]
        public IHttpActionResult Forget(String id)
        {
            ForgetProjectRequest request = new ForgetProjectRequest
            {
                PublicProjectID = id           
            };
            Execute<StudioOperationForgetProject, ForgetProjectRequest>(request);

            return Ok();
        }

        [Route("{id}/sessions")]
        [HttpGet]
        public List<ProjectSessionsResponseDto> GetSessions(String id)
        {
            GetProjectSessionsRequest request = new GetProjectSessionsRequest
            {
                PublicProjectID = id
            };
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetProjectSessions, GetProjectSessionsRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                var sessions = response.Value.Sessions;
                var resultDto = sessions.Select(s => dtoConverter.Convert<ProjectSessionsResponseDto>(s));
                return resultDto.ToList();
            }

            // Unlike the other reads, a missing or mistyped response gives an empty list instead
            // of null.
            return new List<ProjectSessionsResponseDto>();
        }

        [Route("owned")]
        [HttpGet]
        public List<ProjectResponseDto> GetOwned()
        {
            GetProjectsOwnedRequest request = new GetProjectsOwnedRequest();
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetProjectsOwned, GetProjectsOwnedRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                List<ProjectResponseDto> result = new List<ProjectResponseDto>();

                // This is the same per-project mapping as the joined-projects list, applied to
                // owned projects.
                foreach (var project in response.Value.Projects)
                {
                    var resultDto = dtoConverter.Convert<ProjectResponseDto>(project);

                    resultDto.Sessions = project.Sessions.Select(s => dtoConverter.Convert<ProjectSessionsResponseDto>(s)).ToList();
                    result.Add(resultDto);
                }
                return result;
            }

            return null;
        }

        [Route("{id}/rename")]
        [HttpPut]
        public IHttpActionResult Post(String id, [FromBody]NameChangeDto value) {
            RenameProjectRequest request = new RenameProjectRequest
            {
                PublicProjectID = id,
                NewName = value.newName
            };
            Execute<StudioOperationRenameProject, RenameProjectRequest>(request);

            return Ok();
        }

        [Route("{id}/statistics")]
        [HttpGet]
        public StatisticsDto GetStatistics(String id)
        {
            GetProjectStatisticsRequest request = new GetProjectStatisticsRequest()
            {
                PublicProjectID = id
            };
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetProjectStatistics, GetProjectStatisticsRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                // Statistics are converted straight from the first project entry, so which project
                // fields feed StatisticsDto depends on the converter.
                var result = dtoConverter.Convert<StatisticsDto>(response.Value.Projects[0]);
                return result;
            }

            return null;
        }

        [Route("{id}/exists")]
        [HttpPost]
        public bool Exists(String id)
        {
            ProjectExistsRequest request = new ProjectExistsRequest() {
                PublicProjectID = id
            };
            BasicStudioResponse<bool> response = Execute<StudioOperationProjectExists, ProjectExistsRequest>(request) as BasicStudioResponse<bool>;

            // A missing or mistyped response counts as not existing, so false covers both cases.
            return response != null ? response.Value : false;
        }
    }
}
