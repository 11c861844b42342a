/*
 * Declares the studio client the tab works through, covering sign-in and sign-out, online and
 * offline modes, the socket layer, projects, sessions, groups, chat and markup notifications,
 * along with the events it raises. It holds an active session and an active project. The active
 * project is exposed as the IProjectContext of this namespace, the type the load and unload events
 * also pass. Events come in three delegate shapes: the Handler family named through the usings,
 * Action<T>, and EventHandler<T> with argument types from Mirilix.Windows.Tabs.Studio.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Utilities.Collaboration;
    using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using System;
    using System.Collections.Generic;
    using DradeZa;
    using OrganizationUnit = Mirilix.Studio.Client.OrganizationUnit;

    public interface IStudioClient
    {
        /// <summary>
        /// HandlerStringInt, HandlerIntInt, HandlerInt and Handler are delegate types from the
        /// usings, not Action or EventHandler, so subscribers must match those signatures.
        /// </summary>
        event HandlerStringInt OnAttendeeAccessChanged;

        event Action<SessionUpdateEventArgs> SessionUpdateEvent;

        event Action<PopupUpdateNotificationEventArgs> PopupUpdateNotificationEvent;

        event Action<MarkupOrderUpdateNotificationEventArgs> MarkupOrderUpdateNotificationEvent;

        event Action<MarkupBatchNotificationEventArgs> MarkupBatchNotificationEvent;

        event Action<MarkupNotificationEventArgs> MarkupNotificationEvent;

        event HandlerIntInt OnFolloweeUpdate;

        event HandlerInt OnSequencesNotify;

        event HandlerInt OnFollowRequest;

        event Action<ChatEventArgs> ChatEvent;

        event Action<AttendeePositionUpdateEventArgs> AttendeePositionUpdateEvent;

        event Handler OnDocumentUpdate;

        event Handler OnAttendeeUpdate;

        event Handler OnAttendeePending;

        event Handler OnAttendeeBoot;

        event Handler LoadedSessionEvent;

        event Handler JoinSessionEvent;

        event Action<string> LeaveSessionEvent;

        event Action<StudioClientMode> SignInEvent;

        event Action<Updated2DContextIn3DViewEventArgs> OnView3DUpdate2DNotify;

        event Action<On3DViewNotifyEventArgs> On3DViewNotify;

        /// <summary>
        /// LoadedActiveProjectEvent and UnloadingActiveProjectEvent hand the IProjectContext to
        /// handlers, while UnloadedActiveProjectEvent passes nothing. A handler that needs the
        /// context has to take it from one of the other two events.
        /// </summary>
        event Action<IProjectContext> UnloadingActiveProjectEvent;

        event Action<IProjectContext> LoadedActiveProjectEvent;

        event Action UnloadedActiveProjectEvent;

        event Action StopAutoLoginEvent;

        event Action StartAutoLoginEvent;

        event Action SignOutEvent;

        event Action ProjectDeletedEvent;

        /// <summary>
        /// These four EventHandler&lt;EventArgs&gt; events carry only a sender and a plain
        /// System.EventArgs, with no payload of their own.
        /// </summary>
        event EventHandler<System.EventArgs> AttendeeUpdatedEvent;

        event EventHandler<System.EventArgs> DocumentUpdatedEvent;

        event EventHandler<System.EventArgs> PendingCheckRequestedEvent;

        event EventHandler<System.EventArgs> SessionLoadedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.ChatReceivedEventArgs> ChatReceivedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.FollowRequestedEventArgs> FollowRequestedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.FolloweeUpdatedEventArgs> FolloweeUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupBatchedEventArgs> MarkupBatchedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupOrderUpdatedEventArgs> MarkupOrderUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupUpdatedEventArgs> MarkupUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.PopupUpdatedEventArgs> PopupUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs> PositionUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.SequencesUpdatedEventArgs> SequencesUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.SessionUpdatedEventArgs> SessionUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs> ThreeDViewUpdatedEvent;

        event EventHandler<Mirilix.Windows.Tabs.Studio.Updated2DContextIn3DViewEventArgs> Updated2DContextIn3DViewEvent;

        /// <summary>
        /// A string with no setter, the only error report here besides return values.
        /// </summary>
        string LastError { get; }

        string DefaultName { get; }

        int UserID { get; }

        bool SignedIn { get; }

        bool ShowEmail { get; }

        bool LoggedInToSocketLayer { get; }

        bool InSession { get; }

        bool InProject { get; }

        /// <summary>
        /// Has the same StudioClientMode type that SignInEvent passes to its handlers.
        /// </summary>
        StudioClientMode Mode { get; }

        ISession ActiveSession { get; }

        IStudioWebService StudioWebService { get; }

        /// <summary>
        /// The same IProjectContext type that the load and unload events pass.
        /// </summary>
        IProjectContext ActiveProject { get; }

        void WaitForAutoLoginToComplete();

        void StopAutoLogin();

        void StartAutoLogin();

        void SignInOnline(string pUserEmail, string pUserPassword);

        void SignInOffline(string pUserEmail, string pUserPassword);

        void Shutdown();

        void SetupOnlineMode();

        void SetupOfflineMode();

        void RenameGroup(OrganizationUnit pGroup);

        void RemoveMemberFromGroup(OrganizationUnit pUser, OrganizationUnit pGroup);

        void RefreshDocuments();

        void NotifyView3DUpdate2D(Updated2DContextIn3DViewEventArgs pArgs);

        void NotifySequences(int pDocumentID);

        void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData);

        /// <summary>
        /// The overload with pSessionID names the session to notify; NotifyMarkup has the same pair
        /// of forms.
        /// </summary>
        void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData, string pSessionID);

        void NotifyMarkupOrderUpdate(int pDocumentID, int pPageIndex, Dictionary<int, double> pOrderCache);

        /// <summary>
        /// Begin and end take the same document ID, and the end call carries pCancelled, so a batch
        /// can close either cancelled or not.
        /// </summary>
        void NotifyMarkupBatchEnd(int pDocumentID, bool pCancelled);

        void NotifyMarkupBatchBegin(int pDocumentID);

        /// <summary>
        /// pCRC is a string here, while the project-file CRC elsewhere in these interfaces is an
        /// int.
        /// </summary>
        void NotifyMarkup(CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, string pCRC, string pType, int pResCount, double pSortKey);

        /// <summary>
        /// The same notification for the session named rather than the active one.
        /// </summary>
        void NotifyMarkup(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, string pCRC, string pType, int pResCount, double pSortKey, string pSessionID);

        void Notify3DView(On3DViewNotifyEventArgs pArgs);

        /// <summary>
        /// LogoutFromSocketLayer and LeaveSession both take a pSendExitToServer flag, while Logout
        /// takes none.
        /// </summary>
        void LogoutFromSocketLayer(bool pSendExitToServer);

        void Logout();

        void LeaveSession(bool pSendExitToServer);

        /// <summary>
        /// Joining the active project again does nothing unless pForceRejoin is set.
        /// </summary>
        void JoinProject(string pPublicProjectID, bool pForceRejoin = false);

        void FollowMe();

        void DeleteProject(string pPublicProjectID);

        void DeleteGroup(OrganizationUnit pGroup);

        void CreateGroup(OrganizationUnit pGroup);

        void CloseCurrentDocument();

        void ClearSignInFlag();

        void ClearPassword();

        void Clear();

        void ChatMarkups(string pMessage, HashSet<DradeZa.Annotations.Annotation> pMarkups);

        void ChatDocument(string pMessage, string pDocumentID);

        void Chat(string pMessage);

        void AddMemberToGroup(OrganizationUnit pUser, OrganizationUnit pGroup);

        /// <summary>
        /// Returns a string and takes the project's public ID. CreateSessionAndJoin instead returns
        /// an int and also takes permissions and a StudioServerVersions value.
        /// </summary>
        string CreateProjectSession(string pPublicProjectID, string pSessionName, bool pRestrictAttendees, bool pSessionEmailNotifications);

        void UpdateSession(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications);

        void UpdateSession(bool pRestrictAttendees);

        void UpdateAttendeeAccess(string pEmail, int pAccess);

        /// <summary>
        /// Attendee access can be set by email or by user ID, each with an int access value.
        /// </summary>
        void UpdateAttendeeAccess(int pUserID, int pAccess);

        /// <summary>
        /// UpdateAccount, SetStatusMessage, SetFollowee, LostPassword, JoinSession, Invite,
        /// CreateSessionAndJoin, CreateAccount and ChangePassword return an int. LeaveProject,
        /// Connect and the Actively checks return a bool.
        /// </summary>
        int UpdateAccount(string pUserDefaultName, bool pShowEmail);

        int SetStatusMessage(string pStatus);

        /// <summary>
        /// Besides its int return, SetFollowee reports a second followee ID through
        /// pActualFollowee.
        /// </summary>
        int SetFollowee(int pFollowee, out int pActualFollowee);

        int LostPassword(string pEmail);

        void LoginToSocketLayer();

        int JoinSession(string pSessionID, string pAttendeeName);

        int Invite(List<string> pEmails, string pMessage);

        void FinalizeSession();

        void ForgetSession(string pSessionID);

        void ForgetProject(string pProjectID);

        int CreateSessionAndJoin(string pSessionName, bool pRestrictAttendees, int pSessionPermissions, bool pSessionEmailNotifications, StudioServerVersions pVersion);

        int CreateAccount(string pUserEmail, string pUserPassword, string pUserDefaultName, bool pShowEmail);

        int ChangePassword(string pPasswordNew, string pPasswordOld);

        bool LeaveProject();

        bool Connect();

        bool AutoLoginReady();

        bool ActivelyInSession(string pPublicSessionID);

        bool ActivelyInProject(string pPublicProjectID);

        bool AccountExists(string pEmail);

        List<SessionDTO> GetSessionsForProject(string pPublicProjectID);

        List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup);

        /// <summary>
        /// The members of a group as the session sees them.
        /// </summary>
        List<OrganizationUnit> GetSessionGroupMembers(string pSessionID, OrganizationUnit pGroup);

        /// <summary>
        /// Asks the server to have every attendee of the session reload its document list.
        /// </summary>
        void SendDocumentRefresh(string pSessionID);

        /// <summary>
        /// GetProjects and CreateProject deal in IProject, while ActiveProject is the richer
        /// IProjectContext that inherits IProject.
        /// </summary>
        List<IProject> GetProjects();

        IProject CreateProject(string pProjectName);

        /// <summary>
        /// Returns the same dictionary type as IProjectContext.GetMemberships: each
        /// OrganizationUnit mapped to a list of OrganizationUnit.
        /// </summary>
        Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships();
    }
}
