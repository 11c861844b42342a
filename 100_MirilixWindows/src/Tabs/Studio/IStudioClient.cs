/*
 * Declares the client-side contract for a Studio collaboration service, covering accounts, groups,
 * permissions, projects with their file revisions, sessions with their documents, markups and 3D
 * views, alerts and chat. Large payloads move in keyed steps: a Start call returns a string key,
 * Chunk calls pass that key again and again, and a Finalize call closes the transfer, with a
 * Cancel call also offered for uploads and check-ins. The S3 paths use a separate Begin, Confirm
 * and Abort trio. Several queries come in pairs, where the older form returns a raw String and the
 * New form returns a MirilixCollaborationResponse. The caller can see connection state through
 * UserToken, AuthMode and DisconnectedEvent. GoOnline and SetupOnlineMode each take a user-agent
 * string, and IUserAgentProvider is a separate interface that exposes one.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Sessions;
using System;
using System.Windows.Forms;
using Mirilix.Studio.Data;

namespace Mirilix.Windows.Tabs.Studio
{
    using AlertResponse = Mirilix.Studio.Client.StudioServiceReference.AlertResponse;
    /// <summary>
    /// GetAlerts returns AlertResponse through the alias declared just above. Because that alias
    /// sits inside the namespace, it takes priority over any same-named type brought in by the
    /// file-level using directives, so the name always means the StudioServiceReference type here.
    /// </summary>
    public interface IStudioWebService
    {
        // --- public props
        event EventHandler<DisconnectedEventArgs> DisconnectedEvent;
        /// <summary>
        /// UserToken is the only property with a setter, so callers can replace the token on a live
        /// client; AuthMode below can only be read.
        /// </summary>
        String UserToken { get; set; }

        // --- public methods
        MirilixCollaborationResponse BeginS3AddProjectFile(String pPublicProjectID, int pParentFolder, String pFileName, int pCRC, long pSize);
        /// <summary>
        /// Size and CRC come in the opposite order from BeginS3AddProjectFile. A positional caller
        /// holding both values as int would still compile with them swapped, because int widens to
        /// long.
        /// </summary>
        MirilixCollaborationResponse BeginS3AddSessionDocument(String pPublicSessionID, String pFileName, String pSource, long pSize, int pCRC);
        /// <summary>
        /// Only the project and file ID are passed when an S3 check-in begins; the CRC, size and
        /// comment go to ConfirmS3CheckinProjectFile at the end.
        /// </summary>
        MirilixCollaborationResponse BeginS3CheckinProjectFile(String pPublicProjectID, int pFileID);
        MirilixCollaborationResponse CheckoutProjectFileToSession(String pPublicProjectID, Int32 pPublicProjectItemID, String pPublicSessionID);
        MirilixCollaborationResponse DownloadS3ProjectFile(String pPublicProjectID, int pFileID);
        MirilixCollaborationResponse DownloadS3ProjectFileVersion(String pPublicProjectID, int pProjectItemID, int pRevisionID);
        MirilixCollaborationResponse DownloadS3SessionDocument(String pSessionID, int pDocumentID);
        MirilixCollaborationResponse GetAccountInfo();
        MirilixCollaborationResponse GetAllProjectItems(String pPublicProjectID, int pProjectFolderID);
        MirilixCollaborationResponse GetDocument3DViews(String pPublicSessionID, Int32 pDocumentID);
        MirilixCollaborationResponse GetGroupMembers(string pGroupName);
        MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, String pGroupName);
        MirilixCollaborationResponse GetGroups();
        MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName);
        MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectInfo(String pPublicProjectID);
        MirilixCollaborationResponse GetProjectItemHistory(String pPublicProjectID, int pFileID);
        MirilixCollaborationResponse GetProjectItemInfo(String pPublicProjectID, Int32 pProjectFileID);
        MirilixCollaborationResponse GetProjectItems(String pPublicProjectID, Int32 pProjectFolderID, Boolean recursive);
        MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectSessions(String pPublicProjectID);
        MirilixCollaborationResponse GetProjectStatistics(String pPublicProjectID);
        MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID);
        MirilixCollaborationResponse GetProjectsJoined();
        MirilixCollaborationResponse GetSessionDocumentInfo(String pPublicSessionID, Int32 pDocumentID);
        MirilixCollaborationResponse GetSessionGroups(String pSessionID);
        MirilixCollaborationResponse GetSessionPermissions(String pSessionID);
        MirilixCollaborationResponse GetSessionPrivileges(String pSessionID);
        Int32 RestoreProjectFileVersion(String pPublicProjectID, Int32 pProjectItemID, Int32 pRevisionID);
        bool AccountExists(String pEmail);
        bool IsFeatureSupported(Feature feature);
        bool IsProject(String pStudioID);
        bool IsSession(String pStudioID);
        byte[] Download3DView(String pPublicSessionID, Int32 pViewID);
        /// <summary>
        /// pPosition is passed by ref, so the implementation can move the caller's offset from one
        /// chunk call to the next. The key is the string Download3DViewStart returns, and
        /// Download3DViewFinalize takes it back together with the view ID.
        /// </summary>
        byte[] Download3DViewChunk(String pPublicSessionID, Int32 pViewID, string pDownloadKey, Int32 pChunkSize, ref int pPosition);
        byte[] DownloadFile(int pDocumentID);
        /// <summary>
        /// Session file chunks need only the key, while project file chunks also repeat the project
        /// and item IDs. Problems are reported through pErrCode, an int of the same type
        /// GetErrorMessage takes.
        /// </summary>
        byte[] DownloadFileChunk(String pKey, int pSize, ref int pPosition, out int pErrCode);
        byte[] DownloadMarkup(String pSessionID, int pDocumentID, int pMarkupID);
        string DownloadMarkupPage(String pSessionID, int pDocumentID, int pFromID, int? pCount);
        byte[] DownloadMarkupChunk(String pKey, int pSize, ref int pPosition, out int pErrCode);
        byte[] DownloadMarkupResource(String pSessionID, int pMarkupID, int pMarkupResourceID);
        byte[] DownloadMarkupResourceChunk(String pKey, int pChunkSize, ref int pPosition, out Int32 pErrCode);
        byte[] DownloadProjectFile(String pPublicProjectID, Int32 pProjectItemID);
        byte[] DownloadProjectFileChunk(String pPublicProjectID, int pProjectItemID, String pDownloadKey, Int32 pChunkSize, ref int pPosition);
        byte[] DownloadProjectFileVersion(String pPublicProjectID, int pProjectItemID, int pRevisionID);
        byte[] DownloadProjectFileVersionChunk(String pPublicProjectID, int pProjectItemID, int pRevisionID, String pDownloadKey, int pChunkSize, ref int pPosition);
        /// <summary>
        /// The double it returns has the same type as the sort keys that UploadMarkup and
        /// UploadMarkupFinalize pass out.
        /// </summary>
        double MoveMarkup(int pMarkupID, int pAfterMarkupID);
        /// <summary>
        /// The upload key is the string CheckInProjectItemStart returns; CheckInProjectItemFinalize
        /// or CheckInProjectItemCancel later take the same project, item and key.
        /// </summary>
        Int32 CheckInProjectItemChunk(String pPublicProjectID, Int32 pProjectItemID, String pUploadKey, Byte[] pBlob);
        Int32 CopyProjectFile(String pPublicProjectID, Int32 pProjectFileID, Int32 pProjectFolderID, String pNewFileName);
        int CreateProjectFolder(String pPublicProjectID, Int32 pParentFolderID, String pFolderName);
        Int32 DeleteFileByID(String pSessionID, Int32 pDocumentID);
        Int32 DeleteMarkup(Int32 pMarkupID);
        Int32 DeleteMarkupResource(Int32 pMarkupResourceID);
        Int32 DeleteSequence(int pSequenceID);
        Int32 DownloadFileFinalize(String pKey);
        Int32 DownloadMarkupFinalize(String pKey);
        Int32 DownloadMarkupResourceFinalize(String pKey);
        int GetProjectItemIDFromPath(String pPublicProjectID, string pProjectPath);
        Int32 UpdateMarkupPopup(int pMarkupID, String pMarkupPopup);
        Int32 Upload3DView(String pPublicSessionID, Int32 pDocumentID, Int32 pAnnotationXRef, Int32 pPageIndex, String pViewName, Byte[] pBlob);
        Int32 Upload3DViewChunk(String pPublicSessionID, String pUploadKey, Byte[] pBlob);
        Int32 Upload3DViewFinalize(String pPublicSessionID, String pUploadKey);
        Int32 UploadFileCancel(String pKey);
        /// <summary>
        /// The session file and markup chunk uploads put the data before the key. The project file,
        /// check-in and 3D view chunk uploads put the key before the blob.
        /// </summary>
        Int32 UploadFileChunk(byte[] pData, String pKey);
        /// <summary>
        /// The other ...Finalize methods return Int32 or nothing, but this one returns a
        /// MirilixCollaborationResponse.
        /// </summary>
        MirilixCollaborationResponse UploadFileFinalize(String pKey);
        /// <summary>
        /// Single-call form of the markup Start, Chunk and Finalize steps: it carries the whole
        /// blob and hands back the sort key and error code through out parameters. pCRC is a string
        /// here, whereas project file CRCs are Int32.
        /// </summary>
        Int32 UploadMarkup(String pSessionID, Int32 pDocumentID, Byte[] pBlob, Int32 pPageNumber, int pSize, String pCRC, string pType, int pMarkupID, double? providedSortKey, string pIconType, out double pSortKey, out int errCode);
        Int32 UploadMarkupCancel(String pKey);
        Int32 UploadMarkupChunk(byte[] pData, String pKey);
        Int32 UploadMarkupFinalize(String pKey, out double pSortKey);
        Int32 UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int errCode);
        Int32 UploadMarkupResourceCancel(String pKey);
        Int32 UploadMarkupResourceChunk(byte[] pData, String pKey);
        Int32 UploadMarkupResourceFinalize(String pKey);
        /// <summary>
        /// Sends the whole file in one call. UploadProjectFileStart, UploadProjectFileChunk,
        /// UploadProjectFileFinalize and UploadProjectFileCancel cover the same kind of upload in
        /// pieces, keyed by the string Start returns.
        /// </summary>
        Int32 UploadProjectFile(String pPublicProjectID, Int32 pFolderId, byte[] pFileContents, String pFileName, Int32 pCRC);
        Int32 UploadProjectFileChunk(string pPublicProjectID, String pUploadKey, byte[] pBlob);
        Int32 UploadProjectFileFinalize(String pPublicProjectID, String pUploadKey);
        Int32 UploadSequence(string pSessionID, Int32 pDocumentID, string pSequenceData, int pSequenceID);
        String CheckInProjectItemStart(String pPublicProjectID, Int32 pProjectItemID, Int32 pCRC, String pComment);
        String CleansePublicID(String pPublicID);
        String CreateProject(String pProjectName);
        String Download3DViewStart(String pPublicSessionID, Int32 pDocumentID, Int32 pViewID);
        String DownloadFileStart(int pDocumentID);
        String DownloadMarkupResourceStart(String pSessionID, int pMarkupID, int pMarkupResourceID);
        String DownloadMarkupStart(String pSessionID, int pDocumentID, int pMarkupID);
        String DownloadProjectFileStart(String pPublicProjectID, int pProjectItemID);
        String DownloadProjectFileVersionStart(String pPublicProjectID, int pProjectItemID, int pRevisionID);
        /// <summary>
        /// GetDocumentMarkups, GetDocumentSequences and GetSessionDocuments return raw strings,
        /// while their New counterparts take the same argument types and return a
        /// MirilixCollaborationResponse.
        /// </summary>
        String GetDocumentMarkups(Int32 pDocumentID);
        MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID);
        String GetDocumentSequences(Int32 pDocumentID);
        MirilixCollaborationResponse GetDocumentSequencesNew(Int32 pDocumentID);
        String GetErrorMessage(int pErrorCode);
        /// <summary>
        /// Unlike the other New pairs, both markup resource queries have the same signature and
        /// return type, so only the name picks between them.
        /// </summary>
        MirilixCollaborationResponse GetMarkupResources(int pMarkupID);
        MirilixCollaborationResponse GetMarkupResourcesNew(int pMarkupID);
        MirilixCollaborationResponse GetSessionAttendees(String pSessionID);
        String GetSessionChatHistory(String pSessionID);
        String GetSessionChatHistoryPage(String pSessionID, int? fromID, int? count, bool? desc);
        String GetSessionDocuments(String pSessionID);
        MirilixCollaborationResponse GetSessionDocumentsNew(String pPublicSessionID);
        string GetSessionRestrictedUsers(string pSessionID);
        string GetStudioConfiguration();
        string GetUserSessions();
        String Upload3DViewStart(String pPublicSessionID, Int32 pDocumentID, Int32 pAnnotationXRef, Int32 pPageIndex, String pViewName);
        MirilixCollaborationResponse UploadFile(String pSessionID, Byte[] pData, String pFileName, String pSourcePath, String pCRC);
        /// <summary>
        /// Returns the key for UploadFileChunk. pSize is Int32 here, while
        /// BeginS3AddSessionDocument takes a long, so a size above Int32.MaxValue fits only the S3
        /// route's parameter.
        /// </summary>
        String UploadFileStart(String pSessionID, String pFileName, String pSourcePath, Int32 pSize, String pCRC, out Int32 pErrCode);
        String UploadMarkupResourceStart(string pSessionID, int pDocumentID, int pMarkupID, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int pErrCode);
        /// <summary>
        /// Takes the same metadata as UploadMarkup minus the blob. The sort key that UploadMarkup
        /// passes out comes here from UploadMarkupFinalize instead.
        /// </summary>
        String UploadMarkupStart(String pSessionID, Int32 pDocumentID, Int32 pPageNumber, int pSize, String pCRC, string pType, int pMarkupID, double? providedSortKey, string pIconType, out int pErrCode);
        /// <summary>
        /// UploadFileStart, UploadMarkupStart and UploadMarkupResourceStart take a size and pass
        /// out an error code, but this start call has neither.
        /// </summary>
        String UploadProjectFileStart(string pPublicProjectID, int pFolderId, String pFileName, Int32 pCRC);
        void AbortS3AddProjectFile(String pPublicProjectID, int pFileID);
        void AbortS3CheckinProjectFile(String pPublicProjectID, int pProjectItemID);
        void AbortS3SessionDocument(String pPublicSessionID, int pDocumentID);
        void AddMemberToGroup(string pUserEmail, string pGroupName);
        /// <summary>
        /// Single-call check-in taking the blob, CRC and comment together, the counterpart of the
        /// CheckInProjectItemStart, Chunk and Finalize steps.
        /// </summary>
        void CheckInProjectItem(string pPublicProjectID, int pItemID, byte[] pBlob, int pCRC, String pComment);
        void CheckInProjectItemCancel(String pPublicProjectID, int pProjectItemID, String pUploadKey);
        void CheckInProjectItemFinalize(String pPublicProjectID, int pProjectItemID, String pUploadKey);
        void CheckOutProjectItem(String pPublicProjectID, int pItemID);
        void ConfirmS3AddProjectFile(String pPublicProjectID, int pFileID);
        void ConfirmS3AddSessionDocument(String pPublicSessionID, int pDocumentID);
        void ConfirmS3CheckinProjectFile(String pPublicProjectID, int pFileID, int pCRC, long pSize, String pComment);
        void CreateGroup(string pGroupName);
        void DeleteGroup(string pGroupName);
        void DeleteProject(String pPublicProjectID);
        void DeleteProjectItem(string pPublicProjectID, int pFileID);
        void DeleteSession(String pSessionID);
        void FinalizeRollback(string pSessionID);
        void Download3DViewFinalize(String pPublicSessionID, Int32 pViewID, String pDownloadKey);
        void DownloadProjectFileFinalize(String pPublicProjectID, int pProjectItemID, String pDownloadKey);
        void DownloadProjectFileVersionFinalize(String pPublicProjectID, int pProjectItemID, int pRevisionID, String pDownloadKey);
        void ForgetSession(String pPublicSessionID);
        void ForgetProject(String pPublicProjectID);
        void GoOffline();
        void GoOnline(String pUserAgent);
        void InviteToProject(String pPublicProjectID, String pInviteeEmail, String pInviteMessage);
        void InviteToSession(String pPublicSessionID, String pEmailList, String pInviteMessage);
        void Join(String pPublicProjectID);
        void LinkSessionToProject(String pPublicSessionID, String pPublicProjectID);
        /// <summary>
        /// This overload receives no credentials, so any it uses must already be held by the
        /// implementation.
        /// </summary>
        void Login();
        void Login(String userName, String password);
        void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, String pNewName);
        void RemoveMemberFromGroup(string pUserEmail, string pGroupName);
        void RenameGroup(string pGroupName, string pGroupNewName);
        void RenameProject(string pPublicProjectID, String pNewName);
        void RenameProjectItem(string pPublicProjectID, int pItemID, string pName);
        void UndoCheckOut(String pPublicProjectID, Int32 pProjectItemID);
        /// <summary>
        /// Group and user permissions take PermissionSetting, which includes Default. The
        /// project-wide UpdateProjectPermission takes RootPermissionSetting, which has only Allow
        /// and Deny, so the root cannot be set to Default. The session permission calls below
        /// follow the same split.
        /// </summary>
        void UpdateProjectGroupPermission(string pPublicProjectID, String pGroupName, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateProjectPermission(string pPublicProjectID, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        void UpdateProjectSettings(String pPublicProjectID, int pAccessControlMode, Boolean pNotifications);
        void UpdateProjectUserPermission(string pPublicProjectID, String pUserEmail, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionGroupPermission(string pSessionID, String pGroupName, Mirilix.Core.Utilities.Collaboration.SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionPermission(string pSessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        void UpdateSessionUserPermission(string pSessionID, String pUserEmail, Mirilix.Core.Utilities.Collaboration.SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateUserAccess(String pPublicProjectID, String pUserEmail, Int32 pStatus);
        void Upload3DViewCancel(String pPublicSessionID, String pUploadKey);
        void UploadProjectFileCancel(String pPublicProjectID, String pUploadKey);
        void SendAlert(AlertArgs alertArgs);
        /// <summary>
        /// Dismiss and both mark calls take an array of alert IDs, so several alerts change in a
        /// single call.
        /// </summary>
        void DismissAlert(int[] alertIDs);
        void MarkAlertRead(int[] alertIDs);
        void MarkAlertUnread(int[] alertIDs);
        AlertResponse [] GetAlerts();

        // account
        int LostPassword(string userEmail);
        int ChangePassword(string userEmail, string oldPassword, string newPassword);
        int UpdateAccount(string defaultName, bool showEmail);

        int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language);

        // sessions
        SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions);

        /// <summary>
        /// Returns SessionData, as CreateSession does. Its three settings arguments are nullable,
        /// unlike CreateSession's plain bool arguments.
        /// </summary>
        SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions);
        int ExitSession(string pSessionPublicID);
        /// <summary>
        /// The attendee is identified by email and by a nullable user ID, so a caller without the
        /// ID can pass null for it.
        /// </summary>
        int UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess);
        int FinalizeSession(string pSessionPublicID);
        int SetStatus(string pPublicSessionID, string statusMessage);

        // chat
        int Chat(PendingChat pChat);

        // 3d view sharing
        int FollowMe(string publicSessionID);

        void SetupOnlineMode(string pUserAgent);

        GetIdentityResponse GetIdentity();

        AuthenticationMode AuthMode { get; }
    }

    /// <summary>
    /// Kept apart from IStudioWebService, so code can supply a user-agent string without depending
    /// on the service contract.
    /// </summary>
    public interface IUserAgentProvider
    {
        String GetUserAgent();
    }
}
