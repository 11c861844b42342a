using System;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    /// <summary>
    /// This interface represents concrete implementation of a Studio Web Service(Proxy) created by WCF which in the future will be ported to ENET.
    /// It only exposes methods that are being used(or in the future, will be used). This also makes it easier to mock. Avoid adding unnecessary methods.
    /// </summary>
    public interface IStudioWebService
    {
        #region Session Events
        /// <summary>
        /// Exposed final delegate for WCF disconnect. This should be used EVERYWHERE WCF Service connection is used.
        /// </summary>
        event Action<Exception> DisconnectedEvent;

        #endregion

        #region Session Connect

        /// <summary>
        /// Asks the server whether an account is registered under the given email; the result is
        /// only as fresh as the call.
        /// </summary>
        bool AccountExists(string pEmail);
        /// <summary>
        /// This function returns whether the current WCF version supports a feature. It should match the server version.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        bool IsFeatureSupported(Feature feature);
        /// <summary>
        /// Checks with server whether given id is project or not
        /// </summary>
        /// <param name="pStudioID"></param>
        /// <returns>If true, passed pStudioID is a project </returns>
        bool IsProject(string pStudioID);
        /// <summary>
        /// Checks with server whether given id is session or not
        /// </summary>
        /// <param name="pStudioID"></param>
        /// <returns>If true, passed pStudioID is a session </returns>
        bool IsSession(string pStudioID);
        /// <summary>
        /// Token of the signed-in user; other calls act as this user, so it is read after Login.
        /// </summary>
        string UserToken { get; }

        #endregion

        /// <summary>
        /// Starts a direct-to-storage upload of a new project file; the returned response is
        /// followed by ConfirmS3AddProjectFile on success or AbortS3AddProjectFile on failure for
        /// the same file id.
        /// </summary>
        MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize);
        /// <summary>
        /// Starts a direct-to-storage upload of a session document; pair it with
        /// ConfirmS3AddSessionDocument or AbortS3SessionDocument.
        /// </summary>
        MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC);
        /// <summary>
        /// Starts a direct-to-storage check-in of an existing project file; finish with
        /// ConfirmS3CheckinProjectFile, which carries the CRC, size and comment, or with
        /// AbortS3CheckinProjectFile.
        /// </summary>
        MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID);
        /// <summary>
        /// Session variant of the storage check-in; finish with
        /// ConfirmS3CheckinProjectFileFromSession or AbortS3CheckinProjectFileFromSession.
        /// </summary>
        MirilixCollaborationResponse BeginS3CheckingProjectFileFromSession(string pPublicProjectID, int pFileID);
        /// <summary>
        /// Checks a project item out into a session, so the project id, item id and session id all
        /// have to refer to the same project.
        /// </summary>
        MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID);
        /// <summary>
        /// Returns the storage download response for the latest copy of a project file.
        /// </summary>
        MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID);
        /// <summary>
        /// Same as DownloadS3ProjectFile, but for a single revision from the item's history.
        /// </summary>
        MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID);
        MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID);
        /// <summary>
        /// Account details of the user the token belongs to.
        /// </summary>
        MirilixCollaborationResponse GetAccountInfo();
        /// <summary>
        /// Lists the items under the given folder; compare GetProjectItems, which takes an explicit
        /// recursive flag.
        /// </summary>
        MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID);

        #region Get Information
        /// <summary>
        /// Gets all the 3D views for a document
        /// </summary>
        /// <param name="pPublicSessionID"></param>
        /// <param name="pDocumentID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID);
        /// <summary>
        /// Gets the users in given group name
        /// </summary>
        /// <param name="pGroupName"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetGroupMembers(string pGroupName);
        MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName);

        /// <summary>
        /// Gets all the groups
        /// </summary>
        /// <returns></returns>
        MirilixCollaborationResponse GetGroups();

        /// <summary>
        /// Gets all users in a given group in the projectID
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pGroupName"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName);

        /// <summary>
        /// Gets all the groups in a project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID);

        /// <summary>
        /// General information about one project, addressed by its public id.
        /// </summary>
        MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID);

        /// <summary>
        /// Gets the entire file history for the file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFileID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID);

        /// <summary>
        /// Returns a project item info given public project id and project file id
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID);

        /// <summary>
        /// Gets the responses based on the project and folder ids
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFolderID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive);

        /// <summary>
        /// Gets users in project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID);

        /// <summary>
        /// Gets project privileges and user restrictions
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID);

        /// <summary>
        /// Gets project privileges for the logged in user
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID);


        /// <summary>
        /// Gets the collection of sessions in the project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID);

        /// <summary>
        /// Gets project space statistics for Studio Projects.
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID);

        /// <summary>
        /// Gets permission settings for a specific project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID);

        /// <summary>
        /// Gets a table of all project the user has joined
        /// </summary>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectsJoined();

        /// <summary>
        /// Gets the table of projects owned by the user
        /// </summary>
        /// <returns></returns>
        MirilixCollaborationResponse GetProjectsOwned();

        /// <summary>
        /// Metadata of one document in a session; the document id is only meaningful within that
        /// session.
        /// </summary>
        MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID);

        /// <summary>
        /// Gets the collection of groups for a session.
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetSessionGroups(string pSessionID);

        /// <summary>
        /// Gets the collection of session permissions.
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <returns></returns>
        MirilixCollaborationResponse GetSessionPermissions(string pSessionID);


        /// <summary>
        /// Privileges of the signed-in user in the session, as opposed to GetSessionPermissions,
        /// which covers all users.
        /// </summary>
        MirilixCollaborationResponse GetSessionPrivileges(string pSessionID);

        /// <summary>
        /// Makes the given revision current again; the int result comes straight from the server.
        /// </summary>
        int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID);
        #endregion

        #region Download
        /// <summary>
        /// Downloads a whole 3D view in one call; large views use the Start/Chunk/Finalize sequence
        /// instead.
        /// </summary>
        byte[] Download3DView(string pPublicSessionID, int pViewID);

        /// <summary>
        /// Returns the next chunk and advances pPosition by the bytes read; keep calling until the
        /// view is complete, then call Download3DViewFinalize with the same key.
        /// </summary>
        byte[] Download3DViewChunk(string pPublicSessionID, int pViewID, string pDownloadKey, int pChunkSize, ref int pPosition);

        /// <summary>
        /// Downloads a file, given the file's id.
        /// </summary>
        /// <param name="pDocumentID"></param>
        /// <returns></returns>
        byte[] DownloadFile(int pDocumentID);

        /// <summary>
        /// Chunk loop for DownloadFileStart: pass the same key each time and let pPosition advance;
        /// check pErrCode after each call, then end with DownloadFileFinalize.
        /// </summary>
        byte[] DownloadFileChunk(string pKey, int pSize, ref int pPosition, out int pErrCode);

        /// <summary>
        /// Redownload the markup with the given id
        /// </summary>
        /// <param name="pDocumentID"></param>
        /// <returns></returns>
        byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID);

        /// <summary>
        /// Chunk loop for DownloadMarkupStart; the same key and pPosition rules apply, ending with
        /// DownloadMarkupFinalize.
        /// </summary>
        byte[] DownloadMarkupChunk(string pKey, int pSize, ref int pPosition, out int pErrCode);

        /// <summary>
        /// Redownload the markup resource with the given id
        /// </summary>
        /// <param name="pMarkupResourceID"></param>
        /// <returns></returns>
        byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID);

        /// <summary>
        /// Chunk loop for DownloadMarkupResourceStart; it ends with DownloadMarkupResourceFinalize.
        /// </summary>
        byte[] DownloadMarkupResourceChunk(string pKey, int pChunkSize, ref int pPosition, out int pErrCode);

        /// <summary>
        /// Downloads a whole project file in one call; for large files use the chunked project-file
        /// methods.
        /// </summary>
        byte[] DownloadProjectFile(string pPublicProjectID, int pProjectItemID);

        /// <summary>
        /// Chunk loop after DownloadProjectFileStart; pPosition advances on each call, and the loop
        /// ends with DownloadProjectFileFinalize.
        /// </summary>
        byte[] DownloadProjectFileChunk(string pPublicProjectID, int pProjectItemID, string pDownloadKey, int pChunkSize, ref int pPosition);
        #endregion

        /// <summary>
        /// Moves a markup so it sorts after pAfterMarkupID and returns the new sort key, a double
        /// so that keys can fall between existing ones.
        /// </summary>
        double MoveMarkup(int pMarkupID, int pAfterMarkupID);
        /// <summary>
        /// Sends one chunk of a check-in started by CheckInProjectItemStart; chunks go in order
        /// with the returned upload key, then Finalize or Cancel.
        /// </summary>
        int CheckInProjectItemChunk(string pPublicProjectID, int pProjectItemID, string pUploadKey, byte[] pBlob);

        /// <summary>
        /// Copys the project file to the given folder with the give name
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        /// <param name="pProjectFolderID"></param>
        /// <param name="pNewFileName"></param>
        /// <returns></returns>
        int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName);
        /// <summary>
        /// Returns the id of the new folder under pParentFolderID.
        /// </summary>
        int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName);
        /// <summary>
        /// Deletes a session document; the outcome is reported through pErrorCode as well as the
        /// return value.
        /// </summary>
        int DeleteFileByID(string pSessionID, int pDocumentID, out int pErrorCode);
        int DeleteMarkup(int pMarkupID);
        int DeleteMarkupResource(int pMarkupResourceID);
        int DeleteSequence(int pSequenceID);
        /// <summary>
        /// Ends a chunked file download; call it once per key after the last chunk.
        /// </summary>
        int DownloadFileFinalize(string pKey);
        int DownloadMarkupFinalize(string pKey);
        int DownloadMarkupResourceFinalize(string pKey);

        /// <summary>
        /// Returns the project item id of a specific folder/file given the project id and path
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectPath"></param>
        /// <returns></returns>
        int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath);
        /// <summary>
        /// Replaces the popup text attached to a markup.
        /// </summary>
        int UpdateMarkupPopup(int pMarkupID, string pMarkupPopup);
        /// <summary>
        /// Single-call 3D view upload; large views use Upload3DViewStart followed by Chunk and
        /// Finalize.
        /// </summary>
        int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob);
        /// <summary>
        /// Sends one chunk for a key from Upload3DViewStart; on failure end with Upload3DViewCancel
        /// instead of Finalize.
        /// </summary>
        int Upload3DViewChunk(string pPublicSessionID, string pUploadKey, byte[] pBlob);
        int Upload3DViewFinalize(string pPublicSessionID, string pUploadKey);
        /// <summary>
        /// Drops a file upload started with UploadFileStart so that the key is not finalized.
        /// </summary>
        int UploadFileCancel(string pKey);
        /// <summary>
        /// Sends one chunk of a file upload; chunks go in order under the same key.
        /// </summary>
        int UploadFileChunk(byte[] pData, string pKey);
        /// <summary>
        /// Commits a chunked file upload; call it only after every chunk has been sent.
        /// </summary>
        int UploadFileFinalize(string pKey);
        /// <summary>
        /// Single-call markup upload; the server reports the markup's sort key in pSortKey and the
        /// outcome in errCode.
        /// </summary>
        int UploadMarkup(string pSessionID, int pDocumentID, byte[] pBlob, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, out double pSortKey, out int errCode);
        int UploadMarkupCancel(string pKey);
        int UploadMarkupChunk(byte[] pData, string pKey);
        /// <summary>
        /// Commits a chunked markup upload and returns its sort key, as the single-call
        /// UploadMarkup does.
        /// </summary>
        int UploadMarkupFinalize(string pKey, out double pSortKey);
        /// <summary>
        /// Single-call upload of a resource belonging to a markup; the outcome is reported in
        /// errCode.
        /// </summary>
        int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int errCode);
        int UploadMarkupResourceCancel(string pKey);
        int UploadMarkupResourceChunk(byte[] pData, string pKey);
        /// <summary>
        /// Commits a chunked markup resource upload after its last chunk.
        /// </summary>
        int UploadMarkupResourceFinalize(string pKey);

        /// <summary>
        /// Single-call project file upload; pCRC is an int here, whereas session uploads pass the
        /// CRC as a string.
        /// </summary>
        int UploadProjectFile(string pPublicProjectID, int pFolderId, byte[] pFileContents, string pFileName, int pCRC);

        /// <summary>
        /// Sends one chunk for a key from UploadProjectFileStart; on failure end with
        /// UploadProjectFileCancel.
        /// </summary>
        int UploadProjectFileChunk(string pPublicProjectID, string pUploadKey, byte[] pBlob);

        /// <summary>
        /// Commits a chunked project file upload.
        /// </summary>
        int UploadProjectFileFinalize(string pPublicProjectID, string pUploadKey);
        /// <summary>
        /// Stores sequence data for a document; pSequenceID identifies the sequence being stored.
        /// </summary>
        int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID);
        /// <summary>
        /// Begins a chunked check-in and returns the upload key used by CheckInProjectItemChunk,
        /// Finalize and Cancel.
        /// </summary>
        string CheckInProjectItemStart(string pPublicProjectID, int pProjectItemID, int pCRC, string pComment);
        /// <summary>
        /// The server returns the public id in its normalized form; use that before comparing ids.
        /// </summary>
        string CleansePublicID(string pPublicID);
        string CreateProject(string pProjectName);

        /// <summary>
        /// Begins a chunked 3D view download and returns the key used by the chunk and finalize
        /// calls.
        /// </summary>
        string Download3DViewStart(string pPublicSessionID, int pDocumentID, int pViewID);
        /// <summary>
        /// Each Start call below returns a key for its own Chunk and Finalize calls; keys are not
        /// shared between kinds of download.
        /// </summary>
        string DownloadFileStart(int pDocumentID);
        string DownloadMarkupResourceStart(string pSessionID, int pMarkupID, int pMarkupResourceID);
        string DownloadMarkupStart(string pSessionID, int pDocumentID, int pMarkupID);
        string DownloadProjectFileStart(string pPublicProjectID, int pProjectItemID);
        string GetDocumentMarkups(int pDocumentID);
        /// <summary>
        /// The New variants return a typed response, while their older counterparts return a
        /// string.
        /// </summary>
        MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID);
        string GetDocumentSequences(int pDocumentID);
        MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID);
        /// <summary>
        /// Turns an error code from the out parameters above into text.
        /// </summary>
        string GetErrorMessage(int pErrorCode);
        string GetMarkupResources(int pMarkupID);
        MirilixCollaborationResponse GetMarkupResourcesNew(int pMarkupID);
        string GetSessionAttendees(string pSessionID);
        string GetSessionChatHistory(string pSessionID);
        /// <summary>
        /// One page of a session's chat history, serialized as GetSessionChatHistory's: count chats
        /// from fromID, in the order desc selects. Null arguments are left to the service.
        /// </summary>
        string GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc);
        string GetSessionDocuments(string pSessionID);
        MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID);

        string GetSessionRestrictedUsers(string pSessionID);
        string GetStudioConfiguration();
        string GetUserSessions();

        string Upload3DViewStart(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName);
        string UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC);
        /// <summary>
        /// Begins a chunked file upload; returns the key and reports failure through pErrCode.
        /// </summary>
        string UploadFileStart(string pSessionID, string pFileName, string pSourcePath, int pSize, string pCRC, out int pErrCode);
        string UploadMarkupResourceStart(string pSessionID, int pDocumentID, int pMarkupID, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int pErrCode);
        string UploadMarkupStart(string pSessionID, int pDocumentID, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, out int pErrCode);

        /// <summary>
        /// Begins a chunked project file upload and returns the key used by UploadProjectFileChunk.
        /// </summary>
        string UploadProjectFileStart(string pPublicProjectID, int pFolderId, string pFileName, int pCRC);
        void AbortS3AddProjectFile(string pPublicProjectID, int pFileID);
        void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID);
        void AbortS3CheckinProjectFileFromSession(string pPublicProjectID, int pProjectItemID);
        void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID);
        void AddMemberToGroup(string pUserEmail, string pGroupName);
        void CheckInProjectItem(string pPublicProjectID, int pItemID, byte[] pBlob, int pCRC, string pComment);
        void CheckInProjectItemCancel(string pPublicProjectID, int pProjectItemID, string pUploadKey);
        void CheckInProjectItemFinalize(string pPublicProjectID, int pProjectItemID, string pUploadKey);
        void CheckOutProjectItem(string pPublicProjectID, int pItemID);
        void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID);
        void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID);
        void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment);
        void ConfirmS3CheckinProjectFileFromSession(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment);
        void CreateGroup(string pGroupName);
        void DeleteGroup(string pGroupName);
        void DeleteProject(string pPublicProjectID);
        void DeleteProjectItem(string pPublicProjectID, int pFileID);
        void DeleteSession(string pSessionID);
        /// <summary>
        /// Server-side half of IFinalizeSessionWorkflowService.FinalizeRollback.
        /// </summary>
        void FinalizeRollback(string pSessionID);

        void Download3DViewFinalize(string pPublicSessionID, int pViewID, string pDownloadKey);
        void DownloadProjectFileFinalize(string pPublicProjectID, int pProjectItemID, string pDownloadKey);

        void ForgetSession(string pPublicSessionID);
        void ForgetProject(string pPublicProjectID);
        /// <summary>
        /// GoOffline and GoOnline switch the connection state; GoOnline sends the caller's user
        /// agent.
        /// </summary>
        void GoOffline();

        void GoOnline(string pUserAgent);

        void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage);

        /// <summary>
        /// Joins the signed-in user to the project.
        /// </summary>
        void Join(string pPublicProjectID);
        void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID);
        void Login();
        /// <summary>
        /// Moves an item and its subtree under another item, renaming it to pNewName.
        /// </summary>
        void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName);
        void RemoveMemberFromGroup(string pUserEmail, string pGroupName);
        void RenameGroup(string pGroupName, string pGroupNewName);
        void RenameProject(string pPublicProjectID, string pNewName);
        void RenameProjectItem(string pPublicProjectID, int pItemID, string pName);
        /// <summary>
        /// Releases a checkout without checking in.
        /// </summary>
        void UndoCheckOut(string pPublicProjectID, int pProjectItemID);
        void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, Mirilix.Utilities.Collaboration.ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateProjectPermission(string pPublicProjectID, Mirilix.Utilities.Collaboration.ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        /// <summary>
        /// pAccessControlMode is passed through to the server unchanged.
        /// </summary>
        void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications);
        void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, Mirilix.Utilities.Collaboration.ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionGroupPermission(string pSessionID, string pGroupName, Mirilix.Utilities.Collaboration.SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        void UpdateSessionPermission(string pSessionID, Mirilix.Utilities.Collaboration.SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting);
        void UpdateSessionUserPermission(string pSessionID, string pUserEmail, Mirilix.Utilities.Collaboration.SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting);
        /// <summary>
        /// pStatus is passed through to the server unchanged.
        /// </summary>
        void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus);
        void Upload3DViewCancel(string pPublicSessionID, string pUploadKey);
        void UploadProjectFileCancel(string pPublicProjectID, string pUploadKey);
        /// <summary>
        /// One page of a session document's markups as XML, from the markup after pFromID.
        /// </summary>
        string DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount);
        void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage);
        void DismissAlert(int[] alertIDs);
        void MarkAlertRead(int[] alertIDs);
        void MarkAlertUnread(int[] alertIDs);
        Mirilix.Studio.Client.StudioServiceReference.AlertResponse[] GetAlerts();
        Mirilix.Studio.Data.SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions);
        Mirilix.Studio.Data.SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions);
        /// <summary>
        /// The session calls below return the service's error code.
        /// </summary>
        int ExitSession(string pSessionPublicID);
        int UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess);
        int FinalizeSession(string pSessionPublicID);
        int SetStatus(string pPublicSessionID, string statusMessage);
    }
}
