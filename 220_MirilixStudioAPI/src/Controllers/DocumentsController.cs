/*
 * Exposes authenticated HTTP routes under "sessions/{sessionID}/documents" for listing, reading,
 * downloading, uploading, deleting and updating the documents of a session. Each action builds a
 * request object from route, query or body values, runs it through the inherited Execute with a
 * matching operation type, and maps the result to DTOs with the inherited dtoConverter. Uploads
 * come in two forms: a direct multipart post, or a begin-add call whose response carries an AWS
 * access key and S3 object description, with separate confirm-add and abort-add routes taking a
 * document id. The `as` casts mean a result of an unexpected type is treated like a missing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Combined with the route prefix, a template such as "{sessionID}/documents" serves a URL like
    /// "sessions/abc/documents", and every action requires an authenticated caller.
    /// </summary>
    [Authorize]
    [RoutePrefix("sessions")]
    public class DocumentsController : AStudioApiController
    {
        [Route("{sessionID}/documents")]
        [HttpGet]
        public IEnumerable<SessionDocumentDto> Get(string sessionID)
        {
            var request = new GetSessionDocumentsRequest { SessionID = sessionID };
            // If Execute returns anything other than a BasicStudioResponse of this shape, the cast
            // yields null and the caller gets an empty list instead of an error.
            var result = Execute<StudioOperationGetSessionDocuments, GetSessionDocumentsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
            if (result != null)
            {
                var fileProperties = result.Value.FileProperties;
                // Select is lazy, so each conversion runs only when the returned sequence is
                // enumerated, typically while the response is serialized.
                var sessionDocuments = fileProperties.Select(
                    s =>
                        {
                            var sessionDocument = dtoConverter.Convert<SessionDocumentDto>(s);
                            // Tile information is optional per file; without it S3TiledObject
                            // stays at whatever the converter set.
                            if (s.TileInformation != null)
                            {
                                sessionDocument.S3TiledObject = dtoConverter.Convert<S3TiledObjectDto>(s.TileInformation);
                            }
                            return sessionDocument;
                        });

                return sessionDocuments;
            }

            return new List<SessionDocumentDto>();
        }

        [HttpGet]
        [Route("{sessionID}/documents/{id}")]
        public SessionDocumentDto Get(string sessionID, int id)
        {
            // Document metadata is fetched through GetDocumentEnterprise rather than
            // GetDocumentCloud, so no access key or S3 object is attached here.
            return GetDocumentEnterprise(sessionID, id);
        }

        [Route("{sessionID}/documents/{id}/content")]
        [HttpGet]
        public HttpResponseMessage GetContent(string sessionID, int id, bool stream = false)
        {
            // The stream flag binds from the query string, e.g. "?stream=true"; it defaults to
            // false, which loads the whole file into a byte array before responding.
            if (stream)
            {
                // Both download requests carry only the document id; the route's sessionID is not
                // placed in them.
                var downloadStreamRequest = new DownloadFileStreamRequest { DocumentID = id };
                var downloadStreamResult = Execute<StudioOperationDownloadFileStream, DownloadFileStreamRequest>(downloadStreamRequest) as BasicStudioResponse<System.IO.Stream>;

                // StreamContent passes the operation's stream to the response without buffering it
                // here.
                var response = new HttpResponseMessage(System.Net.HttpStatusCode.OK) { Content = new StreamContent(downloadStreamResult.Value) };
                return response;
            }
            else
            {
                var request = new DownloadFileRequest { DocumentID = id };
                var result = Execute<StudioOperationDownloadFile, DownloadFileRequest>(request) as BasicStudioResponse<byte[]>;

                var response = new HttpResponseMessage(System.Net.HttpStatusCode.OK) { Content = new ByteArrayContent(result.Value) };
                return response;
            }
        }

        [HttpPost]
        [Route("{sessionID}/documents")]
        public async Task<SessionDocumentDto> Post(string sessionID)
        {
            // The multipart body supplies two parts: Item1 is the document metadata parsed as a
            // SessionDocumentCreateDto and Item2 is the file content.
            var multipartContent = await ReadMultipartContent<SessionDocumentCreateDto>(this.Request);

            var documentCreateData = multipartContent.Item1;
            var fileContent = multipartContent.Item2;

            var request = this.dtoConverter.Convert<UploadFileRequest>(documentCreateData);
            // The session id from the route is assigned after conversion, so it overrides any
            // value the converter filled in.
            request.PublicSessionID = sessionID;
            request.Blob = fileContent;
            

            var result = Execute<StudioOperationUploadFile, UploadFileRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
            // Takes the first session document of the upload result; the response is assumed to
            // hold at least one.
            var sessionDocument = dtoConverter.Convert<SessionDocumentDto>(result.Value.SessionDocuments[0]);
            return sessionDocument;
        }

        [Route("{sessionID}/documents/begin-add")]
        [HttpPost]
        public SessionDocumentDto BeginAdd(string sessionID, [FromBody] SessionDocumentCreateDto value)
        {
            var request = new BeginS3AddSessionDocumentRequest
            {
                PublicSessionID = sessionID,
                CRC = Int32.Parse(value.CRC, System.Globalization.NumberStyles.HexNumber),
                FileName = value.FileName,
                Size = value.Size,
                Source = value.Source,
                
            };

            var response = Execute<StudioOperationBeginS3AddSessionDocument, BeginS3AddSessionDocumentRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                // Element zero of each of the three collections is read, so the begin-add result
                // must contain a session document, an access key and an S3 object together.
                var sessionDocument = dtoConverter.Convert<SessionDocumentDto>(response.Value.SessionDocuments[0]);
                sessionDocument.AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(response.Value.AWSAccessKeys[0]);
                sessionDocument.S3Object = dtoConverter.Convert<S3ObjectDto>(response.Value.S3Objects[0]);

                return sessionDocument;
            }

            // A null body is returned when the operation's result is not of the expected response
            // type.
            return null;
        }

        [HttpPost]
        [Route("{sessionID}/documents/{id}/confirm-add")]
        public IHttpActionResult ConfirmAdd(string sessionID, int id)
        {
            var request = new ConfirmS3AddSessionDocumentRequest
                              {
                                  PublicSessionID = sessionID,
                                  DocumentID = id
                              };

            // The operation's result is discarded; the caller gets 200 OK once Execute returns.
            Execute<StudioOperationConfirmS3AddSessionDocument, ConfirmS3AddSessionDocumentRequest>(request);

            return Ok();
        }

        [HttpPost]
        [Route("{sessionID}/documents/{id}/abort-add")]
        public IHttpActionResult AbortAdd(string sessionID, int id)
        {
            var request = new AbortS3AddSessionDocumentRequest
            {
                PublicSessionID = sessionID,
                DocumentID = id
            };

            Execute<StudioOperationAbortS3AddSessionDocument, AbortS3AddSessionDocumentRequest>(request);

            return Ok();
        }

        [HttpPost]
        [Route("{sessionID}/documents/{id}/request-checkin")]
        public IHttpActionResult PutCheckinFromSessionRequest(string sessionID, int id, [FromBody]SessionDocumentRequestCheckinDto value)
        {
            var request = new RequestServerCheckinRequest
            {
                PublicSessionID = sessionID,
                DocumentID = id,
                Comment = value.Comment
            };

            // Only the comment from the body is forwarded with the session and document ids.
            Execute<StudioOperationRequestServerCheckinFromSession, RequestServerCheckinRequest>(request);

            return Ok();
        }

        [Route("{sessionID}/documents/{id}/tile-update")]
        [HttpPut]
        public IHttpActionResult PutTileDataUpdate(string sessionID, int id, [FromBody] SessionDocumentTileDataDto value)
        {
            var request = new UpdateS3SessionDocumentTileDataRequest()
            {
                PublicSessionID = sessionID,
                DocumentID = id,
                TileManifestURL = value.TileManifestURL,
                TileRenderState = value.TileRenderState
            };

            // The manifest URL and render state are passed through unchanged from the request
            // body.
            Execute<StudioOperationUpdateS3SessionDocumentTileData, UpdateS3SessionDocumentTileDataRequest>(request);

            return Ok();
        }

        public void Put(int id, [FromBody]string value)
        {
        }

        /// <summary>
        /// No verb attribute is present, so Web API's naming convention maps this method to HTTP
        /// DELETE.
        /// </summary>
        [Route("{sessionID}/documents/{id}")]

        public IHttpActionResult Delete(string sessionID, int id)
        {
            var request = new DeleteFileByIDRequest
            {
                PublicSessionID = sessionID,
                DocumentID = id
            };

            Execute<StudioOperationDeleteFileByID, DeleteFileByIDRequest>(request);

            return Ok();
        }

        private SessionDocumentDto GetDocumentEnterprise(string sessionID, int id)
        {
            var request = new GetSessionDocumentInfoRequest { PublicSessionID = sessionID, DocumentID = id };
            var result = Execute<StudioOperationGetSessionDocumentInfo, GetSessionDocumentInfoRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
            if (result != null)
            {
                // First throws if the result holds no session documents, so a successful lookup
                // must return at least one.
                var sessionDocument = result.Value.SessionDocuments.First();
                var dto = dtoConverter.Convert<SessionDocumentDto>(sessionDocument);
                return dto;
            }

            return null;
        }

        /// <summary>
        /// Unlike GetDocumentEnterprise, this variant also attaches the AWS access key, S3 object
        /// and optional tiled object from the download result.
        /// </summary>
        private SessionDocumentDto GetDocumentCloud(string sessionID, int id)
        {
            var request = new DownloadS3SessionDocumentRequest { PublicSessionID = sessionID, DocumentID = id };
            var result = Execute<StudioOperationDownloadS3SessionDocument, DownloadS3SessionDocumentRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
            if (result != null)
            {
                // FirstOrDefault leaves the key, object and tiled object null when their
                // collections are empty, while the session document itself must be present.
                var awsKey = result.Value.AWSAccessKeys.FirstOrDefault();
                var awsObject = result.Value.S3Objects.FirstOrDefault();
                var sessionDocument = result.Value.SessionDocuments.First();
                var awsTiledObject = result.Value.S3TiledObjects.FirstOrDefault();

                var dto = dtoConverter.Convert<SessionDocumentDto>(sessionDocument);
                dto.AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(awsKey);
                dto.S3Object = dtoConverter.Convert<S3ObjectDto>(awsObject);

                // The tiled object is converted only when present, leaving S3TiledObject unset
                // otherwise.
                if (awsTiledObject != null)
                {
                    dto.S3TiledObject = dtoConverter.Convert<S3TiledObjectDto>(awsTiledObject);
                }
                
                return dto;
            }

            return null;
        }
    }
}
