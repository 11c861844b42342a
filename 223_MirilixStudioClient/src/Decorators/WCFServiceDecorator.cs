using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.Serialization;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The data service while the client works online: every call goes to the wrapped WCF service
    /// and its result comes back unchanged. When the cache given is the Studio cache with its
    /// account and project caches, the account, configuration, session and project information
    /// read with success is saved there too, so the client can show it offline. Cache writes
    /// happen only when the service reports 0, so a failed call never changes cached data.
    /// </summary>
    public class WCFServiceDecorator : IStudioDataService
    {
        private readonly IDataService wcfService;
        private readonly IStudioCacheService wcfCache;
        private readonly ICredentialsProvider credentialsProvider;

        /// <summary>
        /// The features the online service answers; the web service asks before it offers an action.
        /// </summary>
        private readonly List<Feature> Features = new List<Feature>()
        {
            Feature.DownloadProjectFileRevision,
            Feature.DeleteProject,
            Feature.RefreshProject,
            Feature.ReplaceFile,
            Feature.CheckinProjectFile,
            Feature.CheckoutProjectFile,
            Feature.CopyProjectItem,
            Feature.CreateNewProject,
            Feature.CreateNewSession,
            Feature.CreateProjectFolder,
            Feature.CutProjectItem,
            Feature.DeleteProjectItem,
            Feature.DownloadProjectFile,
            Feature.JoinProject,
            Feature.JoinSession,
            Feature.SendProjectFileToNewSession,
            Feature.SendProjectFileToExistingSession,
            Feature.ListProjectItems,
            Feature.ManageGroupMembership,
            Feature.ManageProjectPermissions,
            Feature.ManageProjectCheckoutReview,
            Feature.ManageProjectEmailNotifications,
            Feature.ManageProjectUserAccess,
            Feature.OpenProjectFile,
            Feature.RenameProjectItem,
            Feature.RevokeCheckoutOnProjectFile,
            Feature.SendProjectInvitation,
            Feature.SignIn,
            Feature.UploadProjectFile,
            Feature.ViewProjectFileVersionHistory,
            Feature.ViewProjectItemProperties,
            Feature.ViewRecentProjects,
            Feature.ViewRecentSessions,
            Feature.ViewSessionsAssociatedWithProject,
        };

        public WCFServiceDecorator(IDataService wcfService, IStudioCacheService wcfCache, ICredentialsProvider credentialsProvider)
        {
            this.wcfService = wcfService;
            this.wcfCache = wcfCache;
            this.credentialsProvider = credentialsProvider;
        }

        /// <summary>
        /// Every cache write is keyed by the e-mail of the signed-in user.
        /// </summary>
        public string CachedUserEmail
        {
            get
            {
                return this.credentialsProvider.Email;
            }
        }

        /// <summary>
        /// The account cache of the Studio cache, or null when the cache holds none.
        /// </summary>
        private IAccountCacheService AccountCache => (this.wcfCache as StudioCacheService)?.AccountCacheService;

        /// <summary>
        /// The project information cache of the Studio cache, or null when the cache holds none.
        /// </summary>
        private IProjectInfoCacheService ProjectInfoCache => (this.wcfCache as StudioCacheService)?.ProjectCacheService?.InfoCacheService;

        /// <summary>
        /// Only the concrete DataServiceClient can be aborted; any other service makes this a no-op.
        /// </summary>
        public void Abort()
        {
            if (wcfService is DataServiceClient)
            {
                (wcfService as DataServiceClient).Abort();
            }
        }

        public bool IsSupported(Feature feature)
        {
            return Features.Contains(feature);
        }

        private MirilixCollaborationResponse GetResponse(string xml)
        {
            return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
        }

        /// <summary>
        /// On success the e-mail the user signed in with becomes the cache key and the password is
        /// saved with it; a wrong user name (12002) clears the credentials saved for that name.
        /// </summary>
        public string GetUserToken(out int errorCode, string userEmail, string userPassword)
        {
            string result = this.wcfService.GetUserToken(out errorCode, userEmail, userPassword);

            var accountCache = this.AccountCache;
            if (errorCode == 0)
            {
                this.credentialsProvider.Email = userEmail;
                accountCache?.SaveCredentials(this.CachedUserEmail, userPassword);
            }
            else if (errorCode == 12002)
            {
                accountCache?.ClearCredentials(userEmail);
            }

            return result;
        }

        public string GetAccountInfo(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetAccountInfo(out errorCode, userToken);

            var accountCache = this.AccountCache;
            if (errorCode == 0 && accountCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null && response.AccountInfos.Count > 0)
                {
                    accountCache.SaveAccountInfo(this.CachedUserEmail, response.AccountInfos[0]);
                }
            }

            return result;
        }

        public string GetStudioConfiguration(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetStudioConfiguration(out errorCode, userToken);

            var accountCache = this.AccountCache;
            if (errorCode == 0 && accountCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null)
                {
                    accountCache.SaveConfigurations(this.CachedUserEmail, response.Configurations);
                }
            }

            return result;
        }

        public string GetUserSessions(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetUserSessions(out errorCode, userToken);

            var accountCache = this.AccountCache;
            if (errorCode == 0 && accountCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null)
                {
                    accountCache.SaveSessionNodes(this.CachedUserEmail, response.SessionNodes);
                }
            }

            return result;
        }

        public string GetProjectInfo(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectInfo(out errorCode, userToken, publicProjectID);

            var infoCache = this.ProjectInfoCache;
            if (errorCode == 0 && infoCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null && response.Projects.Count > 0)
                {
                    infoCache.SaveProjectInfo(this.CachedUserEmail, publicProjectID, response.Projects[0]);
                }
            }

            return result;
        }

        public string GetProjectUserPrivileges(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectUserPrivileges(out errorCode, userToken, publicProjectID);

            var infoCache = this.ProjectInfoCache;
            if (errorCode == 0 && infoCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null && response.UserPermissions.Count > 0)
                {
                    infoCache.SavePrivileges(this.CachedUserEmail, publicProjectID, response.UserPermissions[0]);
                }
            }

            return result;
        }

        public string GetProjectMembers(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectMembers(out errorCode, userToken, publicProjectID);

            var infoCache = this.ProjectInfoCache;
            if (errorCode == 0 && infoCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null)
                {
                    infoCache.SaveMembers(this.CachedUserEmail, publicProjectID, response.ProjectMembers);
                }
            }

            return result;
        }

        public string GetProjectSessions(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectSessions(out errorCode, userToken, publicProjectID);

            var infoCache = this.ProjectInfoCache;
            if (errorCode == 0 && infoCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null)
                {
                    infoCache.SaveSessions(this.CachedUserEmail, publicProjectID, response.Sessions);
                }
            }

            return result;
        }

        public string GetProjectUserAccessSettings(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectUserAccessSettings(out errorCode, userToken, publicProjectID);

            var infoCache = this.ProjectInfoCache;
            if (errorCode == 0 && infoCache != null)
            {
                var response = this.GetResponse(result);
                if (response != null)
                {
                    infoCache.SaveRestrictedUsers(this.CachedUserEmail, publicProjectID, response.UserAccessSettings);
                }
            }

            return result;
        }

        public int UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateProjectUserPermission(userToken, userEmail, publicProjectID, permissionType, permissionSetting);
        }

        public int UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateProjectGroupPermission(userToken, groupName, publicProjectID, permissionType, permissionSetting);
        }

        public string BeginS3AddSessionDocument(out int errorCode, string userToken, string publicSessionID, string fileName, string source, long size, int crc)
        {
            return this.wcfService.BeginS3AddSessionDocument(out errorCode, userToken, publicSessionID, fileName, source, size, crc);
        }

        public int ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.ConfirmS3AddSessionDocument(userToken, publicSessionID, documentID);
        }

        public int AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.AbortS3AddSessionDocument(userToken, publicSessionID, documentID);
        }

        public int UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status)
        {
            return this.wcfService.UpdateProjectUserAccess(userToken, userEmail, publicProjectID, status);
        }

        public int UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications)
        {
            return this.wcfService.UpdateProjectSettings(userToken, publicProjectID, accessControlMode, notifications);
        }

        public bool ProjectExists(out int errorCode, string userToken, string publicProjectID)
        {
            return this.wcfService.ProjectExists(out errorCode, userToken, publicProjectID);
        }

        public bool SessionExists(out int errorCode, string userToken, string publicSessionID)
        {
            return this.wcfService.SessionExists(out errorCode, userToken, publicSessionID);
        }

        public string CleansePublicID(out int errorCode, string userToken, string publicID)
        {
            return this.wcfService.CleansePublicID(out errorCode, userToken, publicID);
        }

        public int InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage)
        {
            return this.wcfService.InviteToProject(userToken, publicProjectID, inviteeEmail, inviteMessage);
        }

        public int InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage)
        {
            return this.wcfService.InviteToSession(userToken, publicSessionID, emailList, inviteMessage);
        }

        public int CopyProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName)
        {
            return this.wcfService.CopyProjectFile(out errorCode, userToken, publicProjectID, projectItemID, destinationFolderID, newFileName);
        }

        public int MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName)
        {
            return this.wcfService.MoveProjectSubtree(userToken, publicProjectID, projectItemID, destinationFolderID, newItemName);
        }

        public string GetDocument3DViews(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.GetDocument3DViews(out errorCode, userToken, publicSessionID, documentID);
        }

        public string GetDocumentAnnotation3DViews(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef)
        {
            return this.wcfService.GetDocumentAnnotation3DViews(out errorCode, userToken, publicSessionID, documentID, annotationXRef);
        }

        public int Upload3DView(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob)
        {
            return this.wcfService.Upload3DView(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName, blob);
        }

        public byte[] Download3DView(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            return this.wcfService.Download3DView(out errorCode, userToken, publicSessionID, viewID);
        }

        public string Upload3DViewStart(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName)
        {
            return this.wcfService.Upload3DViewStart(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName);
        }

        public int Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey)
        {
            return this.wcfService.Upload3DViewChunk(userToken, publicSessionID, blob, uploadKey);
        }

        public int Upload3DViewFinalize(out int errorCode, string userToken, string publicSessionID, string uploadKey)
        {
            return this.wcfService.Upload3DViewFinalize(out errorCode, userToken, publicSessionID, uploadKey);
        }

        public int Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey)
        {
            return this.wcfService.Upload3DViewCancel(userToken, publicSessionID, uploadKey);
        }

        public string Download3DViewStart(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            return this.wcfService.Download3DViewStart(out errorCode, userToken, publicSessionID, viewID);
        }

        public byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            return this.wcfService.Download3DViewChunk(userToken, publicSessionID, viewID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }

        public int Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey)
        {
            return this.wcfService.Download3DViewFinalize(userToken, publicSessionID, viewID, downloadKey);
        }

        public string GetErrorMessage(out int errorCode, string userToken, int errorCodeToTranslate)
        {
            return this.wcfService.GetErrorMessage(out errorCode, userToken, errorCodeToTranslate);
        }

        public int FinalizeRollback(string userToken, string publicSessionID)
        {
            return this.wcfService.FinalizeRollback(userToken, publicSessionID);
        }

        public int LostPassword(string userEmail)
        {
            return this.wcfService.LostPassword(userEmail);
        }

        public int ChangePassword(string userEmail, string passwordOld, string passwordNew)
        {
            return this.wcfService.ChangePassword(userEmail, passwordOld, passwordNew);
        }

        public int UpdateAccount(string userToken, string defaultName, bool showEmail)
        {
            return this.wcfService.UpdateAccount(userToken, defaultName, showEmail);
        }

        public int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
        {
            return this.wcfService.CreateAccount(userEmail, userPassword, defaultName, showEmail, language);
        }

        public SessionData CreateSession(out int errorCode, string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, System.Nullable<int> sessionPermissions)
        {
            return this.wcfService.CreateSession(out errorCode, userToken, sessionName, emailNotifications, restrictAttendees, sessionVersion, sessionPermissions);
        }

        public SessionData UpdateSession(out int errorCode, string userToken, string publicSessionID, string sessionName, System.Nullable<bool> restrictAttendees, System.Nullable<bool> emailNotifications, System.Nullable<int> v1Permissions)
        {
            return this.wcfService.UpdateSession(out errorCode, userToken, publicSessionID, sessionName, restrictAttendees, emailNotifications, v1Permissions);
        }

        public int ExitSession(string userToken, string publicSessionID)
        {
            return this.wcfService.ExitSession(userToken, publicSessionID);
        }

        public int UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, System.Nullable<int> attendeeUserID, int attendeeAccess)
        {
            return this.wcfService.UpdateAttendeeAccess(userToken, publicSessionID, attendeeEmail, attendeeUserID, attendeeAccess);
        }

        public int FinalizeSession(string userToken, string publicSessionID)
        {
            return this.wcfService.FinalizeSession(userToken, publicSessionID);
        }

        public int SetStatus(string userToken, string publicSessionID, string statusMessage)
        {
            return this.wcfService.SetStatus(userToken, publicSessionID, statusMessage);
        }

        public int Chat(string userToken, string publicSessionID, CCommandsChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs)
        {
            return this.wcfService.Chat(userToken, publicSessionID, chatType, chatMessage, DocumentID, PagePosition, ThreeDPosition, markupIDs);
        }

        public int FollowMe(string userToken, string publicSessionID)
        {
            return this.wcfService.FollowMe(userToken, publicSessionID);
        }

        public int SendAlert(string userToken, int[] recipients, string[] groupNames, Mirilix.Studio.Data.AlertSubject[] subjects, string displayValue, string pagePosition, string publicSessionID)
        {
            return this.wcfService.SendAlert(userToken, recipients, groupNames, subjects, displayValue, pagePosition, publicSessionID);
        }

        public StudioServiceReference.AlertResponse[] GetAlerts(out int errorCode, string userToken)
        {
            return this.wcfService.GetAlerts(out errorCode, userToken);
        }

        public int DismissAlert(string userToken, int[] alertIDs)
        {
            return this.wcfService.DismissAlert(userToken, alertIDs);
        }

        public int MarkAlertRead(string userToken, int[] alertIDs)
        {
            return this.wcfService.MarkAlertRead(userToken, alertIDs);
        }

        public int MarkAlertUnread(string userToken, int[] alertIDs)
        {
            return this.wcfService.MarkAlertUnread(userToken, alertIDs);
        }

        public string GetDocumentSequences(out int errorCode, string userToken, int documentID)
        {
            return this.wcfService.GetDocumentSequences(out errorCode, userToken, documentID);
        }

        public int DeleteSequence(string userToken, int sequenceID)
        {
            return this.wcfService.DeleteSequence(userToken, sequenceID);
        }

        public int UploadSequence(out int errorCode, string userToken, string publicSessionID, int documentID, string xml, int sequenceID)
        {
            return this.wcfService.UploadSequence(out errorCode, userToken, publicSessionID, documentID, xml, sequenceID);
        }

        public GetIdentityResponse GetIdentity(out int errorCode, string userToken)
        {
            return this.wcfService.GetIdentity(out errorCode, userToken);
        }

        public bool AccountExists(out int errorCode, string userToken, string userEmail)
        {
            return this.wcfService.AccountExists(out errorCode, userToken, userEmail);
        }

        public int DeleteMarkupResource(string userToken, int markupResourceID)
        {
            return this.wcfService.DeleteMarkupResource(userToken, markupResourceID);
        }

        public int UploadMarkupResource(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID)
        {
            return this.wcfService.UploadMarkupResource(out errorCode, userToken, publicSessionID, documentID, markupID, blob, size, CRC, name, markupResourceID);
        }

        public string UploadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID)
        {
            return this.wcfService.UploadMarkupResourceStart(out errorCode, userToken, publicSessionID, documentID, markupID, size, CRC, name, markupResourceID);
        }

        public int UploadMarkupResourceChunk(byte[] blob, string key)
        {
            return this.wcfService.UploadMarkupResourceChunk(blob, key);
        }

        public int UploadMarkupResourceFinalize(out int errorCode, string key)
        {
            return this.wcfService.UploadMarkupResourceFinalize(out errorCode, key);
        }

        public int UploadMarkupResourceCancel(string key)
        {
            return this.wcfService.UploadMarkupResourceCancel(key);
        }

        public byte[] DownloadMarkupResource(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            return this.wcfService.DownloadMarkupResource(out errorCode, userToken, publicSessionID, markupID, markupResourceID);
        }

        public string DownloadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            return this.wcfService.DownloadMarkupResourceStart(out errorCode, userToken, publicSessionID, markupID, markupResourceID);
        }

        public byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            return this.wcfService.DownloadMarkupResourceChunk(key, chunkSize, ref position, out errorCode);
        }

        public int DownloadMarkupResourceFinalize(string key)
        {
            return this.wcfService.DownloadMarkupResourceFinalize(key);
        }

        public int UpdateMarkupPopup(string userToken, int markupID, string markupPopup)
        {
            return this.wcfService.UpdateMarkupPopup(userToken, markupID, markupPopup);
        }

        public string MoveMarkup(out int errorCode, int markupID, int afterMarkupID)
        {
            return this.wcfService.MoveMarkup(out errorCode, markupID, afterMarkupID);
        }

        public string MoveMarkupWeb(out int errorCode, string userToken, int markupID, int afterMarkupID)
        {
            return this.wcfService.MoveMarkupWeb(out errorCode, userToken, markupID, afterMarkupID);
        }

        public string GetMarkupResources(out int errorCode, string userToken, int markupID)
        {
            return this.wcfService.GetMarkupResources(out errorCode, userToken, markupID);
        }

        public int DeleteMarkup(string userToken, int markupID)
        {
            return this.wcfService.DeleteMarkup(userToken, markupID);
        }

        public int UploadMarkup(out double sortKey, out int errorCode, string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType)
        {
            return this.wcfService.UploadMarkup(out sortKey, out errorCode, userToken, publicSessionID, documentID, blob, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);
        }

        public string UploadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, System.Nullable<double> providedSortKey, string iconType)
        {
            return this.wcfService.UploadMarkupStart(out errorCode, userToken, publicSessionID, documentID, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);
        }

        public int UploadMarkupChunk(byte[] blob, string key)
        {
            return this.wcfService.UploadMarkupChunk(blob, key);
        }

        public int UploadMarkupFinalize(out double sortKey, out int errorCode, string key)
        {
            return this.wcfService.UploadMarkupFinalize(out sortKey, out errorCode, key);
        }

        public int UploadMarkupCancel(string key)
        {
            return this.wcfService.UploadMarkupCancel(key);
        }

        public byte[] DownloadMarkup(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            return this.wcfService.DownloadMarkup(out errorCode, userToken, publicSessionID, documentID, markupID);
        }

        public string DownloadMarkupPage(out int errorCode, string userToken, string publicSessionID, int documentID, int fromID, System.Nullable<int> count)
        {
            return this.wcfService.DownloadMarkupPage(out errorCode, userToken, publicSessionID, documentID, fromID, count);
        }

        public string DownloadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            return this.wcfService.DownloadMarkupStart(out errorCode, userToken, publicSessionID, documentID, markupID);
        }

        public byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            return this.wcfService.DownloadMarkupChunk(key, chunkSize, ref position, out errorCode);
        }

        public int DownloadMarkupFinalize(string key)
        {
            return this.wcfService.DownloadMarkupFinalize(key);
        }

        public string GetDocumentMarkups(out int errorCode, string userToken, int documentID)
        {
            return this.wcfService.GetDocumentMarkups(out errorCode, userToken, documentID);
        }

        public int DeleteSession(out int errorCode, string userToken, string meetingID)
        {
            return this.wcfService.DeleteSession(out errorCode, userToken, meetingID);
        }

        public int ForgetSession(string userToken, string publicSessionID)
        {
            return this.wcfService.ForgetSession(userToken, publicSessionID);
        }

        public int ForgetProject(string userToken, string publicProjectID)
        {
            return this.wcfService.ForgetProject(userToken, publicProjectID);
        }

        public string GetSessionDocuments(out int errorCode, string userToken, string meetingID)
        {
            return this.wcfService.GetSessionDocuments(out errorCode, userToken, meetingID);
        }

        public string GetSessionDocumentInfo(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.GetSessionDocumentInfo(out errorCode, userToken, publicSessionID, documentID);
        }

        public string GetSessionChatHistory(out int errorCode, string userToken, string meetingID)
        {
            return this.wcfService.GetSessionChatHistory(out errorCode, userToken, meetingID);
        }

        public string GetSessionChatHistoryPage(out int errorCode, string userToken, string meetingID, System.Nullable<int> fromID, System.Nullable<int> count, System.Nullable<bool> desc)
        {
            return this.wcfService.GetSessionChatHistoryPage(out errorCode, userToken, meetingID, fromID, count, desc);
        }

        public string GetSessionAttendees(out int errorCode, string userToken, string meetingID)
        {
            return this.wcfService.GetSessionAttendees(out errorCode, userToken, meetingID);
        }

        public string GetSessionGroups(out int errorCode, string userToken, string publicSessionID)
        {
            return this.wcfService.GetSessionGroups(out errorCode, userToken, publicSessionID);
        }

        public string GetSessionUserPrivileges(out int errorCode, string userToken, string publicSessionID)
        {
            return this.wcfService.GetSessionUserPrivileges(out errorCode, userToken, publicSessionID);
        }

        public string GetSessionPermissions(out int errorCode, string userToken, string publicSessionID)
        {
            return this.wcfService.GetSessionPermissions(out errorCode, userToken, publicSessionID);
        }

        public int UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateSessionPermission(userToken, publicSessionID, permissionType, permissionSetting);
        }

        public int UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateSessionUserPermission(userToken, userEmail, publicSessionID, permissionType, permissionSetting);
        }

        public int UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateSessionGroupPermission(userToken, groupName, publicSessionID, permissionType, permissionSetting);
        }

        public int DeleteFileByName(string userToken, string publicSessionID, string fileName)
        {
            return this.wcfService.DeleteFileByName(userToken, publicSessionID, fileName);
        }

        public int DeleteFileByID(string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.DeleteFileByID(userToken, publicSessionID, documentID);
        }

        public string UploadFileStart(out int errorCode, string userToken, string publicSessionID, string fileName, string source, int size, string CRC, System.DateTime created)
        {
            return this.wcfService.UploadFileStart(out errorCode, userToken, publicSessionID, fileName, source, size, CRC, created);
        }

        public int UploadFileChunk(byte[] blob, string key)
        {
            return this.wcfService.UploadFileChunk(blob, key);
        }

        public string UploadFileFinalize(out int errorCode, string key)
        {
            return this.wcfService.UploadFileFinalize(out errorCode, key);
        }

        public int UploadFileCancel(string key)
        {
            return this.wcfService.UploadFileCancel(key);
        }

        public string UploadFile(out int errorCode, string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, System.DateTime created)
        {
            return this.wcfService.UploadFile(out errorCode, userToken, publicSessionID, blob, fileName, source, size, CRC, created);
        }

        public byte[] DownloadFile(out int errorCode, string userToken, int documentID)
        {
            return this.wcfService.DownloadFile(out errorCode, userToken, documentID);
        }

        public string DownloadFileStart(out int errorCode, string userToken, int documentID)
        {
            return this.wcfService.DownloadFileStart(out errorCode, userToken, documentID);
        }

        public byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            return this.wcfService.DownloadFileChunk(key, chunkSize, ref position, out errorCode);
        }

        public int DownloadFileFinalize(string key)
        {
            return this.wcfService.DownloadFileFinalize(key);
        }

        public string GetFileProperties(out int errorCode, string userToken, int documentID)
        {
            return this.wcfService.GetFileProperties(out errorCode, userToken, documentID);
        }

        public string GetSessionRestrictedUsers(out int errorCode, string userToken, string publicSessionID)
        {
            return this.wcfService.GetSessionRestrictedUsers(out errorCode, userToken, publicSessionID);
        }

        public string GetVersion()
        {
            return this.wcfService.GetVersion();
        }

        public int CreateGroup(string userToken, string groupName)
        {
            return this.wcfService.CreateGroup(userToken, groupName);
        }

        public int UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember)
        {
            return this.wcfService.UpdateGroupMembership(userToken, groupName, memberEmail, isGroupMember);
        }

        public int RenameGroup(string userToken, string oldName, string newName)
        {
            return this.wcfService.RenameGroup(userToken, oldName, newName);
        }

        public int DeleteGroup(string userToken, string groupname)
        {
            return this.wcfService.DeleteGroup(userToken, groupname);
        }

        public string GetGroupMembers(out int errorCode, string userToken, string groupName)
        {
            return this.wcfService.GetGroupMembers(out errorCode, userToken, groupName);
        }

        public string GetProjectGroupMembers(out int errorCode, string userToken, string publicProjectID, string groupName)
        {
            return this.wcfService.GetProjectGroupMembers(out errorCode, userToken, publicProjectID, groupName);
        }

        public string GetSessionGroupMembers(out int errorCode, string userToken, string publicSessionID, string groupName)
        {
            return this.wcfService.GetSessionGroupMembers(out errorCode, userToken, publicSessionID, groupName);
        }

        public string GetGroups(out int errorCode, string userToken)
        {
            return this.wcfService.GetGroups(out errorCode, userToken);
        }

        public string CreateProject(out int errorCode, string userToken, string projectName, int accessControlMode, bool notifications, int version)
        {
            return this.wcfService.CreateProject(out errorCode, userToken, projectName, accessControlMode, notifications, version);
        }

        public int CreateProjectFolder(out int errorCode, string userToken, string publicProjectID, int parentFolderID, string folderName, string comment)
        {
            return this.wcfService.CreateProjectFolder(out errorCode, userToken, publicProjectID, parentFolderID, folderName, comment);
        }

        public int UploadProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment)
        {
            return this.wcfService.UploadProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, blob, fileName, CRC, comment);
        }

        public string UploadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment)
        {
            return this.wcfService.UploadProjectFileStart(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, CRC, comment);
        }

        public int UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey)
        {
            return this.wcfService.UploadProjectFileChunk(userToken, publicProjectID, blob, uploadKey);
        }

        public int UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey)
        {
            return this.wcfService.UploadProjectFileCancel(userToken, publicProjectID, uploadKey);
        }

        public int UploadProjectFileFinalize(out int errorCode, string userToken, string publicProjectID, string uploadKey)
        {
            return this.wcfService.UploadProjectFileFinalize(out errorCode, userToken, publicProjectID, uploadKey);
        }

        public int CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.CheckoutProjectItem(userToken, publicProjectID, projectItemID);
        }

        public int UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.UndoProjectItemCheckout(userToken, publicProjectID, projectItemID);
        }

        public int CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment)
        {
            return this.wcfService.CheckinProjectItem(userToken, publicProjectID, projectItemID, blob, crc, comment);
        }

        public string CheckinProjectItemStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int crc, string comment)
        {
            return this.wcfService.CheckinProjectItemStart(out errorCode, userToken, publicProjectID, projectItemID, crc, comment);
        }

        public int CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey)
        {
            return this.wcfService.CheckinProjectItemChunk(userToken, publicProjectID, projectItemID, blob, uploadKey);
        }

        public int CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey)
        {
            return this.wcfService.CheckinProjectItemCancel(userToken, publicProjectID, projectItemID, uploadKey);
        }

        public int CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey)
        {
            return this.wcfService.CheckinProjectItemFinalize(userToken, publicProjectID, projectItemID, uploadKey);
        }

        public int CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment)
        {
            return this.wcfService.CheckinProjectItemFromSession(userToken, publicProjectID, projectItemID, blob, crc, comment);
        }

        public string ListProjectFolderContents(out int errorCode, string userToken, string publicProjectID, int folderItemID, bool recursive)
        {
            return this.wcfService.ListProjectFolderContents(out errorCode, userToken, publicProjectID, folderItemID, recursive);
        }

        public string GetProjectsOwned(out int errorCode, string userToken)
        {
            return this.wcfService.GetProjectsOwned(out errorCode, userToken);
        }

        public string GetProjectItemInfo(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.GetProjectItemInfo(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public string GetProjectStatistics(out int errorCode, string userToken, string publicProjectID)
        {
            return this.wcfService.GetProjectStatistics(out errorCode, userToken, publicProjectID);
        }

        public byte[] DownloadProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.DownloadProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public string DownloadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.DownloadProjectFileStart(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            return this.wcfService.DownloadProjectFileChunk(userToken, publicProjectID, projectItemID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }

        public int DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey)
        {
            return this.wcfService.DownloadProjectFileFinalize(userToken, publicProjectID, projectItemID, downloadKey);
        }

        public byte[] DownloadProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            return this.wcfService.DownloadProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public string DownloadProjectFileVersionStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            return this.wcfService.DownloadProjectFileVersionStart(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            return this.wcfService.DownloadProjectFileVersionChunk(userToken, publicProjectID, projectItemID, revisionID, downloadKey, chunkSize, ref chunkPosition, out errorCode);
        }

        public int DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey)
        {
            return this.wcfService.DownloadProjectFileVersionFinalize(userToken, publicProjectID, projectItemID, revisionID, downloadKey);
        }

        public int RenameProject(string userToken, string publicProjectID, string newName)
        {
            return this.wcfService.RenameProject(userToken, publicProjectID, newName);
        }

        public int RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName)
        {
            return this.wcfService.RenameProjectItem(userToken, publicProjectID, projectItemID, newName);
        }

        public int DeleteProject(string userToken, string publicProjectID)
        {
            return this.wcfService.DeleteProject(userToken, publicProjectID);
        }

        public int DeleteProjectItem(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.DeleteProjectItem(userToken, publicProjectID, projectItemID);
        }

        public int JoinProject(string userToken, string publicProjectID)
        {
            return this.wcfService.JoinProject(userToken, publicProjectID);
        }

        public string BeginS3AddProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size)
        {
            return this.wcfService.BeginS3AddProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, crc, size);
        }

        public int ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment)
        {
            return this.wcfService.ConfirmS3AddProjectFile(userToken, publicProjectID, projectItemID, comment);
        }

        public int AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.AbortS3AddProjectFile(userToken, publicProjectID, projectItemID);
        }

        public string BeginS3CheckinProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.BeginS3CheckinProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public int ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment)
        {
            return this.wcfService.ConfirmS3CheckinProjectFile(userToken, publicProjectID, projectItemID, crc, size, comment);
        }

        public int AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.AbortS3CheckinProjectFile(userToken, publicProjectID, projectItemID);
        }

        public string BeginS3CheckinProjectFileFromSession(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.BeginS3CheckinProjectFileFromSession(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public int ConfirmS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment)
        {
            return this.wcfService.ConfirmS3CheckinProjectFileFromSession(userToken, publicProjectID, projectItemID, crc, size, comment);
        }

        public int AbortS3CheckinProjectFileFromSession(string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.AbortS3CheckinProjectFileFromSession(userToken, publicProjectID, projectItemID);
        }

        public string DownloadS3ProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.DownloadS3ProjectFile(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public string DownloadS3ProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            return this.wcfService.DownloadS3ProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public int RestoreProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            return this.wcfService.RestoreProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public string GetProjectsJoined(out int errorCode, string userToken)
        {
            return this.wcfService.GetProjectsJoined(out errorCode, userToken);
        }

        public string GetProjectItemHistory(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            return this.wcfService.GetProjectItemHistory(out errorCode, userToken, publicProjectID, projectItemID);
        }

        public int LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID)
        {
            return this.wcfService.LinkSessionToProject(userToken, publicSessionID, publicProjectID);
        }

        public string CheckoutProjectFileToSession(out int errorCode, string userToken, string publicProjectID, int projectItemID, string publicSessionID)
        {
            return this.wcfService.CheckoutProjectFileToSession(out errorCode, userToken, publicProjectID, projectItemID, publicSessionID);
        }

        public string DownloadS3SessionDocument(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            return this.wcfService.DownloadS3SessionDocument(out errorCode, userToken, publicSessionID, documentID);
        }

        public int GetProjectItemIDFromPath(out int errorCode, string userToken, string publicProjectID, string projectItemPath)
        {
            return this.wcfService.GetProjectItemIDFromPath(out errorCode, userToken, publicProjectID, projectItemPath);
        }

        public string GetProjectGroups(out int errorCode, string userToken, string publicProjectID)
        {
            return this.wcfService.GetProjectGroups(out errorCode, userToken, publicProjectID);
        }

        public string GetProjectPermissions(out int errorCode, string userToken, string publicProjectID)
        {
            return this.wcfService.GetProjectPermissions(out errorCode, userToken, publicProjectID);
        }

        public int UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting)
        {
            return this.wcfService.UpdateProjectPermission(userToken, publicProjectID, permissionType, permissionSetting);
        }
    }
}
