/*
 * Represents one collaboration session on the client. The constructor records the session in the
 * studio cache, builds permissions for the server version, and creates the attendee, document,
 * history and pending-upload helpers, each given this session. Network changes go through
 * GoOffline and GoOnline, and Close tears the helpers down. Downloads and transfers are cancelled
 * through two token sources joined into one linked source, which CancelDownload rebuilds so later
 * downloads still get a live token. Markup and popup edits become upload requests on
 * SessionUploader, with every member of a markup group sent together as one batch.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Annotation = DradeZa.Annotations.Annotation;
using AnnotationMarkup = DradeZa.Annotations.AnnotationMarkup;
using AnnotationPopup = DradeZa.Annotations.AnnotationPopup;
using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;
using BBUtil = DradeZa.Util.PDFUtil;
using StudioRemoteMarkup = DradeZa.Remote.StudioRemoteMarkup;
using CACHE = Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Remote;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;
using SessionStatus = Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.SessionStatus;
using SessionNode = Mirilix.Studio.Client.SDK.Data.SessionNode;

namespace Mirilix.Studio.Client
{
    public class StudioSession : IStudioSession
    {
        #region Private

        /// <summary>
        /// Cancelled only in Close. Its token is ExitSessionCancelToken, and it is one of the two
        /// sources linked into m_CancelTokenSource, so cancelling it also cancels
        /// TransferCancelToken.
        /// </summary>
        private CancellationTokenSource m_CancelSessionTransfers;
        /// <summary>
        /// Cancelled by CancelDownload and then replaced with a fresh source, unless the session is
        /// closing.
        /// </summary>
        private CancellationTokenSource m_CancelSessionDownload;
        /// <summary>
        /// Linked source over the download and transfer sources, so it is cancelled when either is.
        /// CancelDownload replaces it, so callers should read TransferCancelToken anew for each
        /// request rather than keep an old token.
        /// </summary>
        private CancellationTokenSource m_CancelTokenSource;
        /// <summary>
        /// Static, so a single lock is shared by every StudioSession instance. It is held while the
        /// constructor builds the helpers and while GoOnline restarts them.
        /// </summary>
        private static readonly object m_SessionLock = new object();

        /// <summary>
        /// Cached result of GetProjectID. It stays null until a lookup succeeds, so a failed lookup
        /// is tried again on the next call.
        /// </summary>
        private string m_PublicProjectID;
        private DateTime? m_ExpirationDate;

        /// <summary>
        /// When SetState sets this, documents are expired for attendees without host or full
        /// control.
        /// </summary>
        private bool m_Expired;

        private IStudioSessionMarkupOrderManager m_sessionMarkupOrderManager;

        /// <summary>
        /// Assigned once in the constructor; Close calls UnregisterEvents on it.
        /// </summary>
        private readonly SessionEventHandlers m_EventHandlers;

        // Member Fields
        private CACHE.ISessionCacheService m_SessionCacheService;

        // Member Fields

        private SessionAttendees m_SessionAttendees;
        private SessionDocuments m_SessionDocuments;
        private SessionHistory m_SessionHistory;
        private SessionPendingUploader m_SessionUploader;
        private IStudioSessionPermissions m_SessionPermissions;
        private string m_Name;
        private bool m_RestrictAttendees;
        private string m_SessionID;
        private string m_AttendeeName;
        private StorageLocationType m_StorageLocationType;
        private StudioServerVersions m_Version;
        private DateTime m_DateCreated;

        #endregion

        #region public Properties

        /// <summary>
        /// Because CancelDownload swaps the linked source, a token read before a cancel stays
        /// cancelled, while a token read afterwards belongs to the new source.
        /// </summary>
        public CancellationToken TransferCancelToken
        {
            get { return m_CancelTokenSource.Token; }
        }

        /// <summary>
        /// Cancelled only by Close and never reset, unlike TransferCancelToken.
        /// </summary>
        public CancellationToken ExitSessionCancelToken
        {
            get { return m_CancelSessionTransfers.Token; }
        }

        public IStudioWebService StudioWebService
        {
            get
            {
                // Not stored on the session; every read goes through StudioManager.Client.
                return StudioManager.Client.StudioWebService;
            }
        }

        public bool Expired { get { return m_Expired; } }

        public DateTime? ExpirationDate
        {
            get { return m_ExpirationDate; }
            set { m_ExpirationDate = value; }
        }

        public SessionAttendees SessionAttendees
        {
            get { return m_SessionAttendees; }
            private set { m_SessionAttendees = value; }
        }

        public SessionDocuments SessionDocuments
        {
            get { return m_SessionDocuments; }
            private set { m_SessionDocuments = value; }
        }

        public SessionHistory SessionHistory
        {
            get { return m_SessionHistory; }
            private set { m_SessionHistory = value; }
        }

        public SessionPendingUploader SessionUploader
        {
            get { return m_SessionUploader; }
            private set { m_SessionUploader = value; }
        }

        public IStudioSessionPermissions SessionPermissions
        {
            get { return m_SessionPermissions; }
            private set { m_SessionPermissions = value; }
        }

        public IStudioSessionMarkupOrderManager MarkupOrderManager
        {
            // Built on first read from the container, with this session passed in, and reused
            // afterwards.
            get { return m_sessionMarkupOrderManager ?? (m_sessionMarkupOrderManager = StudioContainer.Instance.BuildMarkupOrderManager(this)); }
        }

        /// <summary>
        /// Created on first access with the hostname provider from the container.
        /// InitializeStudioSession is the first caller during construction, so the service exists
        /// before any field is set.
        /// </summary>
        public CACHE.ISessionCacheService SessionCacheService
        {
            get
            {
                if (m_SessionCacheService != null)
                {
                    return m_SessionCacheService;
                }
                var provider = StudioContainer.Instance.ResolveHostnameProvider();
                m_SessionCacheService = new CACHE.Services.SessionCacheService(provider);
                return m_SessionCacheService;
            }
        }

        public string SessionName
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool RestrictAttendees
        {
            get { return m_RestrictAttendees; }
            set { m_RestrictAttendees = value; }
        }

        public string SessionID
        {
            get { return m_SessionID; }
            private set { m_SessionID = value; }
        }

        public string AttendeeName
        {
            get { return m_AttendeeName; }
            private set { m_AttendeeName = value; }
        }

        public StorageLocationType StorageLocation
        {
            get { return m_StorageLocationType; }
            private set { m_StorageLocationType = value; }
        }

        public StudioServerVersions Version
        {
            get { return m_Version; }
            private set { m_Version = value; }
        }

        public DateTime CreatedDate
        {
            get { return m_DateCreated; }
            private set { m_DateCreated = value; }
        }

        public bool HostOnly
        {
            get { return SessionPermissions.Host; }
        }

        public bool HostOrFullControl
        {
            get { return SessionPermissions.HostOrFullControl; }
        }

        /// <summary>
        /// Takes a snapshot list of the attendees and returns the first one flagged MyAttendee, or
        /// null when none is.
        /// </summary>
        public IStudioSessionAttendee ActiveAttendee
        {
            get
            {
                var attendees = SessionAttendees.ToList();
                return attendees.Find(att => att.MyAttendee);
            }
        }

        #endregion

        /// <summary>
        /// Create a new StudioSession.
        /// </summary>
        public StudioSession(string pSessionID, string pSessionName, int? pPermissions, string pAttendeeName, bool pRestrictAttendees, bool pHostOfSession, StorageLocationType pStorageLocationType, int pVersion, DateTime pCreatedDate, string pUserEmail,  DateTime? pExpirationTime, bool pExpired)
        {
            // Runs before any field is assigned. It creates SessionCacheService and writes to the
            // static StudioManager cache using only the arguments, not instance state.
            InitializeStudioSession(pSessionID, pSessionName, pAttendeeName, pHostOfSession, pVersion);

            // Raised before the token sources and helpers below exist, so listeners can't yet
            // reach this session's attendees or documents.
            StudioEventPublisher.Instance.RaiseSessionStateChanged();
            m_CancelSessionDownload = new CancellationTokenSource();
            m_CancelSessionTransfers = new CancellationTokenSource();

            // Either source cancels this linked one: CancelDownload cancels the download source
            // and Close cancels the transfer source.
            m_CancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(m_CancelSessionDownload.Token, m_CancelSessionTransfers.Token);

            StorageLocation = pStorageLocationType;
            Version = (StudioServerVersions)pVersion;
            CreatedDate = pCreatedDate;
            SessionID = pSessionID;
            SessionName = pSessionName;
            AttendeeName = pAttendeeName;
            RestrictAttendees = pRestrictAttendees;
            m_ExpirationDate = pExpirationTime;
            m_Expired = pExpired;
            // Only these two versions assign SessionPermissions. Any other value leaves it null,
            // and HostOnly, HostOrFullControl and SetState all read it.
            switch (Version)
            {
                case StudioServerVersions.Version1_0:
                    // For version 1, permissions from the caller are saved per session ID and user
                    // email. When none are passed, the last saved value is loaded, and
                    // pPermissions.Value then needs that load to return a value.
                    if (pPermissions != null)
                    {
                        SessionCacheService.SaveV1Permissions(pSessionID, pUserEmail, pPermissions.Value);
                    }
                    else
                    {
                        pPermissions = SessionCacheService.LoadV1Permissions(pSessionID, pUserEmail);
                    }
                    SessionPermissions = new V1SessionPermissions(this, pHostOfSession, pPermissions.Value);
                    break;
                case StudioServerVersions.Version2_0:
                    SessionPermissions = new V2SessionPermissions(this, pHostOfSession);
                    break;
            }

            lock (m_SessionLock)
            {
                // Every helper receives this session. The shared static lock makes this
                // construction wait for any GoOnline running on any session.
                m_EventHandlers = new SessionEventHandlers(this);
                SessionAttendees = new SessionAttendees(this);
                SessionDocuments = new SessionDocuments(this);
                SessionHistory = new SessionHistory(this);
                SessionUploader = new SessionPendingUploader(this, SessionCacheService, pUserEmail);
            }

            // Both uploader methods are handed to the cache service as pending sources, so this
            // must follow the construction of SessionUploader above.
            SessionCacheService.SetPendingSource(SessionUploader.GetPendingMarkupState);
            SessionCacheService.SetPendingSource(SessionUploader.GetPendingDocumentDeletions);
        }

        /// <summary>
        /// Migrates the session cache, then adds a SessionNode under the current user's email. Its
        /// activity and connection times are now in UTC ticks, its expiration is 1000 days from now
        /// (independent of pExpirationTime), Owner is 1 for the host and 0 otherwise, and its
        /// status is PendingFullStatus.
        /// </summary>
        private void InitializeStudioSession(string pSessionID, string pSessionName, string pAttendeeName, bool pHostOfSession, int pVersion)
        {
            SessionCacheService.MigrateCacheIfNecessary(pSessionID);

            StudioManager.StudioCacheService.Add(StudioManager.Credentials.Email,
                new SessionNode
                {
                    AttendeeName = pAttendeeName,
                    Name = pSessionName,
                    PublicID = pSessionID,
                    LastActivity = DateTime.UtcNow.Ticks,
                    LastConnected = DateTime.UtcNow.Ticks,
                    ExpirationDate = DateTime.UtcNow.AddDays(1000).Ticks,
                    Owner = pHostOfSession ? 1 : 0,
                    Status = (int)SessionStatus.PendingFullStatus,
                    StatusMessage = string.Empty,
                    Version = pVersion
                });
        }

        /// <summary>
        /// Cancels the running download without closing, so a fresh linked source is ready for
        /// later requests. It then switches documents and attendees offline and notifies listeners.
        /// Unlike GoOnline, it takes no lock.
        /// </summary>
        public void GoOffline()
        {
            // Called when the network is not available
            CancelDownload();
            SessionDocuments.GoOffline();
            SessionAttendees.GoOffline();
            StudioEventPublisher.Instance.RaiseSessionStateChanged();
        }

        /// <summary>
        /// Under the shared lock, it first restarts the uploader so pending local changes begin
        /// sending. It then refreshes the attendee list, brings documents online and updates
        /// history to the latest. The state-changed event is raised only after the lock is
        /// released.
        /// </summary>
        public void GoOnline()
        {
            // Called when the network is available
            lock (m_SessionLock)
            {
                // Called when the network is available
                SessionUploader.StartUploading();
                SessionAttendees.RefreshSessionAttendeeList(true);
                SessionDocuments.GoOnline();
                SessionHistory.UpdateHistoryToLatest();
            }
            StudioEventPublisher.Instance.RaiseSessionStateChanged();
        }

        /// <remarks>
        /// Should always be called from the main thread.
        /// </remarks>
        /// <returns>true iff the session closed</returns>
        public bool Close(bool pOfferCancelBecauseUploading)
        {
            // A really large project file can cause a fatal hang if we attempt to close on the main
            // thread. This will cancel any doc downloads that are pending or in progress.
            // If you are closing the session from anywhere that cannot display
            // a confirmation, pOfferCancelBecauseUploading needs to be false

            if (pOfferCancelBecauseUploading && SessionUploader.Uploading)
            {
                // The prompt appears only when the caller allows it and an upload is running.
                // Declining returns false and leaves the session untouched.
                if (!StudioContainer.Instance.Dialogs.ShowLeaveSessionPendingActivityWarning())
                {
                    return false;
                }

                // Passing true cancels the download source without building a new linked source,
                // since the session is ending.
                CancelDownload(true);
                SessionUploader.StopUploading();
            }

            // Teardown runs in this order: clear documents, cancel transfers (which also cancels
            // the linked token), unregister events, unsubscribe attendees, destroy history. An
            // exception at any step is reported, the later steps are skipped, and the method still
            // returns true.
            try
            {
                SessionDocuments.ClearAll();

                m_CancelSessionTransfers.Cancel();

                m_EventHandlers.UnregisterEvents();

                SessionAttendees.Unsubscribe();
                SessionHistory.Destroy();
                return true;
            }
            catch (Exception ex)
            {
                BBUtil.Report.Err(ex);
            }
            return true;
        }


        public void CancelDownload()
        {
            CancelDownload(false);
        }

        /// <summary>
        /// Cancelling the download source also cancels the current linked token. Unless closing,
        /// the old linked source is disposed and a new download source and linked source are made,
        /// still tied to the transfer source. For example, after one call, TransferCancelToken
        /// returns an uncancelled token, while holders of the earlier token see it cancelled.
        /// </summary>
        public void CancelDownload(bool closing)
        {
            m_CancelSessionDownload.Cancel();

            if (closing) return;

           //Create a new token to cancel the next download request
                   m_CancelTokenSource.Dispose();
                   m_CancelSessionDownload = new CancellationTokenSource();

                   m_CancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                       m_CancelSessionDownload.Token,
                       m_CancelSessionTransfers.Token);
         
        }

        public bool DeleteMarkup(int pMarkupID, int pDocumentID)
        {
            // Both lookups must find something, because the overload reads the markup's
            // RemoteMarkup straight away.
            var doc = SessionDocuments.FindSessionDocument(pDocumentID);
            var markup = doc.SessionMarkups.FindMarkup(pMarkupID);

            // Find matching markup

            return DeleteMarkup(doc, markup, pDocumentID);
        }

        /// <summary>
        /// Records the undo pair (annotation NameID, markup ID) and collects the local files: the
        /// markup's file plus one per resource. It then queues the server deletion and removes the
        /// markup from the document's list. The finally block deletes those files whether or not
        /// the earlier steps throw, and any exception still reaches the caller.
        /// </summary>
        public bool DeleteMarkup(IStudioSessionDocument pSessionDocument, IStudioSessionMarkup pMarkup, int pDocumentID)
        {
            // Store any local files that need to be deleted

            // We need to handle deletion here because the StudioRemoteMarkup is going to be deleted in the session markup list and after uploading, the markup
            // will be deleted and StudioRemoteMarkup will be null.  We save a copy first so we can delete it AFTER we upload (and if there's a connection problem we have it).
            pSessionDocument.SessionMarkups.AddUndoMarkupID((pMarkup.RemoteMarkup.Markup as Annotation).NameID, pMarkup.MarkupID);
            var localFilesToDelete = new List<string>() { pMarkup.RemoteMarkup.GetLocalFileName() };

            if (pMarkup.RemoteMarkup.Resources.Any())
            {
                localFilesToDelete.AddRange(pMarkup.RemoteMarkup.Resources.Select(a => a.GetLocalFileName()));
            }

            try
            {
                // The removal of the StudioRemoteMarkup will be triggered upon a response from the server.
                SessionUploader.DeleteMarkup(pSessionDocument.DocumentID, pMarkup.GetData(), false);

                // Handle deleting the StudioRemoteMarkup locally and in the temp files.
                if (pSessionDocument != null)
                {
                    pSessionDocument.SessionMarkups.DeleteMyMarkup(pMarkup.MarkupID);
                }

                return true;
            }
            finally
            {
                foreach (var file in localFilesToDelete)
                {
                    // A file that no longer exists is skipped instead of raising an error.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the popup's parent markup to its session markup and updates the remote markup's
        /// cached popup state. It then queues an upload with the same open flag and rectangle,
        /// split into X, Y, width and height. It does nothing when there is no parent, document,
        /// matching session markup or remote markup.
        /// </summary>
        public void UploadPopup(IStudioSessionDocument pSessionDocument, AnnotationPopup pPopup)
        {
            AnnotationMarkup m = pPopup.PopupParent;

            if ((m != null) && (pSessionDocument != null))
            {
                IStudioSessionMarkup sm = pSessionDocument.SessionMarkups.FindMarkup(m);

                if (sm != null)
                {
                    StudioRemoteMarkup srm = sm.RemoteMarkup;

                    if (sm.RemoteMarkup != null)
                    {
                        srm.UpdatePopup(pPopup.Open, pPopup.Rectangle);
                        SessionUploader.UploadMarkupPopup(sm.RemoteMarkup.GetData(), pSessionDocument.DocumentID, pPopup.Open,
                            pPopup.Rectangle.X, pPopup.Rectangle.Y, pPopup.Rectangle.Width, pPopup.Rectangle.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike UploadPopup, it finds the session document itself by matching the parent's
        /// document by reference, and the first match wins. It then sends the popup as closed with
        /// an empty rectangle, using the same cache update and upload path as UploadPopup.
        /// </summary>
        public void DeletePopup(AnnotationMarkup pParent)
        {
            if (pParent != null)
            {
                // Find session document for parent markup
                IStudioSessionDocument doc = null;

                DradeZa.Document pdoc = pParent.Document;
                foreach (IStudioSessionDocument d in SessionDocuments)
                {
                    if (d.Document == pdoc)
                    {
                        doc = d;
                        break;
                    }
                }

                if (doc != null)
                {
                    IStudioSessionMarkup sm = doc.SessionMarkups.FindMarkup(pParent);

                    if (sm != null)
                    {
                        StudioRemoteMarkup srm = sm.RemoteMarkup;

                        if (sm.RemoteMarkup != null)
                        {
                            srm.UpdatePopup(false, BBRectangleF.Empty);
                            SessionUploader.UploadMarkupPopup(sm.RemoteMarkup.GetData(), doc.DocumentID, false,
                                BBRectangleF.Empty.X, BBRectangleF.Empty.Y, BBRectangleF.Empty.Width, BBRectangleF.Empty.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether anything was queued. An ungrouped markup is a single model, uploaded
        /// only if it reports UploadRequired. A grouped markup stops early unless the edited member
        /// itself needs uploading; otherwise the whole group goes out as one batch with the chat
        /// message. For example, editing child B of group A{B,C} finds top A, gathers A, B, C and
        /// builds models B, A, C.
        /// </summary>
        public bool UploadMarkup(AnnotationMarkup pMarkup, int pDocumentID, IStudioSessionMarkup pSessionMarkup, ChatArgs chatMessage, bool isPending = false)
        {
            if (!pMarkup.IsGrouped)
            {
                // Nothing special - upload single, free-floating singleton
                var m = new MarkupUploadModel(pMarkup, pDocumentID, pSessionMarkup, this, isPending);
                if (m.UploadRequired) { SessionUploader.UploadMarkupBatch(chatMessage, m); }
                return m.UploadRequired;
            }

            // Build the markup model for our PDF model
            var term = new MarkupUploadModel(pMarkup, pDocumentID, pSessionMarkup, this, isPending);

            // Check if we really need to do anything
            if (!term.UploadRequired)
            {
                return false;
            }

            // We are a member of a group. Make sure we have gathered all members
            // before uploading.
            var topLevelMarkup = pMarkup;
            // Climbs until a parent is not an AnnotationMarkup, including when the parent is null.
            while (topLevelMarkup.GroupParent is AnnotationMarkup) { topLevelMarkup = topLevelMarkup.GroupParent as AnnotationMarkup; }

            // Iterate through all child and update appropriately
            var markups = GetRecurisveMarkups(topLevelMarkup);
            var models = new List<MarkupUploadModel> { term };
            foreach (var m in markups)
            {
                if (m != pMarkup)
                {
                    // The lookup by NameID may return null, and that null is passed into the model
                    // as it is.
                    var studioMarkup = SessionDocuments.FindSessionDocument(pDocumentID).SessionMarkups.FindMarkupByName(m.NameID);
                    models.Add(new MarkupUploadModel(m, pDocumentID, studioMarkup, this, isPending));
                }
            }

            // At this point we should be populated with all members of the group
            // See if we have any update need
            if (!models.Any(m => m.UploadRequired))
            {
                return false;
            }

            SessionUploader.UploadMarkupBatch(chatMessage, models.ToArray());
            return true;
        }

        /// <summary>
        /// Depth-first, with each parent before its children. For example, A with children B and C,
        /// where B has child D, yields A, B, D, C.
        /// </summary>
        private List<AnnotationMarkup> GetRecurisveMarkups(AnnotationMarkup markup)
        {
            var markups = new List<AnnotationMarkup>() { markup };
            if (markup.GetGroupChildren() != null)
            {
                markups.AddRange(markup.GetGroupChildren().SelectMany(GetRecurisveMarkups));
            }
            return markups;
        }

        public string GetInvitation()
        {
            // The email appears only when ShowEmail is set, wrapped as " (address)"; otherwise an
            // empty string fills its slot in the format.
            string strEmail = StudioManager.Client.ShowEmail ? StudioManager.Credentials.Email : string.Empty;

            if (!String.IsNullOrEmpty(strEmail))
            {
                strEmail = " (" + strEmail + ")";
            }

            var hostname = StudioManager.HostnameProvider.RedirectHostname;
            // The link is the redirect hostname followed by "?ID=" and the session ID, with no
            // encoding applied.
            string link = hostname + "?ID=" + SessionID;

            // The format arguments are, in order: attendee name, email part, session name, session
            // ID and link, matching placeholders 0 to 4 of the localized message.
            var inviteMessage = String.Format(StudioContainer.Instance.Strings.StrStudioSessionInviteMessage,
                AttendeeName, strEmail, SessionName, SessionID, link);

            return inviteMessage;
        }

        /// <summary>
        /// Users come first, from the local attendee list, followed by groups, which need a web
        /// service call.
        /// </summary>
        public IEnumerable<OrganizationUnit> GetSessionOrganization()
        {
            var orgUnits = new List<OrganizationUnit>();

            //Get invited users
            var  userUnits = GetInvitedUsers();

            orgUnits.AddRange(userUnits);

            var groupUnits = GetInvitedGroups();

            orgUnits.AddRange(groupUnits);

            return orgUnits;
        }

        /// <summary>
        /// Includes every group the server returns, even empty ones, unlike GetGroupsWithMembers;
        /// each unit is marked Clean.
        /// </summary>
        private List<OrganizationUnit> GetInvitedGroups()
        {
            var response = StudioWebService.GetSessionGroups(SessionID);

            var invitedGroupsNames = new List<OrganizationUnit>();

            foreach (var group in response.Groups)
            {
                var organizationUnit = new OrganizationUnit();
                organizationUnit.Name = group.Name;
                organizationUnit.Type = OrganizationUnitType.Group;
                organizationUnit.State = UIState.Clean;
                invitedGroupsNames.Add(organizationUnit);
            }

            return invitedGroupsNames;
        }

        /// <summary>
        /// Get the Session Groups that have at least one member
        /// </summary>
        /// <returns> list of Session Groups that have members</returns>

        public List<OrganizationUnit> GetGroupsWithMembers()
        {
            // Make the api call to get the data.

            var response = StudioWebService.GetSessionGroups(SessionID);
             
            var sessionGroups = new List<OrganizationUnit>();

            // Keeps only groups whose GroupMembers has at least one entry.
            foreach (var group in response.Groups.Where(a => a.GroupMembers.Any()))
            {
                var organizationUnit = new OrganizationUnit();
                organizationUnit.Name = group.Name;
                organizationUnit.Type = OrganizationUnitType.Group;
                organizationUnit.State = UIState.Clean;
                sessionGroups.Add(organizationUnit);
            }
            return sessionGroups;
        }

        private List<OrganizationUnit> GetInvitedUsers()
        {
                     // Built from the local attendee list with no web call, using each email as
                     // the name; State is left at its default, unlike the group units.
                     return (from @group in SessionAttendees
                         select new OrganizationUnit()
                         { Name = @group.Email, Type = OrganizationUnitType.User }).ToList();
        }

        public IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers()
        {
            var response = StudioWebService.GetSessionRestrictedUsers(SessionID);

            // The server status is cast numerically to RestrictedStatusEnum, and the list is
            // materialized before returning.
            var restrictedUsers = response.Select(r => new StudioSessionRestrictedAttendee
            {
                Access = (RestrictedStatusEnum) r.Status,
                Name = r.Email,
                State = UIState.Clean,
                Type = OrganizationUnitType.RestrictedUser
            }).ToList();

            return restrictedUsers;
        }

        /// <summary>
        /// Get the Session Projects ID. Needed to download document files.
        /// </summary>
        public string GetProjectID()
        {
            // Returns the cached ID when there is one. Otherwise it takes the first document whose
            // SourcePath is "Studio Projects" and asks the web service for that document's info.
            // It caches the PublicProjectID of the first returned entry. Null is returned, and
            // nothing cached, when no such document exists or the response holds no documents.
            if (m_PublicProjectID != null)
            {
                return m_PublicProjectID;
            }

            // Pick the first file to get the project ID.
            var sharedDocs = SessionDocuments.ToList();

            IStudioSessionDocument doc = sharedDocs.Find(dn => dn.SourcePath == "Studio Projects");

            if (doc == null)
            {
                return null;
            }

            // This shouldn't be called very often, so doesnt hurt to cache it since
            // it doesnt change on the server
            MirilixCollaborationResponse response = StudioManager.Client.StudioWebService.GetSessionDocumentInfo(SessionID, doc.DocumentID);

            if (response != null && response.SessionDocuments.Count > 0)
            {
                m_PublicProjectID = response.SessionDocuments[0].PublicProjectID;
                return m_PublicProjectID;
            }

            return null;
        }

        public void SetState(int permissions, string sessionName, bool restrictAttendees, DateTime? expiration, bool expired)
        {
            // Permissions are updated first, so the loop below passes the new Permissions to each
            // document and HostOrFullControl reflects the new state.
            SessionPermissions.SessionUpdated(permissions);
            this.SessionName = sessionName;
            this.RestrictAttendees = restrictAttendees;
            this.m_ExpirationDate = expiration;
            this.m_Expired = expired;

            foreach (var doc in SessionDocuments)
            {
                doc.UpdatePermissions(SessionPermissions.Permissions);
                // A document expires only when the session is expired and the user lacks host or
                // full control.
                if (expired && !HostOrFullControl)
                {
                    doc.Expire();
                }
            }
            // SetState returns without waiting. The properties-changed event is raised once the
            // refresh task finishes, whether it succeeds or fails.
            SessionDocuments.RefreshSessionDocumentList(false).GetAwaiter().OnCompleted(() => 
            {
                StudioEventPublisher.Instance.RaiseSessionPropertiesChanged();
            });
        }
    }
}
