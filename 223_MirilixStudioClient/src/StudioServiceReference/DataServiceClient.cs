namespace Mirilix.Studio.Client.StudioServiceReference {
    using System;
    using Mirilix.Studio.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DataServiceClient : System.ServiceModel.ClientBase<IDataService>, IDataService {
        
        public DataServiceClient() {
        }
        
        public DataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateProjectUserPermission(userToken, userEmail, publicProjectID, permissionType, permissionSetting);
        }
        
        public int UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateProjectGroupPermission(userToken, groupName, publicProjectID, permissionType, 
                    permissionSetting);
        }

        public string BeginS3AddSessionDocument(out int errorCode, string userToken, string publicSessionID, string fileName, string source, long size, int crc) {
            return base.Channel.BeginS3AddSessionDocument(out errorCode, userToken, publicSessionID, fileName, source, size, crc);
        }
        
        public int ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID) {
            return base.Channel.ConfirmS3AddSessionDocument(userToken, publicSessionID, documentID);
        }
        
        public int AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID) {
            return base.Channel.AbortS3AddSessionDocument(userToken, publicSessionID, documentID);
        }
        
        public string GetProjectMembers(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectMembers(out errorCode, userToken, publicProjectID);
        }
        
        public int UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status) {
            return base.Channel.UpdateProjectUserAccess(userToken, userEmail, publicProjectID, status);
        }
        
        public string GetProjectUserAccessSettings(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectUserAccessSettings(out errorCode, userToken, publicProjectID);
        }
        
        public int UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications) {
            return base.Channel.UpdateProjectSettings(userToken, publicProjectID, accessControlMode, notifications);
        }
        
        public bool ProjectExists(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.ProjectExists(out errorCode, userToken, publicProjectID);
        }
        
        public bool SessionExists(out int errorCode, string userToken, string publicSessionID) {
            return base.Channel.SessionExists(out errorCode, userToken, publicSessionID);
        }
        
        public string CleansePublicID(out int errorCode, string userToken, string publicID) {
            return base.Channel.CleansePublicID(out errorCode, userToken, publicID);
        }
        
        public int InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage) {
            return base.Channel.InviteToProject(userToken, publicProjectID, inviteeEmail, inviteMessage);
        }
        
        public int InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage) {
            return base.Channel.InviteToSession(userToken, publicSessionID, emailList, inviteMessage);
        }
        
        public int CopyProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName) {
            return base.Channel.CopyProjectFile(out errorCode, userToken, publicProjectID, projectItemID, destinationFolderID, newFileName);
        }
        
        public int MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName) {
            return base.Channel.MoveProjectSubtree(userToken, publicProjectID, projectItemID, destinationFolderID, newItemName);
        }
        
        public string GetDocument3DViews(out int errorCode, string userToken, string publicSessionID, int documentID) {
            return base.Channel.GetDocument3DViews(out errorCode, userToken, publicSessionID, documentID);
        }
        
        public string GetDocumentAnnotation3DViews(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef) {
            return base.Channel.GetDocumentAnnotation3DViews(out errorCode, userToken, publicSessionID, documentID, annotationXRef);
        }
        
        public int Upload3DView(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob) {
            return base.Channel.Upload3DView(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName, blob);
        }
        
        public byte[] Download3DView(out int errorCode, string userToken, string publicSessionID, int viewID) {
            return base.Channel.Download3DView(out errorCode, userToken, publicSessionID, viewID);
        }
        
        public string Upload3DViewStart(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName) {
            return base.Channel.Upload3DViewStart(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName);
        }
        
        public int Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey) {
            return base.Channel.Upload3DViewChunk(userToken, publicSessionID, blob, uploadKey);
        }
        
        public int Upload3DViewFinalize(out int errorCode, string userToken, string publicSessionID, string uploadKey) {
            return base.Channel.Upload3DViewFinalize(out errorCode, userToken, publicSessionID, uploadKey);
        }
        
        public int Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey) {
            return base.Channel.Upload3DViewCancel(userToken, publicSessionID, uploadKey);
        }
        
        public string Download3DViewStart(out int errorCode, string userToken, string publicSessionID, int viewID) {
            return base.Channel.Download3DViewStart(out errorCode, userToken, publicSessionID, viewID);
        }
        
        public byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode) {
            return base.Channel.Download3DViewChunk(userToken, publicSessionID, viewID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }
        
        public int Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey) {
            return base.Channel.Download3DViewFinalize(userToken, publicSessionID, viewID, downloadKey);
        }
        
        public string GetAccountInfo(out int errorCode, string userToken) {
            return base.Channel.GetAccountInfo(out errorCode, userToken);
        }
        
        public string GetErrorMessage(out int errorCode, string userToken, int errorCodeToTranslate) {
            return base.Channel.GetErrorMessage(out errorCode, userToken, errorCodeToTranslate);
        }
        
        public int FinalizeRollback(string userToken, string publicSessionID) {
            return base.Channel.FinalizeRollback(userToken, publicSessionID);
        }
        
        public int LostPassword(string userEmail) {
            return base.Channel.LostPassword(userEmail);
        }
        
        public int ChangePassword(string userEmail, string passwordOld, string passwordNew) {
            return base.Channel.ChangePassword(userEmail, passwordOld, passwordNew);
        }
        
        public int UpdateAccount(string userToken, string defaultName, bool showEmail) {
            return base.Channel.UpdateAccount(userToken, defaultName, showEmail);
        }
        
        public int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language) {
            return base.Channel.CreateAccount(userEmail, userPassword, defaultName, showEmail, language);
        }
        
        public SessionData CreateSession(out int errorCode, string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, Nullable<int> sessionPermissions) {
            return base.Channel.CreateSession(out errorCode, userToken, sessionName, emailNotifications, restrictAttendees, sessionVersion, sessionPermissions);
        }
        
        public SessionData UpdateSession(out int errorCode, string userToken, string publicSessionID, string sessionName, Nullable<bool> restrictAttendees, Nullable<bool> emailNotifications, Nullable<int> v1Permissions) {
            return base.Channel.UpdateSession(out errorCode, userToken, publicSessionID, sessionName, restrictAttendees, emailNotifications, v1Permissions);
        }
        
        public int ExitSession(string userToken, string publicSessionID) {
            return base.Channel.ExitSession(userToken, publicSessionID);
        }
        
        public int UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, Nullable<int> attendeeUserID, int attendeeAccess) {
            return base.Channel.UpdateAttendeeAccess(userToken, publicSessionID, attendeeEmail, attendeeUserID, attendeeAccess);
        }
        
        public int FinalizeSession(string userToken, string publicSessionID) {
            return base.Channel.FinalizeSession(userToken, publicSessionID);
        }
        
        public int SetStatus(string userToken, string publicSessionID, string statusMessage) {
            return base.Channel.SetStatus(userToken, publicSessionID, statusMessage);
        }
        
        public int Chat(string userToken, string publicSessionID, CCommandsChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs) {
            return base.Channel.Chat(userToken, publicSessionID, chatType, chatMessage, DocumentID, PagePosition, ThreeDPosition, markupIDs);
        }
        
        public int FollowMe(string userToken, string publicSessionID) {
            return base.Channel.FollowMe(userToken, publicSessionID);
        }
        
        public int SendAlert(string userToken, int[] recipients, string[] groupNames, AlertSubject[] subjects, string displayValue, string pagePosition, string publicSessionID) {
            return base.Channel.SendAlert(userToken, recipients, groupNames, subjects, displayValue, pagePosition, publicSessionID);
        }
        
        public AlertResponse[] GetAlerts(out int errorCode, string userToken) {
            return base.Channel.GetAlerts(out errorCode, userToken);
        }
        
        public int DismissAlert(string userToken, int[] alertIDs) {
            return base.Channel.DismissAlert(userToken, alertIDs);
        }
        
        public int MarkAlertRead(string userToken, int[] alertIDs) {
            return base.Channel.MarkAlertRead(userToken, alertIDs);
        }
        
        public int MarkAlertUnread(string userToken, int[] alertIDs) {
            return base.Channel.MarkAlertUnread(userToken, alertIDs);
        }
        
        public string GetDocumentSequences(out int errorCode, string userToken, int documentID) {
            return base.Channel.GetDocumentSequences(out errorCode, userToken, documentID);
        }
        
        public int DeleteSequence(string userToken, int sequenceID) {
            return base.Channel.DeleteSequence(userToken, sequenceID);
        }
        
        public int UploadSequence(out int errorCode, string userToken, string publicSessionID, int documentID, string xml, int sequenceID) {
            return base.Channel.UploadSequence(out errorCode, userToken, publicSessionID, documentID, xml, sequenceID);
        }
        
        public string GetUserToken(out int errorCode, string userEmail, string userPassword) {
            return base.Channel.GetUserToken(out errorCode, userEmail, userPassword);
        }
        
        public GetIdentityResponse GetIdentity(out int errorCode, string userToken) {
            return base.Channel.GetIdentity(out errorCode, userToken);
        }
        
        public bool AccountExists(out int errorCode, string userToken, string userEmail) {
            return base.Channel.AccountExists(out errorCode, userToken, userEmail);
        }
        
        public string GetStudioConfiguration(out int errorCode, string userToken) {
            return base.Channel.GetStudioConfiguration(out errorCode, userToken);
        }
        
        public int DeleteMarkupResource(string userToken, int markupResourceID) {
            return base.Channel.DeleteMarkupResource(userToken, markupResourceID);
        }
        
        public int UploadMarkupResource(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID) {
            return base.Channel.UploadMarkupResource(out errorCode, userToken, publicSessionID, documentID, markupID, blob, size, CRC, name, markupResourceID);
        }
        
        public string UploadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID) {
            return base.Channel.UploadMarkupResourceStart(out errorCode, userToken, publicSessionID, documentID, markupID, size, CRC, name, markupResourceID);
        }
        
        public int UploadMarkupResourceChunk(byte[] blob, string key) {
            return base.Channel.UploadMarkupResourceChunk(blob, key);
        }
        
        public int UploadMarkupResourceFinalize(out int errorCode, string key) {
            return base.Channel.UploadMarkupResourceFinalize(out errorCode, key);
        }
        
        public int UploadMarkupResourceCancel(string key) {
            return base.Channel.UploadMarkupResourceCancel(key);
        }
        
        public byte[] DownloadMarkupResource(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID) {
            return base.Channel.DownloadMarkupResource(out errorCode, userToken, publicSessionID, markupID, markupResourceID);
        }
        
        public string DownloadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID) {
            return base.Channel.DownloadMarkupResourceStart(out errorCode, userToken, publicSessionID, markupID, markupResourceID);
        }
        
        public byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode) {
            return base.Channel.DownloadMarkupResourceChunk(key, chunkSize, ref position, out errorCode);
        }
        
        public int DownloadMarkupResourceFinalize(string key) {
            return base.Channel.DownloadMarkupResourceFinalize(key);
        }
        
        public int UpdateMarkupPopup(string userToken, int markupID, string markupPopup) {
            return base.Channel.UpdateMarkupPopup(userToken, markupID, markupPopup);
        }
        
        public string MoveMarkup(out int errorCode, int markupID, int afterMarkupID) {
            return base.Channel.MoveMarkup(out errorCode, markupID, afterMarkupID);
        }
        
        public string MoveMarkupWeb(out int errorCode, string userToken, int markupID, int afterMarkupID) {
            return base.Channel.MoveMarkupWeb(out errorCode, userToken, markupID, afterMarkupID);
        }
        
        public string GetMarkupResources(out int errorCode, string userToken, int markupID) {
            return base.Channel.GetMarkupResources(out errorCode, userToken, markupID);
        }
        
        public int DeleteMarkup(string userToken, int markupID) {
            return base.Channel.DeleteMarkup(userToken, markupID);
        }
        
        public int UploadMarkup(out double sortKey, out int errorCode, string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, Nullable<double> providedSortKey, string iconType) {
            return base.Channel.UploadMarkup(out sortKey, out errorCode, userToken, publicSessionID, documentID, blob, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);
        }
        
        public string UploadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, Nullable<double> providedSortKey, string iconType) {
            return base.Channel.UploadMarkupStart(out errorCode, userToken, publicSessionID, documentID, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);
        }
        
        public int UploadMarkupChunk(byte[] blob, string key) {
            return base.Channel.UploadMarkupChunk(blob, key);
        }
        
        public int UploadMarkupFinalize(out double sortKey, out int errorCode, string key) {
            return base.Channel.UploadMarkupFinalize(out sortKey, out errorCode, key);
        }
        
        public int UploadMarkupCancel(string key) {
            return base.Channel.UploadMarkupCancel(key);
        }
        
        public byte[] DownloadMarkup(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID) {
            return base.Channel.DownloadMarkup(out errorCode, userToken, publicSessionID, documentID, markupID);
        }
        
        public string DownloadMarkupPage(out int errorCode, string userToken, string publicSessionID, int documentID, int fromID, Nullable<int> count) {
            return base.Channel.DownloadMarkupPage(out errorCode, userToken, publicSessionID, documentID, fromID, count);
        }
        
        public string DownloadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID) {
            return base.Channel.DownloadMarkupStart(out errorCode, userToken, publicSessionID, documentID, markupID);
        }
        
        public byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode) {
            return base.Channel.DownloadMarkupChunk(key, chunkSize, ref position, out errorCode);
        }
        
        public int DownloadMarkupFinalize(string key) {
            return base.Channel.DownloadMarkupFinalize(key);
        }
        
        public string GetDocumentMarkups(out int errorCode, string userToken, int documentID) {
            return base.Channel.GetDocumentMarkups(out errorCode, userToken, documentID);
        }
        
        public string GetUserSessions(out int errorCode, string userToken) {
            return base.Channel.GetUserSessions(out errorCode, userToken);
        }
        
        public int DeleteSession(out int errorCode, string userToken, string meetingID) {
            return base.Channel.DeleteSession(out errorCode, userToken, meetingID);
        }
        
        public int ForgetSession(string userToken, string publicSessionID) {
            return base.Channel.ForgetSession(userToken, publicSessionID);
        }
        
        public int ForgetProject(string userToken, string publicProjectID) {
            return base.Channel.ForgetProject(userToken, publicProjectID);
        }
        
        public string GetSessionDocuments(out int errorCode, string userToken, string meetingID) {
            return base.Channel.GetSessionDocuments(out errorCode, userToken, meetingID);
        }
        
        public string GetSessionDocumentInfo(out int errorCode, string userToken, string publicSessionID, int documentID) {
            return base.Channel.GetSessionDocumentInfo(out errorCode, userToken, publicSessionID, documentID);
        }
        
        public string GetSessionChatHistory(out int errorCode, string userToken, string meetingID) {
            return base.Channel.GetSessionChatHistory(out errorCode, userToken, meetingID);
        }
        
        public string GetSessionChatHistoryPage(out int errorCode, string userToken, string meetingID, Nullable<int> fromID, Nullable<int> count, Nullable<bool> desc) {
            return base.Channel.GetSessionChatHistoryPage(out errorCode, userToken, meetingID, fromID, count, desc);
        }
        
        public string GetSessionAttendees(out int errorCode, string userToken, string meetingID) {
            return base.Channel.GetSessionAttendees(out errorCode, userToken, meetingID);
        }
        
        public string GetSessionGroups(out int errorCode, string userToken, string publicSessionID) {
            return base.Channel.GetSessionGroups(out errorCode, userToken, publicSessionID);
        }
        
        public string GetSessionUserPrivileges(out int errorCode, string userToken, string publicSessionID) {
            return base.Channel.GetSessionUserPrivileges(out errorCode, userToken, publicSessionID);
        }
        
        public string GetSessionPermissions(out int errorCode, string userToken, string publicSessionID) {
            return base.Channel.GetSessionPermissions(out errorCode, userToken, publicSessionID);
        }
        
        public int UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateSessionPermission(userToken, publicSessionID, permissionType, permissionSetting);
        }
        
        public int UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateSessionUserPermission(userToken, userEmail, publicSessionID, permissionType, permissionSetting);
        }
        
        public int UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateSessionGroupPermission(userToken, groupName, publicSessionID, permissionType, permissionSetting);
        }
        
        public int DeleteFileByName(string userToken, string publicSessionID, string fileName) {
            return base.Channel.DeleteFileByName(userToken, publicSessionID, fileName);
        }
        
        public int DeleteFileByID(string userToken, string publicSessionID, int documentID) {
            return base.Channel.DeleteFileByID(userToken, publicSessionID, documentID);
        }
        
        public string UploadFileStart(out int errorCode, string userToken, string publicSessionID, string fileName, string source, int size, string CRC, System.DateTime created) {
            return base.Channel.UploadFileStart(out errorCode, userToken, publicSessionID, fileName, source, size, CRC, created);
        }
        
        public int UploadFileChunk(byte[] blob, string key) {
            return base.Channel.UploadFileChunk(blob, key);
        }
        
        public string UploadFileFinalize(out int errorCode, string key) {
            return base.Channel.UploadFileFinalize(out errorCode, key);
        }
        
        public int UploadFileCancel(string key) {
            return base.Channel.UploadFileCancel(key);
        }
        
        public string UploadFile(out int errorCode, string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, System.DateTime created) {
            return base.Channel.UploadFile(out errorCode, userToken, publicSessionID, blob, fileName, source, size, CRC, created);
        }
        
        public byte[] DownloadFile(out int errorCode, string userToken, int documentID) {
            return base.Channel.DownloadFile(out errorCode, userToken, documentID);
        }
        
        public string DownloadFileStart(out int errorCode, string userToken, int documentID) {
            return base.Channel.DownloadFileStart(out errorCode, userToken, documentID);
        }
        
        public byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode) {
            return base.Channel.DownloadFileChunk(key, chunkSize, ref position, out errorCode);
        }
        
        public int DownloadFileFinalize(string key) {
            return base.Channel.DownloadFileFinalize(key);
        }
        
        public string GetFileProperties(out int errorCode, string userToken, int documentID) {
            return base.Channel.GetFileProperties(out errorCode, userToken, documentID);
        }
        
        public string GetSessionRestrictedUsers(out int errorCode, string userToken, string publicSessionID) {
            return base.Channel.GetSessionRestrictedUsers(out errorCode, userToken, publicSessionID);
        }
        
        public string GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public int CreateGroup(string userToken, string groupName) {
            return base.Channel.CreateGroup(userToken, groupName);
        }
        
        public int UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember) {
            return base.Channel.UpdateGroupMembership(userToken, groupName, memberEmail, isGroupMember);
        }
        
        public int RenameGroup(string userToken, string oldName, string newName) {
            return base.Channel.RenameGroup(userToken, oldName, newName);
        }
        
        public int DeleteGroup(string userToken, string groupname) {
            return base.Channel.DeleteGroup(userToken, groupname);
        }
        
        public string GetGroupMembers(out int errorCode, string userToken, string groupName) {
            return base.Channel.GetGroupMembers(out errorCode, userToken, groupName);
        }
        
        public string GetProjectGroupMembers(out int errorCode, string userToken, string publicProjectID, string groupName) {
            return base.Channel.GetProjectGroupMembers(out errorCode, userToken, publicProjectID, groupName);
        }
        
        public string GetSessionGroupMembers(out int errorCode, string userToken, string publicSessionID, string groupName) {
            return base.Channel.GetSessionGroupMembers(out errorCode, userToken, publicSessionID, groupName);
        }
        
        public string GetGroups(out int errorCode, string userToken) {
            return base.Channel.GetGroups(out errorCode, userToken);
        }
        
        public string CreateProject(out int errorCode, string userToken, string projectName, int accessControlMode, bool notifications, int version) {
            return base.Channel.CreateProject(out errorCode, userToken, projectName, accessControlMode, notifications, version);
        }
        
        public int CreateProjectFolder(out int errorCode, string userToken, string publicProjectID, int parentFolderID, string folderName, string comment) {
            return base.Channel.CreateProjectFolder(out errorCode, userToken, publicProjectID, parentFolderID, folderName, comment);
        }
        
        public int UploadProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment) {
            return base.Channel.UploadProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, blob, fileName, CRC, comment);
        }
        
        public string UploadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment) {
            return base.Channel.UploadProjectFileStart(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, CRC, comment);
        }
        
        public int UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey) {
            return base.Channel.UploadProjectFileChunk(userToken, publicProjectID, blob, uploadKey);
        }
        
        public int UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey) {
            return base.Channel.UploadProjectFileCancel(userToken, publicProjectID, uploadKey);
        }
        
        public int UploadProjectFileFinalize(out int errorCode, string userToken, string publicProjectID, string uploadKey) {
            return base.Channel.UploadProjectFileFinalize(out errorCode, userToken, publicProjectID, uploadKey);
        }
        
        public int CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.CheckoutProjectItem(userToken, publicProjectID, projectItemID);
        }
        
        public int UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.UndoProjectItemCheckout(userToken, publicProjectID, projectItemID);
        }
        
        public int CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment) {
            return base.Channel.CheckinProjectItem(userToken, publicProjectID, projectItemID, blob, crc, comment);
        }
        
        public string CheckinProjectItemStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int crc, string comment) {
            return base.Channel.CheckinProjectItemStart(out errorCode, userToken, publicProjectID, projectItemID, crc, comment);
        }
        
        public int CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey) {
            return base.Channel.CheckinProjectItemChunk(userToken, publicProjectID, projectItemID, blob, uploadKey);
        }
        
        public int CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey) {
            return base.Channel.CheckinProjectItemCancel(userToken, publicProjectID, projectItemID, uploadKey);
        }
        
        public int CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey) {
            return base.Channel.CheckinProjectItemFinalize(userToken, publicProjectID, projectItemID, uploadKey);
        }
        
        public int CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment) {
            return base.Channel.CheckinProjectItemFromSession(userToken, publicProjectID, projectItemID, blob, crc, comment);
        }
        
        public string ListProjectFolderContents(out int errorCode, string userToken, string publicProjectID, int folderItemID, bool recursive) {
            return base.Channel.ListProjectFolderContents(out errorCode, userToken, publicProjectID, folderItemID, recursive);
        }
        
        public string GetProjectsOwned(out int errorCode, string userToken) {
            return base.Channel.GetProjectsOwned(out errorCode, userToken);
        }
        
        public string GetProjectItemInfo(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.GetProjectItemInfo(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public string GetProjectInfo(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectInfo(out errorCode, userToken, publicProjectID);
        }

        public string GetProjectStatistics(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectStatistics(out errorCode, userToken, publicProjectID);
        }
        
        public byte[] DownloadProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.DownloadProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public string DownloadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.DownloadProjectFileStart(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode) {
            return base.Channel.DownloadProjectFileChunk(userToken, publicProjectID, projectItemID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }
        
        public int DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey) {
            return base.Channel.DownloadProjectFileFinalize(userToken, publicProjectID, projectItemID, downloadKey);
        }
        
        public byte[] DownloadProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID) {
            return base.Channel.DownloadProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }
        
        public string DownloadProjectFileVersionStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID) {
            return base.Channel.DownloadProjectFileVersionStart(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }
        
        public byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode) {
            return base.Channel.DownloadProjectFileVersionChunk(userToken, publicProjectID, projectItemID, revisionID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }
        
        public int DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey) {
            return base.Channel.DownloadProjectFileVersionFinalize(userToken, publicProjectID, projectItemID, revisionID, downloadKey);
        }
        
        public int RenameProject(string userToken, string publicProjectID, string newName) {
            return base.Channel.RenameProject(userToken, publicProjectID, newName);
        }
        
        public int RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName) {
            return base.Channel.RenameProjectItem(userToken, publicProjectID, projectItemID, newName);
        }
        
        public int DeleteProject(string userToken, string publicProjectID) {
            return base.Channel.DeleteProject(userToken, publicProjectID);
        }
        
        public int DeleteProjectItem(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.DeleteProjectItem(userToken, publicProjectID, projectItemID);
        }
        
        public int JoinProject(string userToken, string publicProjectID) {
            return base.Channel.JoinProject(userToken, publicProjectID);
        }
        
        public string BeginS3AddProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size) {
            return base.Channel.BeginS3AddProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, crc, size);
        }
        
        public int ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment) {
            return base.Channel.ConfirmS3AddProjectFile(userToken, publicProjectID, projectItemID, comment);
        }
        
        public int AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.AbortS3AddProjectFile(userToken, publicProjectID, projectItemID);
        }
        
        public string BeginS3CheckinProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.BeginS3CheckinProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public int ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment) {
            return base.Channel.ConfirmS3CheckinProjectFile(userToken, publicProjectID, projectItemID, crc, size, comment);
        }
        
        public int AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.AbortS3CheckinProjectFile(userToken, publicProjectID, projectItemID);
        }
        
        public string BeginS3CheckinProjectFileFromSession(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.BeginS3CheckinProjectFileFromSession(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public int ConfirmS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment) {
            return base.Channel.ConfirmS3CheckinProjectFileFromSession(userToken, publicProjectID, projectItemID, crc, size, comment);
        }
        
        public int AbortS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.AbortS3CheckinProjectFileFromSession(userToken, publicProjectID, projectItemID);
        }
        
        public string DownloadS3ProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.DownloadS3ProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public string DownloadS3ProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID) {
            return base.Channel.DownloadS3ProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }
        
        public int RestoreProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID) {
            return base.Channel.RestoreProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }
        
        public string GetProjectsJoined(out int errorCode, string userToken) {
            return base.Channel.GetProjectsJoined(out errorCode, userToken);
        }
        
        public string GetProjectItemHistory(out int errorCode, string userToken, string publicProjectID, int projectItemID) {
            return base.Channel.GetProjectItemHistory(out errorCode, userToken, publicProjectID, projectItemID);
        }
        
        public int LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID) {
            return base.Channel.LinkSessionToProject(userToken, publicSessionID, publicProjectID);
        }
        
        public string GetProjectSessions(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectSessions(out errorCode, userToken, publicProjectID);
        }
        
        public string CheckoutProjectFileToSession(out int errorCode, string userToken, string publicProjectID, int projectItemID, string publicSessionID) {
            return base.Channel.CheckoutProjectFileToSession(out errorCode, userToken, publicProjectID, projectItemID, publicSessionID);
        }
        
        public string DownloadS3SessionDocument(out int errorCode, string userToken, string publicSessionID, int documentID) {
            return base.Channel.DownloadS3SessionDocument(out errorCode, userToken, publicSessionID, documentID);
        }
        
        public int GetProjectItemIDFromPath(out int errorCode, string userToken, string publicProjectID, string projectItemPath) {
            return base.Channel.GetProjectItemIDFromPath(out errorCode, userToken, publicProjectID, projectItemPath);
        }
        
        public string GetProjectGroups(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectGroups(out errorCode, userToken, publicProjectID);
        }
        
        public string GetProjectUserPrivileges(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectUserPrivileges(out errorCode, userToken, publicProjectID);
        }
        
        public string GetProjectPermissions(out int errorCode, string userToken, string publicProjectID) {
            return base.Channel.GetProjectPermissions(out errorCode, userToken, publicProjectID);
        }
        
        public int UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting) {
            return base.Channel.UpdateProjectPermission(userToken, publicProjectID, permissionType, permissionSetting);
        }
    }
}
