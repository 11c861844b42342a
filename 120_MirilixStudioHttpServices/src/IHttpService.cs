/*
 * Declares the WCF service contract for the studio's HTTP endpoint, one operation per method,
 * covering alerts, sequences, identity, markups, sessions, files, groups, projects, share links
 * and accounts. Most operations take a single request object and return a matching response
 * object, so the framework serializes both, and each method name becomes the operation name. Six
 * upload-style operations differ: they take a raw body Stream plus scalar arguments bound from the
 * query string by a WebInvoke POST template. Six downloads return a bare Stream instead of a
 * response object. The interface fixes only shapes and names; the implementing class decides
 * behavior and any order between related calls.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    /*
        CONVENTIONS!

        1. Use strongly typed requests and return types; no "out" parameters.

        2. Operation names shall end in "File" if they're intended for use by an HTML file input element.

        3. Operations that deliver streams must be designed so that the stream has the correct size if the request is successful.  If something 
           goes wrong, WCF will throw an exception without sending any data.  HOWEVER ... if an exception is thrown while the response is being 
           streamed (if we suddenly can't read the file on disk, for example), the content will probably have a corrupt amount of data on the client side.
    */

    [ServiceContract]
    public interface IHttpService
    {
        /// <summary>
        /// The alert operations send, list, dismiss and toggle the read flag; each reply is its own
        /// class even where, as with DismissAlertResponse and the two MarkAlert replies, it adds
        /// nothing to StudioHttpResponse.
        /// </summary>
        [OperationContract] SendAlertResponse SendAlert(SendAlertRequest request);
        [OperationContract] GetAlertsResponse GetAlerts(GetAlertsRequest request);
        [OperationContract] DismissAlertResponse DismissAlert(DismissAlertRequest request);
        [OperationContract] MarkAlertReadResponse MarkAlertRead(MarkAlertReadRequest request);
        [OperationContract] MarkAlertUnreadResponse MarkAlertUnread(MarkAlertUnreadRequest request);
        [OperationContract] GetDocumentSequencesResponse GetDocumentSequences(GetDocumentSequencesRequest request);
        [OperationContract] DeleteSequenceResponse DeleteSequence(DeleteSequenceRequest request);
        /// <summary>
        /// UploadSequence has no Stream parameter and no URI template, so whatever it uploads must
        /// arrive inside the serialized UploadSequenceRequest.
        /// </summary>
        [OperationContract] UploadSequenceResponse UploadSequence(UploadSequenceRequest request);
        [OperationContract] GetUserTokenResponse GetUserToken(GetUserTokenRequest request);
        /// <summary>
        /// The types are fully qualified so they bind to the Mirilix.Studio.Data request and reply
        /// types.
        /// </summary>
        [OperationContract] Mirilix.Studio.Data.GetIdentityResponse GetIdentity(Mirilix.Studio.Data.GetIdentityRequest request);
        [OperationContract] AccountExistsResponse AccountExists(AccountExistsRequest request);
        [OperationContract] GetStudioConfigurationResponse GetStudioConfiguration(GetStudioConfigurationRequest request);
        [OperationContract] DeleteMarkupResourceResponse DeleteMarkupResource(DeleteMarkupResourceRequest request);

        /// <summary>
        /// Each {name} in the UriTemplate binds to the parameter of the same name, and the int
        /// parameters are converted from text before the method runs, so size=abc, or a value above
        /// 2147483647, fails in the framework and never reaches the implementation. The Stream
        /// receives the whole POST body; in the web HTTP model a Stream must be the only body
        /// parameter, which is why every other argument has to appear in the template and be
        /// URL-encoded by the client.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "UploadMarkupResource?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&markupID={markupID}&markupResourceID={markupResourceID}&size={size}&crc={crc}&name={name}")]
        UploadMarkupResourceResponse UploadMarkupResource(string userToken, string publicSessionID, int documentID, int markupID, int markupResourceID, int size, string crc, string name, Stream inputStream); 

        /// <summary>
        /// Sends the raw bytes as the reply body; with no response object, the caller gets none of
        /// StudioHttpResponse's fields back from this call.
        /// </summary>
        [OperationContract] Stream DownloadMarkupResource(DownloadMarkupResourceRequest request);
        [OperationContract] UpdateMarkupPopupResponse UpdateMarkupPopup(UpdateMarkupPopupRequest request);
        [OperationContract] MoveMarkupResponse MoveMarkup(MoveMarkupRequest request);
        [OperationContract] GetMarkupResourcesResponse GetMarkupResources(GetMarkupResourcesRequest request);
        [OperationContract] DeleteMarkupResponse DeleteMarkup(DeleteMarkupRequest request);

        /// <summary>
        /// Bound the same way as UploadMarkupResource, with pageNumber in place of markupResourceID
        /// and a string type in place of name; crc stays a string, so the template does not check
        /// its format.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "UploadMarkup?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&markupID={markupID}&pageNumber={pageNumber}&size={size}&crc={crc}&type={type}")]
        UploadMarkupResponse UploadMarkup(string userToken, string publicSessionID, int documentID, int markupID, int pageNumber, int size, string crc, string type, Stream inputStream);

        /// <summary>
        /// DownloadMarkupPage on the next line returns DownloadMarkupPageResponse rather than a
        /// Stream, so only this one of the pair sends raw bytes as the body.
        /// </summary>
        [OperationContract] Stream DownloadMarkup(DownloadMarkupRequest request);
        [OperationContract] DownloadMarkupPageResponse DownloadMarkupPage(DownloadMarkupPageRequest request);

        [OperationContract] GetDocumentMarkupsResponse GetDocumentMarkups(GetDocumentMarkupsRequest request);

        /// <summary>
        /// Session listing and lifecycle operations; each takes its own request type, and the
        /// contract does not tie them to any call order.
        /// </summary>
        [OperationContract] GetUserSessionsResponse GetUserSessions(GetUserSessionsRequest request);
        [OperationContract] DeleteSessionResponse DeleteSession(DeleteSessionRequest request);
        [OperationContract] ForgetSessionResponse ForgetSession(ForgetSessionRequest request);
        [OperationContract] FinalizeRollbackResponse FinalizeRollback(FinalizeRollbackRequest request);
        [OperationContract] ForgetProjectResponse ForgetProject(ForgetProjectRequest request);
        
        [OperationContract] GetSessionDocumentsResponse GetSessionDocuments(GetSessionDocumentsRequest request);
        [OperationContract] GetSessionDocumentInfoResponse GetSessionDocumentInfo(GetSessionDocumentInfoRequest request);
        [OperationContract] GetSessionChatHistoryResponse GetSessionChatHistory(GetSessionChatHistoryRequest request);
        [OperationContract] GetSessionAttendeesResponse GetSessionAttendees(GetSessionAttendeesRequest request);
        [OperationContract] GetSessionGroupsResponse GetSessionGroups(GetSessionGroupsRequest request);
        [OperationContract] GetSessionUserPrivilegesResponse GetSessionUserPrivileges(GetSessionUserPrivilegesRequest request);
        [OperationContract] GetSessionPermissionsResponse GetSessionPermissions(GetSessionPermissionsRequest request);
        [OperationContract] UpdateSessionPermissionResponse UpdateSessionPermission(UpdateSessionPermissionRequest request);
        [OperationContract] UpdateSessionUserPermissionResponse UpdateSessionUserPermission(UpdateSessionUserPermissionRequest request);
        [OperationContract] UpdateSessionGroupPermissionResponse UpdateSessionGroupPermission(UpdateSessionGroupPermissionRequest request);

        [OperationContract] DeleteFileByNameResponse DeleteFileByName(DeleteFileByNameRequest request);
        [OperationContract] DeleteFileByIDResponse DeleteFileByID(DeleteFileByIDRequest request);

        /// <summary>
        /// created is a DateTime parsed from the query string by the framework's converter, so the
        /// client must send a format that converter accepts; fileName and source arrive as decoded
        /// text. size is an int, so the largest declarable value is 2147483647 bytes, just under 2
        /// GiB.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "UploadFile?userToken={userToken}&publicSessionID={publicSessionID}&fileName={fileName}&source={source}&size={size}&crc={crc}&created={created}")]
        UploadFileResponse UploadFile(string userToken, string publicSessionID, string fileName, string source, int size, string crc, DateTime created, Stream inputStream);

        /// <summary>
        /// Returns the file content as the raw body, so it follows the stream-sizing convention at
        /// the head of this file rather than carrying a response object.
        /// </summary>
        [OperationContract] Stream DownloadFile(DownloadFileRequest request);
        [OperationContract] GetFilePropertiesResponse GetFileProperties(GetFilePropertiesRequest request);
        [OperationContract] GetSessionRestrictedUsersResponse GetSessionRestrictedUsers(GetSessionRestrictedUsersRequest request);
        /// <summary>
        /// GetVersion is the only operation in this contract that takes no parameter, so it needs
        /// neither a user token nor a request object.
        /// </summary>
        [OperationContract] GetVersionResponse GetVersion();

        /// <summary>
        /// Group operations, including member lookups scoped to a session or a project; each takes
        /// its own request object.
        /// </summary>
        [OperationContract] CreateGroupResponse CreateGroup(CreateGroupRequest request);
        [OperationContract] UpdateGroupMembershipResponse UpdateGroupMembership(UpdateGroupMembershipRequest request);
        [OperationContract] RenameGroupResponse RenameGroup(RenameGroupRequest request);
        [OperationContract] DeleteGroupResponse DeleteGroup(DeleteGroupRequest request);
        [OperationContract] GetGroupMembersResponse GetGroupMembers(GetGroupMembersRequest request);
        [OperationContract] GetSessionGroupMembersResponse GetSessionGroupMembers(GetSessionGroupMembersRequest request);
        [OperationContract] GetProjectGroupMembersResponse GetProjectGroupMembers(GetProjectGroupMembersRequest request);
        [OperationContract] GetGroupsResponse GetGroups(GetGroupsRequest request);

        [OperationContract] CreateProjectResponse CreateProject(CreateProjectRequest request);
        [OperationContract] CreateProjectFolderResponse CreateProjectFolder(CreateProjectFolderRequest request);

        /// <summary>
        /// Check-in carries crc and comment but, unlike UploadFile and UploadMarkup, no size, so
        /// the query string declares no body length; comment must be URL-encoded like every
        /// template value.
        /// </summary>
        [OperationContract, WebInvoke(Method="POST", UriTemplate = "CheckinProjectItem?userToken={userToken}&publicProjectID={publicProjectID}&projectItemID={projectItemID}&crc={crc}&comment={comment}")]
        CheckinProjectItemResponse CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, string crc, string comment, Stream inputStream);

        [OperationContract] CheckoutProjectItemResponse CheckoutProjectItem(CheckoutProjectItemRequest request);
        [OperationContract] UndoProjectItemCheckoutResponse UndoProjectItemCheckout(UndoProjectItemCheckoutRequest request);
        [OperationContract] ListProjectFolderContentsResponse ListProjectFolderContents(ListProjectFolderContentsRequest request);
        [OperationContract] GetProjectsOwnedResponse GetProjectsOwned(GetProjectsOwnedRequest request);
        [OperationContract] GetProjectItemInfoResponse GetProjectItemInfo(GetProjectItemInfoRequest request);
        [OperationContract] GetProjectInfoResponse GetProjectInfo(GetProjectInfoRequest request);
        [OperationContract] GetProjectStatisticsResponse GetProjectStatistics(GetProjectStatisticsRequest request);
        /// <summary>
        /// These two project downloads return bare streams, whereas DownloadS3ProjectFile and
        /// DownloadS3ProjectFileVersion below return response objects instead.
        /// </summary>
        [OperationContract] Stream DownloadProjectFile(DownloadProjectFileRequest request);
        [OperationContract] Stream DownloadProjectFileVersion(DownloadProjectFileVersionRequest request);
        [OperationContract] RenameProjectResponse RenameProject(RenameProjectRequest request);
        [OperationContract] RenameProjectItemResponse RenameProjectItem(RenameProjectItemRequest request);
        [OperationContract] DeleteProjectResponse DeleteProject(DeleteProjectRequest request);
        [OperationContract] DeleteProjectItemResponse DeleteProjectItem(DeleteProjectItemRequest request);
        [OperationContract] JoinProjectResponse JoinProject(JoinProjectRequest request);

        /// <summary>
        /// Begin, Confirm and Abort form one trio for adding a project file and another for
        /// checking one in; each step has its own request and response type, and nothing in this
        /// contract makes Begin come first or keeps Confirm and Abort exclusive, so that order
        /// rests on the implementation and the client.
        /// </summary>
        [OperationContract] BeginS3AddProjectFileResponse BeginS3AddProjectFile(BeginS3AddProjectFileRequest request);
        [OperationContract] ConfirmS3AddProjectFileResponse ConfirmS3AddProjectFile(ConfirmS3AddProjectFileRequest request);
        [OperationContract] AbortS3AddProjectFileResponse AbortS3AddProjectFile(AbortS3AddProjectFileRequest request);
        [OperationContract] BeginS3CheckinProjectFileResponse BeginS3CheckinProjectFile(BeginS3CheckinProjectFileRequest request);
        [OperationContract] ConfirmS3CheckinProjectFileResponse ConfirmS3CheckinProjectFile(ConfirmS3CheckinProjectFileRequest request);
        [OperationContract] AbortS3CheckinProjectFileResponse AbortS3CheckinProjectFile(AbortS3CheckinProjectFileRequest request);
        [OperationContract] DownloadS3ProjectFileResponse DownloadS3ProjectFile(DownloadS3ProjectFileRequest request);
        [OperationContract] DownloadS3ProjectFileVersionResponse DownloadS3ProjectFileVersion(DownloadS3ProjectFileVersionRequest request);
        [OperationContract] RestoreProjectFileVersionResponse RestoreProjectFileVersion(RestoreProjectFileVersionRequest request);

        [OperationContract] GetProjectsJoinedResponse GetProjectsJoined(GetProjectsJoinedRequest request);
        [OperationContract] GetProjectItemHistoryResponse GetProjectItemHistory(GetProjectItemHistoryRequest request);

        /// <summary>
        /// These operations span both sides of the contract: linking a session to a project,
        /// listing a project's sessions, and moving a project file into a session.
        /// </summary>
        [OperationContract] LinkSessionToProjectResponse LinkSessionToProject(LinkSessionToProjectRequest request);
        [OperationContract] GetProjectSessionsResponse GetProjectSessions(GetProjectSessionsRequest request);
        [OperationContract] CheckoutProjectFileToSessionResponse CheckoutProjectFileToSession(CheckoutProjectFileToSessionRequest request);
        [OperationContract] DownloadS3SessionDocumentResponse DownloadS3SessionDocument(DownloadS3SessionDocumentRequest request);

        [OperationContract] GetProjectItemIDFromPathResponse GetProjectItemIDFromPath(GetProjectItemIDFromPathRequest request);
        [OperationContract] GetProjectGroupsResponse GetProjectGroups(GetProjectGroupsRequest request);
        [OperationContract] GetProjectUserPrivilegesResponse GetProjectUserPrivileges(GetProjectUserPrivilegesRequest request);
        [OperationContract] GetProjectPermissionsResponse GetProjectPermissions(GetProjectPermissionsRequest request);
        [OperationContract] UpdateProjectPermissionResponse UpdateProjectPermission(UpdateProjectPermissionRequest request);
        [OperationContract] UpdateProjectUserPermissionResponse UpdateProjectUserPermission(UpdateProjectUserPermissionRequest request);
        [OperationContract] UpdateProjectGroupPermissionResponse UpdateProjectGroupPermission(UpdateProjectGroupPermissionRequest request);
        
        /// <summary>
        /// The same Begin, Confirm and Abort pattern as the project-file trios, applied here to
        /// session documents.
        /// </summary>
        [OperationContract] BeginS3AddSessionDocumentResponse BeginS3AddSessionDocument(BeginS3AddSessionDocumentRequest request);
        [OperationContract] ConfirmS3AddSessionDocumentResponse ConfirmS3AddSessionDocument(ConfirmS3AddSessionDocumentRequest request);
        [OperationContract] AbortS3AddSessionDocumentResponse AbortS3AddSessionDocument(AbortS3AddSessionDocumentRequest request);

        /// <summary>
        /// Project membership, access and settings operations, plus existence checks for projects
        /// and sessions, each taking a single request object.
        /// </summary>
        [OperationContract] GetProjectMembersResponse GetProjectMembers(GetProjectMembersRequest request);
        [OperationContract] UpdateProjectUserAccessResponse UpdateProjectUserAccess(UpdateProjectUserAccessRequest request);
        [OperationContract] GetProjectUserAccessSettingsResponse GetProjectUserAccessSettings(GetProjectUserAccessSettingsRequest request);
        [OperationContract] UpdateProjectSettingsResponse UpdateProjectSettings(UpdateProjectSettingsRequest request);
        [OperationContract] ProjectExistsResponse ProjectExists(ProjectExistsRequest request);
        [OperationContract] SessionExistsResponse SessionExists(SessionExistsRequest request);
        [OperationContract] CleansePublicIDResponse CleansePublicID(CleansePublicIDRequest request);
        [OperationContract] InviteToProjectResponse InviteToProject(InviteToProjectRequest request);

        [OperationContract] MoveProjectSubtreeResponse MoveProjectSubtree(MoveProjectSubtreeRequest request);

        [OperationContract] GetDocument3DViewsResponse GetDocument3DViews(GetDocument3DViewsRequest request);
        [OperationContract] GetDocumentAnnotation3DViewsResponse GetDocumentAnnotation3DViews(GetDocumentAnnotation3DViewsRequest request);

        /// <summary>
        /// Upload3DView has no size or crc, so nothing in the query string describes the body;
        /// annotationXRef and pageIndex must parse as ints or the call fails before the method
        /// runs.
        /// </summary>
        [OperationContract, 
            WebInvoke(Method = "POST", UriTemplate = "Upload3DView?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&annotationXRef={annotationXRef}&pageIndex={pageIndex}&viewName={viewName}")]
        Upload3DViewResponse Upload3DView(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, Stream inputStream);

        /// <summary>
        /// CRC here is an int, whereas every other templated upload that carries a checksum takes
        /// it as a string, so a value that does not parse as a 32-bit integer is rejected before
        /// the method runs; the template spells the variable CRC to match the parameter.
        /// </summary>
        [OperationContract, 
            WebInvoke(Method="POST", UriTemplate = "UploadProjectFile?userToken={userToken}&publicProjectID={publicProjectID}&destinationFolderID={destinationFolderID}&fileName={fileName}&CRC={CRC}&comment={comment}")]
        UploadProjectFileResponse UploadProjectFile(string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment, Stream inputStream);

        /// <summary>
        /// Sends the 3D view as the raw body, like the other Stream-returning downloads.
        /// </summary>
        [OperationContract] Stream Download3DView(Download3DViewRequest request);
        /// <summary>
        /// Account and session operations whose reply types are the response classes in this
        /// library, most of which add no members to StudioHttpResponse.
        /// </summary>
        [OperationContract] GetAccountInfoResponse GetAccountInfo(GetAccountInfoRequest request);
        [OperationContract] GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request);
        [OperationContract] InviteToSessionResponse InviteToSession(InviteToSessionRequest request);
        [OperationContract] LostPasswordResponse LostPassword(LostPasswordRequest request);
        [OperationContract] ChangePasswordResponse ChangePassword(ChangePasswordRequest request);
        [OperationContract] UpdateAccountResponse UpdateAccount(UpdateAccountRequest request);
        [OperationContract] CreateAccountResponse CreateAccount(CreateAccountRequest request);
        [OperationContract] CreateSessionResponse CreateSession(CreateSessionRequest request);
        [OperationContract] UpdateSessionResponse UpdateSession(UpdateSessionRequest request);
        [OperationContract] ExitSessionResponse ExitSession(ExitSessionRequest request);
        [OperationContract] UpdateAttendeeAccessResponse UpdateAttendeeAccess(UpdateAttendeeAccessRequest request);
        [OperationContract] FinalizeSessionResponse FinalizeSession(FinalizeSessionRequest request);
        [OperationContract] SetStatusResponse SetStatus(SetStatusRequest request);
        /// <summary>
        /// Chat is the only operation in this group whose reply adds values of its own: ChatID,
        /// TimeStamp, Duplicate and IconType.
        /// </summary>
        [OperationContract] ChatResponse Chat(ChatRequest request);
        [OperationContract] FollowMeResponse FollowMe(FollowMeRequest request);
        [OperationContract] GetShareLinksResponse GetShareLinks(GetShareLinksRequest request);
        /// <summary>
        /// The operation name comes from the method name, GetShareLinkPublic, while its reply type
        /// is GetPublicShareLinkResponse; renaming the method would change the operation name
        /// callers use.
        /// </summary>
        [OperationContract] GetPublicShareLinkResponse GetShareLinkPublic(GetShareLinkPublicRequest request);

        /// <summary>
        /// CreateShareLink and UpdateShareLink both reply with a single ShareLinkResponse in Link,
        /// whereas GetShareLinks returns a list.
        /// </summary>
        [OperationContract] CreateShareLinkResponse CreateShareLink(CreateShareLinkRequest request);
        [OperationContract] UpdateShareLinkResponse UpdateShareLink(UpdateShareLinkRequest request);
    }
}
