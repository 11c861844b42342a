/*
 * Serves HTTP endpoints under documents/{documentID}/markups for listing, downloading, creating,
 * updating, batch-uploading and deleting session markups. Each action builds a request object and
 * passes it to the inherited Execute along with a matching operation type. It then casts the
 * result to the expected BasicStudioResponse and maps it through dtoConverter. Single uploads are
 * read with ReadMultipartContent. Batch uploads are parsed by ReadMarkupMultipartContents, which
 * expects a chat part first, then for each markup a descriptor part, a blob part and its resource
 * parts, in that fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
	/// <summary>
	/// Session markup interface, CRUD operations
	/// </summary>
	[Authorize]
	[RoutePrefix("documents")]
	public class MarkupsController : AStudioApiController
	{
		/// <summary>
		/// Gets markups for a document. Optionally provide paging by providing the fromID and count parameters.
		/// </summary>
		/// <param name="documentID"></param>
		/// <param name="fromID"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		[HttpGet]
		[Route("{documentID}/markups")]
		public IEnumerable<SessionMarkupDto> Get(int documentID, int? fromID = null, int? count = null)
		{
			// Paging is chosen only by the presence of fromID. A request with just count and no
			// fromID still returns every markup. When fromID is given, a null count is passed
			// through unchanged.
			if (fromID == null)
			{
				return GetSessionMarkups(documentID);
			}

			return GetSessionMarkupsPage(documentID, fromID, count);
		}

		/// <summary>
		/// Gets session markups for document
		/// </summary>
		/// <param name="documentID"></param>
		private IEnumerable<SessionMarkupDto> GetSessionMarkups(int documentID)
		{
			var request = new GetDocumentMarkupsRequest { DocumentID = documentID };
			// If the operation result is not a BasicStudioResponse<MirilixCollaborationResponse>,
			// the "as" cast yields null and an empty list is returned rather than an error.
			var response = Execute<StudioOperationGetDocumentMarkups, GetDocumentMarkupsRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
			if (response != null)
			{
				// Select is lazy, so each markup is converted only when the caller, usually the
				// response serializer, enumerates the result.
				var dtos = response.Value.Markups.Select(s => dtoConverter.Convert<SessionMarkupDto>(s));
				return dtos;
			}

			return new List<SessionMarkupDto>();
		}

		/// <summary>
		/// Gets session markups for document, using paging by id and count
		/// </summary>
		/// <param name="documentID"></param>
		private IEnumerable<SessionMarkupDto> GetSessionMarkupsPage(int documentID, int? fromID = null, int? count = null)
		{
			if (fromID != null)
			{
				var request = new DownloadMarkupPageRequest { DocumentID = documentID, FromID = fromID ?? 1, count = count };
				var response = Execute<StudioOperationDownloadMarkupPage, DownloadMarkupPageRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;
				if (response != null)
				{
					var dtos = response.Value.Markups.Select(s => dtoConverter.Convert<SessionMarkupDto>(s));
					return dtos;
				}
			}

			return new List<SessionMarkupDto>();
		}

		/// <summary>
		/// Gets session markup byte content for document markup ID
		/// </summary>
		/// <param name="documentID"></param>
		/// <param name="id"></param>
		/// <param name="stream"></param>
		/// <returns></returns>
		[Route("{documentID}/markups/{id}/content")]
		[HttpGet]
		public HttpResponseMessage GetContent(int documentID, int id, bool stream = false)
		{
			// Both branches send a null PublicSessionID. With stream=true the operation's Stream
			// is wrapped in StreamContent. Otherwise the whole markup is returned as a byte array.
			if (stream)
			{
				var request = new DownloadMarkupStreamRequest { DocumentID = documentID, MarkupID = id, PublicSessionID = null };
				var response = Execute<StudioOperationDownloadMarkupStream, DownloadMarkupStreamRequest>(request) as BasicStudioResponse<Stream>;
				var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(response.Value) };

				return result;
			}
			else
			{
				var request = new DownloadMarkupRequest { DocumentID = documentID, MarkupID = id, PublicSessionID = null };
				var response = Execute<StudioOperationDownloadMarkup, DownloadMarkupRequest>(request) as BasicStudioResponse<byte[]>;
				var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(response.Value) };

				return result;
			}
		}

		/// <summary>
		/// Post a new session markup for document
		/// </summary>
		/// <param name="documentID"></param>
		[Route("{documentID}/markups")]
		[HttpPost]
		public async Task<SessionMarkupCreateResponseDto> Post(int documentID)
		{
			var tuple = await ReadMultipartContent<SessionMarkupCreateDto>(Request);
			var dto = tuple.Item1;
			var blob = tuple.Item2;

			var request = dtoConverter.Convert<UploadMarkupRequest>(dto);
			request.DocumentID = documentID;
			request.Blob = blob;
			// The same upload operation handles both create and update. Here -1 is passed, while
			// the update action passes the route id.
			request.MarkupID = -1;

			var response = Execute<StudioOperationUploadMarkup, UploadMarkupRequest>(request) as BasicStudioResponse<UploadMarkupResponse>;
			var val = response.Value;
			var resultDto = dtoConverter.Convert<SessionMarkupCreateResponseDto>(val);
			return resultDto;
		}

		/// <summary>
		/// Upload batch markups
		/// </summary>
		/// <param name="documentID"></param>
		[Route("{documentID}/markups")]
		[HttpPut]
		public async Task<IHttpActionResult> Put(int documentID)
		{
			// Multipart bodies are treated as a batch. Any other body falls through to Post, which
			// does the single-markup upload.
			if (Request.Content.IsMimeMultipartContent())
			{
				// Batch markup
				var multipartContents = await this.ReadMarkupMultipartContents(Request);

				// Each markup becomes a tuple of its upload request and its resource requests.
				// Batch-level chat text and the page and 3D positions are copied once from the
				// first multipart part.
				var request = new UploadBatchMarkupRequest();
				request.ChatMessage = multipartContents.ChatMessage;
				request.PagePosition = multipartContents.PagePosition;
				request.ThreeDPosition = multipartContents.ThreeDPosition;

				foreach (MarkupContents markupContents in multipartContents.Markups)
				{
					SessionMarkupUpdateDto dto = markupContents.MarkupDto;
					byte[] blob = markupContents.MarkupBlob;

					var markupRequest = dtoConverter.Convert<UploadMarkupRequest>(dto);
					markupRequest.DocumentID = documentID;
					markupRequest.Blob = blob;

					var resourceRequests = new List<UploadMarkupResourceRequest>();

					// Resources is left null by the parser when a markup declares no resources, so
					// that case produces an empty resource list.
					if (markupContents.Resources != null)
					{
						foreach (SessionMarkupResourceCreateDto resourceDto in markupContents.Resources)
						{
							UploadMarkupResourceRequest resourceRequest = dtoConverter.Convert<UploadMarkupResourceRequest>(resourceDto);
							// Each resource is sent with -1 as its ID, the same convention used
							// for a new markup in Post.
							resourceRequest.MarkupResourceID = -1;
							resourceRequests.Add(resourceRequest);
						}
					}

					var tuple = new Tuple<UploadMarkupRequest, List<UploadMarkupResourceRequest>>(markupRequest, resourceRequests);

					request.Requests.Add(tuple);
				}

				var response = Execute<StudioOperationUploadBatchMarkup, UploadBatchMarkupRequest>(request) as BasicStudioResponse<UploadBatchMarkupResponse>;
				return Ok(response.Value);
			}
			else
			{
				// Just one
				return Ok(await Post(documentID));
			}

		}

		/// <summary>
		/// Holds one parsed markup: its descriptor, its binary blob, and its resource descriptors,
		/// if any.
		/// </summary>
		protected struct MarkupContents
		{
			public SessionMarkupUpdateDto MarkupDto;
			public byte[] MarkupBlob;
			public List<SessionMarkupResourceCreateDto> Resources;
		}

		/// <summary>
		/// Holds the result of parsing a batch upload: the parsed markups plus chat fields taken
		/// from the first part.
		/// </summary>
		protected struct MarkupMultipartContents
		{
			public List<MarkupContents> Markups;
			public string ChatMessage;
			public string PagePosition;
			public string ThreeDPosition;
		}

		/// <summary>
		/// Returns a MarkupMultipartContents
		/// </summary>
		/// <returns></returns>
		protected async Task<MarkupMultipartContents> ReadMarkupMultipartContents(HttpRequestMessage request)
		{
			// Rejects non-multipart bodies with 415 Unsupported Media Type before anything is
			// read.
			if (!request.Content.IsMimeMultipartContent())
			{
				throw new HttpResponseException(HttpStatusCode.UnsupportedMediaType);
			}

			var provider = await request.Content.ReadAsMultipartAsync();
			// Part 0 must be the chat descriptor; its three fields are copied into the result at
			// the end.
			var chatDto = await ((MultipartStreamProvider)provider).Contents[0].ReadAsAsync<ChatCreateDto>();

			var markups = new List<MarkupContents>();

			// This offset will be handled in the loop
			int seek = 1;

			while (seek < ((MultipartStreamProvider)provider).Contents.Count)
			{
				SessionMarkupUpdateDto dto = await ((MultipartStreamProvider)provider).Contents[seek].ReadAsAsync<SessionMarkupUpdateDto>();

				// num files is index + 1
				byte[] blob = await ((MultipartStreamProvider)provider).Contents[seek + 1].ReadAsByteArrayAsync();

				MarkupContents markup = new MarkupContents
				{
					MarkupBlob = blob,
					MarkupDto = dto
				};

				// Example with two resources: the descriptor is part 1 and the blob is part 2. The
				// loop moves seek to 2, then 3, reading resources from parts 3 and 4.
				if (dto.ResourceCount > 0)
				{
					markup.Resources = new List<SessionMarkupResourceCreateDto>();
					for (int i = 0; i < dto.ResourceCount; i++)
					{
						seek++;
						markup.Resources.Add(await ((MultipartStreamProvider)provider).Contents[seek + 1].ReadAsAsync<SessionMarkupResourceCreateDto>());
					}
				}

				markups.Add(markup);
				// Skips past the descriptor and blob. In the two-resource example seek goes from 3
				// to 5, where the next markup's descriptor is expected.
				seek += 2;
			}

			return new MarkupMultipartContents
			{
				Markups = markups,
				ChatMessage = chatDto.ChatMessage,
				PagePosition = chatDto.PagePosition,
				ThreeDPosition = chatDto.ThreeDPosition
			};
		}

		/// <summary>
		/// Update an existing session markup for document
		/// </summary>
		/// <param name="documentID"></param>
		/// <param name="id"></param>
		[Route("{documentID}/markups/{id}")]
		[HttpPut]
		public async Task<IHttpActionResult> Put(int documentID, int id)
		{

			SessionMarkupUpdateDto dto;
			// Check if we are dealing with a form containing a markup blob
			if (Request.Content.IsMimeMultipartContent())
			{
				var tuple = await ReadMultipartContent<SessionMarkupUpdateDto>(Request);
				dto = tuple.Item1;
				var blob = tuple.Item2;

				var request = dtoConverter.Convert<UploadMarkupRequest>(dto);
				request.DocumentID = documentID;
				request.MarkupID = id;
				request.Blob = blob;

				var response = Execute<StudioOperationUploadMarkup, UploadMarkupRequest>(request) as BasicStudioResponse<UploadMarkupResponse>;
				var val = response.Value;
				var resultDto = dtoConverter.Convert<SessionMarkupCreateResponseDto>(val);
				return Ok(resultDto);
			}
			else
			{
				dto = await Request.Content.ReadAsAsync<SessionMarkupUpdateDto>();
				// A non-blank Popup takes precedence. If a body carries both Popup and
				// AfterMarkupID, only the popup is updated.
				if (!String.IsNullOrWhiteSpace(dto.Popup))
				{
					var request = new UpdateMarkupPopupRequest { MarkupID = id, MarkupPopup = dto.Popup };
					Execute<StudioOperationUpdateMarkupPopup, UpdateMarkupPopupRequest>(request);
					return Ok();
				}
				else if (dto.AfterMarkupID != null)
				{
					// Moves the markup to follow AfterMarkupID and returns the sort key string
					// produced by the operation.
					var request = new MoveMarkupWebRequest { MarkupID = id, AfterMarkupID = dto.AfterMarkupID.Value };
					var response = Execute<StudioOperationMoveMarkupWeb, MoveMarkupWebRequest>(request) as BasicStudioResponse<string>;
					return Ok(new SessionMarkupUpdateResponseDto { SortKey = response.Value });
				}
				else
				{
					// A JSON body that has neither a popup nor a target position yields 400 Bad
					// Request.
					return BadRequest();
				}
			}

			
		}

		/// <summary>
		/// Delete an existing session markup for document
		/// </summary>
		/// <param name="documentID"></param>
		/// <param name="id"></param>
		[HttpDelete]
		[Route("{documentID}/markups/{id}")]
		public IHttpActionResult Delete(int documentID, int id)
		{
			// Only the markup ID is put in the request, so documentID from the route does not take
			// part in the delete.
			var request = new DeleteMarkupRequest { MarkupID = id };
			var response = Execute<StudioOperationDeleteMarkup, DeleteMarkupRequest>(request);
			return base.Ok();
		}
	}
}
