/*
 * Serves share links under the share route: it lists a project's links, reads one link by its
 * public ID with or without a password, and creates or updates links. Each action builds a request
 * object, runs it through Execute with the matching operation type, casts the result to
 * BasicStudioResponse of the expected payload, and converts its Value to a DTO with dtoConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("share")]
    [Authorize]
    public class ShareController : AStudioApiController
    {
        /// <summary>
        /// Get all share links for a project.
        /// </summary>
        /// <param name="projectID">public project ID</param>
        /// <returns></returns>
        [HttpGet]
        [Route("")]
        public IEnumerable<Model.ShareLinkDto> GetAll(string projectID)
        {
            var request = new GetShareLinksRequests {PublicProjectID = projectID};
            var response = (this.Execute<StudioOperationGetShareLinks, GetShareLinksRequests>(request) as BasicStudioResponse<List<ShareLinkResponse>>);
            // The LINQ query is deferred, so each ShareLinkResponse is converted only when the
            // caller enumerates the result, for example during serialization.
            var links = from r in response.Value
                        select dtoConverter.Convert<Model.ShareLinkDto>(r);

            

            return links;
        }


        /// <summary>
        /// Get a share link information given the public link ID
        /// </summary>
        /// <param name="id">public link ID</param>
        /// <returns></returns>
        [Route("{id}")]
        [HttpGet]
        [AllowAnonymous]
        public ShareLinkPublicDto Get(string id)
        {
            // Password is left unset here; the POST overload below sends this same request type
            // with a password.
            var request = new GetShareLinkPublicRequest {LinkID = id};
            var response = (this.Execute<StudioOperationGetShareLinkPublic,GetShareLinkPublicRequest>(request) as BasicStudioResponse<PublicShareLinkResponse>);
            
            return dtoConverter.Convert<ShareLinkPublicDto>(response.Value);
        }


        /// <summary>
        /// Get the share link with the password specified in the request statement.  
        /// This is for use with protected share links
        /// </summary>
        /// <param name="id"></param>
        /// <param name="password"></param>
        [Route("{id}")]
        [HttpPost]
        [AllowAnonymous]
        public ShareLinkPublicDto Post(string id,[FromBody] string password)
        {
            // The password is read from the request body as a single string, not from the URL.
            var request = new GetShareLinkPublicRequest { LinkID = id , Password=password};
            var response = (this.Execute<StudioOperationGetShareLinkPublic,GetShareLinkPublicRequest>(request) as BasicStudioResponse<PublicShareLinkResponse>);
            
            return dtoConverter.Convert<ShareLinkPublicDto>(response.Value);
        }


        /// <summary>
        /// Creates a share link from the body and returns the created link as a ShareLinkDto.
        /// </summary>
        [Route("")]
        [HttpPost]
        public ShareLinkDto Post([FromBody]Model.CreateShareLinkDto value)
        {
            // All request fields come from the body through dtoConverter; no route value is added.
            var request = dtoConverter.Convert<CreateShareLinkRequest>(value); 
            var response = (this.Execute<StudioOperationCreateShareLink, CreateShareLinkRequest>(request) as BasicStudioResponse<ShareLinkResponse>);

            return dtoConverter.Convert<ShareLinkDto>(response.Value);
        }

        /// <summary>
        /// Updates the share link whose numeric id is in the route and returns the updated link.
        /// </summary>
        [Route("{id}")]
        [HttpPut]
        public ShareLinkDto Put(int id, [FromBody]Model.UpdateShareLinkDto value)
        {
            var request = dtoConverter.Convert<UpdateShareLinkRequest>(value);
            // Assigned after conversion, so the route id replaces any SharedItemID the converter
            // set from the body.
            request.SharedItemID = id;
            var response = (this.Execute<StudioOperationUpdateShareLink, UpdateShareLinkRequest>(request) as BasicStudioResponse<ShareLinkResponse>);

            return dtoConverter.Convert<ShareLinkDto>(response.Value);
        }


    }
}
