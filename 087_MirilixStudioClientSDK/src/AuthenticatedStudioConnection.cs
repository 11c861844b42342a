using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The signed-in connection to one Studio server over its REST API. The API's address comes from
    /// the hostname provider (the server's discovery answer, or its default under the endpoint); the
    /// token is asked at that address too. Server errors are raised as the typed StudioExceptions.
    /// </summary>
    public partial class AuthenticatedStudioConnection : RestAPIClientBase
    {
        /// <summary>
        /// How long a session document download may run.
        /// </summary>
        private static readonly TimeSpan DOWNLOAD_TIMEOUT = TimeSpan.FromMinutes(10);

        public AuthenticatedStudioConnection(StudioEndpoint endpoint, IHostnameProvider hostnameProvider, string userAgent, string twoLetterISOLanguageName)
            : base(RestAddress(hostnameProvider), RestAddress(hostnameProvider), userAgent, twoLetterISOLanguageName)
        {
            this.Endpoint = endpoint;
            this.HostnameProvider = hostnameProvider;
            this.UserAgent = userAgent;
            this.TranslateRestApiException = e => StudioException.From(e.ErrorCode, e.DisplayValue, e);
        }

        public StudioEndpoint Endpoint { get; }

        public IHostnameProvider HostnameProvider { get; }

        public string UserAgent { get; }

        /// <summary>
        /// The REST API's address with a closing '/', so the relative queries below append to it.
        /// </summary>
        private static string RestAddress(IHostnameProvider hostnameProvider)
        {
            return hostnameProvider.RestHostname.TrimEnd('/') + "/";
        }

        public async Task<IEnumerable<StudioProjectInfo>> GetProjectsJoined()
        {
            var projects = await this.GetAsync<List<ProjectResponseDto>>("projects").ConfigureAwait(false);
            return projects.Select(dto => new StudioProjectInfo(this.Endpoint, dto)).ToList();
        }

        public async Task<StudioProjectInfo> GetProjectInfo(StudioProjectId id)
        {
            var dto = await this.GetAsync<ProjectResponseDto>("projects/" + id.Value).ConfigureAwait(false);
            return new StudioProjectInfo(this.Endpoint, dto);
        }

        public Task<IEnumerable<SessionDocumentDto>> GetDocuments(StudioSessionId id)
        {
            return this.GetAsync<IEnumerable<SessionDocumentDto>>($"sessions/{id.Value}/documents");
        }

        public Task<SessionDocumentDto> GetDocument(StudioSessionDocumentId id)
        {
            return this.GetAsync<SessionDocumentDto>($"sessions/{id.sessionId.Value}/documents/{id.value}");
        }

        /// <summary>
        /// The upload sends the document's data and its file in one multipart request once the whole
        /// file has been read; the server's answer is the new session document.
        /// </summary>
        public Task<ISessionDocumentUploadOperation> GetSessionDocumentUploadOperation(StudioSessionId id, SessionDocumentCreateDto documentCreateDto, CancellationToken transferCancellationToken)
        {
            var buffer = new MemoryStream();
            ISessionDocumentUploadOperation operation = new StudioDbSessionDocumentUploadOperation(
                () => Task.FromResult<Stream>(buffer),
                input => Task.FromResult(input),
                () => this.PostDataAsync<SessionDocumentCreateDto, SessionDocumentDto>($"sessions/{id.Value}/documents", documentCreateDto, buffer.ToArray()),
                transferCancellationToken);
            return Task.FromResult(operation);
        }

        public async Task<IDownloadOperation> GetSessionDocumentDownloadOperation(StudioSessionDocumentId documentId, CancellationToken transferCancellationToken)
        {
            var document = await this.GetDocument(documentId).ConfigureAwait(false);
            return new StudioDBSessionDocumentDownloadOperation(
                () => this.GetStreamAsync($"sessions/{documentId.sessionId.Value}/documents/{documentId.value}/content?stream=true"),
                transferCancellationToken,
                DOWNLOAD_TIMEOUT,
                document.Size);
        }

        public Task<IEnumerable<AlertDto>> GetAlerts()
        {
            return this.GetAsync<IEnumerable<AlertDto>>("alerts");
        }

        /// <summary>
        /// The server's settings by name (limits, feature switches, its type and version).
        /// </summary>
        public Task<IEnumerable<ConfigurationDto>> GetConfiguration()
        {
            return this.GetAsync<IEnumerable<ConfigurationDto>>("configuration");
        }

        public Task<IEnumerable<SessionAttendeeDto>> GetAttendees(StudioSessionId id)
        {
            return this.GetAsync<IEnumerable<SessionAttendeeDto>>($"sessions/{id.Value}/attendees");
        }

        public Task<IEnumerable<ChatDto>> GetChats(StudioSessionId id)
        {
            return this.GetAsync<IEnumerable<ChatDto>>($"sessions/{id.Value}/history");
        }

        /// <summary>
        /// One page of the session's chat history: the paging options the server takes as query
        /// parameters (fromID, count, desc).
        /// </summary>
        public Task<IEnumerable<ChatDto>> GetChats(StudioSessionId pID, int? pFromID, int? pCount, bool pDescending)
        {
            return this.GetAsync<IEnumerable<ChatDto>>($"sessions/{pID.Value}/history" + GetParamString(pFromID, pCount, pDescending));
        }

        public Task SendChat(StudioSessionId id, ChatCreateDto chat)
        {
            return this.PostAsync($"sessions/{id.Value}/history", chat);
        }

        public Task<IEnumerable<SessionMarkupDto>> GetMarkups(StudioSessionDocumentId documentId)
        {
            return this.GetAsync<IEnumerable<SessionMarkupDto>>($"documents/{documentId.value}/markups");
        }

        /// <summary>
        /// A body with the popup alone: the server updates the popup's text and leaves the markup
        /// as it is.
        /// </summary>
        public Task UpdateMarkupPopup(SessionMarkupId sessionMarkupId, string popup)
        {
            return this.PutAsync($"documents/{sessionMarkupId.document.value}/markups/{sessionMarkupId.value}", new SessionMarkupUpdateDto { Popup = popup });
        }

        public Task DeleteMarkup(SessionMarkupId sessionMarkupId)
        {
            return this.DeleteAsync($"documents/{sessionMarkupId.document.value}/markups/{sessionMarkupId.value}");
        }
    }
}
