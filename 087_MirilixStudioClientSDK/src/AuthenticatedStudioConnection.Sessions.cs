using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading;
using System.Threading.Tasks;
using GetMarkupResourcesContentsBatchDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.GetMarkupResourcesContentsBatchDto;
using PermissionDto = Mirilix.Studio.API.Model.PermissionDto;
using SequenceCreateDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceCreateDto;
using SequenceCreateResponseDto = Mirilix.Studio.API.Model.SequenceCreateResponseDto;
using SequenceDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceDto;
using SessionCreateDto = Mirilix.Studio.API.Model.SessionCreateDto;
using SessionCreateResponseDto = Mirilix.Studio.API.Model.SessionCreateResponseDto;
using SessionDto = Mirilix.Studio.API.Client.Model.Sessions.SessionDto;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;
using SessionMarkupResourceContentsDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceContentsDto;
using SessionMarkupResourceCreateDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceCreateDto;
using SessionMarkupResourceDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto;
using SessionMarkupUpdateDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupUpdateDto;
using SessionPermissionDto = Mirilix.Studio.API.Model.SessionPermissionDto;
using SessionPermissionUpdateDto = Mirilix.Studio.API.Model.SessionPermissionUpdateDto;
using SessionUploadBatchMarkupItemResponseDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionUploadBatchMarkupItemResponseDto;
using SessionUploadBatchMarkupResponseDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionUploadBatchMarkupResponseDto;
using UserPermissionDto = Mirilix.Studio.API.Model.UserPermissionDto;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The signed-in user's session calls, at the routes of the server's Sessions, Documents, Markups,
    /// MarkupResources, Sequences, ThreeDViews, SessionPermissions, Attendees, Alerts and Account
    /// controllers; the session's live channel is a SessionRealtimeConnection over this connection.
    /// </summary>
    public partial class AuthenticatedStudioConnection : IAuthenticatedStudioConnection
    {
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        public CancellationToken CancelToken => cancelTokenSource.Token;

        public void ResetCancelationToken()
        {
            if (cancelTokenSource.IsCancellationRequested)
            {
                cancelTokenSource = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Set by the host when its sign-in can renew its credentials; the realtime connection renews through it.
        /// </summary>
        public Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator ExpiringAuthenticator { get; set; }

        public Func<bool, Task> LostConnectionHandler { get; set; }

        public Func<StudioProjectId, Task> ProjectNoLongerExistsHandler { get; set; }

        public event EventHandler<StudioSessionId> SessionNoLongerExists;

        public Task<string> GetAuthenticationHeader()
        {
            return Task.FromResult(this.client.DefaultRequestHeaders.Authorization?.ToString());
        }

        /// <summary>
        /// The token is dropped and the work running on CancelToken is cancelled.
        /// </summary>
        public void Disconnect()
        {
            this.client.DefaultRequestHeaders.Authorization = null;
            cancelTokenSource.Cancel();
        }

        // Sessions

        /// <summary>
        /// A session the server no longer has is reported through SessionNoLongerExists before the error is raised.
        /// </summary>
        public async Task<StudioSessionInfo> GetSessionInfo(StudioSessionId id)
        {
            try
            {
                var dto = await this.GetAsync<SessionDto>($"sessions/{id.Value}").ConfigureAwait(false);
                return dto == null ? null : new StudioSessionInfo(this.Endpoint, dto);
            }
            catch (SessionDoesNotExistException)
            {
                SessionNoLongerExists?.Invoke(this, id);
                throw;
            }
        }

        public async Task<StudioSessionInfo> CreateSession(SessionCreateDto dto)
        {
            var response = await this.PostAsync<SessionCreateDto, SessionCreateResponseDto>("sessions", dto).ConfigureAwait(false);
            return new StudioSessionInfo(this.Endpoint, response);
        }

        public Task<IEnumerable<StudioSessionInfo>> GetSessionsJoined()
        {
            return GetSessionsAt("sessions");
        }

        public Task<IEnumerable<StudioSessionInfo>> GetSessionsNotJoined()
        {
            return GetSessionsAt("sessions/not-joined");
        }

        public async Task<IEnumerable<StudioProjectInfo>> GetProjectsNotJoined()
        {
            var projects = await this.GetAsync<List<ProjectResponseDto>>("projects/not-joined").ConfigureAwait(false);
            return projects.Select(dto => new StudioProjectInfo(this.Endpoint, dto)).ToList();
        }

        private async Task<IEnumerable<StudioSessionInfo>> GetSessionsAt(string route)
        {
            var sessions = await this.GetAsync<List<SessionDto>>(route).ConfigureAwait(false);
            return sessions.Select(dto => new StudioSessionInfo(this.Endpoint, dto)).ToList();
        }

        public Task ForgetSession(StudioSessionId sessionId)
        {
            return this.PostAsync($"sessions/{sessionId.Value}/forget");
        }

        public Task UpdateSessionName(StudioSessionId id, string sessionName)
        {
            return UpdateSession(id, new SessionUpdateDto { SessionName = sessionName });
        }

        public Task UpdateSessionV1Permissions(StudioSessionId id, int permissionsMask)
        {
            return UpdateSession(id, new SessionUpdateDto { SessionPermissions = permissionsMask });
        }

        /// <summary>
        /// The date travels as its ticks; with no date the session is given none.
        /// </summary>
        public Task UpdateSessionExpiration(StudioSessionId id, DateTime? newExpirationDate)
        {
            return UpdateSession(id, new SessionUpdateDto { ExpirationDate = newExpirationDate?.Ticks ?? 0 });
        }

        public Task UpdateSessionRestrictedAttendees(StudioSessionId sessionId, bool value)
        {
            return UpdateSession(sessionId, new SessionUpdateDto { RestrictAttendees = value });
        }

        private Task UpdateSession(StudioSessionId id, SessionUpdateDto update)
        {
            return this.PutAsync($"sessions/{id.Value}", update);
        }

        public Task StartFinalization(StudioSessionId id)
        {
            return this.PostAsync($"sessions/{id.Value}/finalize");
        }

        public Task CancelFinalization(StudioSessionId id)
        {
            return this.PostAsync($"sessions/{id.Value}/finalize-abort");
        }

        public Task ConfirmFinalization(StudioSessionId id)
        {
            return this.PostAsync($"sessions/{id.Value}/finalize-confirm");
        }

        public Task SendSessionInvitation(StudioSessionId sessionId, string message, List<string> emails)
        {
            return this.PostAsync($"sessions/{sessionId.Value}/invite", new SessionInviteDto { EmailList = string.Join(",", emails), Message = message });
        }

        /// <summary>
        /// A reminder is the invitation sent again.
        /// </summary>
        public Task SendSessionInviteReminder(StudioSessionId sessionId, List<string> emails, string message)
        {
            return SendSessionInvitation(sessionId, message, emails);
        }

        public Task<string> GetManageNotificationsUrl()
        {
            return Task.FromResult(this.HostnameProvider.WebtabHostname);
        }

        public Task<string> GetManageNotificationsUrl(StudioSessionId id)
        {
            return Task.FromResult(this.HostnameProvider.WebtabSessionNotificationsHostname);
        }

        // Attendees and access

        /// <summary>
        /// Users with an access entry that are not among the session's attendees.
        /// </summary>
        public async Task<IEnumerable<string>> GetNotJoinedAttendeeEmails(StudioSessionId id)
        {
            var restricted = await this.GetSessionRestrictedUsers(id).ConfigureAwait(false);
            var attendees = await this.GetAttendees(id).ConfigureAwait(false);
            var joined = new HashSet<string>(attendees.Select(a => a.Email), StringComparer.OrdinalIgnoreCase);
            return restricted.Select(u => u.Email).Where(email => !joined.Contains(email)).ToList();
        }

        public async Task<IEnumerable<SessionRestrictedUser>> GetSessionRestrictedUsers(StudioSessionId sessionId)
        {
            var users = await this.GetAsync<List<SessionRestrictedUserDto>>($"sessions/{sessionId.Value}/restricted-users").ConfigureAwait(false);
            return users.Select(u => new SessionRestrictedUser
            {
                Email = u.Email,
                Name = u.Name,
                RestrictedStatus = (SessionRestrictedStatus)u.Status,
                StatusMessage = u.StatusMessage
            }).ToList();
        }

        public Task UpdateAttendeeAccess(StudioSessionId sessionId, string email, SessionRestrictedStatus value)
        {
            return this.PutAsync($"sessions/{sessionId.Value}/attendees/{RestStringEncoding.RestStringEncode(email)}", new SessionAttendeeUpdateDto { AttendeeAccess = (int)value });
        }

        /// <summary>
        /// Each attendee's access is sent on its own; the first refusal ends the update.
        /// </summary>
        public async Task<bool> UpdateAttendeesAccess(StudioSessionId pSessionId, SessionAttendeesUpdateDto pDto)
        {
            try
            {
                foreach (var attendee in pDto.Attendees)
                {
                    await this.UpdateAttendeeAccess(pSessionId, attendee.Email, (SessionRestrictedStatus)attendee.RestrictedStatus).ConfigureAwait(false);
                }
                return true;
            }
            catch (StudioException e)
            {
                Logger?.Error($"Updating the attendees' access failed: {e.Message}");
                return false;
            }
        }

        public Task SetSessionAttendeeStatusMessage(StudioSessionId id, string statusMessage)
        {
            return this.PutAsync($"sessions/{id.Value}/attendees/status", new SessionAttendeeStatusUpdateDto { StatusMessage = statusMessage });
        }

        // Permissions

        public Task<SessionPermissionDto> GetSessionPermissions(StudioSessionId id)
        {
            return this.GetAsync<SessionPermissionDto>($"sessions/{id.Value}/permissions");
        }

        public async Task<List<PermissionDto>> GetSessionUserPermissions(StudioSessionId id)
        {
            var user = await this.GetAsync<UserPermissionDto>($"sessions/{id.Value}/permissions/user").ConfigureAwait(false);
            return user?.Permissions ?? new List<PermissionDto>();
        }

        public Task UpdateSessionPermission(StudioSessionId id, Mirilix.Studio.API.Client.Model.SessionPermissions.SessionPermissionUpdateDto update)
        {
            return this.PutAsync($"sessions/{id.Value}/permissions", update);
        }

        public Task UpdateUserSessionPermission(StudioSessionId id, string email, SessionPermissionUpdateDto update)
        {
            return this.PutAsync($"sessions/{id.Value}/permissions/users/{RestStringEncoding.RestStringEncode(email)}", update);
        }

        public Task UpdateGroupSessionPermission(StudioSessionId id, string groupName, SessionPermissionUpdateDto update)
        {
            return this.PutAsync($"sessions/{id.Value}/permissions/groups/{RestStringEncoding.RestStringEncode(groupName)}", update);
        }

        // Documents

        public Task<SessionDocumentDto> BeginCreateSessionDocument(StudioSessionId id, SessionDocumentCreateDto sessionDocumentCreateDto)
        {
            return this.PostAsync<SessionDocumentCreateDto, SessionDocumentDto>($"sessions/{id.Value}/documents/begin-add", sessionDocumentCreateDto);
        }

        public Task ConfirmCreateSessionDocument(StudioSessionId id, int documentId)
        {
            return this.PostAsync($"sessions/{id.Value}/documents/{documentId}/confirm-add");
        }

        public Task CancelCreateSessionDocument(StudioSessionId id, int documentId)
        {
            return this.PostAsync($"sessions/{id.Value}/documents/{documentId}/abort-add");
        }

        public Task DeleteDocument(StudioSessionDocumentId id)
        {
            return this.DeleteAsync($"sessions/{id.sessionId.Value}/documents/{id.value}");
        }

        public Task RequestServerCheckin(StudioSessionDocument document, string comment)
        {
            var id = document.Id;
            return this.PostAsync($"sessions/{id.sessionId.Value}/documents/{id.value}/request-checkin", new SessionDocumentRequestCheckinDto { Comment = comment });
        }

        public SessionDocumentDownloader GetDownloader(StudioSession session, SessionDocumentStorage storage)
        {
            return new SessionDocumentDownloader(session, storage, new DownloadOperations(this));
        }

        /// <summary>
        /// The download operations of one document's file, markups, markup resources and views, over this connection.
        /// </summary>
        private sealed class DownloadOperations : ISessionDownloadOperationFactory
        {
            private readonly AuthenticatedStudioConnection connection;

            public DownloadOperations(AuthenticatedStudioConnection connection)
            {
                this.connection = connection;
            }

            public Task<IDownloadOperation> DocumentDownload(StudioSessionDocumentId documentId)
            {
                return connection.GetSessionDocumentDownloadOperation(documentId, connection.CancelToken);
            }

            public Task<ISessionMarkupDownloadOperation> MarkupDownload(StudioSessionDocumentId document, IEnumerable<SessionMarkupInfo> markups)
            {
                return connection.GetSessionMarkupsDownloadOperation(document, markups);
            }

            public Task<ISessionMarkupResourceDownloadOperation> MarkupResourceDownload(IEnumerable<SessionMarkupResourceInfo> resources)
            {
                return connection.GetSessionMarkupResourcesDownloadOperation(resources);
            }

            public Task<ISessionViewsDownloadOperation> ViewsDownload(StudioSessionDocumentId document, IEnumerable<SessionViewInfo> views)
            {
                ISessionViewsDownloadOperation operation = new SessionViewsDownloadOperation(connection.Logger, views,
                    view => connection.GetByteArrayAsync($"documents/{view.document.value}/3dviews/{view.value}/content"));
                return Task.FromResult(operation);
            }
        }

        // Markups

        public Task<ISessionMarkupDownloadOperation> GetSessionMarkupsDownloadOperation(StudioSessionDocumentId documentId, IEnumerable<SessionMarkupInfo> markups)
        {
            ISessionMarkupDownloadOperation operation = new PagedSessionMarkupDownloadOperation(this.Logger, markups, page => this.DownloadMarkupPage(documentId, page));
            return Task.FromResult(operation);
        }

        /// <summary>
        /// The document's markups after the id before the page's first (the server's page begins after fromID);
        /// those of the page are kept.
        /// </summary>
        public async Task<List<SessionMarkupDto>> DownloadMarkupPage(StudioSessionDocumentId documentId, List<SessionMarkupInfo> page)
        {
            if (page.Count == 0)
            {
                return new List<SessionMarkupDto>();
            }

            var wanted = new HashSet<long>(page.Select(m => m.id.value));
            var markups = await this.GetAsync<List<SessionMarkupDto>>($"documents/{documentId.value}/markups?fromID={wanted.Min() - 1}").ConfigureAwait(false);
            return markups.Where(m => wanted.Contains(m.MarkupID)).ToList();
        }

        public Task<IEnumerable<SessionMarkupResourceDto>> GetMarkupResources(SessionMarkupId id)
        {
            return this.GetAsync<IEnumerable<SessionMarkupResourceDto>>($"markups/{id.value}/resources");
        }

        /// <summary>
        /// Resources of several documents are asked for document by document.
        /// </summary>
        public Task<ISessionMarkupResourceDownloadOperation> GetSessionMarkupResourcesDownloadOperation(IEnumerable<SessionMarkupResourceInfo> resources)
        {
            ISessionMarkupResourceDownloadOperation operation = new BatchMarkupResourceDownloadOperation(this.Logger, resources, async ids =>
            {
                var contents = new List<SessionMarkupResourceContentsDto>();
                foreach (var document in ids.GroupBy(id => id.markup.document))
                {
                    contents.AddRange(await this.DownloadMarkupResourceBatch(document.Key, document.Select(id => id.value).ToList()).ConfigureAwait(false));
                }
                return contents;
            });
            return Task.FromResult(operation);
        }

        public Task<IEnumerable<SessionMarkupResourceContentsDto>> DownloadMarkupResourceBatch(StudioSessionDocumentId documentId, List<long> resourceIDs)
        {
            return this.PostAsync<GetMarkupResourcesContentsBatchDto, IEnumerable<SessionMarkupResourceContentsDto>>(
                $"documents/{documentId.value}/markupresources", new GetMarkupResourcesContentsBatchDto { MarkupResourceIDs = resourceIDs });
        }

        /// <summary>
        /// One multipart request, as the server reads a batch: the chat, then for each markup its data and its
        /// blob, then its resources (each with its bytes). The answer holds one response per markup, in order.
        /// </summary>
        public async Task<List<SessionUploadBatchMarkupItemResponseDto>> UploadMarkupBatch(UploadMarkupBatchArgs args, Action<object, TransferEventArgs> ProgressEvent)
        {
            var formatter = new JsonMediaTypeFormatter();
            var content = new MultipartContent("related")
            {
                new ObjectContent<ChatCreateDto>(new ChatCreateDto
                {
                    ChatMessage = args.Chat?.Message,
                    PagePosition = args.Chat?.PagePosition,
                    ThreeDPosition = args.Chat?.ThreeDPosition
                }, formatter)
            };

            long size = 0;
            foreach (var markup in args.Markups)
            {
                var resources = markup.ResourcesToUpload ?? new List<Tuple<API.Client.Model.Sessions.MarkupResourceRestDto, byte[]>>();
                content.Add(new ObjectContent<SessionMarkupUpdateDto>(new SessionMarkupUpdateDto
                {
                    Popup = markup.Markup.Popup,
                    PageNumber = markup.PageNumber,
                    Size = markup.Size,
                    CRC = markup.CRC,
                    Type = markup.Type,
                    SortKey = markup.ProvidedSortKey,
                    IconType = markup.Markup.IconType,
                    MarkupID = markup.MarkupID,
                    ResourceCount = resources.Count
                }, formatter));
                content.Add(new ByteArrayContent(markup.Blob ?? new byte[0]));
                size += markup.Blob?.Length ?? 0;

                foreach (var resource in resources)
                {
                    content.Add(new ObjectContent<SessionMarkupResourceCreateDto>(new SessionMarkupResourceCreateDto
                    {
                        PublicSessionID = args.DocumentId.sessionId.Value,
                        DocumentID = args.DocumentId.value,
                        Blob = resource.Item2,
                        Size = resource.Item1.Size,
                        CRC = resource.Item1.CRC,
                        Name = resource.Item1.Name
                    }, formatter));
                    size += resource.Item2?.Length ?? 0;
                }
            }

            var request = new HttpRequestMessage(HttpMethod.Put, $"documents/{args.DocumentId.value}/markups") { Content = content };
            var response = await this.SendAsync(request).ConfigureAwait(false);
            var result = JsonConvert.DeserializeObject<SessionUploadBatchMarkupResponseDto>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            ProgressEvent?.Invoke(this, new TransferEventArgs(size, size, size));
            return result.Responses;
        }

        /// <summary>
        /// Each markup is deleted at its route; the chat telling of the deletion follows.
        /// </summary>
        public async Task DeleteMarkups(List<SessionMarkupId> sessionMarkupIds, ChatCreateDto deletionDataChat)
        {
            foreach (var id in sessionMarkupIds)
            {
                await this.DeleteMarkup(id).ConfigureAwait(false);
            }

            if (deletionDataChat != null && sessionMarkupIds.Count > 0)
            {
                await this.SendChat(sessionMarkupIds[0].document.sessionId, deletionDataChat).ConfigureAwait(false);
            }
        }

        // Sequences and views

        public Task<IEnumerable<SequenceDto>> GetSequences(StudioSessionDocumentId documentId)
        {
            return this.GetAsync<IEnumerable<SequenceDto>>($"documents/{documentId.value}/sequences");
        }

        /// <summary>
        /// A new sequence (no id yet) is posted; one the server has is put at its own route.
        /// </summary>
        public Task<SequenceCreateResponseDto> UploadSequence(StudioSessionDocumentId documentId, SequenceDto data)
        {
            var dto = new SequenceCreateDto { PublicSessionID = documentId.sessionId.Value, DocumentID = documentId.value, Xml = data.Data };
            return data.SequenceID > 0
                ? this.PutAsync<SequenceCreateDto, SequenceCreateResponseDto>($"documents/{documentId.value}/sequences/{data.SequenceID}", dto)
                : this.PostAsync<SequenceCreateDto, SequenceCreateResponseDto>($"documents/{documentId.value}/sequences", dto);
        }

        public Task<List<ThreeDViewDto>> GetViews(StudioSessionDocumentId documentId)
        {
            return this.GetAsync<List<ThreeDViewDto>>($"documents/{documentId.value}/3dviews");
        }

        public Task<ThreeDViewCreateResponseDto> UploadView(StudioSessionDocumentId documentId, ThreeDViewCreateDto data, byte[] blob)
        {
            return this.PostDataAsync<ThreeDViewCreateDto, ThreeDViewCreateResponseDto>($"documents/{documentId.value}/3dviews", data, blob);
        }

        // Alerts

        public Task SendAlert(AlertCreateDto alert)
        {
            return this.PostAsync("alerts", alert);
        }

        public Task UpdateAlert(int alertId, AlertUpdateDto alertUpdate)
        {
            return this.PutAsync($"alerts/{alertId}", alertUpdate);
        }

        public Task<string> GetAlertThumbnailDownloadLink(int alertId)
        {
            return this.GetAsync<string>($"alerts/{alertId}/thumbnail");
        }

        // Account

        /// <summary>
        /// The server answers 404 for an address it has no account for.
        /// </summary>
        public async Task<bool> AccountExists(string pEmail)
        {
            var response = await this.client.GetAsync("Account/" + RestStringEncoding.RestStringEncode(pEmail)).ConfigureAwait(false);
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return false;
            }

            try
            {
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                this.RethrowIfStudioError(e);
                throw;
            }
            return true;
        }

        /// <summary>
        /// The server's answer, empty once it has taken the new password.
        /// </summary>
        public Task<string> ChangePassword(ChangePasswordDto dto)
        {
            return this.PostAsync<ChangePasswordDto, string>("Account/ChangePassword", dto);
        }

        // Realtime

        public async Task<ISessionRealtimeConnection> EstablishRealtimeConnection(StudioSessionId pSessionID, CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger)
        {
            var realtime = new SessionRealtimeConnection(this, pSessionID, pLeaveSessionCancelToken, pLogger);
            if (!await realtime.Connect().ConfigureAwait(false))
            {
                realtime.CleanupSignalRClient();
                throw new Mirilix.Studio.Services.Interfaces.StudioOfflineException("The session's realtime connection could not be established");
            }

            return realtime;
        }
    }
}
