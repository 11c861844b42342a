/*
 * Declares the contract the client uses for server calls, plus a hook for the user agent sent with
 * them. IStudioWebService takes public project and session IDs as strings and item, document,
 * markup and alert IDs as numbers. It answers with raw MirilixCollaborationResponse objects, typed
 * collections, streams, byte arrays or plain values. S3 uploads are split into Begin, Confirm and
 * Abort calls, and between Begin and Confirm the item history shows a Pending record. The
 * SessionData and GetIdentityResponse aliases bind those names to the Mirilix.Studio.Data types,
 * ahead of any same-named type the other usings bring in.
 */
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.StudioServiceReference;
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.Projects;
using static Mirilix.Studio.Client.StudioRestService;
using SessionData = Mirilix.Studio.Data.SessionData;
using GetIdentityResponse = Mirilix.Studio.Data.GetIdentityResponse;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Contract for every server call the client makes, covering projects, sessions, markups,
    /// groups, permissions, alerts and accounts. Most project and session calls return the raw
    /// MirilixCollaborationResponse, so each caller has to read the result from it.
    /// </summary>
    public interface IStudioWebService
    {
        string AuthenticationHeader { get; }
        string UserToken { get; }
        /// <summary>
        /// Handlers receive DisconnectedEventArgs; the service keeps a reference to each attached
        /// handler, so a subscriber stays reachable until it detaches.
        /// </summary>
        event EventHandler<DisconnectedEventArgs> DisconnectedEvent;

        /// <summary>
        /// Starts a three-step add: ConfirmS3AddProjectFile or AbortS3AddProjectFile must follow
        /// with the file ID, and until Confirm the item history holds a Pending record. CRC comes
        /// before size here, the reverse of BeginS3AddSessionDocument.
        /// </summary>
        MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize);
        /// <summary>
        /// Size comes before CRC here, the reverse of BeginS3AddProjectFile; swapped arguments
        /// still compile when the size is held in an int. ConfirmS3AddSessionDocument or
        /// AbortS3SessionDocument completes the step.
        /// </summary>
        MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC);
        /// <summary>
        /// Check-in counterpart of the add sequence: the CRC, size, comment and major flag are
        /// given only at ConfirmS3CheckinProjectFile, and AbortS3CheckinProjectFile cancels
        /// instead.
        /// </summary>
        MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID);
        MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID);
        MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID);
        MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID);
        MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID);
        /// <summary>
        /// Takes no recursive flag, unlike GetProjectItems below, where the caller chooses whether
        /// subfolders are included.
        /// </summary>
        MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID);
        MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID);
        MirilixCollaborationResponse GetGroupMembers(string pGroupName);
        MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName);
        MirilixCollaborationResponse GetGroups();
        MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName);
        MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID);
        MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID);
        MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive);
        MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectsJoined();
        MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID);
        MirilixCollaborationResponse GetSessionGroups(string pSessionID);
        MirilixCollaborationResponse GetSessionPermissions(string pSessionID);
        MirilixCollaborationResponse GetSessionPrivileges(string pSessionID);
        /// <summary>
        /// The markup, sequence and resource reads here take only int IDs, with no session ID; of
        /// the New-suffixed calls, only GetSessionDocumentsNew takes the public session ID.
        /// </summary>
        MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID);
        MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID);
        MirilixCollaborationResponse GetMarkupResources(int pMarkupID);
        MirilixCollaborationResponse GetSessionAttendees(string pSessionID);
        MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID);
        /// <summary>
        /// Byte-array upload; the overload further down takes a Stream with progress and
        /// cancellation. The CRC is a string in both, while the project file calls take it as an
        /// int.
        /// </summary>
        MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC);
        IEnumerable<Chat> GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc);
        IEnumerable<RestrictedUser> GetSessionRestrictedUsers(string pSessionID);
        IEnumerable<Configuration> GetStudioConfiguration();
        IEnumerable<SessionNode> GetUserSessions();
        /// <summary>
        /// Unlike the chat page call, the starting ID is required here and only the count may be
        /// null.
        /// </summary>
        IEnumerable<Markup> DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount);
        int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID);
        bool AccountExists(string pEmail);
        bool IsFeatureSupported(Feature feature);
        bool IsProject(string pStudioID);
        bool IsSession(string pStudioID);
        /// <summary>
        /// Views, markups and markup resources come back whole as byte arrays, while session and
        /// project files come back as a Stream, which is IDisposable.
        /// </summary>
        byte[] Download3DView(string pPublicSessionID, int pDocumentID, int pViewID);
        Stream DownloadFile(string pSessionID, int pDocumentID);
        byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID);
        byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID);
        Stream DownloadProjectFile(string pPublicProjectID, int pProjectItemID);
        Stream DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID);
        int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName);
        int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName);
        /// <summary>
        /// Server counterpart of the cache service's method of the same name; this one takes no
        /// user email.
        /// </summary>
        int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath);
        int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob);
        /// <summary>
        /// Single-call upload that reports progress through an
        /// EventHandler&lt;TransferEventArgs&gt;. The stream UploadFile overload takes an
        /// Action&lt;object, TransferEventArgs&gt; instead, so one delegate variable cannot be
        /// passed to both, though a method group or lambda converts to either.
        /// </summary>
        int UploadProjectFile(
            string pPublicProjectId,
            int parentFolderId,
            Stream pFileContents,
            string pFileName,
            int pCrc,
            EventHandler<TransferEventArgs> eventHandler);
        int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID);
        string CleansePublicID(string pPublicID);
        string CreateProject(string pProjectName);
        /// <summary>
        /// Turns a numeric error code, such as a nonzero result of Chat, into text.
        /// </summary>
        string GetErrorMessage(int pErrorCode);
        void AbortS3AddProjectFile(string pPublicProjectID, int pFileID);
        void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID);
        void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID);
        void AddMemberToGroup(string pUserEmail, string pGroupName);
        /// <summary>
        /// One-call check-in with the file stream and a progress handler, alongside the Begin,
        /// Confirm and Abort check-in calls.
        /// </summary>
        void CheckInProjectItem(string pPublicProjectID, int pItemID, int pCRC, string pComment, bool? pIsMajor, Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent);
        void CheckOutProjectItem(string pPublicProjectID, int pItemID);
        void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID);
        void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID);
        /// <summary>
        /// The major flag is nullable here and in CheckInProjectItem, but a plain bool in
        /// RequestServerCheckinFromSession.
        /// </summary>
        void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment, bool? pIsMajor);
        void CreateGroup(string pGroupName);
        void DeleteGroup(string pGroupName);
        void DeleteProject(string pPublicProjectID);
        void DeleteProjectItem(string pPublicProjectID, int pFileID);
        void DeleteSession(string pSessionID);
        void FinalizeRollback(string pSessionID);
        void ForgetSession(string pPublicSessionID);
        void ForgetProject(string pPublicProjectID);
        void GoOffline();
        void GoOnline();
        void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage);
        void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage);
        void Join(string pPublicProjectID);
        void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID);
        /// <summary>
        /// Has no return value; UserToken is the only way this contract offers to read a user token
        /// afterwards.
        /// </summary>
        void GetUserToken();
        void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName);
        void RemoveMemberFromGroup(string pUserEmail, string pGroupName);
        void RenameGroup(string pGroupName, string pGroupNewName);
        void RenameProject(string pPublicProjectID, string pNewName);
        void RenameProjectItem(string pPublicProjectID, int pItemID, string pName);
        void RequestServerCheckinFromSession(string pPublicSessionID, int pDocumentID, string pComment, bool pIsMajor, bool pForceRequest);
        void UndoCheckOut(string pPublicProjectID, int pProjectItemID);
        /// <summary>
        /// Group and user permission updates take PermissionSetting, which adds Default (-1) and
        /// Full (2). The project-wide and session-wide updates take RootPermissionSetting, which
        /// has only Allow (1) and Deny (0).
        /// </summary>
        void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        /// <summary>
        /// The access control mode is a plain int, so this contract puts no limit on its values.
        /// </summary>
        void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications);
        void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        /// <summary>
        /// The status is a plain int. UpdateAttendeeAccess likewise takes an int access value, with
        /// the attendee named by email and an optional user ID.
        /// </summary>
        void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus);
        /// <summary>
        /// Alert state calls take arrays of IDs, so several alerts change in one call.
        /// </summary>
        void DismissAlert(int[] alertIDs);
        void MarkAlertRead(int[] alertIDs);
        void MarkAlertUnread(int[] alertIDs);
        /// <summary>
        /// Returns the AlertResponse array type that the cache service's SaveAlerts and LoadAlerts
        /// take, so a result can be kept for reading offline.
        /// </summary>
        AlertResponse[] GetAlerts();
        /// <summary>
        /// Sends an alert of session markups to attendees and groups.
        /// </summary>
        void SendAlert(AlertArgs alertArgs);
        /// <summary>
        /// Posts a chat message to the session; the server's error code is returned (0 when posted).
        /// </summary>
        int Chat(PendingChat pChat);
        /// <summary>
        /// Permissions and expiration date are nullable; the result is the Mirilix.Studio.Data
        /// SessionData that the alias above selects.
        /// </summary>
        SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions, DateTime? pExpirationDate);
        /// <summary>
        /// Each setting after the session ID can be null: the name as a string and the rest as
        /// nullable values.
        /// </summary>
        SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, DateTime? pExpirationDate);
        GetIdentityResponse GetIdentity();
        string GetStudioUserTokenForWebtabLogin();
        void Abort();
        bool GetSessionAttendeesRestricted(string pSessionID);
        void FinalizeSession(string pSessionPublicID);
        void UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess);
        void LostPassword(string userEmail);
        void ChangePassword(string userEmail, string oldPassword, string newPassword);
        void UpdateAccount(string defaultName, bool showEmail);
        void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language);
        void SetStatus(string pPublicSessionID, string statusMessage);
        void DeleteFileByID(string pSessionID, int pDocumentID);
        void DeleteMarkup(int pDocumentID, int pMarkupID);
        void DeleteMarkupResource(int pMarkupID, int pMarkupResourceID);
        void UpdateMarkupPopup(int pDocumentID, int pMarkupID, string pMarkupPopup);
        /// <summary>
        /// Moves the markup to the place after pAfterMarkupID (0: the start of the document) and
        /// returns its new sort key.
        /// </summary>
        double MoveMarkup(int pMarkupID, int pAfterMarkupID);
        /// <summary>
        /// Returns an int and passes the sort key out as a double, the same kind of key MoveMarkup
        /// returns.
        /// </summary>
        int UploadMarkup(UploadMarkupParams uploadMarkupParams, out double pSortKey);
        /// <summary>
        /// The size is passed as its own int beside the blob, and the CRC as a string.
        /// </summary>
        int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID);
        int UploadFile(string pSessionID, Stream pStream, string pFileName, string pSourcePath, string pCRC, Action<object, TransferEventArgs> UploadProgressEvent, System.Threading.CancellationToken CancelToken);
        /// <summary>
        /// Takes a List of the same UploadMarkupParams that UploadMarkup takes one at a time, plus
        /// a chat message and page and 3D positions as strings.
        /// </summary>
        IEnumerable<SessionUploadBatchMarkupItemResponseDto> UploadBatchMarkup(List<UploadMarkupParams> toUpload, string ChatMessage, string PagePosition, string ThreeDPosition);
        /// <summary>
        /// The expiry is nullable and the password is a string, so a caller can request a link with
        /// either one left out.
        /// </summary>
        string CreateShareLink(string pPublicProjectID, int pProjectItemID, DateTime? pExpires, string pPassword, bool pFlatten);
        /// <summary>
        /// Returns the SDK.Data type, while the updates below use FolderPermissionSettings under
        /// Projects.ProjectFolderPermissions. Both namespaces are imported, so the partial
        /// qualification picks which same-named type is meant.
        /// </summary>
        SDK.Data.ProjectFolderPermissions GetProjectFolderPermissions(string pPublicProjectID);
        /// <summary>
        /// Takes a dictionary keyed by int with one FolderPermissionSettings per key, so many
        /// entries go in one call. The group and user versions below add a group name or a user
        /// email.
        /// </summary>
        void UpdateProjectFolderPermission(string pPublicProjectID, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions);
        void UpdateProjectGroupFolderPermission(string pPublicProjectID, string pGroupName, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions);
        void UpdateProjectUserFolderPermission(string pPublicProjectID, string pUserEmail, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions);
        /// <summary>
        /// Resource IDs are long here, while DownloadMarkupResource takes an int; an int ID can be
        /// added to this list without a cast, but a List&lt;int&gt; cannot be passed.
        /// </summary>
        List<MarkupResourceBatchItemResult> DownloadMarkupResourceBatch(int pDocumentID, List<long> resourceIDs);
    }

    /// <summary>
    /// Used to report a custom user agent header to web service
    /// </summary>
    public interface IUserAgentProvider
    {
        /// <summary>
        /// Returns the user agent string Studio should send to service when requesting SOAP and REST API calls.
        /// </summary>
        /// <returns></returns>
        string GetUserAgent();
    }
}
