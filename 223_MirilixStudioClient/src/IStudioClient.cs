/*
 * Contract for the studio client. It raises events for session, project, sign-in, chat, follow,
 * markup, position and 3D view changes. It offers calls to create, join and leave sessions, manage
 * projects, accounts and groups, chat and send alerts. It also publishes markup, popup, sequence
 * and position notifications. Sign-in can run online or offline, and auto-login has separate
 * start, wait and stop calls. Many calls return an int or a bool, and LastError exposes a string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Annotations;
using static Mirilix.Studio.Client.Sessions.SessionEventHandlers;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Core.Graphics;

namespace Mirilix.Studio.Client
{
    public interface IStudioClient
    {
        event EventHandler<EventArgs> AttendeeUpdatedEvent;
        event EventHandler<EventArgs> BootedEvent;
        event EventHandler<EventArgs> SessionJoinedEvent;
        event EventHandler<EventArgs> StartAutoLoginEvent;
        event EventHandler<EventArgs> StopAutoLoginEvent;
        event EventHandler<LoadedActiveProjectEventArgs> LoadedActiveProjectEvent;
        event EventHandler<EventArgs> UnloadedActiveProjectEvent;
        event EventHandler<UnloadingActiveProjectEventArgs> UnloadingActiveProjectEvent;

        event EventHandler<ChatReceivedEventArgs> ChatReceivedEvent;
        event EventHandler<FolloweeUpdatedEventArgs> FolloweeUpdatedEvent;
        event EventHandler<MarkupOrderUpdatedEventArgs> MarkupOrderUpdatedEvent;
        event EventHandler<SignedInEventArgs> SignedInEvent;
        event EventHandler<EventArgs> SignOutEvent;
        event EventHandler<PopupUpdatedEventArgs> PopupUpdatedEvent;
        event EventHandler<SessionUpdatedEventArgs> SessionUpdatedEvent;
        event EventHandler<AttendeeAccessChangedEventArgs> AttendeeAccessChangedEvent;
        event EventHandler<PositionUpdatedEventArgs> PositionUpdatedEvent;
        event EventHandler<FollowRequestedEventArgs> FollowRequestedEvent;
        event EventHandler<EventArgs> DocumentUpdatedEvent;
        event EventHandler<SessionLeftEventArgs> SessionLeftEvent;
        event EventHandler<EventArgs> ProjectDeletedEvent;
        event EventHandler<SequencesUpdatedEventArgs> SequencesUpdatedEvent;
        event EventHandler<EventArgs> PendingCheckRequestedEvent;
        event EventHandler<ThreeDViewUpdatedEventArgs> ThreeDViewUpdatedEvent;
        event EventHandler<Updated2DContextIn3DViewEventArgs> Updated2DContextIn3DViewEvent;
        event EventHandler<MarkupBatchedEventArgs> MarkupBatchedEvent;
        event EventHandler<MarkupUpdatedEventArgs> MarkupUpdatedEvent;

	    StudioClientMode Mode { get; }
        IStudioWebService StudioWebService { get; }
        IStudioSession ActiveSession { get; }
        bool InSession { get; }

        /// <summary>
        /// Returns a Task&lt;int&gt;, while CreateProjectSession returns a Task&lt;string&gt;;
        /// pExpirationTime is nullable, matching the nullable ExpirationDate on IStudioSession.
        /// </summary>
        Task<int> CreateSessionAndJoin(
                        string pSessionName, 
                        bool pRestrictAttendees,
                        int pSessionPermissions,
                        bool pSessionEmailNotifications,
                        StudioServerVersions pVersion,
                        DateTime? pExpirationTime);

        /// <summary>
        /// Two overloads change an attendee's access, one keyed by email and one by user ID; the
        /// access value is a plain int in both.
        /// </summary>
        void UpdateAttendeeAccess(string pEmail, int pAccess);
        void UpdateAttendeeAccess(int pUserID, int pAccess);
        
        /// <summary>
        /// Permissions, attendee restriction and expiration are nullable here, while the name is
        /// not; a second overload takes only the restriction flag.
        /// </summary>
        void UpdateSession(
                        string pSessionName,
                        int? pPermissions,
                        bool? pRestrictAttendees,
                        DateTime? pExpirationDate);

        void UpdateSession(bool pRestrictAttendees); 
        
        void ForgetSession(string pSessionID);

        /// <summary>
        /// pLoadCachedDocumentState defaults to true, so callers that omit it join with that option
        /// on.
        /// </summary>
        Task<int> JoinSession(string pSessionID, string pAttendeeName, bool pLoadCachedDocumentState = true);
        
        int Invite(List<string> pEmails, string pMessage);
        void FinalizeSession();
        bool ActivelyInSession(string pPublicSessionID);
        /// <summary>
        /// Takes two flags: whether to send an exit to the server, and whether to offer cancelling
        /// while an upload runs, the same flag IStudioSession.Close takes.
        /// </summary>
        bool LeaveSession(bool pSendExitToServer, bool pOfferCancelBecauseUploading);
	    int SetStatusMessage(string pStatus);
        void RefreshDocuments();
        void SendDocumentRefresh(string sessionID);

        void NotifyView3DUpdate2D(Updated2DContextIn3DViewEventArgs pArgs);
        void NotifySequences(int pDocumentID);
        void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData, string pSessionID);
        void NotifyMarkupOrderUpdate(int pDocumentID, int pPageIndex, Dictionary<int, double> pOrderCache);
        /// <summary>
        /// NotifyMarkupBatchBegin and NotifyMarkupBatchEnd bracket a batch for one document ID; the
        /// end call also passes pCancelled.
        /// </summary>
        void NotifyMarkupBatchEnd(int pDocumentID, bool pCancelled);
        void NotifyMarkupBatchBegin(int pDocumentID);
        /// <summary>
        /// Describes one markup change in a single call: notify type, IDs, page, size, a CRC as a
        /// string, a type name, a count, a double sort key and the session ID.
        /// </summary>
        void NotifyMarkup(
            CCommands.MarkupNotifyTypeEnum pNotifyType,
            int pMarkupID,
            int pDocumentID,
            int pPageNumber,
            int pMarkupSize,
            string pCRC,
            string pType,
            int pResCount,
            double pSortKey,
	        string pSessionID);

        void Notify3DView(Sessions.SessionEventHandlers.SessionViewArgs pArgs, int viewID);
        void CloseCurrentDocument();
        void ChatMarkups(string pMessage, HashSet<Annotation> pMarkups);
        void ChatDocument(string pMessage, string pDocumentID);
        /// <summary>
        /// The PendingChat overload returns a bool; the plain message overload returns nothing.
        /// </summary>
        bool Chat(PendingChat pChat);
        void Chat(string pMessage);
        void FollowMe();
        /// <summary>
        /// Takes the requested followee and returns an int, and also passes back pActualFollowee
        /// through the out parameter.
        /// </summary>
        int SetFollowee(int pFollowee, out int pActualFollowee);

        List<IStudioProject> GetProjects();
        IProjectContext ActiveProject { get; }

        IStudioProject CreateProject(string pProjectName);
        void ForgetProject(string pProjectID);
        bool LeaveProject();
        bool ActivelyInProject(string pPublicProjectID);
        List<SessionDTO> GetSessionsForProject(string pPublicProjectID);
        Task<string> CreateProjectSession(string pPublicProjectID, string pSessionName, bool pRestrictAttendees, bool pSessionEmailNotifications);
        void JoinProject(string pPublicProjectID);
        void DeleteProject(string pPublicProjectID);
        bool InProject { get; }

        string LastError { get; }
        string DefaultName { get; }
        int UserID { get; }

        bool SignedIn { get; }
        bool ShowEmail { get; }

        int RefreshAccountSettings();
        int UpdateAccount(string pUserDefaultName, bool pShowEmail);
        int LostPassword(string pEmail);
        int CreateAccount(string pUserName, string pUserPassword, bool pRememberPassword, string pUserDefaultName, bool pShowEmail);
        bool AccountExists(string pEmail);
        int ChangePassword(string pPasswordNew, string pPasswordOld);
        void ClearPassword();
        void Clear();
        /// <summary>
        /// Auto-login has separate calls to check readiness, start, wait for completion and stop,
        /// beside the StartAutoLoginEvent and StopAutoLoginEvent declared above.
        /// </summary>
        bool AutoLoginReady();
        void ClearSignInFlag();
        void SetupOnlineMode();
        void SetupOfflineMode();
        void StartAutoLogin();
        void WaitForAutoLoginToComplete();
        void StopAutoLogin();
        /// <summary>
        /// Online and offline sign-in take the same user name, password, remember flag and
        /// requested authentication mode.
        /// </summary>
        void SignInOnline(string pUserName, string pUserPassword, bool pRememberPassword, RequestedAuthenticationMode pRequestedAuthMode);
        void SignInOffline(string pUserName, string pUserPassword, bool pRememberPassword, RequestedAuthenticationMode pRequestedAuthMode);
        /// <summary>
        /// Acts on the socket layer alone, with LoggedInToSocketLayer below reading that state,
        /// while Logout and Shutdown return a bool.
        /// </summary>
        void LogoutFromSocketLayer(bool pSendExitToServer);
        bool Connect();
        bool Logout();
        bool Shutdown();
        bool LoggedInToSocketLayer { get; }

        List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup);
        List<OrganizationUnit> GetSessionGroupMembers(string pPublicSessionID, OrganizationUnit pGroup);
        void RenameGroup(OrganizationUnit pGroup);
        void RemoveMemberFromGroup(OrganizationUnit pUser, OrganizationUnit pGroup);
        /// <summary>
        /// Returns a dictionary keyed by OrganizationUnit whose values are lists of
        /// OrganizationUnit.
        /// </summary>
        Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships();
        void AddMemberToGroup(OrganizationUnit pUser, OrganizationUnit pGroup);
        void DeleteGroup(OrganizationUnit pGroup);
        void CreateGroup(OrganizationUnit pGroup);

        void SendAlert(AlertArgs args);
        void AlertAttendeeMarkup(IStudioSessionAttendee[] attendees, OrganizationUnit[] groups);
        /// <summary>
        /// The client exposes its own MarkupAlertManager, while the container contract also has
        /// ResolveMarkupAlertManager.
        /// </summary>
        ISessionMarkupAlertManager MarkupAlertManager { get; }

        IStudioSession GetSessionFromID(string sessionID);
        /// <summary>
        /// Builds chat arguments from a message and a set of markups. This is a shorter form than
        /// the container's BuildChatArgs, which also takes a chat type, a session and a document
        /// ID.
        /// </summary>
        ChatArgs BuildMarkupChatArgs(string pMessage, HashSet<Annotation> pMarkups);

        void SendPositionUpdate(bool pForce);

        void SignOutImmediately();
    }
}
