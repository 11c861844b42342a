using System.Collections.Generic;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The data service while the client works offline: it answers from the local cache what the
    /// cache holds (the contents of a project folder) and refuses every other call with
    /// ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE, so no request leaves the machine. Calls that return a
    /// value besides the error code return that type's default.
    /// </summary>
    public class WCFCacheAdapter : IStudioDataService
    {
        private const int NotSupportedOffline = CErrorCodes.ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;

        private readonly IStudioCacheService cache;
        private readonly ICredentialsProvider credentialsProvider;

        /// <summary>
        /// Offline only a folder listing can be answered, so that is the one feature reported.
        /// </summary>
        private readonly List<Feature> Features = new List<Feature>()
        {
            Feature.ListProjectItems,
        };

        public WCFCacheAdapter(IStudioCacheService cache, ICredentialsProvider credentialsProvider)
        {
            this.cache = cache;
            this.credentialsProvider = credentialsProvider;
        }

        /// <summary>
        /// Nothing is sent, so there is never a request to cancel.
        /// </summary>
        public void Abort()
        {
        }

        public bool IsSupported(Feature feature)
        {
            return Features.Contains(feature);
        }

        /// <summary>
        /// The folder as the cache last saved it for the signed-in user; the user token is not
        /// needed, since the cache is keyed by e-mail.
        /// </summary>
        public string ListProjectFolderContents(out int errorCode, string userToken, string publicProjectID, int folderItemID, bool recursive)
        {
            string result = this.cache.ListProjectFolderContents(this.credentialsProvider.Email, publicProjectID, folderItemID, recursive);
            errorCode = 0;

            return result;
        }

        /// <summary>
        /// No server version is known offline.
        /// </summary>
        public string GetVersion()
        {
            return string.Empty;
        }

        public int UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting) => NotSupportedOffline;

        public int UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting) => NotSupportedOffline;

        public string BeginS3AddSessionDocument(out int errorCode, string userToken, string publicSessionID, string fileName, string source, long size, int crc)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID) => NotSupportedOffline;

        public int AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID) => NotSupportedOffline;

        public string GetProjectMembers(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status) => NotSupportedOffline;

        public string GetProjectUserAccessSettings(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications) => NotSupportedOffline;

        public bool ProjectExists(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return false;
        }

        public bool SessionExists(out int errorCode, string userToken, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return false;
        }

        public string CleansePublicID(out int errorCode, string userToken, string publicID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage) => NotSupportedOffline;

        public int InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage) => NotSupportedOffline;

        public int CopyProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName) => NotSupportedOffline;

        public string GetDocument3DViews(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetDocumentAnnotation3DViews(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int Upload3DView(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public byte[] Download3DView(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string Upload3DViewStart(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey) => NotSupportedOffline;

        public int Upload3DViewFinalize(out int errorCode, string userToken, string publicSessionID, string uploadKey)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey) => NotSupportedOffline;

        public string Download3DViewStart(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey) => NotSupportedOffline;

        public string GetAccountInfo(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetErrorMessage(out int errorCode, string userToken, int errorCodeToTranslate)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int FinalizeRollback(string userToken, string publicSessionID) => NotSupportedOffline;

        public int LostPassword(string userEmail) => NotSupportedOffline;

        public int ChangePassword(string userEmail, string passwordOld, string passwordNew) => NotSupportedOffline;

        public int UpdateAccount(string userToken, string defaultName, bool showEmail) => NotSupportedOffline;

        public int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language) => NotSupportedOffline;

        public SessionData CreateSession(out int errorCode, string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, System.Nullable<int> sessionPermissions)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public SessionData UpdateSession(out int errorCode, string userToken, string publicSessionID, string sessionName, System.Nullable<bool> restrictAttendees, System.Nullable<bool> emailNotifications, System.Nullable<int> v1Permissions)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int ExitSession(string userToken, string publicSessionID) => NotSupportedOffline;

        public int UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, System.Nullable<int> attendeeUserID, int attendeeAccess) => NotSupportedOffline;

        public int FinalizeSession(string userToken, string publicSessionID) => NotSupportedOffline;

        public int SetStatus(string userToken, string publicSessionID, string statusMessage) => NotSupportedOffline;

        public int Chat(string userToken, string publicSessionID, CCommandsChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs) => NotSupportedOffline;

        public int FollowMe(string userToken, string publicSessionID) => NotSupportedOffline;

        public int SendAlert(string userToken, int[] recipients, string[] groupNames, Mirilix.Studio.Data.AlertSubject[] subjects, string displayValue, string pagePosition, string publicSessionID) => NotSupportedOffline;

        public StudioServiceReference.AlertResponse[] GetAlerts(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DismissAlert(string userToken, int[] alertIDs) => NotSupportedOffline;

        public int MarkAlertRead(string userToken, int[] alertIDs) => NotSupportedOffline;

        public int MarkAlertUnread(string userToken, int[] alertIDs) => NotSupportedOffline;

        public string GetDocumentSequences(out int errorCode, string userToken, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DeleteSequence(string userToken, int sequenceID) => NotSupportedOffline;

        public int UploadSequence(out int errorCode, string userToken, string publicSessionID, int documentID, string xml, int sequenceID)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string GetUserToken(out int errorCode, string userEmail, string userPassword)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public GetIdentityResponse GetIdentity(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public bool AccountExists(out int errorCode, string userToken, string userEmail)
        {
            errorCode = NotSupportedOffline;

            return false;
        }

        public string GetStudioConfiguration(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DeleteMarkupResource(string userToken, int markupResourceID) => NotSupportedOffline;

        public int UploadMarkupResource(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string UploadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UploadMarkupResourceChunk(byte[] blob, string key) => NotSupportedOffline;

        public int UploadMarkupResourceFinalize(out int errorCode, string key)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int UploadMarkupResourceCancel(string key) => NotSupportedOffline;

        public byte[] DownloadMarkupResource(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DownloadMarkupResourceFinalize(string key) => NotSupportedOffline;

        public int UpdateMarkupPopup(string userToken, int markupID, string markupPopup) => NotSupportedOffline;

        public string MoveMarkup(out int errorCode, int markupID, int afterMarkupID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string MoveMarkupWeb(out int errorCode, string userToken, int markupID, int afterMarkupID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetMarkupResources(out int errorCode, string userToken, int markupID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DeleteMarkup(string userToken, int markupID) => NotSupportedOffline;

        public int UploadMarkup(out double sortKey, out int errorCode, string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType)
        {
            sortKey = 0;
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string UploadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UploadMarkupChunk(byte[] blob, string key) => NotSupportedOffline;

        public int UploadMarkupFinalize(out double sortKey, out int errorCode, string key)
        {
            sortKey = 0;
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int UploadMarkupCancel(string key) => NotSupportedOffline;

        public byte[] DownloadMarkup(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadMarkupPage(out int errorCode, string userToken, string publicSessionID, int documentID, int fromID, System.Nullable<int> count)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DownloadMarkupFinalize(string key) => NotSupportedOffline;

        public string GetDocumentMarkups(out int errorCode, string userToken, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetUserSessions(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DeleteSession(out int errorCode, string userToken, string meetingID)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int ForgetSession(string userToken, string publicSessionID) => NotSupportedOffline;

        public int ForgetProject(string userToken, string publicProjectID) => NotSupportedOffline;

        public string GetSessionDocuments(out int errorCode, string userToken, string meetingID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionDocumentInfo(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionChatHistory(out int errorCode, string userToken, string meetingID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionChatHistoryPage(out int errorCode, string userToken, string meetingID, System.Nullable<int> fromID, System.Nullable<int> count, System.Nullable<bool> desc)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionAttendees(out int errorCode, string userToken, string meetingID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionGroups(out int errorCode, string userToken, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionUserPrivileges(out int errorCode, string userToken, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionPermissions(out int errorCode, string userToken, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting) => NotSupportedOffline;

        public int UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting) => NotSupportedOffline;

        public int UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting) => NotSupportedOffline;

        public int DeleteFileByName(string userToken, string publicSessionID, string fileName) => NotSupportedOffline;

        public int DeleteFileByID(string userToken, string publicSessionID, int documentID) => NotSupportedOffline;

        public string UploadFileStart(out int errorCode, string userToken, string publicSessionID, string fileName, string source, int size, string CRC, System.DateTime created)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UploadFileChunk(byte[] blob, string key) => NotSupportedOffline;

        public string UploadFileFinalize(out int errorCode, string key)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UploadFileCancel(string key) => NotSupportedOffline;

        public string UploadFile(out int errorCode, string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, System.DateTime created)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadFile(out int errorCode, string userToken, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadFileStart(out int errorCode, string userToken, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DownloadFileFinalize(string key) => NotSupportedOffline;

        public string GetFileProperties(out int errorCode, string userToken, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionRestrictedUsers(out int errorCode, string userToken, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int CreateGroup(string userToken, string groupName) => NotSupportedOffline;

        public int UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember) => NotSupportedOffline;

        public int RenameGroup(string userToken, string oldName, string newName) => NotSupportedOffline;

        public int DeleteGroup(string userToken, string groupname) => NotSupportedOffline;

        public string GetGroupMembers(out int errorCode, string userToken, string groupName)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectGroupMembers(out int errorCode, string userToken, string publicProjectID, string groupName)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetSessionGroupMembers(out int errorCode, string userToken, string publicSessionID, string groupName)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetGroups(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string CreateProject(out int errorCode, string userToken, string projectName, int accessControlMode, bool notifications, int version)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int CreateProjectFolder(out int errorCode, string userToken, string publicProjectID, int parentFolderID, string folderName, string comment)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int UploadProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string UploadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey) => NotSupportedOffline;

        public int UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey) => NotSupportedOffline;

        public int UploadProjectFileFinalize(out int errorCode, string userToken, string publicProjectID, string uploadKey)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public int CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public int UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public int CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment) => NotSupportedOffline;

        public string CheckinProjectItemStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int crc, string comment)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey) => NotSupportedOffline;

        public int CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey) => NotSupportedOffline;

        public int CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey) => NotSupportedOffline;

        public int CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment) => NotSupportedOffline;

        public string GetProjectsOwned(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectItemInfo(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectInfo(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectStatistics(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey) => NotSupportedOffline;

        public byte[] DownloadProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadProjectFileVersionStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey) => NotSupportedOffline;

        public int RenameProject(string userToken, string publicProjectID, string newName) => NotSupportedOffline;

        public int RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName) => NotSupportedOffline;

        public int DeleteProject(string userToken, string publicProjectID) => NotSupportedOffline;

        public int DeleteProjectItem(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public int JoinProject(string userToken, string publicProjectID) => NotSupportedOffline;

        public string BeginS3AddProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment) => NotSupportedOffline;

        public int AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public string BeginS3CheckinProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment) => NotSupportedOffline;

        public int AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public string BeginS3CheckinProjectFileFromSession(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int ConfirmS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment) => NotSupportedOffline;

        public int AbortS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID) => NotSupportedOffline;

        public string DownloadS3ProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadS3ProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int RestoreProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string GetProjectsJoined(out int errorCode, string userToken)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectItemHistory(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID) => NotSupportedOffline;

        public string GetProjectSessions(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string CheckoutProjectFileToSession(out int errorCode, string userToken, string publicProjectID, int projectItemID, string publicSessionID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string DownloadS3SessionDocument(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int GetProjectItemIDFromPath(out int errorCode, string userToken, string publicProjectID, string projectItemPath)
        {
            errorCode = NotSupportedOffline;

            return 0;
        }

        public string GetProjectGroups(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectUserPrivileges(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public string GetProjectPermissions(out int errorCode, string userToken, string publicProjectID)
        {
            errorCode = NotSupportedOffline;

            return null;
        }

        public int UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting) => NotSupportedOffline;
    }
}
