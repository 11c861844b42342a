namespace Mirilix.Studio.Client.StudioServiceReference {
    using Mirilix.Studio.Data;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://studio.mirilix.com", ConfigurationName="StudioServiceReference.IDataService")]
    public interface IDataService {
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateProjectUserPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateProjectUserPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateProjectGroupPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateProjectGroupPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/BeginS3AddSessionDocument", ReplyAction="https://studio.mirilix.com/IDataService/BeginS3AddSessionDocumentResponse")]
        string BeginS3AddSessionDocument(out int errorCode, string userToken, string publicSessionID, string fileName, string source, long size, int crc);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ConfirmS3AddSessionDocument", ReplyAction="https://studio.mirilix.com/IDataService/ConfirmS3AddSessionDocumentResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/AbortS3AddSessionDocument", ReplyAction="https://studio.mirilix.com/IDataService/AbortS3AddSessionDocumentResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectMembers", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectMembersResponse")]
        string GetProjectMembers(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateProjectUserAccess", ReplyAction="https://studio.mirilix.com/IDataService/UpdateProjectUserAccessResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectUserAccessSettings", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectUserAccessSettingsResponse")]
        string GetProjectUserAccessSettings(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateProjectSettings", ReplyAction="https://studio.mirilix.com/IDataService/UpdateProjectSettingsResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ProjectExists", ReplyAction="https://studio.mirilix.com/IDataService/ProjectExistsResponse")]
        bool ProjectExists(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/SessionExists", ReplyAction="https://studio.mirilix.com/IDataService/SessionExistsResponse")]
        bool SessionExists(out int errorCode, string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CleansePublicID", ReplyAction="https://studio.mirilix.com/IDataService/CleansePublicIDResponse")]
        string CleansePublicID(out int errorCode, string userToken, string publicID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/InviteToProject", ReplyAction="https://studio.mirilix.com/IDataService/InviteToProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/InviteToSession", ReplyAction="https://studio.mirilix.com/IDataService/InviteToSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CopyProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/CopyProjectFileResponse")]
        int CopyProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/MoveProjectSubtree", ReplyAction="https://studio.mirilix.com/IDataService/MoveProjectSubtreeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetDocument3DViews", ReplyAction="https://studio.mirilix.com/IDataService/GetDocument3DViewsResponse")]
        string GetDocument3DViews(out int errorCode, string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetDocumentAnnotation3DViews", ReplyAction="https://studio.mirilix.com/IDataService/GetDocumentAnnotation3DViewsResponse")]
        string GetDocumentAnnotation3DViews(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Upload3DView", ReplyAction="https://studio.mirilix.com/IDataService/Upload3DViewResponse")]
        int Upload3DView(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Download3DView", ReplyAction="https://studio.mirilix.com/IDataService/Download3DViewResponse")]
        byte[] Download3DView(out int errorCode, string userToken, string publicSessionID, int viewID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Upload3DViewStart", ReplyAction="https://studio.mirilix.com/IDataService/Upload3DViewStartResponse")]
        string Upload3DViewStart(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Upload3DViewChunk", ReplyAction="https://studio.mirilix.com/IDataService/Upload3DViewChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Upload3DViewFinalize", ReplyAction="https://studio.mirilix.com/IDataService/Upload3DViewFinalizeResponse")]
        int Upload3DViewFinalize(out int errorCode, string userToken, string publicSessionID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Upload3DViewCancel", ReplyAction="https://studio.mirilix.com/IDataService/Upload3DViewCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Download3DViewStart", ReplyAction="https://studio.mirilix.com/IDataService/Download3DViewStartResponse")]
        string Download3DViewStart(out int errorCode, string userToken, string publicSessionID, int viewID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Download3DViewChunk", ReplyAction="https://studio.mirilix.com/IDataService/Download3DViewChunkResponse")]
        byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Download3DViewFinalize", ReplyAction="https://studio.mirilix.com/IDataService/Download3DViewFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetAccountInfo", ReplyAction="https://studio.mirilix.com/IDataService/GetAccountInfoResponse")]
        string GetAccountInfo(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetErrorMessage", ReplyAction="https://studio.mirilix.com/IDataService/GetErrorMessageResponse")]
        string GetErrorMessage(out int errorCode, string userToken, int errorCodeToTranslate);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/FinalizeRollback", ReplyAction="https://studio.mirilix.com/IDataService/FinalizeRollbackResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int FinalizeRollback(string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/LostPassword", ReplyAction="https://studio.mirilix.com/IDataService/LostPasswordResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int LostPassword(string userEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ChangePassword", ReplyAction="https://studio.mirilix.com/IDataService/ChangePasswordResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ChangePassword(string userEmail, string passwordOld, string passwordNew);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateAccount", ReplyAction="https://studio.mirilix.com/IDataService/UpdateAccountResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateAccount(string userToken, string defaultName, bool showEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CreateAccount", ReplyAction="https://studio.mirilix.com/IDataService/CreateAccountResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CreateSession", ReplyAction="https://studio.mirilix.com/IDataService/CreateSessionResponse")]
        SessionData CreateSession(out int errorCode, string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, System.Nullable<int> sessionPermissions);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateSession", ReplyAction="https://studio.mirilix.com/IDataService/UpdateSessionResponse")]
        SessionData UpdateSession(out int errorCode, string userToken, string publicSessionID, string sessionName, System.Nullable<bool> restrictAttendees, System.Nullable<bool> emailNotifications, System.Nullable<int> v1Permissions);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ExitSession", ReplyAction="https://studio.mirilix.com/IDataService/ExitSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ExitSession(string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateAttendeeAccess", ReplyAction="https://studio.mirilix.com/IDataService/UpdateAttendeeAccessResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, System.Nullable<int> attendeeUserID, int attendeeAccess);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/FinalizeSession", ReplyAction="https://studio.mirilix.com/IDataService/FinalizeSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int FinalizeSession(string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/SetStatus", ReplyAction="https://studio.mirilix.com/IDataService/SetStatusResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int SetStatus(string userToken, string publicSessionID, string statusMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/Chat", ReplyAction="https://studio.mirilix.com/IDataService/ChatResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int Chat(string userToken, string publicSessionID, CCommandsChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/FollowMe", ReplyAction="https://studio.mirilix.com/IDataService/FollowMeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int FollowMe(string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/SendAlert", ReplyAction="https://studio.mirilix.com/IDataService/SendAlertResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int SendAlert(string userToken, int[] recipients, string[] groupNames, AlertSubject[] subjects, string displayValue, string pagePosition, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetAlerts", ReplyAction="https://studio.mirilix.com/IDataService/GetAlertsResponse")]
        AlertResponse[] GetAlerts(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DismissAlert", ReplyAction="https://studio.mirilix.com/IDataService/DismissAlertResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DismissAlert(string userToken, int[] alertIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/MarkAlertRead", ReplyAction="https://studio.mirilix.com/IDataService/MarkAlertReadResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int MarkAlertRead(string userToken, int[] alertIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/MarkAlertUnread", ReplyAction="https://studio.mirilix.com/IDataService/MarkAlertUnreadResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int MarkAlertUnread(string userToken, int[] alertIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetDocumentSequences", ReplyAction="https://studio.mirilix.com/IDataService/GetDocumentSequencesResponse")]
        string GetDocumentSequences(out int errorCode, string userToken, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteSequence", ReplyAction="https://studio.mirilix.com/IDataService/DeleteSequenceResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteSequence(string userToken, int sequenceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadSequence", ReplyAction="https://studio.mirilix.com/IDataService/UploadSequenceResponse")]
        int UploadSequence(out int errorCode, string userToken, string publicSessionID, int documentID, string xml, int sequenceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetUserToken", ReplyAction="https://studio.mirilix.com/IDataService/GetUserTokenResponse")]
        string GetUserToken(out int errorCode, string userEmail, string userPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetIdentity", ReplyAction="https://studio.mirilix.com/IDataService/GetIdentityResponse")]
        GetIdentityResponse GetIdentity(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/AccountExists", ReplyAction="https://studio.mirilix.com/IDataService/AccountExistsResponse")]
        bool AccountExists(out int errorCode, string userToken, string userEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetStudioConfiguration", ReplyAction="https://studio.mirilix.com/IDataService/GetStudioConfigurationResponse")]
        string GetStudioConfiguration(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteMarkupResource", ReplyAction="https://studio.mirilix.com/IDataService/DeleteMarkupResourceResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteMarkupResource(string userToken, int markupResourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupResource", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResourceResponse")]
        int UploadMarkupResource(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupResourceStart", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResourceStartResponse")]
        string UploadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupResourceChunk", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResourceChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadMarkupResourceChunk(byte[] blob, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupResourceFinalize", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResourceFinalizeResponse")]
        int UploadMarkupResourceFinalize(out int errorCode, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupResourceCancel", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResourceCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadMarkupResourceCancel(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupResource", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupResourceResponse")]
        byte[] DownloadMarkupResource(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupResourceStart", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupResourceStartResponse")]
        string DownloadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupResourceChunk", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupResourceChunkResponse")]
        byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupResourceFinalize", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupResourceFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DownloadMarkupResourceFinalize(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateMarkupPopup", ReplyAction="https://studio.mirilix.com/IDataService/UpdateMarkupPopupResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateMarkupPopup(string userToken, int markupID, string markupPopup);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/MoveMarkup", ReplyAction="https://studio.mirilix.com/IDataService/MoveMarkupResponse")]
        string MoveMarkup(out int errorCode, int markupID, int afterMarkupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/MoveMarkupWeb", ReplyAction="https://studio.mirilix.com/IDataService/MoveMarkupWebResponse")]
        string MoveMarkupWeb(out int errorCode, string userToken, int markupID, int afterMarkupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetMarkupResources", ReplyAction="https://studio.mirilix.com/IDataService/GetMarkupResourcesResponse")]
        string GetMarkupResources(out int errorCode, string userToken, int markupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteMarkup", ReplyAction="https://studio.mirilix.com/IDataService/DeleteMarkupResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteMarkup(string userToken, int markupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkup", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupResponse")]
        int UploadMarkup(out double sortKey, out int errorCode, string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupStart", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupStartResponse")]
        string UploadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupChunk", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadMarkupChunk(byte[] blob, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupFinalize", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupFinalizeResponse")]
        int UploadMarkupFinalize(out double sortKey, out int errorCode, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadMarkupCancel", ReplyAction="https://studio.mirilix.com/IDataService/UploadMarkupCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadMarkupCancel(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkup", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupResponse")]
        byte[] DownloadMarkup(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupPage", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupPageResponse")]
        string DownloadMarkupPage(out int errorCode, string userToken, string publicSessionID, int documentID, int fromID, System.Nullable<int> count);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupStart", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupStartResponse")]
        string DownloadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupChunk", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupChunkResponse")]
        byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadMarkupFinalize", ReplyAction="https://studio.mirilix.com/IDataService/DownloadMarkupFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DownloadMarkupFinalize(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetDocumentMarkups", ReplyAction="https://studio.mirilix.com/IDataService/GetDocumentMarkupsResponse")]
        string GetDocumentMarkups(out int errorCode, string userToken, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetUserSessions", ReplyAction="https://studio.mirilix.com/IDataService/GetUserSessionsResponse")]
        string GetUserSessions(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteSession", ReplyAction="https://studio.mirilix.com/IDataService/DeleteSessionResponse")]
        int DeleteSession(out int errorCode, string userToken, string meetingID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ForgetSession", ReplyAction="https://studio.mirilix.com/IDataService/ForgetSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ForgetSession(string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ForgetProject", ReplyAction="https://studio.mirilix.com/IDataService/ForgetProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ForgetProject(string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionDocuments", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionDocumentsResponse")]
        string GetSessionDocuments(out int errorCode, string userToken, string meetingID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionDocumentInfo", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionDocumentInfoResponse")]
        string GetSessionDocumentInfo(out int errorCode, string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionChatHistory", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionChatHistoryResponse")]
        string GetSessionChatHistory(out int errorCode, string userToken, string meetingID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionChatHistoryPage", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionChatHistoryPageResponse")]
        string GetSessionChatHistoryPage(out int errorCode, string userToken, string meetingID, System.Nullable<int> fromID, System.Nullable<int> count, System.Nullable<bool> desc);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionAttendees", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionAttendeesResponse")]
        string GetSessionAttendees(out int errorCode, string userToken, string meetingID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionGroups", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionGroupsResponse")]
        string GetSessionGroups(out int errorCode, string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionUserPrivileges", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionUserPrivilegesResponse")]
        string GetSessionUserPrivileges(out int errorCode, string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionPermissions", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionPermissionsResponse")]
        string GetSessionPermissions(out int errorCode, string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateSessionPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateSessionPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateSessionUserPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateSessionUserPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateSessionGroupPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateSessionGroupPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteFileByName", ReplyAction="https://studio.mirilix.com/IDataService/DeleteFileByNameResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteFileByName(string userToken, string publicSessionID, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteFileByID", ReplyAction="https://studio.mirilix.com/IDataService/DeleteFileByIDResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteFileByID(string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadFileStart", ReplyAction="https://studio.mirilix.com/IDataService/UploadFileStartResponse")]
        string UploadFileStart(out int errorCode, string userToken, string publicSessionID, string fileName, string source, int size, string CRC, System.DateTime created);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadFileChunk", ReplyAction="https://studio.mirilix.com/IDataService/UploadFileChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadFileChunk(byte[] blob, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadFileFinalize", ReplyAction="https://studio.mirilix.com/IDataService/UploadFileFinalizeResponse")]
        string UploadFileFinalize(out int errorCode, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadFileCancel", ReplyAction="https://studio.mirilix.com/IDataService/UploadFileCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadFileCancel(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadFile", ReplyAction="https://studio.mirilix.com/IDataService/UploadFileResponse")]
        string UploadFile(out int errorCode, string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, System.DateTime created);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadFile", ReplyAction="https://studio.mirilix.com/IDataService/DownloadFileResponse")]
        byte[] DownloadFile(out int errorCode, string userToken, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadFileStart", ReplyAction="https://studio.mirilix.com/IDataService/DownloadFileStartResponse")]
        string DownloadFileStart(out int errorCode, string userToken, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadFileChunk", ReplyAction="https://studio.mirilix.com/IDataService/DownloadFileChunkResponse")]
        byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadFileFinalize", ReplyAction="https://studio.mirilix.com/IDataService/DownloadFileFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DownloadFileFinalize(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetFileProperties", ReplyAction="https://studio.mirilix.com/IDataService/GetFilePropertiesResponse")]
        string GetFileProperties(out int errorCode, string userToken, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionRestrictedUsers", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionRestrictedUsersResponse")]
        string GetSessionRestrictedUsers(out int errorCode, string userToken, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetVersion", ReplyAction="https://studio.mirilix.com/IDataService/GetVersionResponse")]
        string GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CreateGroup", ReplyAction="https://studio.mirilix.com/IDataService/CreateGroupResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CreateGroup(string userToken, string groupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateGroupMembership", ReplyAction="https://studio.mirilix.com/IDataService/UpdateGroupMembershipResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/RenameGroup", ReplyAction="https://studio.mirilix.com/IDataService/RenameGroupResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int RenameGroup(string userToken, string oldName, string newName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteGroup", ReplyAction="https://studio.mirilix.com/IDataService/DeleteGroupResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteGroup(string userToken, string groupname);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetGroupMembers", ReplyAction="https://studio.mirilix.com/IDataService/GetGroupMembersResponse")]
        string GetGroupMembers(out int errorCode, string userToken, string groupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectGroupMembers", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectGroupMembersResponse")]
        string GetProjectGroupMembers(out int errorCode, string userToken, string publicProjectID, string groupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetSessionGroupMembers", ReplyAction="https://studio.mirilix.com/IDataService/GetSessionGroupMembersResponse")]
        string GetSessionGroupMembers(out int errorCode, string userToken, string publicSessionID, string groupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetGroups", ReplyAction="https://studio.mirilix.com/IDataService/GetGroupsResponse")]
        string GetGroups(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CreateProject", ReplyAction="https://studio.mirilix.com/IDataService/CreateProjectResponse")]
        string CreateProject(out int errorCode, string userToken, string projectName, int accessControlMode, bool notifications, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CreateProjectFolder", ReplyAction="https://studio.mirilix.com/IDataService/CreateProjectFolderResponse")]
        int CreateProjectFolder(out int errorCode, string userToken, string publicProjectID, int parentFolderID, string folderName, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/UploadProjectFileResponse")]
        int UploadProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadProjectFileStart", ReplyAction="https://studio.mirilix.com/IDataService/UploadProjectFileStartResponse")]
        string UploadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadProjectFileChunk", ReplyAction="https://studio.mirilix.com/IDataService/UploadProjectFileChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadProjectFileCancel", ReplyAction="https://studio.mirilix.com/IDataService/UploadProjectFileCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UploadProjectFileFinalize", ReplyAction="https://studio.mirilix.com/IDataService/UploadProjectFileFinalizeResponse")]
        int UploadProjectFileFinalize(out int errorCode, string userToken, string publicProjectID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckoutProjectItem", ReplyAction="https://studio.mirilix.com/IDataService/CheckoutProjectItemResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UndoProjectItemCheckout", ReplyAction="https://studio.mirilix.com/IDataService/UndoProjectItemCheckoutResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItem", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItemStart", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemStartResponse")]
        string CheckinProjectItemStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int crc, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItemChunk", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemChunkResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItemCancel", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemCancelResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItemFinalize", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckinProjectItemFromSession", ReplyAction="https://studio.mirilix.com/IDataService/CheckinProjectItemFromSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ListProjectFolderContents", ReplyAction="https://studio.mirilix.com/IDataService/ListProjectFolderContentsResponse")]
        string ListProjectFolderContents(out int errorCode, string userToken, string publicProjectID, int folderItemID, bool recursive);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectsOwned", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectsOwnedResponse")]
        string GetProjectsOwned(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectItemInfo", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectItemInfoResponse")]
        string GetProjectItemInfo(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectInfo", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectInfoResponse")]
        string GetProjectInfo(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectStatistics", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectStatisticsResponse")]
        string GetProjectStatistics(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileResponse")]
        byte[] DownloadProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileStart", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileStartResponse")]
        string DownloadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileChunk", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileChunkResponse")]
        byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileFinalize", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileVersion", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionResponse")]
        byte[] DownloadProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionStart", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionStartResponse")]
        string DownloadProjectFileVersionStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionChunk", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionChunkResponse")]
        byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionFinalize", ReplyAction="https://studio.mirilix.com/IDataService/DownloadProjectFileVersionFinalizeResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/RenameProject", ReplyAction="https://studio.mirilix.com/IDataService/RenameProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int RenameProject(string userToken, string publicProjectID, string newName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/RenameProjectItem", ReplyAction="https://studio.mirilix.com/IDataService/RenameProjectItemResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteProject", ReplyAction="https://studio.mirilix.com/IDataService/DeleteProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteProject(string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DeleteProjectItem", ReplyAction="https://studio.mirilix.com/IDataService/DeleteProjectItemResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int DeleteProjectItem(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/JoinProject", ReplyAction="https://studio.mirilix.com/IDataService/JoinProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int JoinProject(string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/BeginS3AddProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/BeginS3AddProjectFileResponse")]
        string BeginS3AddProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ConfirmS3AddProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/ConfirmS3AddProjectFileResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/AbortS3AddProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/AbortS3AddProjectFileResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/BeginS3CheckinProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/BeginS3CheckinProjectFileResponse")]
        string BeginS3CheckinProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ConfirmS3CheckinProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/ConfirmS3CheckinProjectFileResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/AbortS3CheckinProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/AbortS3CheckinProjectFileResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/BeginS3CheckinProjectFileFromSession", ReplyAction="https://studio.mirilix.com/IDataService/BeginS3CheckinProjectFileFromSessionResponse")]
        string BeginS3CheckinProjectFileFromSession(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/ConfirmS3CheckinProjectFileFromSession", ReplyAction="https://studio.mirilix.com/IDataService/ConfirmS3CheckinProjectFileFromSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int ConfirmS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/AbortS3CheckinProjectFileFromSession", ReplyAction="https://studio.mirilix.com/IDataService/AbortS3CheckinProjectFileFromSessionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int AbortS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadS3ProjectFile", ReplyAction="https://studio.mirilix.com/IDataService/DownloadS3ProjectFileResponse")]
        string DownloadS3ProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadS3ProjectFileVersion", ReplyAction="https://studio.mirilix.com/IDataService/DownloadS3ProjectFileVersionResponse")]
        string DownloadS3ProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/RestoreProjectFileVersion", ReplyAction="https://studio.mirilix.com/IDataService/RestoreProjectFileVersionResponse")]
        int RestoreProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectsJoined", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectsJoinedResponse")]
        string GetProjectsJoined(out int errorCode, string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectItemHistory", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectItemHistoryResponse")]
        string GetProjectItemHistory(out int errorCode, string userToken, string publicProjectID, int projectItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/LinkSessionToProject", ReplyAction="https://studio.mirilix.com/IDataService/LinkSessionToProjectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectSessions", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectSessionsResponse")]
        string GetProjectSessions(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/CheckoutProjectFileToSession", ReplyAction="https://studio.mirilix.com/IDataService/CheckoutProjectFileToSessionResponse")]
        string CheckoutProjectFileToSession(out int errorCode, string userToken, string publicProjectID, int projectItemID, string publicSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/DownloadS3SessionDocument", ReplyAction="https://studio.mirilix.com/IDataService/DownloadS3SessionDocumentResponse")]
        string DownloadS3SessionDocument(out int errorCode, string userToken, string publicSessionID, int documentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectItemIDFromPath", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectItemIDFromPathResponse")]
        int GetProjectItemIDFromPath(out int errorCode, string userToken, string publicProjectID, string projectItemPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectGroups", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectGroupsResponse")]
        string GetProjectGroups(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectUserPrivileges", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectUserPrivilegesResponse")]
        string GetProjectUserPrivileges(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/GetProjectPermissions", ReplyAction="https://studio.mirilix.com/IDataService/GetProjectPermissionsResponse")]
        string GetProjectPermissions(out int errorCode, string userToken, string publicProjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://studio.mirilix.com/IDataService/UpdateProjectPermission", ReplyAction="https://studio.mirilix.com/IDataService/UpdateProjectPermissionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="errorCode")]
        int UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting);
    }
}
