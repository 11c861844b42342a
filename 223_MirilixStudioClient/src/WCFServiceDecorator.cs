/**
* This class decorates the original DataServiceClient (WCF class);
* it forwards every call and saves selected responses to the cache.
*/
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Iterators;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.Serialization;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Stands in for the raw service under both IStudioDataService and IDataService, so callers can
    /// use it without knowing about the cache. Nearly every public method hands its arguments to
    /// wcfService unchanged and returns what comes back. A small set of read methods also parse the
    /// XML reply with GetResponse and write it to wcfCache, and only when the service's error code
    /// is 0. Every cache write is keyed by CachedUserEmail, which GetUserToken sets, so sign-in has
    /// to run before these calls for entries to land under the right user.
    /// </summary>
    public class WCFServiceDecorator : IStudioDataService, IDataService
    {
        /// <summary>
        /// Inner service that every forwarding method calls. Abort reaches it only when it is a
        /// DataServiceClient.
        /// </summary>
        private readonly IDataService wcfService;
        /// <summary>
        /// Cache updated after selected successful calls. Writes use CachedUserEmail as the user
        /// key, except that ClearCredentials in GetUserToken uses the typed userName.
        /// </summary>
        private readonly IStudioCacheService wcfCache;
        /// <summary>
        /// Shared state that links sign-in to caching: GetUserToken writes its Email and
        /// CachedUserEmail reads it back on every access.
        /// </summary>
        private readonly ICredentialsProvider credentialsProvider;
        /// <summary>
        /// Maps an identity's EmailAddressKey to its email address. GetUserToken adds a pair only
        /// when the key is non-empty and not already present.
        /// </summary>
        private readonly ISidToEmailMappingService emailMap;
        private readonly IHostnameProvider hostnameProvider;
        /// <summary>
        /// Fixed set of features that IsSupported reports as available. Nothing in this class adds
        /// or removes entries, so any Feature missing from this list reports unsupported.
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

        /// <summary>
        /// Stores the dependencies exactly as given, with no null checks. A null dependency
        /// surfaces only when a method first dereferences it; for wcfCache that can happen inside
        /// an otherwise successful call.
        /// </summary>
        public WCFServiceDecorator(
            IDataService wcfService,
            IStudioCacheService wcfCache,
            ICredentialsProvider credentialsProvider,
            ISidToEmailMappingService emailMap,
            IHostnameProvider hostnameProvider)
        {
            this.hostnameProvider = hostnameProvider;

            this.wcfService = wcfService;
            this.wcfCache = wcfCache;
            this.credentialsProvider = credentialsProvider;
            this.emailMap = emailMap;
        }

        /// <summary>
        /// Only a DataServiceClient can be aborted. For any other IDataService implementation this
        /// does nothing, so Abort cannot stop a call in progress on such a substitute.
        /// </summary>
        public void Abort()
        {
            if (wcfService is DataServiceClient)
            {
                (wcfService as DataServiceClient).Abort();
            }
        }

        /// <summary>
        /// Read fresh from the credentials provider on every access, so an email written by
        /// GetUserToken applies to the very next cache write without any refresh step. Before
        /// sign-in it returns whatever the provider already held.
        /// </summary>
        public string CachedUserEmail
        {
            get
            {
                return this.credentialsProvider.Email;
            }
        }

        /// <summary>
        /// Answers from the local Features list only and never asks the server. A feature the
        /// server offers but the list omits still returns false.
        /// </summary>
        public bool IsSupported(Feature feature)
        {
            return Features.Contains(feature);
        }

        /// <summary>
        /// Single parse step shared by every caching method. It turns the service's XML string into
        /// a MirilixCollaborationResponse, whose lists (Projects, Sessions, ProjectFolders,
        /// ProjectFiles and so on) are what get saved to wcfCache.
        /// </summary>
        private MirilixCollaborationResponse GetResponse(string xml)
        {
            return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
        }

        /// <summary>
        /// The int result and errorCode come straight from the service. The new copy is not added
        /// to the cache; within this class it is cached only when a later ListProjectFolderContents
        /// of the destination folder returns it.
        /// </summary>
        public int CopyProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName)
        {
            int result = this.wcfService.CopyProjectFile(out errorCode, userToken, publicProjectID, projectItemID, destinationFolderID, newFileName);
            
            return result;
        }

        /// <summary>
        /// Success shows only in the returned int, because this call has no errorCode out. The
        /// cache is not updated, so cached parent links and child-ID lists still describe the old
        /// location until the affected folders are listed again.
        /// </summary>
        public int MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName)
        {
            int result = this.wcfService.MoveProjectSubtree(userToken, publicProjectID, projectItemID, destinationFolderID, newItemName);

            return result;
        }

        /// <summary>
        /// Read-only pass-through. The XML string is returned raw and is neither parsed nor cached.
        /// </summary>
        public string GetDocument3DViews(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            string result = this.wcfService.GetDocument3DViews(out errorCode, userToken, publicSessionID, documentID);

            return result;
        }

        /// <summary>
        /// Same as GetDocument3DViews but narrowed to one annotation by annotationXRef; the reply
        /// is also returned raw and uncached.
        /// </summary>
        public string GetDocumentAnnotation3DViews(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef)
        {
            string result = this.wcfService.GetDocumentAnnotation3DViews(out errorCode, userToken, publicSessionID, documentID, annotationXRef);

            return result;
        }

        /// <summary>
        /// One-shot form that sends the whole blob in a single call, in contrast to the
        /// Upload3DViewStart, Upload3DViewChunk and Upload3DViewFinalize sequence.
        /// </summary>
        public int Upload3DView(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob)
        {
            int result = this.wcfService.Upload3DView(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName, blob);

            return result;
        }
        
        /// <summary>
        /// One-shot form that returns the whole view as a byte array. The chunked form is
        /// Download3DViewStart, then Download3DViewChunk, then Download3DViewFinalize.
        /// </summary>
        public byte[] Download3DView(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            byte[] result = this.wcfService.Download3DView(out errorCode, userToken, publicSessionID, viewID);

            return result;
        }

        /// <summary>
        /// Opens the chunked upload. This class keeps no state between calls, so the caller must
        /// hold the uploadKey and pass it to each Upload3DViewChunk call and then to either
        /// Upload3DViewFinalize or Upload3DViewCancel.
        /// </summary>
        public string Upload3DViewStart(out int errorCode, string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName)
        {
            string result = this.wcfService.Upload3DViewStart(out errorCode, userToken, publicSessionID, documentID, annotationXRef, pageIndex, viewName);

            return result;
        }
        
        /// <summary>
        /// Sends one piece of the blob. Chunks reach the service in the order the caller makes
        /// these calls, since nothing here buffers or reorders them.
        /// </summary>
        public int Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey)
        {
            int result = this.wcfService.Upload3DViewChunk(userToken, publicSessionID, blob, uploadKey);

            return result;
        }

        /// <summary>
        /// Closes the chunked upload named by uploadKey. The service's errorCode and result are
        /// returned untouched.
        /// </summary>
        public int Upload3DViewFinalize(out int errorCode, string userToken, string publicSessionID, string uploadKey)
        {
            int result = this.wcfService.Upload3DViewFinalize(out errorCode, userToken, publicSessionID, uploadKey);

            return result;
        }
        
        /// <summary>
        /// Drops the chunked upload named by uploadKey. Only an int result comes back; there is no
        /// errorCode out.
        /// </summary>
        public int Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey)
        {
            int result = this.wcfService.Upload3DViewCancel(userToken, publicSessionID, uploadKey);

            return result;
        }
        
        /// <summary>
        /// Opens a chunked download of viewID. The caller keeps both the download key and the read
        /// position, because this class stores neither.
        /// </summary>
        public string Download3DViewStart(out int errorCode, string userToken, string publicSessionID, int viewID)
        {
            string result = this.wcfService.Download3DViewStart(out errorCode, userToken, publicSessionID, viewID);

            return result;
        }
        
        /// <summary>
        /// chunkPosition is handed to the service by ref, so any position the service writes back
        /// lands directly in the caller's variable. A download loop passes the same variable on
        /// each call and relies on the service to advance it.
        /// </summary>
        public byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            byte[] result = this.wcfService.Download3DViewChunk(userToken, publicSessionID, viewID, downloadKey, chunkSize, ref chunkPosition, out errorCode);

            return result;
        }
        
        /// <summary>
        /// Ends the chunked download identified by viewID and downloadKey. Only the int result
        /// reports whether it succeeded.
        /// </summary>
        public int Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey)
        {
            int result = this.wcfService.Download3DViewFinalize(userToken, publicSessionID, viewID, downloadKey);

            return result;
        }

        /// <summary>
        /// Collaboration.GetAccountInfo
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetAccountInfo(out int errorCode, string userToken)
        {
            // The service is called first. The XML reply is parsed and cached only when errorCode
            // is 0; on any other code it is returned untouched.
            string result = this.wcfService.GetAccountInfo(out errorCode, userToken);

            if (errorCode == 0)
            {
                var response = this.GetResponse(result);
                // Only the first AccountInfos entry is cached, under the current CachedUserEmail.
                // If the reply has no entries, indexing throws after the service call has already
                // succeeded, so the caller gets the exception instead of the result.
                this.wcfCache.Save(this.CachedUserEmail, response.AccountInfos[0]);
            }

            return result;
        }

        /// <summary>
        /// Util.GetError
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="errorCodeToTranslate"></param>
        /// <returns></returns>
        public string GetErrorMessage(out int errorCode, string userToken, int errorCodeToTranslate)
        {
            // errorCode is the service's status for this lookup call. errorCodeToTranslate is only
            // an input and is not compared with it here.
            string result = this.wcfService.GetErrorMessage(out errorCode, userToken, errorCodeToTranslate);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileStart
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <returns></returns>
        public string DownloadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            // First step of the chunked project-file download. The caller supplies downloadKey to
            // the DownloadProjectFileChunk and DownloadProjectFileFinalize calls that follow;
            // nothing is cached.
            string result = this.wcfService.DownloadProjectFileStart(out errorCode, userToken, publicProjectID, projectItemID);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileChunk
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="downloadKey"></param>
        /// <param name="chunkSize"></param>
        /// <param name="chunkPosition"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            // chunkPosition passes through by ref, so the position the service writes back is
            // exactly what the caller's loop sees on its next call.
            byte[] result = this.wcfService.DownloadProjectFileChunk(userToken, publicProjectID, projectItemID, downloadKey, chunkSize, ref chunkPosition, out errorCode);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileFinalize
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="downloadKey"></param>
        /// <returns></returns>
        public int DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey)
        {
            // Ends the chunked download for this projectItemID and downloadKey. The int result is
            // the only status returned.
            int result = this.wcfService.DownloadProjectFileFinalize(userToken, publicProjectID, projectItemID, downloadKey);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileVersionStart
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="revisionID"></param>
        /// <returns></returns>
        public string DownloadProjectFileVersionStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            // Same chunked shape as DownloadProjectFileStart but tied to revisionID. The Chunk and
            // Finalize calls take revisionID again, so the caller repeats it there.
            string result = this.wcfService.DownloadProjectFileVersionStart(out errorCode, userToken, publicProjectID, projectItemID, revisionID);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileVersionChunk
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="revisionID"></param>
        /// <param name="downloadKey"></param>
        /// <param name="chunkSize"></param>
        /// <param name="chunkPosition"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            // Like DownloadProjectFileChunk, with chunkPosition shared by ref between the caller
            // and the service and revisionID forwarded on every chunk.
            byte[] result = this.wcfService.DownloadProjectFileVersionChunk(userToken, publicProjectID, projectItemID, revisionID, downloadKey, chunkSize, ref chunkPosition, out errorCode);

            return result;
        }

        /// <summary>
        /// Collaboration.DownloadProjectFileVersionFinalize
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="revisionID"></param>
        /// <param name="downloadKey"></param>
        /// <returns></returns>
        public int DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey)
        {
            // Closes the versioned download. The int result comes straight from the service.
            int result = this.wcfService.DownloadProjectFileVersionFinalize(userToken, publicProjectID, projectItemID, revisionID, downloadKey);

            return result;
        }

        /// <summary>
        /// Collaboration.RenameProject
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public int RenameProject(string userToken, string publicProjectID, string newName)
        {
            // The cache is not updated even on success. Within this class, a cached Project takes
            // the new name only when GetProjectInfo or GetProjectsJoined saves it again.
            int result = this.wcfService.RenameProject(userToken, publicProjectID, newName);
            
            return result;
        }
        
        /// <summary>
        /// Collaboration.RenameProjectItem
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public int RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName)
        {
            // Leaves the cached folder or file as it was. ListProjectFolderContents or
            // GetProjectItemInfo re-saves it with the new name.
            int result = this.wcfService.RenameProjectItem(userToken, publicProjectID, projectItemID, newName);
            
            return result;
        }
        
        /// <summary>
        /// Collaboration.DeleteProject
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public int DeleteProject(string userToken, string publicProjectID)
        {
            // Unlike DeleteProjectItem, a successful delete here makes no cache call.
            int result = this.wcfService.DeleteProject(userToken, publicProjectID);

            return result;
        }

        /// <summary>
        /// Collaboration.DeleteProjectItem
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <returns></returns>
        public int DeleteProjectItem(string userToken, string publicProjectID, int projectItemID)
        {
            // This call has no errorCode out, so success is judged from the returned int alone.
            int result = this.wcfService.DeleteProjectItem(userToken, publicProjectID, projectItemID);

            if (result == 0)
            {
                // Runs only when the result is 0, so a failed delete leaves the cached item in
                // place. The item is removed for the current user within publicProjectID.
                this.wcfCache.DeleteProjectItem(this.CachedUserEmail, publicProjectID, projectItemID);
            }

            return result;
        }

        /// <summary>
        /// Collaboration.JoinProject
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public int JoinProject(string userToken, string publicProjectID)
        {
            // Success is judged by a 0 return value; any other value leaves the cache untouched.
            int result = this.wcfService.JoinProject(userToken, publicProjectID);

            if (result == 0)
            {
                // Two cache steps in this order: first the project is added to the user's joined
                // list, then the cache's own JoinProject runs for the same user and project.
                this.wcfCache.AddJoinedProject(this.CachedUserEmail, publicProjectID);
                this.wcfCache.JoinProject(this.CachedUserEmail, publicProjectID);
            }

            return result;
        }

        /// <summary>
        /// First of the Begin, Confirm and Abort calls for adding a project file. crc and size are
        /// forwarded as given; they are neither computed nor checked here.
        /// </summary>
        public string BeginS3AddProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size)
        {
            string result = this.wcfService.BeginS3AddProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, crc, size);

            return result;
        }

        /// <summary>
        /// Completes an add begun with BeginS3AddProjectFile for projectItemID. The new file is not
        /// cached here and appears in the cache only after a folder listing saves it.
        /// </summary>
        public int ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment)
        {
            int result = this.wcfService.ConfirmS3AddProjectFile(userToken, publicProjectID, projectItemID, comment);

            return result;
        }

        /// <summary>
        /// Cancels a pending add for projectItemID. Nothing was cached when the add began, so there
        /// is nothing to undo in the cache.
        /// </summary>
        public int AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID)
        {
            int result = this.wcfService.AbortS3AddProjectFile(userToken, publicProjectID, projectItemID);

            return result;
        }

        /// <summary>
        /// Starts a check-in of an existing projectItemID. Unlike the add path, crc and size are
        /// supplied later to ConfirmS3CheckinProjectFile instead of here.
        /// </summary>
        public string BeginS3CheckinProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            string result = this.wcfService.BeginS3CheckinProjectFile(out errorCode, userToken, publicProjectID, projectItemID);

            return result;
        }

        /// <summary>
        /// Carries the crc, size and comment for a check-in begun earlier. The cached ProjectFile
        /// is not refreshed.
        /// </summary>
        public int ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment)
        {
            int result = this.wcfService.ConfirmS3CheckinProjectFile(userToken, publicProjectID, projectItemID, crc, size, comment);

            return result;
        }

        /// <summary>
        /// Cancels a check-in started with BeginS3CheckinProjectFile. Only the int result reports
        /// the outcome.
        /// </summary>
        public int AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID)
        {
            int result = this.wcfService.AbortS3CheckinProjectFile(userToken, publicProjectID, projectItemID);

            return result;
        }

        public string DownloadS3ProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            // Returns the service's string untouched. No file bytes pass through this class on
            // this path, since the return type is a string.
            string result = this.wcfService.DownloadS3ProjectFile(out errorCode, userToken, publicProjectID, projectItemID);

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectsJoined
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public string GetProjectsJoined(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetProjectsJoined(out errorCode, userToken);

            if (errorCode == 0)
            {
                // On success, the reply's whole Projects list is cached for the current user, with
                // no project ID in the key.
                var mirilixResponse = this.GetResponse(result);
                this.wcfCache.Save(this.CachedUserEmail, mirilixResponse.Projects);
            }

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectItemHistory
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <param name="projectItemID"></param>
        /// <returns></returns>
        public string GetProjectItemHistory(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            // Revision history comes back as raw XML and is not cached.
            string result = this.wcfService.GetProjectItemHistory(out errorCode, userToken, publicProjectID, projectItemID);

            return result;
        }

        public int LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID)
        {
            // The cached session list for publicProjectID is not updated here. GetProjectSessions
            // refreshes it on its next successful call.
            int result = this.wcfService.LinkSessionToProject(userToken, publicSessionID, publicProjectID);

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectSessions
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectSessions(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectSessions(out errorCode, userToken, publicProjectID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // Sessions are cached per project, keyed by both the current user and
                // publicProjectID, so the same session list is not shared across projects.
                this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.Sessions);
            }

            return result;
        }

        /// <summary>
        /// Checkout state in the cache is not changed. Within this class, the ProjectFile is
        /// re-saved only through GetProjectItemInfo or ListProjectFolderContents.
        /// </summary>
        public string CheckoutProjectFileToSession(out int errorCode, string userToken, string publicProjectID, int projectItemID, string publicSessionID)
        {
            string result = this.wcfService.CheckoutProjectFileToSession(out errorCode, userToken, publicProjectID, projectItemID, publicSessionID);

            return result;
        }

        public string DownloadS3SessionDocument(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            // Pass-through for a session document; the string result is not parsed or cached.
            string result = this.wcfService.DownloadS3SessionDocument(out errorCode, userToken, publicSessionID, documentID);

            return result;
        }

        public int GetProjectItemIDFromPath(out int errorCode, string userToken, string publicProjectID, string projectItemPath)
        {
            // The service, not this class, resolves projectItemPath to an ID. The int is returned
            // whatever errorCode says, so the caller checks errorCode before trusting it.
            int result = this.wcfService.GetProjectItemIDFromPath(out errorCode, userToken, publicProjectID, projectItemPath);

            return result;
        }

        public string GetProjectGroups(out int errorCode, string userToken, string publicProjectID)
        {
            // Project groups are returned as raw XML and are not cached.
            string result = this.wcfService.GetProjectGroups(out errorCode, userToken, publicProjectID);

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectUserPrivileges
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectUserPrivileges(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectUserPrivileges(out errorCode, userToken, publicProjectID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // Only the first UserPermissions entry is cached, keyed by user and project. An
                // empty list makes the index throw after the service call has already succeeded.
                this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.UserPermissions[0]);
            }

            return result;
        }

        public string GetProjectPermissions(out int errorCode, string userToken, string publicProjectID)
        {
            // Project-wide permissions are returned raw. Of the permission reads, only
            // GetProjectUserPrivileges writes to the cache.
            string result = this.wcfService.GetProjectPermissions(out errorCode, userToken, publicProjectID);

            return result;
        }

        public int UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting)
        {
            // permissionType and permissionSetting are plain ints passed through unchanged. Cached
            // privileges are not refreshed after a change.
            int result = this.wcfService.UpdateProjectPermission(userToken, publicProjectID, permissionType, permissionSetting);

            return result;
        }

        public int UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting)
        {
            // Same as UpdateProjectPermission but for the single account named by userEmail.
            int result = this.wcfService.UpdateProjectUserPermission(userToken, userEmail, publicProjectID, permissionType, permissionSetting);

            return result;
        }

        public int UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting)
        {
            // Same as UpdateProjectPermission but for the group named by groupName.
            int result = this.wcfService.UpdateProjectGroupPermission(userToken, groupName, publicProjectID, permissionType, permissionSetting);

            return result;
        }

        public string BeginS3AddSessionDocument(out int errorCode, string userToken, string publicSessionID, string fileName, string source, long size, int crc)
        {
            // The parameter order is size then crc, the reverse of BeginS3AddProjectFile. Both are
            // forwarded in the order written.
            string result = this.wcfService.BeginS3AddSessionDocument(out errorCode, userToken, publicSessionID, fileName, source, size, crc);

            return result;
        }

        public int ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID)
        {
            // Completes a session-document add for documentID. Session documents are never cached
            // in this class.
            int result = this.wcfService.ConfirmS3AddSessionDocument(userToken, publicSessionID, documentID);

            return result;
        }

        public int AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID)
        {
            // Cancels the pending session-document add for documentID.
            int result = this.wcfService.AbortS3AddSessionDocument(userToken, publicSessionID, documentID);

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectMembers
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectMembers(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectMembers(out errorCode, userToken, publicProjectID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // On success, the ProjectMembers list is cached for the current user under
                // publicProjectID.
                this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.ProjectMembers);
            }

            return result;
        }

        public int UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status)
        {
            // status is a plain int passed through. Cached access settings from
            // GetProjectUserAccessSettings are not refreshed.
            int result = this.wcfService.UpdateProjectUserAccess(userToken, userEmail, publicProjectID, status);

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectUserAccessSettings
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectUserAccessSettings(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectUserAccessSettings(out errorCode, userToken, publicProjectID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // On success, UserAccessSettings is cached per user and project; a failed call
                // leaves any earlier cached settings as they were.
                this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.UserAccessSettings);
            }

            return result;
        }

        public int UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications)
        {
            // accessControlMode and notifications go straight to the service. The cached Project
            // is left unchanged.
            int result = this.wcfService.UpdateProjectSettings(userToken, publicProjectID, accessControlMode, notifications);
            return result;
        }

        /// <summary>
        /// Collaboration.ProjectExists
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public bool ProjectExists(out int errorCode, string userToken, string publicProjectID)
        {
            // The bool and errorCode reach the caller separately, exactly as the service set them;
            // this class does not combine them.
            bool result = this.wcfService.ProjectExists(out errorCode, userToken, publicProjectID);

            return result;
        }

        /// <summary>
        /// Collaboration.SessionExists
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicSessionID"></param>
        /// <returns></returns>
        public bool SessionExists(out int errorCode, string userToken, string publicSessionID)
        {
            // Same contract as ProjectExists, applied to a session ID.
            bool result = this.wcfService.SessionExists(out errorCode, userToken, publicSessionID);

            return result;
        }

        public string CleansePublicID(out int errorCode, string userToken, string publicID)
        {
            // Any normalizing of publicID happens in the service. The returned string is passed
            // back unchanged.
            string result = this.wcfService.CleansePublicID(out errorCode, userToken, publicID);

            return result;
        }

        public int InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage)
        {
            // Sends one invitation per call to inviteeEmail. Project members in the cache are not
            // updated.
            int result = this.wcfService.InviteToProject(userToken, publicProjectID, inviteeEmail, inviteMessage);

            return result;
        }

        public int DeleteFileByName(string userToken, string publicSessionID, string fileName)
        {
            // Targets a session file by name. DeleteFileByID targets it by documentID instead.
            int result = this.wcfService.DeleteFileByName(userToken, publicSessionID, fileName);

            return result;
        }

        public int DeleteFileByID(string userToken, string publicSessionID, int documentID)
        {
            // Removes a session file by documentID. Session files have no cache entries here, so
            // nothing else changes.
            int result = this.wcfService.DeleteFileByID(userToken, publicSessionID, documentID);

            return result;
        }

        public string UploadFileStart(out int errorCode, string userToken, string publicSessionID, string fileName, string source, int size, string CRC, DateTime created)
        {
            // Opens a chunked session-file upload. size is an int and CRC a string here, matching
            // the service's signature.
            string result = this.wcfService.UploadFileStart(out errorCode, userToken, publicSessionID, fileName, source, size, CRC, created);

            return result;
        }

        public int UploadFileChunk(byte[] blob, string key)
        {
            // Carries no user token or session ID, only the blob and the key.
            int result = this.wcfService.UploadFileChunk(blob, key);

            return result;
        }

        public string UploadFileFinalize(out int errorCode, string key)
        {
            // Completes the chunked upload for key. Both the string result and errorCode come from
            // the service.
            string result = this.wcfService.UploadFileFinalize(out errorCode, key);

            return result;
        }

        public int UploadFileCancel(string key)
        {
            // Abandons the chunked upload for key.
            int result = this.wcfService.UploadFileCancel(key);

            return result;
        }

        public string UploadFile(out int errorCode, string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, DateTime created)
        {
            // One-shot form that sends the whole blob with its metadata in a single call.
            string result = this.wcfService.UploadFile(out errorCode, userToken, publicSessionID, blob, fileName, source, size, CRC, created);

            return result;
        }

        public byte[] DownloadFile(out int errorCode, string userToken, int documentID)
        {
            // One-shot download by documentID alone. No session ID is passed.
            byte[] result = this.wcfService.DownloadFile(out errorCode, userToken, documentID);

            return result;
        }

        public string DownloadFileStart(out int errorCode, string userToken, int documentID)
        {
            // Opens a chunked session-file download. The caller keeps the key for the later Chunk
            // and Finalize calls.
            string result = this.wcfService.DownloadFileStart(out errorCode, userToken, documentID);

            return result;
        }

        public byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            // position is shared by ref with the service, so each call continues from wherever the
            // service left it.
            byte[] result = this.wcfService.DownloadFileChunk(key, chunkSize, ref position, out errorCode);

            return result;
        }

        public int DownloadFileFinalize(string key)
        {
            // Ends the chunked download for key.
            int result = this.wcfService.DownloadFileFinalize(key);

            return result;
        }

        /// <summary>
        /// Collaboration.GetFileProperties
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public string GetFileProperties(out int errorCode, string userToken, int documentID)
        {
            // File properties are returned as raw XML and are not cached.
            string result = this.wcfService.GetFileProperties(out errorCode, userToken, documentID);

            return result;
        }

        public string GetSessionRestrictedUsers(out int errorCode, string userToken, string publicSessionID)
        {
            // Restricted users are returned raw and are not cached.
            string result = this.wcfService.GetSessionRestrictedUsers(out errorCode, userToken, publicSessionID);

            return result;
        }

        /// <summary>
        /// Utilities.GetVersion
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // Takes no token. The string comes straight from the service and nothing is cached.
            string result = this.wcfService.GetVersion();

            return result;
        }

        public int CreateGroup(string userToken, string groupName)
        {
            // Creates a group by name only. Group data is never cached in this class.
            int result = this.wcfService.CreateGroup(userToken, groupName);

            return result;
        }

        public int UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember)
        {
            // isGroupMember is forwarded as given for memberEmail in groupName.
            int result = this.wcfService.UpdateGroupMembership(userToken, groupName, memberEmail, isGroupMember);

            return result;
        }

        public int RenameGroup(string userToken, string oldName, string newName)
        {
            // Renames from oldName to newName. No cached permission or member entries are touched.
            int result = this.wcfService.RenameGroup(userToken, oldName, newName);

            return result;
        }

        public int DeleteGroup(string userToken, string groupname)
        {
            // Deletes by group name. The int result is the only status.
            int result = this.wcfService.DeleteGroup(userToken, groupname);

            return result;
        }

        public string GetGroupMembers(out int errorCode, string userToken, string groupName)
        {
            // Members of an account-level group, returned raw.
            string result = this.wcfService.GetGroupMembers(out errorCode, userToken, groupName);

            return result;
        }

        public string GetSessionGroupMembers(out int errorCode, string userToken, string publicSessionID, string groupName)
        {
            // Group members as seen within a session, returned raw.
            string result = this.wcfService.GetSessionGroupMembers(out errorCode, userToken, publicSessionID, groupName);

            return result;
        }

        public string GetProjectGroupMembers(out int errorCode, string userToken, string publicProjectID, string groupName)
        {
            // Group members as seen within a project, returned raw.
            string result = this.wcfService.GetProjectGroupMembers(out errorCode, userToken, publicProjectID, groupName);

            return result;
        }

        public string GetGroups(out int errorCode, string userToken)
        {
            // Lists the caller's groups as raw XML.
            string result = this.wcfService.GetGroups(out errorCode, userToken);

            return result;
        }

        public string CreateProject(out int errorCode, string userToken, string projectName, int accessControlMode, bool notifications, int version)
        {
            // The new project is not added to the cache. Within this class, it is cached only
            // through a later successful GetProjectsJoined or GetProjectInfo that returns it.
            string result = this.wcfService.CreateProject(out errorCode, userToken, projectName, accessControlMode, notifications, version);

            return result;
        }

        public int CreateProjectFolder(out int errorCode, string userToken, string publicProjectID, int parentFolderID, string folderName, string comment)
        {
            // Returns the service's int. The parent's cached child-ID list is not updated until
            // that parent is listed non-recursively again.
            int result = this.wcfService.CreateProjectFolder(out errorCode, userToken, publicProjectID, parentFolderID, folderName, comment);

            return result;
        }

        public int UploadProjectFile(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment)
        {
            // One-shot project-file upload. CRC is an int here, while the session upload methods
            // take it as a string.
            int result = this.wcfService.UploadProjectFile(out errorCode, userToken, publicProjectID, destinationFolderID, blob, fileName, CRC, comment);

            return result;
        }

        public string UploadProjectFileStart(out int errorCode, string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment)
        {
            // Opens the chunked project-file upload. The caller carries uploadKey to the Chunk
            // calls and then to Finalize or Cancel.
            string result = this.wcfService.UploadProjectFileStart(out errorCode, userToken, publicProjectID, destinationFolderID, fileName, CRC, comment);

            return result;
        }

        public int UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey)
        {
            // Sends one piece; ordering is left to the caller.
            int result = this.wcfService.UploadProjectFileChunk(userToken, publicProjectID, blob, uploadKey);

            return result;
        }

        public int UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey)
        {
            // Abandons the chunked upload named by uploadKey in this project.
            int result = this.wcfService.UploadProjectFileCancel(userToken, publicProjectID, uploadKey);

            return result;
        }

        public int UploadProjectFileFinalize(out int errorCode, string userToken, string publicProjectID, string uploadKey)
        {
            // Completes the chunked upload. The resulting file is not cached here.
            int result = this.wcfService.UploadProjectFileFinalize(out errorCode, userToken, publicProjectID, uploadKey);

            return result;
        }

        public int CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID)
        {
            // Checkout state lives only on the server here; the cached ProjectFile is not changed.
            int result = this.wcfService.CheckoutProjectItem(userToken, publicProjectID, projectItemID);

            return result;
        }

        public int UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID)
        {
            // Reverses a checkout on the server only; no cache call follows.
            int result = this.wcfService.UndoProjectItemCheckout(userToken, publicProjectID, projectItemID);

            return result;
        }

        public int CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment)
        {
            // One-shot check-in with the whole blob, crc and comment.
            int result = this.wcfService.CheckinProjectItem(userToken, publicProjectID, projectItemID, blob, crc, comment);

            return result;
        }

        public string CheckinProjectItemStart(out int errorCode, string userToken, string publicProjectID, int projectItemID, int crc, string comment)
        {
            // Opens a chunked check-in for projectItemID. The caller threads uploadKey through the
            // Chunk calls and then Finalize or Cancel.
            string result = this.wcfService.CheckinProjectItemStart(out errorCode, userToken, publicProjectID, projectItemID, crc, comment);

            return result;
        }

        public int CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey)
        {
            // Sends one check-in piece. projectItemID and uploadKey are repeated on every chunk.
            int result = this.wcfService.CheckinProjectItemChunk(userToken, publicProjectID, projectItemID, blob, uploadKey);

            return result;
        }

        public int CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey)
        {
            // Abandons the chunked check-in for uploadKey.
            int result = this.wcfService.CheckinProjectItemCancel(userToken, publicProjectID, projectItemID, uploadKey);

            return result;
        }

        public int CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey)
        {
            // Completes the chunked check-in. The cached ProjectFile is not refreshed.
            int result = this.wcfService.CheckinProjectItemFinalize(userToken, publicProjectID, projectItemID, uploadKey);

            return result;
        }

        public int CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment)
        {
            // Takes the same arguments as CheckinProjectItem but calls a separate service
            // operation.
            int result = this.wcfService.CheckinProjectItemFromSession(userToken, publicProjectID, projectItemID, blob, crc, comment);

            return result;
        }

        /// <summary>
        /// Sets ParentFolderID on each file it reaches in the parsed listing and serializes the
        /// result back to XML, so the text returned follows the Serializer's layout rather than the
        /// server's original text. Example: listing folder 7, whose reply has file 30 at the top
        /// and folder 12 holding file 31, gives file 30 the ParentFolderID 7 and file 31 the
        /// ParentFolderID 12.
        /// </summary>
        private string GetFixedListProjectFolderContentsResponseXml(string responseXML, int folderItemID)
        {

            //Deserialize the response
            var response = this.GetResponse(responseXML);

            //Add a ParentFolderID reference to each file.
            foreach (ProjectFolder projectFolder in response.ProjectFolders)
            {
                // Files inside each folder the iterator yields take that folder's ID.
                var projectFolderIterator = new ProjectFolderIterator(projectFolder);
                foreach (ProjectFolder folder in projectFolderIterator)
                    folder.ProjectFiles.ForEach(p => p.ParentFolderID = folder.ID);

                // The top folder's own files are stamped explicitly, so they get its ID whether or
                // not the iterator also yields that folder.
                projectFolder.ProjectFiles.ForEach(p => p.ParentFolderID = projectFolder.ID);
            }

            // Files at the top of the reply sit directly in the folder that was listed, so they
            // take folderItemID instead of an ID from the reply.
            response.ProjectFiles.ForEach(p => p.ParentFolderID = folderItemID);

            //Reserialize the response
            return Serializer.SerializeObjectToXml(response);
        }

        /// <summary>
        /// On success this both rewrites and caches the listing: files gain ParentFolderID, then
        /// each folder and file is saved under the current user and publicProjectID. The caller
        /// receives the rewritten XML. On a nonzero errorCode the raw reply is returned and nothing
        /// is cached. Example: a non-recursive listing of folder 7 returning folder 12 and file 30
        /// records children [12] and [30] for folder 7, saves folder 12, and saves file 30 with
        /// ParentFolderID 7.
        /// </summary>
        public string ListProjectFolderContents(out int errorCode, string userToken, string publicProjectID, int folderItemID, bool recursive)
        {
            string result = this.wcfService.ListProjectFolderContents(out errorCode, userToken, publicProjectID, folderItemID, recursive);

            if (errorCode == 0)
            {
                // Rewriting happens before caching so that the ProjectFile objects saved below
                // already carry their parent links.
                result = this.GetFixedListProjectFolderContentsResponseXml(result, folderItemID);

                // Parsed again from the rewritten string, so the saved objects match exactly what
                // the caller is given.
                var response = this.GetResponse(result);

                //cache folder's (or project's) items.
                if (!recursive)
                {
                    //We need to populate the cache with (possibly) empty arrays so GetProject returns a Project with arrays.
                    this.wcfCache.UpdateChildrenIDs(this.CachedUserEmail, publicProjectID, folderItemID, response.ProjectFolders.Select(p => p.ID), response.ProjectFiles.Select(p => p.ID));
                }

                // Each top-level folder is saved first, then the folders and files its two
                // iterators yield.
                foreach (ProjectFolder rootProjectFolder in response.ProjectFolders)
                {
                    // Saved before its descendants, under the current user and publicProjectID.
                    this.wcfCache.Save(this.CachedUserEmail, publicProjectID, rootProjectFolder);

                    //create a single-level iterator for root and root's children (folders, files)
                    var projectFolderIterator = new ProjectFolderIterator(rootProjectFolder);
                    // Both iterators start from the same rootProjectFolder. Which levels they
                    // yield is decided by ProjectFolderIterator and ProjectFileIterator, not here.
                    var projectFolderFileIterator = new ProjectFileIterator(rootProjectFolder);

                    // Each folder the iterator yields is cached, and in non-recursive mode its
                    // child-ID lists are recorded too.
                    foreach (ProjectFolder childProjectFolder in projectFolderIterator)
                    {
                        this.wcfCache.Save(this.CachedUserEmail, publicProjectID, childProjectFolder);

                        //cache sub-folder[folderItemID]'s children (folders, files)
                        if (!recursive)
                        {
                            //We need to populate the cache with (possibly) empty arrays so GetProject returns a Project with arrays.
                            this.wcfCache.UpdateChildrenIDs(this.CachedUserEmail, publicProjectID, childProjectFolder.ID, childProjectFolder.ProjectFolders.Select(p => p.ID), childProjectFolder.ProjectFiles.Select(p => p.ID));
                        }
                    }

                    foreach (ProjectFile projectFile in projectFolderFileIterator)
                    {
                        // Each file already carries the ParentFolderID set by the rewrite step.
                        this.wcfCache.Save(this.CachedUserEmail, publicProjectID, projectFile);
                    }
                }

                // Files sitting directly in the listed folder are saved last; their ParentFolderID
                // is folderItemID.
                foreach (ProjectFile rootProjectFile in response.ProjectFiles)
                {
                    this.wcfCache.Save(this.CachedUserEmail, publicProjectID, rootProjectFile);
                }
            }

            return result;
        }

        public string GetProjectsOwned(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetProjectsOwned(out errorCode, userToken);

            return result;
        }

        /// <summary>
        /// On success, the reply may hold a folder, a file, or both. The first entry of each kind
        /// present is cached under the current user and publicProjectID.
        /// </summary>
        public string GetProjectItemInfo(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            string result = this.wcfService.GetProjectItemInfo(out errorCode, userToken, publicProjectID, projectItemID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);

                // If ProjectItemID represents a folder, save it as ProjectFolder instance (else, save as ProjectFile instance)
                if (mirilixResponse.ProjectFolders.Count() > 0)
                {
                    // Only the first folder is saved, even if the reply lists more.
                    this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.ProjectFolders[0]);
                }
                // Checked separately from the folder case rather than as an else, so a reply that
                // carries both a folder and a file caches both.
                if (mirilixResponse.ProjectFiles.Count() > 0)
                {
                    this.wcfCache.Save(this.CachedUserEmail, publicProjectID, mirilixResponse.ProjectFiles[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectInfo
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectInfo(out int errorCode, string userToken, string publicProjectID)
        {
            string result = this.wcfService.GetProjectInfo(out errorCode, userToken, publicProjectID);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // Only Projects[0] is saved, keyed by the user alone rather than by
                // publicProjectID. An empty Projects list makes this index throw after the service
                // call has already succeeded.
                this.wcfCache.Save(this.CachedUserEmail, mirilixResponse.Projects[0]);
            }

            return result;
        }

        /// <summary>
        /// Collaboration.GetProjectStatistics
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userToken"></param>
        /// <param name="publicProjectID"></param>
        /// <returns></returns>
        public string GetProjectStatistics(out int errorCode, string userToken, string publicProjectID)
        {
            // Statistics are returned raw and not cached.
            string result = this.wcfService.GetProjectStatistics(out errorCode, userToken, publicProjectID);

            return result;
        }

        public byte[] DownloadProjectFile(out int errorCode, string userToken, string publicProjectID, int projectItemID)
        {
            // One-shot project-file download returning all the bytes at once.
            byte[] result = this.wcfService.DownloadProjectFile(out errorCode, userToken, publicProjectID, projectItemID);

            return result;
        }

        public byte[] DownloadProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            // One-shot download of revisionID of the file.
            byte[] result = this.wcfService.DownloadProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);

            return result;
        }

        public string GetDocumentSequences(out int errorCode, string userToken, int documentID)
        {
            // Sequences are returned as raw XML.
            string result = this.wcfService.GetDocumentSequences(out errorCode, userToken, documentID);

            return result;
        }

        public int DeleteSequence(string userToken, int sequenceID)
        {
            // Deletes by sequenceID alone, with no document or session ID.
            int result = this.wcfService.DeleteSequence(userToken, sequenceID);

            return result;
        }

        public int UploadSequence(out int errorCode, string userToken, string publicSessionID, int documentID, string xml, int sequenceID)
        {
            // sequenceID is forwarded as given alongside the sequence XML.
            int result = this.wcfService.UploadSequence(out errorCode, userToken, publicSessionID, documentID, xml, sequenceID);

            return result;
        }

        /// <summary>
        /// Collaboration.GetUserToken
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <returns></returns>
        public string GetUserToken(out int errorCode, string userName, string userPassword)
        {
            // Signs in through the service. On success, the returned token is used to fetch the
            // identity, which decides the email that keys later cache writes. The 12002 branch
            // below clears credentials under the typed userName, not under CachedUserEmail.
            string result = this.wcfService.GetUserToken(out errorCode, userName, userPassword);

            if (errorCode == 0)
            {
                // Assigned up front because the catch path leaves the out value from GetIdentity
                // unassigned, and the check below needs a definite value.
                int identitiyErrorCode = 0;

                GetIdentityResponse identity = null;
                try
                {
                    // result, the token just issued, is passed as userToken. This runs only after
                    // the sign-in's errorCode is 0.
                    identity = this.GetIdentity(out identitiyErrorCode, result);
                }
                catch (ActionNotSupportedException)
                {
                    // A service without this operation raises ActionNotSupportedException. Any
                    // nonzero code here skips the identity branch, leaving Email as userName.
                    // Other exceptions propagate to the caller.
                    identitiyErrorCode = 99998;
                }

                // Set before the identity check so that, if the lookup fails, cache keys fall back
                // to the name used to sign in.
                this.credentialsProvider.Email = userName;

                if (identitiyErrorCode == 0)
                {
                    // Overrides the userName fallback with the server-reported address. From here
                    // on, CachedUserEmail returns this value.
                    this.credentialsProvider.Email = identity.EmailAddress;

                    if (!string.IsNullOrEmpty(identity.EmailAddressKey))
                    {
                        // Contains guards the Register call, so an already-mapped key keeps its
                        // first address and the mapping is not registered twice.
                        bool exists = this.emailMap.Contains(identity.EmailAddressKey);

                        if (!exists)
                        {
                            this.emailMap.Register(identity.EmailAddressKey, identity.EmailAddress);
                        }
                    }

                    // Email changed, update the credentials cache.
                    // We only want the cached credentials to apply to the user logged in with the main
                    // credentials, so don't save them if this is a subaccount.
                    if (string.IsNullOrEmpty(identity.EmailAddressKey))
                    {
                        // Saved under CachedUserEmail, which is identity.EmailAddress at this
                        // point, not userName. When the identity lookup failed, this branch is
                        // skipped and no credentials are saved.
                        this.wcfCache.SaveCredentials(this.CachedUserEmail, userPassword);
                    }
                }
            }
            else if (errorCode == 12002)
            {
                // Clear the credentials cache if the username is incorrect.
                this.wcfCache.ClearCredentials(userName);
            }
            // The token string is returned unchanged on every path. Nonzero codes other than 12002
            // leave Email, the email map and the cache untouched.
            return result;
        }

        public GetIdentityResponse GetIdentity(out int errorCode, string userToken)
        {
            // Used by GetUserToken with a freshly issued token. Called directly, it only forwards;
            // it neither caches nor updates Email.
            return this.wcfService.GetIdentity(out errorCode, userToken);
        }

        public bool AccountExists(out int errorCode, string userToken, string userEmail)
        {
            // The bool and errorCode come back from the service as set, with nothing cached.
            bool result = this.wcfService.AccountExists(out errorCode, userToken, userEmail);

            return result;
        }

        public string GetStudioConfiguration(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetStudioConfiguration(out errorCode, userToken);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // On success, the Configurations list is cached for the current user.
                this.wcfCache.Save(this.CachedUserEmail, mirilixResponse.Configurations);
            }

            return result;
        }

        public int DeleteMarkupResource(string userToken, int markupResourceID)
        {
            // Deletes by markupResourceID alone.
            int result = this.wcfService.DeleteMarkupResource(userToken, markupResourceID);

            return result;
        }

        public int UploadMarkupResource(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID)
        {
            // One-shot upload of a markup resource, forwarding markupResourceID as given.
            int result = this.wcfService.UploadMarkupResource(out errorCode, userToken, publicSessionID, documentID, markupID, blob, size, CRC, name, markupResourceID);

            return result;
        }

        public string UploadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID)
        {
            // Opens a chunked resource upload. The caller carries the key into Chunk and then
            // Finalize or Cancel.
            string result = this.wcfService.UploadMarkupResourceStart(out errorCode, userToken, publicSessionID, documentID, markupID, size, CRC, name, markupResourceID);

            return result;
        }

        public int UploadMarkupResourceChunk(byte[] blob, string key)
        {
            // Only the blob and key are sent, with no user token.
            int result = this.wcfService.UploadMarkupResourceChunk(blob, key);

            return result;
        }

        public int UploadMarkupResourceFinalize(out int errorCode, string key)
        {
            // Completes the chunked resource upload for key.
            int result = this.wcfService.UploadMarkupResourceFinalize(out errorCode, key);

            return result;
        }

        public int UploadMarkupResourceCancel(string key)
        {
            // Abandons the chunked resource upload for key.
            int result = this.wcfService.UploadMarkupResourceCancel(key);

            return result;
        }

        public byte[] DownloadMarkupResource(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            // One-shot download of a single markup resource.
            byte[] result = this.wcfService.DownloadMarkupResource(out errorCode, userToken, publicSessionID, markupID, markupResourceID);

            return result;
        }

        public string DownloadMarkupResourceStart(out int errorCode, string userToken, string publicSessionID, int markupID, int markupResourceID)
        {
            // Opens a chunked resource download. The caller keeps the key.
            string result = this.wcfService.DownloadMarkupResourceStart(out errorCode, userToken, publicSessionID, markupID, markupResourceID);

            return result;
        }

        public byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            // position is shared by ref with the service across calls.
            byte[] result = this.wcfService.DownloadMarkupResourceChunk(key, chunkSize, ref position, out errorCode);

            return result;
        }

        public int DownloadMarkupResourceFinalize(string key)
        {
            // Ends the chunked resource download for key.
            int result = this.wcfService.DownloadMarkupResourceFinalize(key);

            return result;
        }

        public int UpdateMarkupPopup(string userToken, int markupID, string markupPopup)
        {
            // The popup text goes to the service as given.
            int result = this.wcfService.UpdateMarkupPopup(userToken, markupID, markupPopup);

            return result;
        }

        public string MoveMarkup(out int errorCode, int markupID, int afterMarkupID)
        {
            // Takes no user token. MoveMarkupWeb is the variant that sends one.
            string result = this.wcfService.MoveMarkup(out errorCode, markupID, afterMarkupID);

            return result;
        }

        public string GetMarkupResources(out int errorCode, string userToken, int markupID)
        {
            // Resources for markupID are returned raw.
            string result = this.wcfService.GetMarkupResources(out errorCode, userToken, markupID);

            return result;
        }

        public int DeleteMarkup(string userToken, int markupID)
        {
            // Deletes by markupID alone.
            int result = this.wcfService.DeleteMarkup(userToken, markupID);

            return result;
        }

        public int UploadMarkup(out double sortKey, out int errorCode, string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType)
        {
            // Two outs come back from the service, sortKey and errorCode. providedSortKey may be
            // null and is forwarded as is.
            int result = this.wcfService.UploadMarkup(out sortKey, out errorCode, userToken, publicSessionID, documentID, blob, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);

            return result;
        }

        public string UploadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType)
        {
            // Opens a chunked markup upload with the same metadata as UploadMarkup but without the
            // blob.
            string result = this.wcfService.UploadMarkupStart(out errorCode, userToken, publicSessionID, documentID, pageNumber, size, CRC, type, markupID, providedSortKey, iconType);

            return result;
        }

        public int UploadMarkupChunk(byte[] blob, string key)
        {
            // Sends one piece of the markup blob by key.
            int result = this.wcfService.UploadMarkupChunk(blob, key);

            return result;
        }

        public int UploadMarkupFinalize(out double sortKey, out int errorCode, string key)
        {
            // Like UploadMarkup, completing the upload yields both sortKey and errorCode from the
            // service.
            int result = this.wcfService.UploadMarkupFinalize(out sortKey, out errorCode, key);

            return result;
        }

        public int UploadMarkupCancel(string key)
        {
            // Abandons the chunked markup upload for key.
            int result = this.wcfService.UploadMarkupCancel(key);

            return result;
        }

        public byte[] DownloadMarkup(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            // One-shot markup download by document and markupID.
            byte[] result = this.wcfService.DownloadMarkup(out errorCode, userToken, publicSessionID, documentID, markupID);

            return result;
        }

        public string DownloadMarkupPage(out int errorCode, string userToken, string publicSessionID, int documentID, int fromID, int? count)
        {
            // fromID and the nullable count go to the service unchanged; any default for a null
            // count is applied there, not here.
            string result = this.wcfService.DownloadMarkupPage(out errorCode, userToken, publicSessionID, documentID, fromID, count);

            return result;
        }

        public string DownloadMarkupStart(out int errorCode, string userToken, string publicSessionID, int documentID, int markupID)
        {
            // Opens a chunked markup download. The caller keeps the key.
            string result = this.wcfService.DownloadMarkupStart(out errorCode, userToken, publicSessionID, documentID, markupID);

            return result;
        }

        public byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            // position is shared by ref with the service across calls.
            byte[] result = this.wcfService.DownloadMarkupChunk(key, chunkSize, ref position, out errorCode);

            return result;
        }

        public int DownloadMarkupFinalize(string key)
        {
            // Ends the chunked markup download for key.
            int result = this.wcfService.DownloadMarkupFinalize(key);

            return result;
        }

        public string GetDocumentMarkups(out int errorCode, string userToken, int documentID)
        {
            // Markups for documentID are returned raw.
            string result = this.wcfService.GetDocumentMarkups(out errorCode, userToken, documentID);

            return result;
        }

        public string GetUserSessions(out int errorCode, string userToken)
        {
            string result = this.wcfService.GetUserSessions(out errorCode, userToken);

            if (errorCode == 0)
            {
                var mirilixResponse = this.GetResponse(result);
                // On success, SessionNodes is cached for the current user.
                this.wcfCache.Save(this.CachedUserEmail, mirilixResponse.SessionNodes);
            }

            return result;
        }

        public int DeleteSession(out int errorCode, string userToken, string meetingID)
        {
            // The cached SessionNodes from GetUserSessions are not updated here.
            int result = this.wcfService.DeleteSession(out errorCode, userToken, meetingID);

            return result;
        }

        public string GetSessionDocuments(out int errorCode, string userToken, string meetingID)
        {
            // Session documents are returned raw and not cached.
            string result = this.wcfService.GetSessionDocuments(out errorCode, userToken, meetingID);

            return result;
        }

        public string GetSessionDocumentInfo(out int errorCode, string userToken, string publicSessionID, int documentID)
        {
            // Info for one session document, returned raw.
            string result = this.wcfService.GetSessionDocumentInfo(out errorCode, userToken, publicSessionID, documentID);

            return result;
        }

        public string GetSessionChatHistory(out int errorCode, string userToken, string meetingID)
        {
            // Full chat history in a single reply; GetSessionChatHistoryPage is the paged form.
            string result = this.wcfService.GetSessionChatHistory(out errorCode, userToken, meetingID);

            return result;
        }

        public string GetSessionChatHistoryPage(out int errorCode, string userToken, string meetingID, int? fromID, int? count, bool? desc)
        {
            // fromID, count and desc are all nullable and forwarded unchanged.
            string result = this.wcfService.GetSessionChatHistoryPage(out errorCode, userToken, meetingID, fromID, count, desc);

            return result;
        }

        public string GetSessionAttendees(out int errorCode, string userToken, string meetingID)
        {
            // Attendees are returned raw.
            string result = this.wcfService.GetSessionAttendees(out errorCode, userToken, meetingID);

            return result;
        }

        public string GetSessionGroups(out int errorCode, string userToken, string publicSessionID)
        {
            // Session groups are returned raw.
            string result = this.wcfService.GetSessionGroups(out errorCode, userToken, publicSessionID);

            return result;
        }

        public string GetSessionUserPrivileges(out int errorCode, string userToken, string publicSessionID)
        {
            // Unlike GetProjectUserPrivileges, session privileges are not cached.
            string result = this.wcfService.GetSessionUserPrivileges(out errorCode, userToken, publicSessionID);

            return result;
        }

        public string GetSessionPermissions(out int errorCode, string userToken, string publicSessionID)
        {
            // Session-wide permissions are returned raw.
            string result = this.wcfService.GetSessionPermissions(out errorCode, userToken, publicSessionID);

            return result;
        }

        public int UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting)
        {
            // permissionType and permissionSetting are plain ints passed through unchanged.
            int result = this.wcfService.UpdateSessionPermission(userToken, publicSessionID, permissionType, permissionSetting);

            return result;
        }

        public int UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting)
        {
            // Same as UpdateSessionPermission for the single account named by userEmail.
            int result = this.wcfService.UpdateSessionUserPermission(userToken, userEmail, publicSessionID, permissionType, permissionSetting);

            return result;
        }

        public int UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting)
        {
            // Same as UpdateSessionPermission for the group named by groupName.
            int result = this.wcfService.UpdateSessionGroupPermission(userToken, groupName, publicSessionID, permissionType, permissionSetting);

            return result;
        }

        public string DownloadS3ProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            // Versioned counterpart of DownloadS3ProjectFile, returned untouched.
            return this.wcfService.DownloadS3ProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public int ForgetSession(string userToken, string publicSessionID)
        {
            // No cache call follows.
            return this.wcfService.ForgetSession(userToken, publicSessionID);
        }

        public int ForgetProject(string userToken, string publicProjectID)
        {
            // No cache call follows, unlike JoinProject, which records the join in the cache.
            return this.wcfService.ForgetProject(userToken, publicProjectID);
        }

        public int RestoreProjectFileVersion(out int errorCode, string userToken, string publicProjectID, int projectItemID, int revisionID)
        {
            // Restores revisionID on the server. The cached ProjectFile is not refreshed.
            return this.wcfService.RestoreProjectFileVersion(out errorCode, userToken, publicProjectID, projectItemID, revisionID);
        }

        public int FinalizeRollback(string userToken, string publicSessionID)
        {
            // Forwarded with only the token and session ID.
            return this.wcfService.FinalizeRollback(userToken, publicSessionID);
        }

        public int SendAlert(string userToken, int[] recipients, string[] groupNames, AlertSubject[] subjects, string displayValue, string pagePosition, string publicSessionID)
        {
            // The recipient, group and subject arrays pass through as given.
            return this.wcfService.SendAlert(userToken, recipients, groupNames, subjects, displayValue, pagePosition, publicSessionID);
        }

        public int DismissAlert(string userToken, int[] alertIDs)
        {
            // Applies to every ID in alertIDs in one call.
            return this.wcfService.DismissAlert(userToken, alertIDs);
        }

        public int MarkAlertRead(string userToken, int[] alertIDs)
        {
            // Applies to every ID in alertIDs in one call.
            return this.wcfService.MarkAlertRead(userToken, alertIDs);
        }

        public int MarkAlertUnread(string userToken, int[] alertIDs)
        {
            // Applies to every ID in alertIDs in one call.
            return this.wcfService.MarkAlertUnread(userToken, alertIDs);
        }

        public AlertResponse[] GetAlerts(out int errorCode, string userToken)
        {
            // Returns typed AlertResponse objects directly, so GetResponse is not involved.
            return this.wcfService.GetAlerts(out errorCode, userToken);
        }

        public int InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage)
        {
            // emailList is passed as a single string, not split here.
            return this.wcfService.InviteToSession(userToken, publicSessionID, emailList, inviteMessage);
        }

        public int LostPassword(string userEmail)
        {
            // Needs no token. Cached credentials are not touched.
            return this.wcfService.LostPassword(userEmail);
        }

        public int ChangePassword(string userEmail, string passwordOld, string passwordNew)
        {
            // Cached credentials saved by GetUserToken are not updated here. They keep the old
            // password until a later successful GetUserToken saves again.
            return this.wcfService.ChangePassword(userEmail, passwordOld, passwordNew);
        }

        public int UpdateAccount(string userToken, string defaultName, bool showEmail)
        {
            // defaultName and showEmail go straight to the service. The cached AccountInfo is not
            // refreshed.
            return this.wcfService.UpdateAccount(userToken, defaultName, showEmail);
        }

        public int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
        {
            // Needs no token. Within this class, only GetUserToken saves credentials to the cache.
            return this.wcfService.CreateAccount(userEmail, userPassword, defaultName, showEmail, language);
        }

        public SessionData CreateSession(out int errorCode, string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, int? sessionPermissions)
        {
            // Returns a typed SessionData directly rather than XML, so nothing is parsed or
            // cached.
            return this.wcfService.CreateSession(out errorCode, userToken, sessionName, emailNotifications, restrictAttendees, sessionVersion, sessionPermissions);
        }

        public SessionData UpdateSession(out int errorCode, string userToken, string publicSessionID, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions)
        {
            // Each nullable argument is forwarded as given.
            return this.wcfService.UpdateSession(out errorCode, userToken, publicSessionID, sessionName, restrictAttendees, emailNotifications, v1Permissions);
        }

        public int ExitSession(string userToken, string publicSessionID)
        {
            // Leaves any cached session data unchanged.
            return this.wcfService.ExitSession(userToken, publicSessionID);
        }

        public int UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, int? attendeeUserID, int attendeeAccess)
        {
            // attendeeEmail and the nullable attendeeUserID are both forwarded unchanged.
            return this.wcfService.UpdateAttendeeAccess(userToken, publicSessionID, attendeeEmail, attendeeUserID, attendeeAccess);
        }

        public string MoveMarkupWeb(out int errorCode, string userToken, int markupID, int afterMarkupID)
        {
            // Variant of MoveMarkup that also sends userToken.
            return this.wcfService.MoveMarkupWeb(out errorCode, userToken, markupID, afterMarkupID);
        }

        public int FinalizeSession(string userToken, string publicSessionID)
        {
            // Forwarded with only the token and session ID.
            return this.wcfService.FinalizeSession(userToken, publicSessionID);
        }

        public int SetStatus(string userToken, string publicSessionID, string statusMessage)
        {
            // statusMessage is sent as given.
            return this.wcfService.SetStatus(userToken, publicSessionID, statusMessage);
        }

        public int Chat(string userToken, string publicSessionID, CCommands.ChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs)
        {
            // Every chat argument, including the markupIDs array, goes straight to the service.
            return wcfService.Chat(userToken, publicSessionID, chatType, chatMessage, DocumentID, PagePosition, ThreeDPosition, markupIDs);
        }

        public int FollowMe(string userToken, string publicSessionID)
        {
            // Forwarded with only the token and session ID.
            return wcfService.FollowMe(userToken, publicSessionID);
        }

    }
}
