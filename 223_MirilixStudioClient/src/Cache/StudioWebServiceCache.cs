/*
 * Presents a single IStudioWebService that forwards every call, property read and event
 * subscription to one of two wrapped services: the writer while online and the reader while
 * offline. The active field starts as the writer, and GoOffline and GoOnline are the only members
 * that change it, each notifying the outgoing service and then the incoming one. Results, out
 * values and exceptions come straight from whichever service is active at the moment of the call.
 * Nothing is stored, merged or retried here. Event handlers attach to the active service only but
 * are detached from both.
 */
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using static Mirilix.Studio.Client.Projects.ProjectFolderPermissions;
using Mirilix.Studio.Client.SDK.Data;
using static Mirilix.Studio.Client.StudioRestService;
using Mirilix.Studio.Client.StudioServiceReference;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SessionData = Mirilix.Studio.Data.SessionData;
using GetIdentityResponse = Mirilix.Studio.Data.GetIdentityResponse;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Implements the same interface it wraps, so callers can use it anywhere a single service is
    /// expected. Its only state is the three service references.
    /// </summary>
    public class StudioWebServiceCache : IStudioWebService
    {
        /// <summary>
        /// Must be non-null before GoOffline runs: after the switch, GoOffline calls GoOffline on
        /// this reference directly, and only event removal tests it for null.
        /// </summary>
        private readonly IStudioWebService reader;
        /// <summary>
        /// Initial target of every call and the one GoOnline restores. If it is null, the first
        /// forwarded call throws NullReferenceException, because only event removal checks for
        /// null.
        /// </summary>
        private readonly IStudioWebService writer;

        /// <summary>
        /// Single routing point. Each forwarding member reads this field once per call without a
        /// lock, so a call that overlaps GoOffline or GoOnline goes to whichever service the field
        /// held at that read.
        /// </summary>
        private IStudioWebService active;

        /// <summary>
        /// Takes both services as given and does not check, copy or subscribe to them. Starting on
        /// the writer makes a new instance behave as online without GoOnline ever being called on
        /// the writer.
        /// </summary>
        public StudioWebServiceCache(IStudioWebService reader, IStudioWebService writer)
        {
            this.reader = reader;
            this.writer = writer;
            active = writer;
        }

        #region IStudioWebService Implementation

        /// <summary>
        /// Read from the active service on every access, so a value read before a switch can differ
        /// from one read after it. Read it again after GoOffline or GoOnline rather than keeping an
        /// earlier value.
        /// </summary>
        public String AuthenticationHeader
        {
            get
            {
                return active.AuthenticationHeader;
            }
        }

        /// <summary>
        /// Custom accessors with no stored delegate: the wrapper never raises this event itself and
        /// only passes subscriptions through to a wrapped service.
        /// </summary>
        public event System.EventHandler<DisconnectedEventArgs> DisconnectedEvent
        {
            add
            {
                // The handler goes only to the service active at this moment, and a later switch
                // does not move it. A handler added while online stays on the writer and does not
                // receive disconnects that the reader raises after GoOffline.
                active.DisconnectedEvent += value;
            }

            // Removal goes to both services, so a handler added before a switch is detached from
            // the service it was added to.
            remove
            {
                // Each service is null-checked separately. Removing from both relies on each
                // service treating removal of a handler it never had as a no-op, which holds for
                // ordinary C# events.
                if (writer != null)
                {
                    writer.DisconnectedEvent -= value;
                }
                if (reader != null)
                {
                    reader.DisconnectedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Nothing links this call to ConfirmS3AddProjectFile or AbortS3AddProjectFile. Each is
        /// routed on its own, so a switch between them sends the later call to the other service,
        /// which never received this one.
        /// </summary>
        public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize)
        {
            var result = active.BeginS3AddProjectFile(pPublicProjectID, pParentFolder, pFileName, pCRC, pSize);
            return result;
        }

        /// <summary>
        /// The same per-call routing applies to ConfirmS3AddSessionDocument and
        /// AbortS3SessionDocument. Keep the online state unchanged between this call and either of
        /// those if they must reach the same service.
        /// </summary>
        public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC)
        {
            var result = active.BeginS3AddSessionDocument(pPublicSessionID, pFileName, pSource, pSize, pCRC);
            return result;
        }

        /// <summary>
        /// ConfirmS3CheckinProjectFile and AbortS3CheckinProjectFile are also routed independently
        /// of this call, so a switch in between splits the exchange across the two services.
        /// </summary>
        public MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID)
        {
            var result = active.BeginS3CheckinProjectFile(pPublicProjectID, pFileID);
            return result;
        }

        /// <summary>
        /// The response object is passed back unchanged, null included, and the wrapper reads none
        /// of its fields. The same holds for every MirilixCollaborationResponse member below.
        /// </summary>
        public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID)
        {
            var result = active.CheckoutProjectFileToSession(pPublicProjectID, pPublicProjectItemID, pPublicSessionID);
            return result;
        }

        /// <summary>
        /// The arguments play no part in routing. Which service answers depends only on whether
        /// GoOffline or GoOnline ran last.
        /// </summary>
        public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
        {
            var result = active.DownloadS3ProjectFile(pPublicProjectID, pFileID);
            return result;
        }

        public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            var result = active.DownloadS3ProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);
            return result;
        }

        public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
        {
            var result = active.DownloadS3SessionDocument(pSessionID, pDocumentID);
            return result;
        }

        public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
        {
            var result = active.GetAllProjectItems(pPublicProjectID, pProjectFolderID);
            return result;
        }

        public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
        {
            var result = active.GetDocument3DViews(pPublicSessionID, pDocumentID);
            return result;
        }

        public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
        {
            var result = active.GetGroupMembers(pGroupName);
            return result;
        }

        public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
        {
            var result = active.GetSessionGroupMembers(pPublicSessionID, pGroupName);
            return result;
        }

        public MirilixCollaborationResponse GetGroups()
        {
            var result = active.GetGroups();
            return result;
        }

        public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
        {
            var result = active.GetProjectGroupMembers(pPublicProjectID, pGroupName);
            return result;
        }

        public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
        {
            var result = active.GetProjectGroups(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
        {
            var result = active.GetProjectInfo(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
        {
            var result = active.GetProjectItemHistory(pPublicProjectID, pFileID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
        {
            var result = active.GetProjectItemInfo(pPublicProjectID, pProjectFileID);
            return result;
        }

        /// <summary>
        /// No recursion happens here. The recursive flag reaches the active service unchanged, so
        /// any walk of subfolders is done by that service.
        /// </summary>
        public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
        {
            var result = active.GetProjectItems(pPublicProjectID, pProjectFolderID, recursive);
            return result;
        }

        public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
        {
            var result = active.GetProjectMembers(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
        {
            var result = active.GetProjectPermissions(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID)
        {
            var result = active.GetProjectPrivileges(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
        {
            var result = active.GetProjectSessions(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
        {
            var result = active.GetProjectStatistics(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
        {
            var result = active.GetProjectUserAccessSettings(pPublicProjectID);
            return result;
        }

        public MirilixCollaborationResponse GetProjectsJoined()
        {
            var result = active.GetProjectsJoined();
            return result;
        }

        public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
        {
            var result = active.GetSessionDocumentInfo(pPublicSessionID, pDocumentID);
            return result;
        }

        public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
        {
            var result = active.GetSessionGroups(pSessionID);
            return result;
        }

        public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
        {
            var result = active.GetSessionPermissions(pSessionID);
            return result;
        }

        public MirilixCollaborationResponse GetSessionPrivileges(string pSessionID)
        {
            var result = active.GetSessionPrivileges(pSessionID);
            return result;
        }

        public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
        {
            var result = active.GetDocumentMarkupsNew(pSessionDocumentID);
            return result;
        }

        public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
        {
            var result = active.GetDocumentSequencesNew(pDocumentID);
            return result;
        }

        public MirilixCollaborationResponse GetMarkupResources(int pMarkupID)
        {
            var result = active.GetMarkupResources(pMarkupID);
            return result;
        }

        public MirilixCollaborationResponse GetSessionAttendees(string pSessionID)
        {
            var result = active.GetSessionAttendees(pSessionID);
            return result;
        }

        public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
        {
            var result = active.GetSessionDocumentsNew(pPublicSessionID);
            return result;
        }

        /// <summary>
        /// Returns nothing, so the caller cannot learn from here which service took the request. A
        /// failure shows up only as an exception thrown by the active service.
        /// </summary>
        public void RequestServerCheckinFromSession(string pPublicSessionID, int pDocumentID, string pComment, bool pIsMajor, bool pForceRequest)
        {
            active.RequestServerCheckinFromSession(pPublicSessionID, pDocumentID, pComment, pIsMajor, pForceRequest);
        }

        /// <summary>
        /// The byte array is handed on by reference. The wrapper makes no copy of it and does not
        /// check pCRC against pData.
        /// </summary>
        public MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
        {
            var result = active.UploadFile(pSessionID, pData, pFileName, pSourcePath, pCRC);
            return result;
        }

        /// <summary>
        /// The sequence is returned as produced and is not enumerated or buffered here. Any
        /// deferred work in it belongs to the service that created it, even if the active service
        /// changes before the caller enumerates it. Null paging arguments are forwarded as null.
        /// </summary>
        public IEnumerable<Chat> GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
        {
            var result = active.GetSessionChatHistoryPage(pSessionID, fromID, count, desc);
            return result;
        }

        public IEnumerable<RestrictedUser> GetSessionRestrictedUsers(string pSessionID)
        {
            var result = active.GetSessionRestrictedUsers(pSessionID);
            return result;
        }

        /// <summary>
        /// Configuration values come from whichever service is active, so values read while offline
        /// come from the reader.
        /// </summary>
        public IEnumerable<Configuration> GetStudioConfiguration()
        {
            var result = active.GetStudioConfiguration();
            return result;
        }

        public IEnumerable<SessionNode> GetUserSessions()
        {
            var result = active.GetUserSessions();
            return result;
        }

        /// <summary>
        /// pFromID and pCount are forwarded unchanged. If a switch happens while a caller is
        /// fetching successive pages, the later pages come from the other service.
        /// </summary>
        public IEnumerable<Markup> DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
        {
            var result = active.DownloadMarkupPage(pSessionID, pDocumentID, pFromID, pCount);
            return result;
        }

        public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            var result = active.RestoreProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);
            return result;
        }

        public bool AccountExists(string pEmail)
        {
            var result = active.AccountExists(pEmail);
            return result;
        }

        /// <summary>
        /// The answer belongs to the active service, so the same feature can be reported
        /// differently before and after GoOffline. Check again after a switch rather than reusing
        /// an earlier result.
        /// </summary>
        public bool IsFeatureSupported(Feature feature)
        {
            var result = active.IsFeatureSupported(feature);
            return result;
        }

        public bool IsProject(string pStudioID)
        {
            var result = active.IsProject(pStudioID);
            return result;
        }

        public bool IsSession(string pStudioID)
        {
            var result = active.IsSession(pStudioID);
            return result;
        }

        public byte[] Download3DView(string pPublicSessionID, int pDocumentID, int pViewID)
        {
            var result = active.Download3DView(pPublicSessionID, pDocumentID, pViewID);
            return result;
        }

        /// <summary>
        /// The stream is returned without being read, wrapped or disposed here. The caller receives
        /// exactly the object the active service produced.
        /// </summary>
        public Stream DownloadFile(string pSessionID, int pDocumentID)
        {
            var result = active.DownloadFile(pSessionID, pDocumentID);
            return result;
        }

        public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
        {
            var result = active.DownloadMarkup(pSessionID, pDocumentID, pMarkupID);
            return result;
        }

        public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
        {
            var result = active.DownloadMarkupResource(pSessionID, pMarkupID, pMarkupResourceID);
            return result;
        }

        public Stream DownloadProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            var result = active.DownloadProjectFile(pPublicProjectID, pProjectItemID);
            return result;
        }

        public Stream DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            var result = active.DownloadProjectFileVersion(pPublicProjectID, pProjectItemID, pRevisionID);
            return result;
        }

        public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
        {
            var result = active.CopyProjectFile(pPublicProjectID, pProjectFileID, pProjectFolderID, pNewFileName);
            return result;
        }

        public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
        {
            var result = active.CreateProjectFolder(pPublicProjectID, pParentFolderID, pFolderName);
            return result;
        }

        public int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath)
        {
            var result = active.GetProjectItemIDFromPath(pPublicProjectID, pProjectPath);
            return result;
        }

        public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob)
        {
            var result = active.Upload3DView(pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName, pBlob);
            return result;
        }

        /// <summary>
        /// pFileContents and handler are passed straight on. The wrapper neither rewinds nor
        /// disposes the stream, and it neither subscribes to nor raises the progress handler
        /// itself.
        /// </summary>
        public int UploadProjectFile(string pPublicProjectID, int pFolderId, Stream pFileContents, string pFileName, int pCRC, EventHandler<TransferEventArgs> handler)
        {
            var result = active.UploadProjectFile(pPublicProjectID, pFolderId, pFileContents, pFileName, pCRC, handler);
            return result;
        }

        public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
        {
            var result = active.UploadSequence(pSessionID, pDocumentID, pSequenceData, pSequenceID);
            return result;
        }

        /// <summary>
        /// This string operation is also routed through the active service, so its result can
        /// depend on the online state.
        /// </summary>
        public string CleansePublicID(string pPublicID)
        {
            var result = active.CleansePublicID(pPublicID);
            return result;
        }

        public string CreateProject(string pProjectName)
        {
            var result = active.CreateProject(pProjectName);
            return result;
        }

        /// <summary>
        /// The code is looked up by the service active now. A code produced earlier by one service
        /// is translated by whichever service is active when this is called.
        /// </summary>
        public string GetErrorMessage(int pErrorCode)
        {
            var result = active.GetErrorMessage(pErrorCode);
            return result;
        }

        public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            active.AbortS3AddProjectFile(pPublicProjectID, pFileID);
        }

        public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            active.AbortS3CheckinProjectFile(pPublicProjectID, pProjectItemID);
        }

        public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
        {
            active.AbortS3SessionDocument(pPublicSessionID, pDocumentID);
        }

        public void AddMemberToGroup(string pUserEmail, string pGroupName)
        {
            active.AddMemberToGroup(pUserEmail, pGroupName);
        }

        /// <summary>
        /// A null pIsMajor is forwarded as null, and the stream and progress handler reach the
        /// active service untouched, as in UploadProjectFile.
        /// </summary>
        public void CheckInProjectItem(string pPublicProjectID, int pItemID, int pCRC, string pComment, bool? pIsMajor, Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent)
        {
            active.CheckInProjectItem(pPublicProjectID, pItemID, pCRC, pComment, pIsMajor, pStream, UploadProgressEvent);
        }

        public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
        {
            active.CheckOutProjectItem(pPublicProjectID, pItemID);
        }

        /// <summary>
        /// Routed independently of BeginS3AddProjectFile. If the two calls must reach the same
        /// service, do not switch between them.
        /// </summary>
        public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            active.ConfirmS3AddProjectFile(pPublicProjectID, pFileID);
        }

        public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
        {
            active.ConfirmS3AddSessionDocument(pPublicSessionID, pDocumentID);
        }

        public void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment, bool? pIsMajor)
        {
            active.ConfirmS3CheckinProjectFile(pPublicProjectID, pFileID, pCRC, pSize, pComment, pIsMajor);
        }

        public void CreateGroup(string pGroupName)
        {
            active.CreateGroup(pGroupName);
        }

        public void DeleteGroup(string pGroupName)
        {
            active.DeleteGroup(pGroupName);
        }

        public void DeleteProject(string pPublicProjectID)
        {
            active.DeleteProject(pPublicProjectID);
        }

        public void DeleteProjectItem(string pPublicProjectID, int pFileID)
        {
            active.DeleteProjectItem(pPublicProjectID, pFileID);
        }

        public void DeleteSession(string pSessionID)
        {
            active.DeleteSession(pSessionID);
        }

        public void FinalizeRollback(string pSessionID)
        {
            active.FinalizeRollback(pSessionID);
        }

        public void ForgetSession(string pPublicSessionID)
        {
            active.ForgetSession(pPublicSessionID);
        }

        public void ForgetProject(string pPublicProjectID)
        {
            active.ForgetProject(pPublicProjectID);
        }

        /// <summary>
        /// Order matters: the outgoing service is told first, while the field still points at it;
        /// then the field switches; then the reader is told. Worked case: when online (active =
        /// writer), this runs writer.GoOffline, sets active = reader, then runs reader.GoOffline.
        /// When already offline, the first and third calls both reach the reader, so the reader
        /// gets GoOffline twice and the writer gets none.
        /// </summary>
        public void GoOffline()
        {
            active.GoOffline();
            // From here on, every forwarded member targets the reader, including property reads
            // and new event subscriptions. If the call above throws, this assignment never happens
            // and the writer stays active.
            active = reader;
            active.GoOffline();
        }

        /// <summary>
        /// Mirror of GoOffline: when offline, this runs reader.GoOnline, switches to the writer,
        /// then runs writer.GoOnline. When already online, the writer gets GoOnline twice. An
        /// exception from the first call leaves the field unchanged, and an exception from the last
        /// call leaves it already switched.
        /// </summary>
        public void GoOnline()
        {
            active.GoOnline();
            active = writer;
            active.GoOnline();
        }

        public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
        {
            active.InviteToProject(pPublicProjectID, pInviteeEmail, pInviteMessage);
        }

        public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
        {
            active.InviteToSession(pPublicSessionID, pEmailList, pInviteMessage);
        }

        public void Join(string pPublicProjectID)
        {
            active.Join(pPublicProjectID);
        }

        public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
        {
            active.LinkSessionToProject(pPublicSessionID, pPublicProjectID);
        }

        /// <summary>
        /// Returns nothing. UserToken also reads from the active service, so after a switch it
        /// reports the other service's value whatever this call did.
        /// </summary>
        public void GetUserToken()
        {
            active.GetUserToken();
        }

        public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName)
        {
            active.MoveProjectSubtree(pPublicProjectID, pFromProjectItemID, pToProjectItemID, pNewName);
        }

        public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
        {
            active.RemoveMemberFromGroup(pUserEmail, pGroupName);
        }

        public void RenameGroup(string pGroupName, string pGroupNewName)
        {
            active.RenameGroup(pGroupName, pGroupNewName);
        }

        public void RenameProject(string pPublicProjectID, string pNewName)
        {
            active.RenameProject(pPublicProjectID, pNewName);
        }

        public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
        {
            active.RenameProjectItem(pPublicProjectID, pItemID, pName);
        }

        public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
        {
            active.UndoCheckOut(pPublicProjectID, pProjectItemID);
        }

        /// <summary>
        /// Permission types and settings are forwarded unchanged, with no validation or local
        /// bookkeeping. A change made while offline is sent only to the reader, and nothing here
        /// replays it to the writer after GoOnline.
        /// </summary>
        public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            active.UpdateProjectGroupPermission(pPublicProjectID, pGroupName, pPermissionType, pPermissionSetting);
        }

        public void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            active.UpdateProjectPermission(pPublicProjectID, pPermissionType, pPermissionSetting);
        }

        public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
        {
            active.UpdateProjectSettings(pPublicProjectID, pAccessControlMode, pNotifications);
        }

        public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            active.UpdateProjectUserPermission(pPublicProjectID, pUserEmail, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            active.UpdateSessionGroupPermission(pSessionID, pGroupName, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            active.UpdateSessionPermission(pSessionID, pPermissionType, pPermissionSetting);
        }

        public void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            active.UpdateSessionUserPermission(pSessionID, pUserEmail, pPermissionType, pPermissionSetting);
        }

        public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
        {
            active.UpdateUserAccess(pPublicProjectID, pUserEmail, pStatus);
        }

        /// <summary>
        /// The ID array is forwarded by reference with no copy, deduplication or null check, so a
        /// null or empty array reaches the active service as given. MarkAlertRead and
        /// MarkAlertUnread below behave the same way.
        /// </summary>
        public void DismissAlert(Int32[] alertIDs)
        {
            active.DismissAlert(alertIDs);
        }

        public void MarkAlertRead(Int32[] alertIDs)
        {
            active.MarkAlertRead(alertIDs);
        }

        public void MarkAlertUnread(Int32[] alertIDs)
        {
            active.MarkAlertUnread(alertIDs);
        }

        /// <summary>
        /// The array is the active service's own result, returned without copying or filtering.
        /// </summary>
        public AlertResponse[] GetAlerts()
        {
            var result = active.GetAlerts();
            return result;
        }

        public void SendAlert(AlertArgs alertArgs)
        {
            active.SendAlert(alertArgs);
        }

        public int Chat(PendingChat pChat)
        {
            var result = active.Chat(pChat);
            return result;
        }

        /// <summary>
        /// A null pPermissions or pExpirationDate is forwarded as null. The returned SessionData is
        /// the active service's object.
        /// </summary>
        public SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions, DateTime? pExpirationDate)
        {
            var result = active.CreateSession(pSessionName, pEmailNotifications, pRestrictAttendees, pVersion, pPermissions, pExpirationDate);
            return result;
        }

        /// <summary>
        /// Each nullable argument is forwarded as is, null included. Any meaning of null is left to
        /// the active service.
        /// </summary>
        public SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, DateTime? pExpirationDate)
        {
            var result = active.UpdateSession(pPublicSessionId, sessionName, restrictAttendees, emailNotifications, v1Permissions, pExpirationDate);
            return result;
        }

        public GetIdentityResponse GetIdentity()
        {
            var result = active.GetIdentity();
            return result;
        }

        /// <summary>
        /// Only the active service is aborted. The other service is not called, so any work still
        /// running on it after a switch is not stopped here.
        /// </summary>
        public void Abort()
        {
            active.Abort();
        }

        public bool GetSessionAttendeesRestricted(string pSessionID)
        {
            var result = active.GetSessionAttendeesRestricted(pSessionID);
            return result;
        }

        public void FinalizeSession(String pSessionPublicID)
        {
            active.FinalizeSession(pSessionPublicID);
        }

        public void UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, Int32? pAttendeeUserId, int pAttendeeAccess)
        {
            active.UpdateAttendeeAccess(pPublicSessionId, pAttendeeEmail, pAttendeeUserId, pAttendeeAccess);
        }

        public void LostPassword(string userEmail)
        {
            active.LostPassword(userEmail);
        }

        /// <summary>
        /// Email and password arguments are forwarded as plain parameters. The wrapper neither
        /// stores nor logs them.
        /// </summary>
        public void ChangePassword(string userEmail, string oldPassword, string newPassword)
        {
            active.ChangePassword(userEmail, oldPassword, newPassword);
        }

        public void UpdateAccount(string defaultName, bool showEmail)
        {
            active.UpdateAccount(defaultName, showEmail);
        }

        public void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
        {
            active.CreateAccount(userEmail, userPassword, defaultName, showEmail, language);
        }

        public void SetStatus(string pPublicSessionID, string statusMessage)
        {
            active.SetStatus(pPublicSessionID, statusMessage);
        }

        public void DeleteFileByID(string pSessionID, int pDocumentID)
        {
            active.DeleteFileByID(pSessionID, pDocumentID);
        }

        public void DeleteMarkup(Int32 pDocumentID, Int32 pMarkupID)
        {
            active.DeleteMarkup(pDocumentID, pMarkupID);
        }

        public void DeleteMarkupResource(Int32 pMarkupID, Int32 pMarkupResourceID)
        {
            active.DeleteMarkupResource(pMarkupID, pMarkupResourceID);
        }

        public void UpdateMarkupPopup(Int32 pDocumentID, Int32 pMarkupID, string pMarkupPopup)
        {
            active.UpdateMarkupPopup(pDocumentID, pMarkupID, pMarkupPopup);
        }

        /// <summary>
        /// pSize and pCRC are not compared with pBlob here. All eight arguments go to the active
        /// service in the same order.
        /// </summary>
        public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID)
        {
            var result = active.UploadMarkupResource(pSessionID, pDocumentID, pMarkupID, pBlob, pSize, pCRC, pAnnotationName, pMarkupResourceID);
            return result;
        }

        /// <summary>
        /// Returns the call's result directly instead of through a local. The behaviour is the same
        /// as the other forwarding members.
        /// </summary>
        public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
        {
            return active.MoveMarkup(pMarkupID, pAfterMarkupID);
        }

        /// <summary>
        /// pSortKey is passed through as out, so it holds whatever the active service assigns. If
        /// that call throws, the exception reaches the caller and this method assigns nothing.
        /// </summary>
        public int UploadMarkup(UploadMarkupParams uploadMarkupParams, out double pSortKey)
        {
            var result = active.UploadMarkup(uploadMarkupParams, out pSortKey);
            return result;
        }

        /// <summary>
        /// Like AuthenticationHeader, read from the active service on every access.
        /// </summary>
        public string UserToken
        {
            get { return active.UserToken; }
        }

        /// <summary>
        /// The progress callback and CancellationToken go straight to the active service. The
        /// wrapper does not observe the token, so cancelling it has no effect on GoOffline or
        /// GoOnline.
        /// </summary>
        public int UploadFile(string pSessionID, System.IO.Stream pStream, string pFileName, string pSourcePath, string pCRC, Action<object, TransferEventArgs> UploadProgressEvent, CancellationToken CancelToken)
        {
            var result = active.UploadFile(pSessionID, pStream, pFileName, pSourcePath, pCRC, UploadProgressEvent, CancelToken);
            return result;
        }

        /// <summary>
        /// The list is handed over by reference without copying. The returned sequence is not
        /// enumerated here, so it stays tied to the service that produced it.
        /// </summary>
        public IEnumerable<SessionUploadBatchMarkupItemResponseDto> UploadBatchMarkup(List<UploadMarkupParams> toUpload, string ChatMessage, string PagePosition, string ThreeDPosition)
        {
            return active.UploadBatchMarkup(toUpload, ChatMessage, PagePosition, ThreeDPosition);
        }

        /// <summary>
        /// A null pExpires and the password string are forwarded unchanged. The returned link text
        /// comes entirely from the active service.
        /// </summary>
        public string CreateShareLink(string pPublicProjectID, int pProjectItemID, DateTime? pExpires, string pPassword, bool pFlatten)
        {
            return active.CreateShareLink(pPublicProjectID, pProjectItemID, pExpires, pPassword, pFlatten);
        }

        public ProjectFolderPermissions GetProjectFolderPermissions(string pPublicProjectID)
        {
            return active.GetProjectFolderPermissions(pPublicProjectID);
        }

        /// <summary>
        /// The same dictionary instance is passed on. The wrapper does not inspect its keys, so an
        /// empty dictionary reaches the service unchanged, and the group and user variants below
        /// behave alike.
        /// </summary>
        public void UpdateProjectFolderPermission(string pPublicProjectID, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            active.UpdateProjectFolderPermission(pPublicProjectID, pPermissions);
        }

        public void UpdateProjectGroupFolderPermission(string pPublicProjectID, string pGroupName, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            active.UpdateProjectGroupFolderPermission(pPublicProjectID, pGroupName, pPermissions);
        }

        public void UpdateProjectUserFolderPermission(string pPublicProjectID, string pUserEmail, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            active.UpdateProjectUserFolderPermission(pPublicProjectID, pUserEmail, pPermissions);
        }

        /// <summary>
        ///  Downloads a list of resources for a session markup.
        /// </summary>
        /// <param name="resourceIDs">IDs of the resources to download</param>
        /// <returns>List of resources and their associated markups</returns>
        public List<MarkupResourceBatchItemResult> DownloadMarkupResourceBatch(int pDocumentID, List<long> resourceIDs)
        {
            // Both arguments go through unchanged. The returned list is the active service's own
            // instance, not a copy made here.
            return active.DownloadMarkupResourceBatch(pDocumentID, resourceIDs);
        }

        public string GetStudioUserTokenForWebtabLogin()
        {
            // The token comes from whichever service is active, so, as with UserToken, it can
            // change after GoOffline or GoOnline.
            return active.GetStudioUserTokenForWebtabLogin();
        }

        #endregion
    }
}
