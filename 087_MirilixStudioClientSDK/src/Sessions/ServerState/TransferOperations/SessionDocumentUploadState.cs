/*
 * Prepares and sends one multipart upload of a session document in three steps that must run in
 * order. GetInputStream builds the body from a JSON part describing the document followed by the
 * file bytes, and creates the web request sized to that body. GetUploadStream then sets
 * authorization, method and content type on that request and opens its request stream. Finally
 * GetResponse reads the created document back and posts a Document chat entry to the session. The
 * boundary generated once in the constructor ties the body to the content-type header.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
    class SessionDocumentUploadState
    {
      private readonly Uri _uri;
      private readonly string _authenicationHeader;
      private readonly IRestAPIClient _restApiClient;
      private readonly SessionDocumentCreateDto _sessionDocumentCreateDto;
      private readonly Guid _boundary;
      private readonly string _sessionId;

      private WebRequest _webRequest;

      /// <summary>
      /// The authentication header is the one argument not checked for null.
      /// </summary>
      public SessionDocumentUploadState(Uri uri, string authenticationHeader, string id,
        SessionDocumentCreateDto documentCreateDto, IRestAPIClient restClient)
      {
        if (uri == null)
        {
          throw new ArgumentException("uri");
        }
        if (id == null)
        {
          throw new ArgumentException("id");
        }
        if (documentCreateDto == null)
        {
          throw new ArgumentException("documentCreateDto");
        }
        if (restClient == null)
        {
          throw new ArgumentException("restClient");
        }

        _uri = uri;
        _authenicationHeader = authenticationHeader;
        _sessionId = id;
        _sessionDocumentCreateDto = documentCreateDto;
        _restApiClient = restClient;
        _boundary = Guid.NewGuid();
      }

      public Task<System.IO.Stream> GetUploadStream()
      {
        // Happens when GetInputStream has not run yet, since that is where the request is created.
        if (_webRequest == null)
        {
          throw new System.NullReferenceException("_webRequest"); 
        }

        _webRequest.Headers[HttpRequestHeader.Authorization] = _authenicationHeader;
        _webRequest.Method = "POST";
        // Must carry the same boundary that GetInputStream used to separate the parts, or the
        // server cannot find them.
        _webRequest.ContentType = string.Format("multipart/related; boundary={0}", _boundary);
        return _webRequest.GetRequestStreamAsync();

        }

      public async Task<System.IO.Stream> GetInputStream(System.IO.Stream fileStream)
      {
        // Rewinds so the whole file is sent even if the stream was read before, so the stream must
        // be seekable.
        fileStream.Seek(0, System.IO.SeekOrigin.Begin);

        var content = new MultipartContent("related", _boundary.ToString())
        {
          new ObjectContent(typeof (SessionDocumentCreateDto), _sessionDocumentCreateDto, new JsonMediaTypeFormatter()),
          new StreamContent(fileStream)
        };

        // The length of this stream becomes the request's content length.
        var httpContentStream = await content.ReadAsStreamAsync();
        _webRequest = UtilitiesFactory.Worker.CreateWebRequest(_uri, string.Empty, -1, httpContentStream.Length);
        return httpContentStream;
      }

      public async Task<SessionDocumentDto> GetResponse()
      {
        try
        {
          SessionDocumentDto documentDto;
          using (var response = await _webRequest.GetResponseAsync())
          using (var stream = response.GetResponseStream())
          using (var reader = new System.IO.StreamReader(stream))
          using (var jreader = new Newtonsoft.Json.JsonTextReader(reader))
          {
            documentDto = new Newtonsoft.Json.JsonSerializer().Deserialize<SessionDocumentDto>(jreader);
          }

          // Add the document to the chat history
          await _restApiClient.CreateSessionChat(_sessionId, new ChatCreateDto()
          {
            DocumentID = documentDto.DocumentID.ToString(),
            ChatType = ChatTypeEnum.Document.ToString(),
            ChatMessage = string.Format(CoreLoc.Translated.StrAddedX, _sessionDocumentCreateDto.FileName)
          });
          return documentDto;
        }
        catch (WebException e)
        {
          // A WebException from the chat call lands here too. The status description is split on "
          // - ": for "404 - Not found" the parts are "404" and "Not found", giving a
          // StudioException with code 404 and that message. Descriptions without the separator
          // fall through to the rethrow.
          var webResponse = e.Response as HttpWebResponse;
          if (webResponse != null)
          {
            var description = webResponse.StatusDescription;
            var errors = description.Split(new[] { " - " }, StringSplitOptions.None);

            if (errors.Length >= 2)
            {
              using (webResponse)
              {
                throw new StudioException(Convert.ToInt32(errors[0]), errors[1] ?? "Unknown error");
              }
            }
          }

          // Rethrows with the original stack trace when no error code could be read from the
          // response.
          throw;
        }
      }
    }
}
