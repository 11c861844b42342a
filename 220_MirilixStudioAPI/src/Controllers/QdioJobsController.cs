/*
 * Accepts a POST for one job, builds an update request from the route job ID and the body's
 * Status, runs the update operation, then returns OK.
 */
using System.Net.Http;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("QdioJobs")]
    [Authorize]
    public class QdioJobsController : AStudioApiController
    {
        [HttpPost]
        [Route("{jobId}")]
        public IHttpActionResult Post(int jobId, [FromBody]UpdateQdioJobDto value)
        {
            var request = new UpdateQdioJobRequest { JobID=jobId,JobStatus = value.Status};

            // The operation's result is not read here.
            Execute<StudioOperationUpdateQdioJob, UpdateQdioJobRequest>(request);

            return Ok();
        }

    }
}
