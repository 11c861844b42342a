using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Both Get overloads share one route. Web API picks the annotation overload only when
    /// annotationXRef is in the query string.
    /// </summary>
    [RoutePrefix("documents")]
    [Authorize]
    public class ThreeDViewsController : AStudioApiController
    {
        /// <summary>
        /// Gets a list of 3D views for the given document
        /// </summary>
        /// <param name="documentID">The ID of the document</param>
        /// <returns>A list of 3D views</returns>
        /// <remarks>
        /// A default view will use this endpoint rather the endpoint that specifies the associated annotation ID
        ///
        /// See `/docs/3dready` for more details on 3D views.
        /// </remarks>
        /// <response code="200">
        /// Returns all the 3D views for this document
        /// </response>
        [Route("{documentID}/3dviews")]
        [HttpGet]
        public IEnumerable<ThreeDViewDto> Get(int documentID)
        {
            var req = new GetDocument3DViewsRequest
            {
                DocumentID = documentID
            };
            
            // The "as" cast gives null for any other response type. The caller then gets an empty
            // list with status 200, not an error.
            var resp = this.Execute<StudioOperationGetDocument3DViews, GetDocument3DViewsRequest>(req) as BasicStudioResponse<MirilixCollaborationResponse>;
            if (resp != null)
            {
                // The sequence is lazy. Each DTO conversion runs while the response is being
                // serialized, not inside this method.
                return resp.Value.Annotation3DViews.Select(s => dtoConverter.Convert<ThreeDViewDto>(s));
            }

            // An empty list, never null, so the client always receives a JSON array.
            return new List<ThreeDViewDto>();
        }
        
        /// <summary>
        /// Gets a list of 3D views for the given annotation in the given document
        /// </summary>
        /// <param name="documentID">The ID of the document</param>
        /// <param name="annotationXRef">The XRef of the annotation</param>
        /// <returns>A list of 3D views</returns>
        /// <response code="200">
        /// Returns all the 3D views for this annotation
        /// </response>
        [Route("{documentID}/3dviews")]
        [HttpGet]
        public IEnumerable<ThreeDViewDto> Get(int documentID, int annotationXRef)
        {
            var req = new GetAnnotation3DViewsRequest
            {
                DocumentID = documentID,
                AnnotationXRef = annotationXRef
            };
            
            // Same shape as the document-level Get, with results filtered by AnnotationXRef as
            // well as DocumentID.
            var resp = this.Execute<StudioOperationGetAnnotation3DViews, GetAnnotation3DViewsRequest>(req) as BasicStudioResponse<MirilixCollaborationResponse>;
            if (resp != null)
            {
                return resp.Value.Annotation3DViews.Select(s => dtoConverter.Convert<ThreeDViewDto>(s));
            }

            return new List<ThreeDViewDto>();
        }

        /// <summary>
        /// Gets the 3D stream/content for a given view.
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="id">The ID of the view</param>
        /// <param name="stream">whether to accept the model stream response.  To request the types list as well, use the default json format for this request.</param>
        /// <returns>The view stream/content</returns>
        /// <remarks>
        /// The default format returns both the model Type followed by a JSON object containing the model data.
        ///
        /// To only receive the model data, specify `stream = true`.
        ///
        /// See `/docs/3dready` for more details on 3D views.
        /// </remarks>
        /// <response code="200">
        /// Returns the 3D view(s)
        /// </response>
        [Route("{documentID}/3dviews/{id}/content")]
        [HttpGet]
        public HttpResponseMessage GetContent(int documentID, int id, bool stream = false)
        {
            // The stream flag switches to the streaming operation. documentID goes into neither
            // request, so only the view ID selects the content.
            if (stream)
            {
                var req = new Download3DViewStreamRequest
                {
                    ViewID = id
                };

                // Unlike Get and Post, this result is not checked for null. If Execute returns
                // another response type or null, resp.Value throws.
                var resp = this.Execute<StudioOperationDownload3DViewStream, Download3DViewStreamRequest>(req) as BasicStudioResponse<Stream>;

                // Ownership of the returned stream passes to StreamContent, which disposes it
                // along with the response. No content type is set.
                var result = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StreamContent(resp.Value)
                };

                return result;
            }
            else
            {
                var req = new Download3DViewRequest()
                {
                    ViewID = id
                };

                // Unlike the streamed branch, the whole view is loaded into memory as one byte
                // array before any of it is written.
                var resp = this.Execute<StudioOperationDownload3DView, Download3DViewRequest>(req) as BasicStudioResponse<byte[]>;

                var result = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new ByteArrayContent(resp.Value)
                };

                return result;
                
            }
        }

        /// <summary>
        /// Uploads a new 3D view
        /// </summary>
        /// <remarks>
        /// POST an object of the aforementioned format along with the file (&lt;Internet Media Type 'Type' from ObjectModel.js&gt;;data=&lt;ViewParameters data from ObjectModel.js&gt;)
        /// 
        /// See `/docs/3dready` for more details on 3D views.
        /// </remarks>
        /// <response code="200">
        /// Returns the annotation ID of the newly created 3D view annotation
        /// </response>
        [Route("{documentID}/3dviews")]
        [HttpPost]
        public async Task<ThreeDViewCreateResponseDto> Post(int documentID)
        {
            // Item1 is the JSON view description and Item2 is the uploaded file content. Both come
            // from one multipart body.
            var fullRequest = await this.ReadMultipartContent<ThreeDViewCreateDto>(Request);

            var viewDto = fullRequest.Item1;
            var blob = fullRequest.Item2;
            
            var req = dtoConverter.Convert<Upload3DViewRequest>(viewDto);
            // The route's documentID is set after conversion, so it overrides any document ID
            // carried in the posted DTO.
            req.DocumentID = documentID;
            req.Blob = blob;
            
            var resp = this.Execute<StudioOperationUpload3DView, Upload3DViewRequest>(req) as BasicStudioResponse<int>;
            if (resp != null)
            {
                return new ThreeDViewCreateResponseDto
                {
                    AnnotationID = resp.Value
                };
            }

            // A null return gives status 200 with an empty or null body, not an error status.
            return null;
        }
    }
}
