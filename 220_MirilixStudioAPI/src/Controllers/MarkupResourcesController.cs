/*
 * Serves HTTP endpoints for markup resources: it lists a markup's resources, downloads one
 * resource's content as bytes or as a stream, fetches the contents of several resources for a
 * document in one batch, uploads a new resource from multipart content, and deletes one. Each
 * action builds a request object and passes it to the inherited Execute with a matching operation
 * type. It then casts the result to the BasicStudioResponse shape it expects. Results become DTOs
 * through the inherited dtoConverter or by hand. The upload action builds its Location URL from
 * the route name declared on the single-resource content action, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// The Authorize attribute on the class applies to every action below.
    /// </summary>
    [Authorize]
    public class MarkupResourcesController : AStudioApiController
    {
        [Route("markups/{markupID}/resources")]
        [HttpGet]
        public IEnumerable<SessionMarkupResourceDto> Get(int markupID)
        {
            GetMarkupResourcesRequest request = new GetMarkupResourcesRequest() { MarkupID = markupID };
            // The as cast yields null when the result is not a BasicStudioResponse of
            // MirilixCollaborationResponse, and that case falls through to the empty list.
            BasicStudioResponse<MirilixCollaborationResponse> response = Execute<StudioOperationGetMarkupResources, GetMarkupResourcesRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
            // Select is deferred, so each DTO conversion runs only when the caller enumerates the
            // result.
            if (response != null) return response.Value.MarkupResources.Select(s => dtoConverter.Convert<SessionMarkupResourceDto>(s));
            return new List<SessionMarkupResourceDto>();
        }

        /// <summary>
        /// Post looks up the route name MarkupResourceContent through Url.Link, so renaming it
        /// changes the Location header Post produces.
        /// </summary>
        [HttpGet]
        [Route("markups/{markupID}/resources/{id}/content", Name = "MarkupResourceContent")]
        public HttpResponseMessage GetContent(int markupID, int id, bool stream = false)
        {
            // The stream flag chooses the response body: true wraps the returned Stream in
            // StreamContent, and false sends the returned byte array as ByteArrayContent.
            if (stream)
            {
                DownloadMarkupResourceStreamRequest request = new DownloadMarkupResourceStreamRequest() { MarkupID = markupID, MarkupResourceID = id, PublicSessionID = null };
                BasicStudioResponse<System.IO.Stream> response = Execute<StudioOperationDownloadMarkupResourceStream, DownloadMarkupResourceStreamRequest>(request) as BasicStudioResponse<System.IO.Stream>;
                HttpResponseMessage message = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(response.Value) };
                return message;
            }
            else
            {
                DownloadMarkupResourceRequest request = new DownloadMarkupResourceRequest() { MarkupID = markupID, MarkupResourceID = id, PublicSessionID = null };
                BasicStudioResponse<byte[]> response = Execute<StudioOperationDownloadMarkupResource, DownloadMarkupResourceRequest>(request) as BasicStudioResponse<byte[]>;
                HttpResponseMessage message = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(response.Value) };
                return message;
            }
        }

        [Route("documents/{documentID}/markupresources")]
        [HttpPost]
        public IEnumerable<SessionMarkupResourceContentsDto> GetContent(int documentID, [FromBody] GetMarkupResourcesContentsBatchDto markupResourceIDs)
        {
            // A missing body is passed on as a null ID list, which the helper answers with an
            // empty result.
            return GetSessionMarkupResources(documentID, markupResourceIDs != null ? markupResourceIDs.MarkupResourceIDs : null);
        }

        private IEnumerable<SessionMarkupResourceContentsDto> GetSessionMarkupResources(int documentID, List<int> resourceIDs)
        {
            // A null or empty ID list skips the operation entirely.
            if (resourceIDs != null && resourceIDs.Any())
            {
                DownloadMarkupResourcesRequest request = new DownloadMarkupResourcesRequest() { DocumentID = documentID, MarkupResourceIDs = resourceIDs };
                BasicStudioResponse<DownloadMarkupResourcesResponse> response = Execute<StudioOperationDownloadMarkupResources, DownloadMarkupResourcesRequest>(request) as BasicStudioResponse<DownloadMarkupResourcesResponse>;
                if (response != null)
                {
                    List<Tuple<int, string>> markupResourceContents = response.Value.MarkupResourceContents;
                    // Item1 of each tuple becomes the resource ID and Item2 becomes the Blob
                    // string.
                    return markupResourceContents.Select(s => new SessionMarkupResourceContentsDto() { MarkupResourceID = s.Item1, Blob = s.Item2 });
                }
            }

            return new List<SessionMarkupResourceContentsDto>();
        }

        [Route("markups/{markupID}/resources")]
        [HttpPost]
        public async Task<IHttpActionResult> Post(int markupID)
        {
            // ReadMultipartContent returns a pair: the deserialized metadata DTO and the raw
            // uploaded bytes.
            var array = await ReadMultipartContent<SessionMarkupResourceCreateDto>(Request);

            SessionMarkupResourceCreateDto dto = array.Item1;
            byte[] contents = array.Item2;

            UploadMarkupResourceRequest valueRequest = dtoConverter.Convert<UploadMarkupResourceRequest>(dto);
            valueRequest.Blob = contents;
            valueRequest.MarkupID = markupID;
            // The resource ID is set to -1 before the upload, and the new ID is read from
            // response.Value afterwards.
            valueRequest.MarkupResourceID = -1;

            BasicStudioResponse<int> response = Execute<StudioOperationUploadMarkupResource, UploadMarkupResourceRequest>(valueRequest) as BasicStudioResponse<int>;
            // For example, markupID 5 and a returned ID of 12 give a link to
            // markups/5/resources/12/content.
            var url = Url.Link("MarkupResourceContent", new { markupID = markupID, id = response.Value });

            return Created<SessionMarkupResourceCreateResponseDto>(url, new SessionMarkupResourceCreateResponseDto() { MarkupResourceID = response.Value });
        }

        [Route("markups/{markupID}/resources/{id}")]
        [HttpDelete]
        public IHttpActionResult Delete(int markupID, int id)
        {
            // Only the resource ID is sent, so the markupID from the route does not reach the
            // operation.
            var request = new DeleteMarkupResourceRequest() { MarkupResourceID = id };
            this.Execute<StudioOperationDeleteMarkupResource, DeleteMarkupResourceRequest>(request);

            // Ok is returned without inspecting what Execute produced.
            return Ok();
        }
    }
}
