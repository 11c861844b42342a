/*
 * Wraps another IStudioWebService and forwards almost every call to it, copying selected results
 * into a local IStudioCacheService as they pass through. Read methods such as GetProjectItems,
 * GetProjectInfo, GetProjectMembers, GetProjectsJoined and GetUserSessions write into the cache
 * only after the wrapped service returns a non-null response. A few mutating calls
 * (DeleteProjectItem, ForgetSession, ForgetProject, Join) update the cache after the wrapped call
 * completes. Every cache write is keyed by credentials.Email, which GetUserToken sets from the
 * identity lookup, so the right cache key depends on GetUserToken having run first. If the wrapped
 * service throws, the exception propagates before any cache write, so the cache is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.Client.Iterators;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.SDK.Data;
using static Mirilix.Studio.Client.StudioRestService;
using Mirilix.Studio.Client.StudioServiceReference;
using SessionData = Mirilix.Studio.Data.SessionData;
using GetIdentityResponse = Mirilix.Studio.Data.GetIdentityResponse;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Implements the same interface as the service it wraps, so callers can use it in place of the
    /// wrapped service and get caching without changing their code.
    /// </summary>
    public class StudioWebServiceCacheWriter : IStudioWebService
    {
        /// <summary>
        /// The wrapped service. Every member except IsFeatureSupported delegates to it, and its
        /// results are returned to the caller unchanged.
        /// </summary>
        private readonly IStudioWebService source;
        /// <summary>
        /// Destination of all cache writes. Each write passes credentials.Email as its first
        /// argument, so entries are separated per user.
        /// </summary>
        private readonly IStudioCacheService cache;
        /// <summary>
        /// Read at the moment of each cache write, so a change to Email, as GetUserToken makes,
        /// redirects later writes to a different user key. Its UserName and TempPassword are also
        /// read during sign-in.
        /// </summary>
        private readonly ICredentialsProvider credentials;
        /// <summary>
        /// Used only inside GetUserToken, to record an email address against the key returned by
        /// the identity lookup.
        /// </summary>
        private readonly ISidToEmailMappingService emailMap;

        /// <summary>
        /// Fixed list answered locally by IsFeatureSupported; the wrapped service is never asked.
        /// It is declared as IEnumerable but backed by a HashSet, so LINQ Contains can use the
        /// set's own lookup instead of scanning. A feature missing from this list reports as
        /// unsupported.
        /// </summary>
        private readonly IEnumerable<Feature> Features = new HashSet<Feature>()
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
            Feature.ShareLink
        };

        /// <summary>
        /// Stores the four collaborators as given, with no null checks. A null argument only fails
        /// later, when a method first uses it.
        /// </summary>
        public StudioWebServiceCacheWriter(IStudioWebService source, IStudioCacheService cache,
            ICredentialsProvider credentials, ISidToEmailMappingService emailMap)
        {
            this.source = source;
            this.cache = cache;
            this.credentials = credentials;
            this.emailMap = emailMap;
        }

        /// <summary>
        /// Read through on every access, so it always reflects the wrapped service's current header
        /// rather than a value captured at construction.
        /// </summary>
        public string AuthenticationHeader { get { return source.AuthenticationHeader; } }

        /// <summary>
        /// Subscriptions are attached directly to the wrapped service's event. This wrapper never
        /// raises it, and handlers receive the wrapped service as sender if it passes itself.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> DisconnectedEvent
        {
            add { source.DisconnectedEvent += value; }
            remove { source.DisconnectedEvent -= value; }
        }

        #region Functions to consider for caching

        /// <summary>
        /// Methods in this region that make no cache call return the wrapped service's response
        /// exactly as received. Nothing about the upload request is stored locally.
        /// </summary>
        public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName,
            int pCRC, long pSize)
        {
            var data = source.BeginS3AddProjectFile(pPublicProjectID, pParentFolder, pFileName, pCRC, pSize);

            return data;
        }

        /// <summary>
        /// Pass-through; the session document upload request is not cached.
        /// </summary>
        public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource,
            long pSize, int pCRC)
        {
            var data = source.BeginS3AddSessionDocument(pPublicSessionID, pFileName, pSource, pSize, pCRC);

            return data;
        }

        public MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID)
        {
            var data = source.BeginS3CheckinProjectFile(pPublicProjectID, pFileID);

            return data;
        }

        /// <summary>
        /// Checkout to a session is forwarded only, so any cached project item keeps its old state
        /// until a caching read such as GetProjectItems or GetProjectItemInfo stores fresh data.
        /// </summary>
        public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID,
            string pPublicSessionID)
        {
            var data = source.CheckoutProjectFileToSession(pPublicProjectID, pPublicProjectItemID, pPublicSessionID);

            return data;
        }

        public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
        {
            var data = source.DownloadS3ProjectFile(pPublicProjectID, pFileID);

            return data;
        }

        public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID,
            int pRevisionID)
        {
            var data = source.DownloadS3ProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);

            return data;
        }

        public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
        {
            var data = source.DownloadS3SessionDocument(pSessionID, pDocumentID);

            return data;
        }

        /// <summary>
        /// Unlike GetProjectItems, this call's items are returned without being written to the
        /// cache or having their parent IDs adjusted.
        /// </summary>
        public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
        {
            var data = source.GetAllProjectItems(pPublicProjectID, pProjectFolderID);

            return data;
        }

        public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
        {
            var data = source.GetDocument3DViews(pPublicSessionID, pDocumentID);

            return data;
        }

        public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
        {
            var data = source.GetGroupMembers(pGroupName);

            return data;
        }

        public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
        {
            var data = source.GetSessionGroupMembers(pPublicSessionID, pGroupName);

            return data;
        }

        public MirilixCollaborationResponse GetGroups()
        {
            var data = source.GetGroups();

            return data;
        }

        public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
        {
            var data = source.GetProjectGroupMembers(pPublicProjectID, pGroupName);

            return data;
        }

        public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
        {
            var data = source.GetProjectGroups(pPublicProjectID);

            return data;
        }

        /// <summary>
        /// Saves only the first project of the response. The code indexes element 0 whenever the
        /// response is non-null, so a non-null response is expected to hold at least one project.
        /// </summary>
        public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
        {
            var data = source.GetProjectInfo(pPublicProjectID);
            if (data != null)
            {
                // Uses the overload without a project ID, as the project object itself is being
                // stored.
                cache.Save(credentials.Email, data.Projects[0]);
            }

            return data;
        }

        public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
        {
            var data = source.GetProjectItemHistory(pPublicProjectID, pFileID);

            return data;
        }

        /// <summary>
        /// Saves at most one folder and one file, each only when its collection is non-empty. A
        /// response carrying both gets both saved under pPublicProjectID.
        /// </summary>
        public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
        {
            var data = source.GetProjectItemInfo(pPublicProjectID, pProjectFileID);
            if (data != null)
            {
                // The count check guards the index 0 access, so an empty folder list simply skips
                // this save.
                if (data.ProjectFolders.Count() > 0)
                {
                    cache.Save(credentials.Email, pPublicProjectID, data.ProjectFolders[0]);
                }

                if (data.ProjectFiles.Count() > 0)
                {
                    cache.Save(credentials.Email, pPublicProjectID, data.ProjectFiles[0]);
                }
            }

            return data;
        }

        public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
        {
            // Null returns null before the cache is touched. Otherwise FixProjectFolderItems
            // rewrites parent IDs first, so every file saved below carries the folder it actually
            // sits in. Then, when not recursive, the requested folder's child list is replaced
            // with exactly the returned IDs. Example: a call for folder 10 returning folders 20
            // and 21 and file 30 records children 20, 21 and 30 under 10.
            MirilixCollaborationResponse data =
                source.GetProjectItems(pPublicProjectID, pProjectFolderID, recursive);

            //handle null
            if (data == null) return null;

            //Fix project folder structure
            FixProjectFolderItems(data, pProjectFolderID);

            //handle children ids correctly dependent on whether or not we are getting all items or not.
            if (!recursive)
            {
                //in this case we have only retrieved the children, so we store their ids in the project folder
                cache.UpdateChildrenIDs(credentials.Email, pPublicProjectID, pProjectFolderID,
                    data.ProjectFolders.Select(p => p.ID), data.ProjectFiles.Select(p => p.ID));
            }

            // Each top-level folder is saved before its descendants, so the parent entry already
            // exists when the nested entries are stored. The same response objects that were
            // mutated by FixProjectFolderItems are what get saved.
            foreach (var projectFolder in data.ProjectFolders)
            {
                cache.Save(credentials.Email, pPublicProjectID, projectFolder);
                // Both iterators are built from the same top-level folder. The folder iterator is
                // consumed first and the file iterator afterward, so folders are stored before
                // files for each branch.
                var filterIterator = new ProjectFolderIterator(projectFolder);
                var fileIterator = new ProjectFileIterator(projectFolder);
                foreach (var folder in filterIterator)
                {
                    // Each folder yielded by the iterator is saved under the same project ID as
                    // the top-level folder.
                    cache.Save(credentials.Email, pPublicProjectID, folder);

                    // In non-recursive mode the child ID lists of the yielded folders are
                    // refreshed as well, built from whatever subfolders and files those folder
                    // objects hold in this response.
                    if (!recursive)
                    {
                        cache.UpdateChildrenIDs(credentials.Email, pPublicProjectID, folder.ID,
                            folder.ProjectFolders.Select(p => p.ID),
                            folder.ProjectFiles.Select(p => p.ID));
                    }
                } //end foreach filterIterator
                // Files reached through the file iterator are saved after all folders of the
                // branch, already carrying the parent IDs assigned by FixProjectFolderItems.
                foreach (var file in fileIterator)
                {
                    cache.Save(credentials.Email, pPublicProjectID, file);
                }
            }
            // Files returned directly at the requested level are saved last. Their ParentFolderID
            // was set to pProjectFolderID, so they are cached as children of the requested folder.
            foreach (var projectfile in data.ProjectFiles)
            {
                cache.Save(credentials.Email, pPublicProjectID, projectfile);
            }
            // The returned response is the same object the caller would get from the wrapped
            // service, but with the ParentFolderID rewrites applied.
            return data;
        }

        /// <summary>
        /// Mutates the response in place, overwriting each file's ParentFolderID with the folder
        /// that contains it in the response tree; folders' own parent IDs are left alone. Example:
        /// for folderItemID 10, a response with folder 20 holding file A and top-level file B ends
        /// with A.ParentFolderID = 20 and B.ParentFolderID = 10, whatever values the server sent.
        /// </summary>
        private void FixProjectFolderItems(MirilixCollaborationResponse response, int folderItemID)
        {
            foreach (var projectFolder in response.ProjectFolders)
            {
                var filterIterator = new ProjectFolderIterator(projectFolder);
                // Covers files inside the folders yielded by the iterator. The top-level folder's
                // own files are handled after this inner loop.
                foreach (var folder in filterIterator)
                {
                    folder.ProjectFiles.ForEach(p => p.ParentFolderID = folder.ID);
                }
                projectFolder.ProjectFiles.ForEach(p => p.ParentFolderID = projectFolder.ID);
            }

            // Files at the top of the response have no enclosing folder object, so they are
            // assigned the folder the request was made for.
            response.ProjectFiles.ForEach(p => p.ParentFolderID = folderItemID);

        }
        /// <summary>
        /// The whole member collection is saved under the project in one call, including an empty
        /// collection when the response holds no members.
        /// </summary>
        public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
        {
            var data = source.GetProjectMembers(pPublicProjectID);
            if (data != null)
            {
                cache.Save(credentials.Email, pPublicProjectID, data.ProjectMembers);
            }

            return data;
        }

        public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
        {
            var data = source.GetProjectPermissions(pPublicProjectID);

            return data;
        }

        /// <summary>
        /// Saves only the first entry of UserPermissions. As with GetProjectInfo, a non-null
        /// response is expected to hold at least one entry, because index 0 is read
        /// unconditionally.
        /// </summary>
        public MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID)
        {
            var data = source.GetProjectPrivileges(pPublicProjectID);
            if (data != null)
            {
                cache.Save(credentials.Email, pPublicProjectID, data.UserPermissions[0]);
            }

            return data;
        }

        /// <summary>
        /// The project's session collection is saved as a whole under the project ID.
        /// </summary>
        public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
        {
            var data = source.GetProjectSessions(pPublicProjectID);
            if (data != null)
            {
                cache.Save(credentials.Email, pPublicProjectID, data.Sessions);
            }

            return data;
        }

        public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
        {
            var data = source.GetProjectStatistics(pPublicProjectID);

            return data;
        }
        /// <summary>
        /// User access settings are stored as a whole, keyed by project, whenever the response is
        /// non-null.
        /// </summary>
        public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
        {
            var data = source.GetProjectUserAccessSettings(pPublicProjectID);
            if (data != null)
            {
                cache.Save(credentials.Email, pPublicProjectID, data.UserAccessSettings);
            }
            return data;
        }

        /// <summary>
        /// Saves the full list of joined projects with the overload that takes no project ID, since
        /// the list spans many projects.
        /// </summary>
        public MirilixCollaborationResponse GetProjectsJoined()
        {
            var data = source.GetProjectsJoined();
            if (data != null)
            {
                cache.Save(credentials.Email, data.Projects);
            }

            return data;
        }

        public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
        {
            var data = source.GetSessionDocumentInfo(pPublicSessionID, pDocumentID);

            return data;
        }

        /// <summary>
        /// Session groups, permissions and privileges below are forwarded only; unlike their
        /// project counterparts, none of them reach the cache.
        /// </summary>
        public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
        {
            var data = source.GetSessionGroups(pSessionID);

            return data;
        }

        public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
        {
            var data = source.GetSessionPermissions(pSessionID);

            return data;
        }

        public MirilixCollaborationResponse GetSessionPrivileges(string pSessionID)
        {
            var data = source.GetSessionPrivileges(pSessionID);

            return data;
        }

        public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
        {
            var data = source.GetDocumentMarkupsNew(pSessionDocumentID);

            return data;
        }

        public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
        {
            var data = source.GetDocumentSequencesNew(pDocumentID);

            return data;
        }

        public MirilixCollaborationResponse GetMarkupResources(int pMarkupID)
        {
            var data = source.GetMarkupResources(pMarkupID);

            return data;
        }

        public MirilixCollaborationResponse GetSessionAttendees(string pSessionID)
        {
            var data = source.GetSessionAttendees(pSessionID);

            return data;
        }

        public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
        {
            var data = source.GetSessionDocumentsNew(pPublicSessionID);

            return data;
        }

        /// <summary>
        /// Fire-and-forget from this wrapper's view: no result to cache and no cache update after
        /// the request.
        /// </summary>
        public void RequestServerCheckinFromSession(string pPublicSessionID, int pDocumentID, string pComment, bool pIsMajor, bool pForceRequest)
        {
            source.RequestServerCheckinFromSession(pPublicSessionID, pDocumentID, pComment, pIsMajor, pForceRequest);
        }

        /// <summary>
        /// Uploads the byte array through the wrapped service and returns its response without
        /// storing anything.
        /// </summary>
        public MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
        {
            var data = source.UploadFile(pSessionID, pData, pFileName, pSourcePath, pCRC);

            return data;
        }

        /// <summary>
        /// The nullable paging arguments are passed as received, so a null fromID, count or desc
        /// leaves the paging defaults to the wrapped service.
        /// </summary>
        public IEnumerable<Chat> GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
        {
            var data = source.GetSessionChatHistoryPage(pSessionID, fromID, count, desc);

            return data;
        }

        public IEnumerable<RestrictedUser> GetSessionRestrictedUsers(string pSessionID)
        {
            var data = source.GetSessionRestrictedUsers(pSessionID);

            return data;
        }

        /// <summary>
        /// Does not necessarily match the web service function.
        /// If your cache db does not require an entity in order to store configurations, this function should match.
        /// If your cache db does require an entity store configurations, a more appropriate function needs to be developed.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Configuration> GetStudioConfiguration()
        {
            var data = source.GetStudioConfiguration();

            // Saved only when non-null. An empty configuration list is still non-null and is
            // written to the cache.
            if (data != null) {
                cache.Save(credentials.Email, data);
            }

            return data;
        }

        /// <summary>
        /// Sessions are cached per user with the same single-argument overload used for
        /// configurations, differing only by the element type.
        /// </summary>
        public IEnumerable<SessionNode> GetUserSessions()
        {
            var data = source.GetUserSessions();
            if (data != null)
            {
                cache.Save(credentials.Email, data);
            }

            return data;
        }

        /// <summary>
        /// Markup pages are returned as received; nothing about markups is cached by this class.
        /// </summary>
        public IEnumerable<Markup> DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
        {
            var data = source.DownloadMarkupPage(pSessionID, pDocumentID, pFromID, pCount);

            return data;
        }
        #endregion

        #region Pass-Through

        /// <summary>
        /// Methods in this region forward the call and return the wrapped service's result as is,
        /// with no cache access unless noted.
        /// </summary>
        public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            int data = source.RestoreProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);

            return data;
        }

        public bool AccountExists(string pEmail)
        {
            var data = source.AccountExists(pEmail);

            return data;
        }

        /// <summary>
        /// Answers from the fixed Features set only. The wrapped service's own support is never
        /// consulted, so adding a feature requires editing the set.
        /// </summary>
        public bool IsFeatureSupported(Feature feature)
        {
            return Features.Contains(feature);
        }

        public bool IsProject(string pStudioID)
        {
            bool data = source.IsProject(pStudioID);

            return data;
        }

        public bool IsSession(string pStudioID)
        {
            bool data = source.IsSession(pStudioID);

            return data;
        }

        public byte[] Download3DView(string pPublicSessionID, int pDocumentID, int pViewID)
        {
            var data = source.Download3DView(pPublicSessionID, pDocumentID, pViewID);

            return data;
        }

        /// <summary>
        /// The returned Stream comes straight from the wrapped service; this wrapper neither reads
        /// nor disposes it, leaving that to the caller.
        /// </summary>
        public Stream DownloadFile(string pSessionID, int pDocumentID)
        {
            var data = source.DownloadFile(pSessionID, pDocumentID);

            return data;
        }

        public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
        {
            var data = source.DownloadMarkup(pSessionID, pDocumentID, pMarkupID);

            return data;
        }

        public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
        {
            var data = source.DownloadMarkupResource(pSessionID, pMarkupID, pMarkupResourceID);

            return data;
        }

        public Stream DownloadProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            var data = source.DownloadProjectFile(pPublicProjectID, pProjectItemID);

            return data;
        }

        public Stream DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            var data = source.DownloadProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);

            return data;
        }

        public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
        {
            int data = source.CopyProjectFile(pPublicProjectID, pProjectFileID, pProjectFolderID, pNewFileName);

            return data;
        }

        public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
        {
            int data = source.CreateProjectFolder(pPublicProjectID, pParentFolderID, pFolderName);

            return data;
        }

        public int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath)
        {
            int data = source.GetProjectItemIDFromPath(pPublicProjectID, pProjectPath);

            return data;
        }

        public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName,
            byte[] pBlob)
        {
            int data = source.Upload3DView(pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName, pBlob);

            return data;
        }

        public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC,
            string pAnnotationName, int pMarkupResourceID)
        {
            int data = source.UploadMarkupResource(pSessionID, pDocumentID, pMarkupID, pBlob, pSize, pCRC, pAnnotationName, pMarkupResourceID);

            return data;
        }

        /// <summary>
        /// The progress handler is handed on unchanged, so progress events come from the wrapped
        /// service's upload.
        /// </summary>
        public int UploadProjectFile(string pPublicProjectID, int pFolderId, Stream pFileContents, string pFileName,
            int pCRC, EventHandler<TransferEventArgs> pHandler)
        {
            int data = source.UploadProjectFile(pPublicProjectID, pFolderId, pFileContents, pFileName, pCRC, pHandler);

            return data;
        }

        public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
        {
            int data = source.UploadSequence(pSessionID, pDocumentID, pSequenceData, pSequenceID);

            return data;
        }

        public string CleansePublicID(string pPublicID)
        {
            string data = source.CleansePublicID(pPublicID);

            return data;
        }

        public string CreateProject(string pProjectName)
        {
            string data = source.CreateProject(pProjectName);

            return data;
        }

        public string GetErrorMessage(int pErrorCode)
        {
            string data = source.GetErrorMessage(pErrorCode);

            return data;
        }

        public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            source.AbortS3AddProjectFile(pPublicProjectID, pFileID);
        }

        public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            source.AbortS3CheckinProjectFile(pPublicProjectID, pProjectItemID);
        }

        public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
        {
            source.AbortS3SessionDocument(pPublicSessionID, pDocumentID);
        }

        public void AddMemberToGroup(string pUserEmail, string pGroupName)
        {
            source.AddMemberToGroup(pUserEmail, pGroupName);
        }

        public void CheckInProjectItem(string pPublicProjectID, int pItemID, int pCRC, string pComment, bool? pIsMajor,
            Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent)
        {
            source.CheckInProjectItem(pPublicProjectID, pItemID, pCRC, pComment, pIsMajor, pStream, UploadProgressEvent);
        }

        public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
        {
            source.CheckOutProjectItem(pPublicProjectID, pItemID);
        }

        public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            source.ConfirmS3AddProjectFile(pPublicProjectID, pFileID);
        }

        public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
        {
            source.ConfirmS3AddSessionDocument(pPublicSessionID, pDocumentID);
        }

        public void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment,
            bool? pIsMajor)
        {
            source.ConfirmS3CheckinProjectFile(pPublicProjectID, pFileID, pCRC, pSize, pComment, pIsMajor);
        }

        public void CreateGroup(string pGroupName)
        {
            source.CreateGroup(pGroupName);
        }

        public void DeleteGroup(string pGroupName)
        {
            source.DeleteGroup(pGroupName);
        }

        public void DeleteProject(string pPublicProjectID)
        {
            source.DeleteProject(pPublicProjectID);
        }

        /// <summary>
        /// The server delete runs first, so the cached item is removed only if the wrapped call
        /// returns without throwing. A failure there leaves the cache entry in place.
        /// </summary>
        public void DeleteProjectItem(string pPublicProjectID, int pFileID)
        {
            source.DeleteProjectItem(pPublicProjectID, pFileID);
            cache.DeleteProjectItem(credentials.Email, pPublicProjectID, pFileID);
        }

        public void DeleteSession(string pSessionID)
        {
            source.DeleteSession(pSessionID);
        }

        public void FinalizeRollback(string pSessionID)
        {
            source.FinalizeRollback(pSessionID);
        }

        /// <summary>
        /// Same ordering: the session is dropped from the cache only after the wrapped service
        /// accepted the request.
        /// </summary>
        public void ForgetSession(string pPublicSessionID)
        {
            source.ForgetSession(pPublicSessionID);
            cache.ForgetSession(credentials.Email, pPublicSessionID);
        }

        /// <summary>
        /// The cached project is removed only after the wrapped call succeeds; an exception from
        /// the wrapped service skips the cache update.
        /// </summary>
        public void ForgetProject(string pPublicProjectID)
        {
            source.ForgetProject(pPublicProjectID);
            cache.ForgetProject(credentials.Email, pPublicProjectID);
        }

        public void GoOffline()
        {
            source.GoOffline();
        }

        public void GoOnline()
        {
            source.GoOnline();
        }

        public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
        {
            source.InviteToProject(pPublicProjectID, pInviteeEmail, pInviteMessage);
        }

        public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
        {
            source.InviteToSession(pPublicSessionID, pEmailList, pInviteMessage);
        }

        /// <summary>
        /// After the server join succeeds, two cache calls run in order: the project is added to
        /// the joined list, then marked as joined. An exception in the first skips the second.
        /// </summary>
        public void Join(string pPublicProjectID)
        {
            source.Join(pPublicProjectID);
            cache.AddJoinedProject(credentials.Email, pPublicProjectID);
            cache.JoinProject(credentials.Email, pPublicProjectID);
        }

        public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
        {
            source.LinkSessionToProject(pPublicSessionID, pPublicProjectID);
        }

        /// <summary>
        /// Gets the User Token, and caches it in the credentials provider
        /// </summary>
        public void GetUserToken()
        {
            // The wrapped service stores the token itself. Success is judged afterward by reading
            // source.UserToken rather than by a return value.
            source.GetUserToken();
            if (source.UserToken != null)
            {
                // Zero means the identity lookup succeeded. Any exception from GetIdentity sets a
                // nonzero marker, and only the comparison with zero is used afterward.
                int errorCode = 0;
                GetIdentityResponse rtn = null;
                try
                {
                    // Calls this wrapper's own GetIdentity, which forwards to the wrapped service
                    // without caching.
                    rtn = GetIdentity();
                }
                catch
                {
                    errorCode = 99998;
                }

                // Email is first reset to the user name, so if the identity lookup fails, later
                // cache writes are keyed by the name typed at sign-in.
                credentials.Email = credentials.UserName;
                if (errorCode == 0)
                {
                    // On success the email reported by the identity response replaces the user
                    // name as the cache key for all later writes.
                    credentials.Email = rtn.EmailAddress;
                    if (!String.IsNullOrEmpty(rtn.EmailAddressKey))
                    {
                        // Registers the key-to-email pair only when the key is not already mapped,
                        // so an existing mapping is never overwritten here.
                        var storedEmail = emailMap.Contains(rtn.EmailAddressKey);
                        if (!storedEmail)
                        {
                            emailMap.Register(rtn.EmailAddressKey, rtn.EmailAddress);
                        }
                    }
                    //cannot save credentials when user logs in with key as we need the password for that
                    if (string.IsNullOrEmpty(rtn.EmailAddressKey))
                    {
                        // Saved under the resolved email rather than UserName. When the identity
                        // lookup failed, no credentials are saved at all.
                        cache.SaveCredentials(credentials.Email, credentials.TempPassword);
                    }
                }
            }
            else
            {
                // With no token after the call, stored credentials are cleared under UserName, the
                // only identifier known at this point.
                cache.ClearCredentials(credentials.UserName);
            }


        }

        /// <summary>
        /// Non-Cache Functionality
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFromProjectItemID"></param>
        /// <param name="pToProjectItemID"></param>
        /// <param name="pNewName"></param>
        public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName)
        {
            source.MoveProjectSubtree(pPublicProjectID, pFromProjectItemID, pToProjectItemID, pNewName);
        }

        public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
        {
            source.RemoveMemberFromGroup(pUserEmail, pGroupName);
        }

        public void RenameGroup(string pGroupName, string pGroupNewName)
        {
            source.RenameGroup(pGroupName, pGroupNewName);
        }

        public void RenameProject(string pPublicProjectID, string pNewName)
        {
            source.RenameProject(pPublicProjectID, pNewName);
        }

        public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
        {
            // The rename is not applied to the cache; the cached item keeps its old name until a
            // caching read stores it again.
            source.RenameProjectItem(pPublicProjectID, pItemID, pName);
        }

        public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
        {
            source.UndoCheckOut(pPublicProjectID, pProjectItemID);
        }

        public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType,
            PermissionSetting pPermissionSetting)
        {
            source.UpdateProjectGroupPermission(pPublicProjectID, pGroupName, pPermissionType, pPermissionSetting);
        }

        public void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            source.UpdateProjectPermission(pPublicProjectID, pPermissionType, pPermissionSetting);
        }

        public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
        {
            source.UpdateProjectSettings(pPublicProjectID, pAccessControlMode, pNotifications);
        }

        public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType,
            PermissionSetting pPermissionSetting)
        {
            source.UpdateProjectUserPermission(pPublicProjectID, pUserEmail, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType,
            PermissionSetting pPermissionSetting)
        {
            source.UpdateSessionGroupPermission(pSessionID, pGroupName, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            source.UpdateSessionPermission(pSessionID, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType,
            PermissionSetting pPermissionSetting)
        {
            source.UpdateSessionUserPermission(pSessionID, pUserEmail, pPermissionType, pPermissionSetting);
        }

        public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
        {
            source.UpdateUserAccess(pPublicProjectID, pUserEmail, pStatus);
        }

        public void DismissAlert(int[] alertIDs)
        {
            source.DismissAlert(alertIDs);
        }

        public void MarkAlertRead(int[] alertIDs)
        {
            source.MarkAlertRead(alertIDs);
        }

        public void MarkAlertUnread(int[] alertIDs)
        {
            source.MarkAlertUnread(alertIDs);
        }

        public void FinalizeSession(string pSessionPublicID)
        {
            source.FinalizeSession(pSessionPublicID);
        }

        public void UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess)
        {
            source.UpdateAttendeeAccess(pPublicSessionId, pAttendeeEmail, pAttendeeUserId, pAttendeeAccess);
        }

        public void LostPassword(string userEmail)
        {
            source.LostPassword(userEmail);
        }

        public void ChangePassword(string userEmail, string oldPassword, string newPassword)
        {
            source.ChangePassword(userEmail, oldPassword, newPassword);
        }

        public void UpdateAccount(string defaultName, bool showEmail)
        {
            source.UpdateAccount(defaultName, showEmail);
        }

        public void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
        {
            source.CreateAccount(userEmail, userPassword, defaultName, showEmail, language);
        }

        public void SetStatus(string pPublicSessionID, string statusMessage)
        {
            source.SetStatus(pPublicSessionID,statusMessage);
        }

        public void SendAlert(AlertArgs alertArgs)
        {
            source.SendAlert(alertArgs);
        }

        /// <summary>
        /// Returns the wrapped service's integer result directly, without the intermediate variable
        /// used elsewhere.
        /// </summary>
        public int Chat(PendingChat pChat)
        {
            return source.Chat(pChat);
        }

        public void DeleteFileByID(string pSessionID, int pDocumentID)
        {
            source.DeleteFileByID(pSessionID, pDocumentID);
        }

        public void DeleteMarkup(int pDocumentID, int pMarkupID)
        {
            source.DeleteMarkup(pDocumentID, pMarkupID);
        }

        public void DeleteMarkupResource(int pMarkupID, int pMarkupResourceID)
        {
            source.DeleteMarkupResource(pMarkupID, pMarkupResourceID);
        }

        public void UpdateMarkupPopup(int pDocumentID, int pMarkupID, string pMarkupPopup)
        {
            source.UpdateMarkupPopup(pDocumentID, pMarkupID, pMarkupPopup);
        }

        /// <summary>
        /// The double returned by the wrapped service is passed back unchanged.
        /// </summary>
        public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
        {
            return source.MoveMarkup(pMarkupID, pAfterMarkupID);
        }

        public int UploadMarkup(UploadMarkupParams uploadMarkupParams, out double pSortKey)
        {
            // The out value is assigned by the wrapped service and flows straight to the caller.
            return source.UploadMarkup(uploadMarkupParams, out pSortKey);
        }

        /// <summary>
        /// None required, it is plugged into the studio client base
        /// </summary>
        public string UserToken { get { return source.UserToken; } }

        #endregion

        #region Intermediate Steps
        /// <summary>
        /// Stream overload of UploadFile. The progress callback and cancellation token go to the
        /// wrapped service untouched, so cancelling the token affects only its upload and nothing
        /// is cached either way.
        /// </summary>
        public int UploadFile(string pSessionID, Stream pStream, string pFileName, string pSourcePath, string pCRC,
            Action<object, TransferEventArgs> UploadProgressEvent, CancellationToken CancelToken)
        {
            int data = source.UploadFile(pSessionID, pStream, pFileName, pSourcePath, pCRC, UploadProgressEvent, CancelToken);

            return data;
        }

        /// <param name="toUpload"></param>
        /// <param name="ChatMessage"></param>
        /// <param name="PagePosition"></param>
        /// <param name="ThreeDPosition"></param>
        /// <returns></returns>
        public IEnumerable<SessionUploadBatchMarkupItemResponseDto> UploadBatchMarkup(List<UploadMarkupParams> toUpload, string ChatMessage, string PagePosition, string ThreeDPosition)
        {
            // The per-item results are returned exactly as the wrapped service produced them.
            return source.UploadBatchMarkup(toUpload, ChatMessage, PagePosition, ThreeDPosition);
        }

        /// <summary>
        /// The password and expiry go straight to the wrapped service; the returned link is not
        /// stored.
        /// </summary>
        public string CreateShareLink(string pPublicProjectID, int pProjectItemID, DateTime? pExpires, string pPassword, bool pFlatten)
        {
            return source.CreateShareLink(pPublicProjectID, pProjectItemID, pExpires, pPassword, pFlatten);
        }

        public SDK.Data.ProjectFolderPermissions GetProjectFolderPermissions(string pPublicProjectID)
        {
            return source.GetProjectFolderPermissions(pPublicProjectID);
        }

        /// <summary>
        /// Folder permission updates are forwarded only; GetProjectFolderPermissions above does not
        /// cache either, so nothing local needs updating.
        /// </summary>
        public void UpdateProjectFolderPermission(string pPublicProjectID, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions)
        {
            source.UpdateProjectFolderPermission(pPublicProjectID, pPermissions);
        }

        public void UpdateProjectGroupFolderPermission(string pPublicProjectID, string pGroupName, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions)
        {
            source.UpdateProjectGroupFolderPermission(pPublicProjectID, pGroupName, pPermissions);
        }

        public void UpdateProjectUserFolderPermission(string pPublicProjectID, string pUserEmail, Dictionary<int, Projects.ProjectFolderPermissions.FolderPermissionSettings> pPermissions)
        {
            source.UpdateProjectUserFolderPermission(pPublicProjectID, pUserEmail, pPermissions);
        }

        /// <summary>
        /// The batch list of resource IDs is passed unchanged and the result list returned as
        /// received.
        /// </summary>
        public List<MarkupResourceBatchItemResult> DownloadMarkupResourceBatch(int pDocumentID, List<long> resourceIDs)
        {
            return source.DownloadMarkupResourceBatch(pDocumentID, resourceIDs);
        }

        public string GetStudioUserTokenForWebtabLogin()
        {
            return source.GetStudioUserTokenForWebtabLogin();
        }

        #endregion


        /// <summary>
        /// Alerts are fetched fresh on each call and never written to the cache.
        /// </summary>
        public AlertResponse[] GetAlerts()
        {
            var data = source.GetAlerts();

            return data;
        }

        /// <summary>
        /// The created session is returned without being added to the cached user sessions; a later
        /// GetUserSessions call stores it.
        /// </summary>
        public SessionData CreateSession(String pSessionName, bool pEmailNotifications, bool pRestrictAttendees,
            int pVersion, int? pPermissions, DateTime? pExpirationDate)
        {
            var data = source.CreateSession(pSessionName, pEmailNotifications, pRestrictAttendees, pVersion, pPermissions, pExpirationDate);

            return data;
        }

        public SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees,
            bool? emailNotifications, int? v1Permissions, DateTime? pExpirationDate)
        {
            var data = source.UpdateSession(pPublicSessionId, sessionName, restrictAttendees, emailNotifications, v1Permissions, pExpirationDate);

            return data;
        }

        /// <summary>
        /// Also used by GetUserToken, where an exception thrown from here is caught and treated as
        /// a failed identity lookup.
        /// </summary>
        public GetIdentityResponse GetIdentity()
        {
            var data = source.GetIdentity();

            return data;
        }

        /// <summary>
        /// Forwarded to the wrapped service; this wrapper holds no in-flight state of its own to
        /// cancel.
        /// </summary>
        public void Abort()
        {
            source.Abort();
        }

        /// <summary>
        /// The restriction flag is read from the wrapped service on every call rather than from the
        /// cache.
        /// </summary>
        public bool GetSessionAttendeesRestricted(string pSessionID)
        {
            bool data = source.GetSessionAttendeesRestricted(pSessionID);

            return data;
        }
    }
}
