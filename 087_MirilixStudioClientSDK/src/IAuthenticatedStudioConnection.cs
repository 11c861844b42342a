using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionPermissions;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using PermissionDto = Mirilix.Studio.API.Model.PermissionDto;
using SequenceCreateResponseDto = Mirilix.Studio.API.Model.SequenceCreateResponseDto;
using SequenceDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceDto;
using SessionCreateDto = Mirilix.Studio.API.Model.SessionCreateDto;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;
using SessionMarkupResourceContentsDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceContentsDto;
using SessionMarkupResourceDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto;
using SessionPermissionDto = Mirilix.Studio.API.Model.SessionPermissionDto;
using SessionPermissionUpdateDto = Mirilix.Studio.API.Model.SessionPermissionUpdateDto;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// An authenticated connection to Mirilix Studio
    /// </summary>
    public interface IAuthenticatedStudioConnection : IStudioProjectConnection
    {
        /// <summary>
        /// Returns the header value for authenticating raw requests. It is asynchronous, so the
        /// token may be renewed first.
        /// </summary>
        Task<string> GetAuthenticationHeader();

        /// <summary>
        /// Provides access to a cancellation token that will trigger when the connection goes offline or signs off. use this for async operations.
        /// </summary>
        CancellationToken CancelToken { get; }

        /// <summary>
        /// Authenticator whose credentials can expire and be renewed.
        /// </summary>
        Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator ExpiringAuthenticator { get; }

        /// <summary>
        /// The addresses of the server's services.
        /// </summary>
        IHostnameProvider HostnameProvider { get; }

        /// <summary>
        /// The signed-in account as the server knows it: its e-mail address, default attendee name and whether others
        /// may see the address.
        /// </summary>
        Task<IdentityDto> GetIdentity();

        /// <summary>
        /// Event handler invoked when the connection reports a state change to offline/online
        /// </summary>
        Func<bool /*online*/, Task> LostConnectionHandler { get; set; }

        /// <summary>
        /// Invoked when the server reports that a project was removed.
        /// </summary>
        Func<StudioProjectId, Task> ProjectNoLongerExistsHandler { get; set; }

        /// <summary>
        /// Raised when the server reports that a session was removed, so local state can be
        /// dropped.
        /// </summary>
        event EventHandler<StudioSessionId> SessionNoLongerExists;


        #region SessionAPI

        /// <summary>
        /// Get the information about a session with the given ID
        /// </summary>
        Task<StudioSessionInfo> GetSessionInfo(StudioSessionId id);

        /// <summary>
        /// Creating a session on the API with the provided dto
        /// </summary>
        Task<StudioSessionInfo> CreateSession(SessionCreateDto dto);

        /// <summary>
        /// Sessions the user has joined, as opposed to GetSessionsNotJoined.
        /// </summary>
        Task<IEnumerable<StudioSessionInfo>> GetSessionsJoined();

        Task<IEnumerable<StudioProjectInfo>> GetProjectsJoined();

        Task<IEnumerable<StudioSessionInfo>> GetSessionsNotJoined();

        Task<IEnumerable<StudioProjectInfo>> GetProjectsNotJoined();

        Task<IEnumerable<SessionAttendeeDto>> GetAttendees(StudioSessionId id);

        /// <summary>
        /// Emails that were invited but have not joined the session.
        /// </summary>
        Task<IEnumerable<string>> GetNotJoinedAttendeeEmails(StudioSessionId id);

        Task<IEnumerable<ChatDto>> GetChats(StudioSessionId id);


        /// <summary>
        /// Gets chats for a session, given the starting ID & count. 
        /// </summary>
        /// <param name="pID">Session ID</param>
        /// <param name="pFromID">
        /// Starting ID. If the checking of results is ascending, this will be treated as an inclusive lower-bound.
        /// If the count parameter is negative, this will be an exclusive lower bound in order to properly cover
        /// pageableness
        /// </param>
        /// <param name="pCount">
        /// Count of results to return, pseudo-switching against the sign of this parameter.
        /// If this is a positive quantity,the returned list for ascending sorting should be inclusive
        /// at the top, and exclusive at the bottom (ascending inclusion set) if this is not a positive quantity,
        /// the sort should be inverted.
        /// </param>
        /// <param name="pDescending">Flag to check for descending ordering</param>
        Task<IEnumerable<ChatDto>> GetChats(StudioSessionId pID, int? pFromID, int? pCount, bool pDescending);

        /// <summary>
        /// Posts a chat message to the session.
        /// </summary>
        Task SendChat(StudioSessionId id, ChatCreateDto chat);

        Task<IEnumerable<SessionDocumentDto>> GetDocuments(StudioSessionId id);

        Task<IEnumerable<AlertDto>> GetAlerts();

        /// <summary>
        /// Create an alert
        /// </summary>
        Task SendAlert(AlertCreateDto alert);

        /// <summary>
        /// Update an alert
        /// </summary>
        /// <param name="alertId">Alert identifier</param>
        /// <param name="alertUpdate">Alert update</param>
        Task UpdateAlert(int alertId, AlertUpdateDto alertUpdate);

        /// <summary>
        /// Closes the connection and deletes the authentication token.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Creates a new session document. Call this first to retrieve the remote URL for uploading the file.
        /// </summary>
        Task<SessionDocumentDto> BeginCreateSessionDocument(StudioSessionId id, SessionDocumentCreateDto sessionDocumentCreateDto);

        /// <summary>
        /// Second step after the upload to the URL from BeginCreateSessionDocument finishes; makes
        /// the document live.
        /// </summary>
        Task ConfirmCreateSessionDocument(StudioSessionId id, int documentId);

        /// <summary>
        /// Abandons a document begun with BeginCreateSessionDocument, for example when its upload
        /// fails.
        /// </summary>
        Task CancelCreateSessionDocument(StudioSessionId id, int documentId);

        /// <summary>
        /// Wraps the begin, upload and confirm steps into one operation that is cancelled by the
        /// given token.
        /// </summary>
        Task<ISessionDocumentUploadOperation> GetSessionDocumentUploadOperation(StudioSessionId id, SessionDocumentCreateDto documentCreateDto,CancellationToken transferCancellationToken);

        /// <summary>
        /// Returns a link to the thumbnail image attached to the alert.
        /// </summary>
        Task<string> GetAlertThumbnailDownloadLink(int alertId);

        SessionDocumentDownloader GetDownloader(StudioSession session, SessionDocumentStorage storage);

        /// <summary>
        /// Create an operation to download the provided session document.
        /// </summary>
        Task<IDownloadOperation> GetSessionDocumentDownloadOperation(StudioSessionDocumentId documentId, CancellationToken transferCancellationToken);

        Task<ISessionMarkupDownloadOperation> GetSessionMarkupsDownloadOperation(StudioSessionDocumentId documentId, IEnumerable<SessionMarkupInfo> markups);

        Task<ISessionMarkupResourceDownloadOperation> GetSessionMarkupResourcesDownloadOperation(IEnumerable<SessionMarkupResourceInfo> resources);

        Task SetSessionAttendeeStatusMessage(StudioSessionId id, string statusMessage);

        Task<IEnumerable<SessionMarkupDto>> GetMarkups(StudioSessionDocumentId documentId);

        Task<IEnumerable<SessionMarkupResourceDto>> GetMarkupResources(SessionMarkupId id);

        /// <summary>
        /// Fetches the full markup data for one page of markup entries.
        /// </summary>
        Task<List<SessionMarkupDto>> DownloadMarkupPage(StudioSessionDocumentId documentId, List<SessionMarkupInfo> page);

        /// <summary>
        /// Fetches resource contents for the given resource ids in one request.
        /// </summary>
        Task<IEnumerable<SessionMarkupResourceContentsDto>> DownloadMarkupResourceBatch(StudioSessionDocumentId documentId, List<long> resourceIDs);

        /// <summary>
        /// Uploads several markups in one request and reports progress through ProgressEvent.
        /// Returns one response per item.
        /// </summary>
        Task<List<SessionUploadBatchMarkupItemResponseDto>> UploadMarkupBatch(AuthenticatedStudioConnection.UploadMarkupBatchArgs args, Action<Object, TransferEventArgs> ProgressEvent);

        Task SendSessionInvitation(StudioSessionId sessionId, string message, List<string> emails);

        Task SendSessionInviteReminder(StudioSessionId sessionId, List<string> emails, string message);

        Task<IEnumerable<SequenceDto>> GetSequences(StudioSessionDocumentId documentId);

        Task<SequenceCreateResponseDto> UploadSequence(StudioSessionDocumentId documentId, SequenceDto data);

        Task<List<ThreeDViewDto>> GetViews(StudioSessionDocumentId documentId);

        Task<ThreeDViewCreateResponseDto> UploadView(StudioSessionDocumentId documentId, Mirilix.Studio.API.Model.ThreeDViewCreateDto data, byte[] blob);
      
        Task<SessionPermissionDto> GetSessionPermissions(StudioSessionId id);

        Task UpdateSessionPermission(StudioSessionId id, Mirilix.Studio.API.Client.Model.SessionPermissions.SessionPermissionUpdateDto update);

        Task UpdateUserSessionPermission(StudioSessionId id, string email, SessionPermissionUpdateDto update);

        Task UpdateGroupSessionPermission(StudioSessionId id, string groupName, SessionPermissionUpdateDto update);

        Task<List<PermissionDto>> GetSessionUserPermissions(StudioSessionId id);

        Task UpdateSessionName(StudioSessionId id, string sessionName);

        /// <summary>
        /// Takes the permissions as a bit mask, unlike the DTO-based permission updates.
        /// </summary>
        Task UpdateSessionV1Permissions(StudioSessionId id, int permissionsMask);

        /// <summary>
        /// A null date sets no expiration.
        /// </summary>
        Task UpdateSessionExpiration(StudioSessionId id, DateTime? newExpirationDate);

        Task DeleteDocument(StudioSessionDocumentId id);

        Task DeleteMarkup(SessionMarkupId sessionMarkupId);

        /// <summary>
        /// Deletes several markups and posts the given chat describing the deletion.
        /// </summary>
        Task DeleteMarkups(List<SessionMarkupId> sessionMarkupIds, ChatCreateDto deletionDataChat);

        Task UpdateMarkupPopup(SessionMarkupId sessionMarkupId, string popup);

        Task<IEnumerable<SessionRestrictedUser>> GetSessionRestrictedUsers(StudioSessionId sessionId);

        /// <summary>
        /// Sets one attendee's access; see UpdateAttendeesAccess for several attendees.
        /// </summary>
        Task UpdateAttendeeAccess(StudioSessionId sessionId, string email, SessionRestrictedStatus value);

        /// <summary>
        /// Update the access of multiple attendees
        /// </summary>
        /// <returns>'True' if the update was successful, false otherwise.</returns>
        Task<bool> UpdateAttendeesAccess(StudioSessionId pSessionId, SessionAttendeesUpdateDto pDto);

        /// <summary>
        /// Turns the restricted-attendee mode for the session on or off.
        /// </summary>
        Task UpdateSessionRestrictedAttendees(StudioSessionId sessionId, bool value);

        Task<string> GetManageNotificationsUrl();

        Task<string> GetManageNotificationsUrl(StudioSessionId id);

        /// <summary>
        /// Finalization begins with StartFinalization and ends with ConfirmFinalization or
        /// CancelFinalization.
        /// </summary>
        Task StartFinalization(StudioSessionId id);

        Task CancelFinalization(StudioSessionId id);

        Task ConfirmFinalization(StudioSessionId id);

        Task<string> ChangePassword(ChangePasswordDto dto);

        Task RequestServerCheckin(StudioSessionDocument document, string comment);

        /// <summary>
        /// Removes the session from this user's list.
        /// </summary>
        Task ForgetSession(StudioSessionId sessionId);

        Task<SessionDocumentDto> GetDocument(StudioSessionDocumentId id);

        /// <summary>
        /// Opens the live channel for a session; pLeaveSessionCancelToken ends it when the user
        /// leaves.
        /// </summary>
        Task<SDK.Sessions.ServerState.ISessionRealtimeConnection> EstablishRealtimeConnection(StudioSessionId pSessionID, CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger);

        Task<bool> AccountExists(string pEmail);

        Task<IEnumerable<SDK.StudioGroup>> GetGroups();

        /// <summary>
        /// Group counts are fetched only when getCounts is true.
        /// </summary>
        Task<IEnumerable<SDK.StudioGroup>> GetSessionGroups(StudioSessionId pId, bool getCounts = false);

        Task<SDK.StudioGroup> GetGroup(string groupName);

        Task<SDK.StudioGroup> GetSessionGroup(StudioSessionId id, string groupName);

        Task CreateGroup(StudioGroup group);

        Task AddGroupMember(string groupName, StudioGroupMember groupMember);

        Task RemoveGroupMember(string groupName, string email);

        Task DeleteGroup(string groupName);

        Task RenameGroup(string pGroupName, string pNewGroupName);

        Task<IEnumerable<ConfigurationDto>> GetConfiguration();
        #endregion

        /// <summary>
        /// Replaces CancelToken after it has fired, so later operations get a fresh, uncancelled
        /// token.
        /// </summary>
        void ResetCancelationToken();
    }
}
