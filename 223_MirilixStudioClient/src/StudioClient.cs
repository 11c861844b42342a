/*
 * Runs the client side of a collaboration service. It signs a user in online or offline through an
 * injected web service and credentials provider, keeps one active session and one active project,
 * and exchanges messages with the server over a SignalR socket. Joining a session creates a fresh
 * socket client, logs in over it, and then registers handlers for server commands; most handlers
 * move to the UI thread, check that the session is still active and raise a typed event. Outgoing
 * notifications pack string values under short keys into dictionaries and send them on the socket.
 * The Mode and SignedIn setters have side effects (a connection-loss latch, sign-in and sign-out
 * events) that the sign-in, recovery and logout paths depend on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO.IsolatedStorage;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Net;
using Mirilix.Core.Utilities.Collaboration;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration.UserAgent;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using static Mirilix.Studio.Client.Sessions.SessionEventHandlers;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.Data.ResponseObjects;
using System.Security.Authentication;
using System.Timers;
using Newtonsoft.Json;
using User = Mirilix.Studio.Client.SDK.Data.User;
using CErrorCodes = Mirilix.Studio.Client.Utilities.CErrorCodes;
using PDF = DradeZa;
using SessionData = Mirilix.Studio.Data.SessionData;
using SessionNode = Mirilix.Studio.Client.SDK.Data.SessionNode;
using HandlerRCommand = Mirilix.Studio.Client.Utilities.HandlerRCommand;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;
using GroupNode = Mirilix.Studio.Client.SDK.Data.GroupNode;
using Session = Mirilix.Studio.Client.SDK.Data.Session;
using Configuration = Mirilix.Studio.Client.SDK.Data.Configuration;
using SessionPermissionType = Mirilix.Studio.Client.SDK.Data.SessionPermissionType;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Holds the shared state every member reads: mode, user token, active session and project, and
    /// the socket client. Members are called from the UI thread, from timer and thread-pool threads
    /// and from socket callbacks, so the command handlers use the container invoker to get back
    /// onto the UI thread before touching state.
    /// </summary>
    public class StudioClient : IStudioClient
    {
        public const double VERSION = 1.0; 
        #region Events

        /// <summary>
        /// The plain EventArgs events carry no data and are raised by the matching Raise helpers
        /// below; AttendeeUpdatedEvent is posted to the UI thread from the attendee-update socket
        /// handler.
        /// </summary>
        public event EventHandler<EventArgs> AttendeeUpdatedEvent;

        /// <summary>
        /// Raised when the server removes this user from the session or announces a shutdown,
        /// always after the session has already been left.
        /// </summary>
        public event EventHandler<EventArgs> BootedEvent;

        public event EventHandler<EventArgs> DocumentUpdatedEvent;

        public event EventHandler<EventArgs> PendingCheckRequestedEvent;

        public event EventHandler<EventArgs> ProjectDeletedEvent;

        /// <summary>
        /// Raised only for a fresh join, never when JoinSession reconnects to the session that is
        /// already active.
        /// </summary>
        public event EventHandler<EventArgs> SessionJoinedEvent;

        /// <summary>
        /// Raised each time SignedIn is set to false, including by Shutdown and by failed sign-in
        /// attempts.
        /// </summary>
        public event EventHandler<EventArgs> SignOutEvent;

        public event EventHandler<EventArgs> StartAutoLoginEvent;

        public event EventHandler<EventArgs> StopAutoLoginEvent;

        public event EventHandler<EventArgs> UnloadedActiveProjectEvent;

        public event EventHandler<AttendeeAccessChangedEventArgs> AttendeeAccessChangedEvent;

        public event EventHandler<ChatReceivedEventArgs> ChatReceivedEvent;

        public event EventHandler<FollowRequestedEventArgs> FollowRequestedEvent;

        public event EventHandler<FolloweeUpdatedEventArgs> FolloweeUpdatedEvent;

        public event EventHandler<MarkupBatchedEventArgs> MarkupBatchedEvent;

        public event EventHandler<MarkupOrderUpdatedEventArgs> MarkupOrderUpdatedEvent;

        public event EventHandler<MarkupUpdatedEventArgs> MarkupUpdatedEvent;

        public event EventHandler<PopupUpdatedEventArgs> PopupUpdatedEvent;

        public event EventHandler<PositionUpdatedEventArgs> PositionUpdatedEvent;

        public event EventHandler<SequencesUpdatedEventArgs> SequencesUpdatedEvent;

        public event EventHandler<SessionLeftEventArgs> SessionLeftEvent;

        public event EventHandler<SessionUpdatedEventArgs> SessionUpdatedEvent;

        /// <summary>
        /// Raised each time SignedIn is set to true; the argument carries the Mode that was current
        /// at that moment.
        /// </summary>
        public event EventHandler<SignedInEventArgs> SignedInEvent;

        public event EventHandler<ThreeDViewUpdatedEventArgs> ThreeDViewUpdatedEvent;

        public event EventHandler<Updated2DContextIn3DViewEventArgs> Updated2DContextIn3DViewEvent;
        #endregion

        #region Properties

        /// <summary>
        /// Setting Mode also drives the connection-loss latch used by ConnectionProblemDetected.
        /// Offline and logged-off set mSignalRConnectionActive to true, so a later connection
        /// problem shows no dialog; OnlineMode clears it, so the next problem is reported once.
        /// LoggingInMode leaves the latch unchanged.
        /// </summary>
        public StudioClientMode Mode
        {
            get
            {
                return mMode;
            }

            private set
            {
                mMode = value;
                switch (mMode)
                {
                    case StudioClientMode.LoggedOffMode:
                    case StudioClientMode.OfflineMode:
                        // The lock matches the one in ConnectionProblemDetected, which reads and
                        // sets the same flag on the UI thread.
                        lock (mSignalRConnectionSyncObject)
                        {
                            mSignalRConnectionActive = true;
                        }
                        break;

                    case StudioClientMode.OnlineMode:
                        lock (mSignalRConnectionSyncObject)
                        {
                            mSignalRConnectionActive = false;
                        }
                        break;

                    case StudioClientMode.LoggingInMode:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sent as the second argument of every LoginToSession call in JoinSession.
        /// </summary>
        private string GetUserAgent()
        {
            return mUserAgentProvider.GetUserAgent();
        }

        public int UserID
        {
            get { return mUserID; }
        }

        /// <summary>
        /// Every assignment raises an event, even when the value does not change: true raises
        /// SignedInEvent with the current Mode, false raises SignOutEvent. Callers therefore set
        /// Mode before SignedIn so the event sees the new mode.
        /// </summary>
        public bool SignedIn
        {
            get
            {
                return mSignedIn;
            }

            private set
            {
                mSignedIn = value;
                if (mSignedIn)
                {
                    RaiseSignInEvent(Mode);
                }
                else
                {
                    RaiseSignOutEvent();
                }
            }
        }

        /// <summary>
        /// True only when a socket client exists, reports Connected, and a user token has been
        /// obtained (mUserToken of -1 marks no token). The cached field just mirrors the computed
        /// value on each read; for example, a connected client whose token is still -1 yields
        /// false.
        /// </summary>
        public bool LoggedInToSocketLayer
        {
            get
            {
                bool socketConnected = mSocketClient != null && mSocketClient.Connected && !(mUserToken < 0);
                if (mLastSocketLayerConnectedState != socketConnected)
                {
                    mLastSocketLayerConnectedState = socketConnected;
                }
                return mLastSocketLayerConnectedState;
            }
        }

        public IStudioWebService StudioWebService
        {
            get { return mStudioWebService; }
        }

        /// <summary>
        /// Assigning a different session first runs LeaveSession(false, false), which closes the
        /// current one without sending an exit and raises SessionLeftEvent. Assigning the same
        /// instance, including null while already null, returns at once with no side effect.
        /// </summary>
        public IStudioSession ActiveSession
        {
            get
            {
                return mActiveSession;
            }
            private set
            {
                if (mActiveSession == value)
                {
                    return;
                } 
                LeaveSession(false, false);
                mActiveSession = value;
            }
        }

        public bool InSession
        {
            get
            {
                return ActiveSession != null;
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so ActiveSession is only dereferenced when
        /// InSession is true; with no session the result is false before SessionID is read.
        /// </summary>
        public bool ActivelyInSession(String pPublicSessionID)
        {
            bool result = true;

            result = result && InSession;
            result = result && ActiveSession.SessionID == pPublicSessionID;

            return result;
        }

        public bool InProject
        {
            get
            {
                return ActiveProject != null;
            }
        }

        /// <summary>
        /// A null or empty ID gives false even if a project is open, and ActiveProject is only
        /// dereferenced after both earlier checks pass.
        /// </summary>
        public bool ActivelyInProject(String pPublicProjectID)
        {
            bool result = true;

            result = result && InProject;
            result = result && !String.IsNullOrEmpty(pPublicProjectID);
            result = result && ActiveProject.PublicID == pPublicProjectID;

            return result;
        }

        /// <summary>
        /// Holds the text of the most recent failure; methods set it when a call fails but it is
        /// only reset in the constructor, so a later success leaves the old text in place.
        /// </summary>
        public string LastError
        {
            get
            {
                return mLastError;
            }
        }

        /// <summary>
        /// Filled from the LoginToSession response in JoinSession, by UpdateAccount after the
        /// server accepts a change, and by RefreshAccountSettings; Logout and SignOutImmediately
        /// reset it to null.
        /// </summary>
        public string DefaultName
        {
            get
            {
                return mDefaultName;
            }
        }

        /// <summary>
        /// Set from the same sources as DefaultName and reset to false on logout.
        /// </summary>
        public bool ShowEmail
        {
            get
            {
                return mShowEmail;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Guards only mSignalRConnectionActive, which the Mode setter and
        /// ConnectionProblemDetected change from different threads.
        /// </summary>
        private readonly Object mSignalRConnectionSyncObject = new Object();

        private StudioClientMode mMode;
        /// <summary>
        /// Replaced by CreateSignalRClient on every online JoinSession and created on demand by
        /// Connect. Many members dereference it without a null check, so they require one of those
        /// calls to have run first.
        /// </summary>
        private SignalRClient mSocketClient;
        /// <summary>
        /// -1 means no socket login. It is set from the LoginToSession response, reset to -1 by
        /// LogoutFromSocketServer, and sent under the UT key in every outgoing dictionary.
        /// </summary>
        private int mUserToken;
        /// <summary>
        /// -1 until known; online it comes from the login response, offline from the local cache
        /// keyed by the stored email.
        /// </summary>
        private int mUserID;
        private string mLastError;
        private string mDefaultName;
        private bool mShowEmail;
        private bool mLastSocketLayerConnectedState;
        /// <summary>
        /// Created and wired in the constructor; UpdateMillisecondTimerEnabledState starts and
        /// stops it, and LogoutFromSocketServer stops it. Its Elapsed handler runs on a thread-pool
        /// thread.
        /// </summary>
        private System.Timers.Timer mPositionTimer;

        /// <summary>
        /// Starts signaled, so WaitForAutoLoginToComplete does not block unless StartAutoLogin has
        /// reset it.
        /// </summary>
        private ManualResetEvent mAutoLoginCompleteEvent = new ManualResetEvent(true);

        private readonly IUserAgentProvider mUserAgentProvider;
        private bool mSignedIn;

        private IStudioSession mActiveSession;

        private readonly ICredentialsProvider mCredentialsProvider;
        private readonly IStudioWebService mStudioWebService;

        /// <summary>
        /// Latch for connection-loss reporting: true means a loss has already been reported or the
        /// client is offline, so no further dialog is shown. See the Mode setter and
        /// ConnectionProblemDetected.
        /// </summary>
        private bool mSignalRConnectionActive;
        /// <summary>
        /// The background reconnect loop; a new one starts only when none exists or the previous
        /// one has finished.
        /// </summary>
        private Task mConnectionIssueTask;
        /// <summary>
        /// The task of the latest JoinSession. Position updates that arrive while it runs are
        /// deferred until it completes.
        /// </summary>
        private Task<int> mStartSessionTask;

        //used for 3D sharing
        private Dictionary<string, string> m3DStateData;
        #endregion

        #region Constructor

        /// <summary>
        /// Routes the web service's disconnect notice to the same recovery path as socket errors
        /// and subscribes to the container's shutdown notice so Shutdown runs. The position timer
        /// is configured here but not started.
        /// </summary>
        public StudioClient(ICredentialsProvider pCredentialsProvider, IStudioWebService pStudioWebService, IUserAgentProvider pUserAgentProvider)
        {
            mCredentialsProvider = pCredentialsProvider;
            mStudioWebService = pStudioWebService;
            mUserAgentProvider = pUserAgentProvider;
            
            mStudioWebService.DisconnectedEvent += OnSocketDisconnected;

            // Runs the setter with null while mActiveSession is already null, so it returns before
            // LeaveSession is called.
            ActiveSession = null;

            ActiveProject = null;

            // -1 in both IDs marks "not logged in"; LoggedInToSocketLayer and
            // LogoutFromSocketLayer test mUserToken < 0.
            mUserToken = -1;
            mUserID = -1;
            mLastError = null;
            mDefaultName = null;
            mShowEmail = false;

            // Shutdown removes this handler using a new but equal delegate. This works because
            // delegate removal compares the target and the method, not the instance.
            StudioContainer.Instance.OnRedlineShutdown += new PDF.Handler(this.RedlineShutdown);

            mPositionTimer = new System.Timers.Timer();
            // A 200 ms interval gives five position refreshes per second while this user is being
            // followed.
            mPositionTimer.Interval = 200;
            mPositionTimer.Elapsed += new ElapsedEventHandler(mPositionTimer_Elapsed);
        }
        #endregion

        #region Methods

        #region Event Raising 

        /// <summary>
        /// Each Raise helper checks for subscribers and invokes them on the calling thread. The
        /// socket handlers call these after moving to the UI thread, except RCPC and the alert
        /// handler, which run on whatever thread the socket client delivers on.
        /// </summary>
        protected virtual void RaiseAttendeeAccessChangedEvent(String pSessionID, int pAccess)
        {
            if (AttendeeAccessChangedEvent != null)
            {
                AttendeeAccessChangedEvent(this, new AttendeeAccessChangedEventArgs(pSessionID, pAccess));
            }
        }

        /// <summary>
        /// pExpired is null when the server omitted the Expired entry, so handlers can tell
        /// "unknown" apart from false.
        /// </summary>
        protected virtual void RaiseSessionUpdateEvent(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications, DateTime? pExpirationDate, bool? pExpired)
        {
            if (SessionUpdatedEvent != null)
            {
                SessionUpdatedEvent(this, new SessionUpdatedEventArgs(pSessionName, pPermissions, pRestrictAttendees, pEmailNotifications, pExpirationDate, pExpired));
            }
        }

        protected virtual void RaisePopupUpdatedEvent(int pDocumentID, int pMarkupID, int pUserID, int pPageIndex, string pPopupData)
        {
            if (PopupUpdatedEvent != null)
            {
                PopupUpdatedEvent(this, new PopupUpdatedEventArgs(pDocumentID, pMarkupID, pUserID, pPageIndex, pPopupData));
            }
        }

        /// <summary>
        /// pOrderCache is the map decoded from the MOC entry by CCommands.GetDictionaryIntDouble
        /// and is passed through unchanged.
        /// </summary>
        protected virtual void RaiseMarkupOrderUpdatedEvent(int pDocumentID, int pPageIndex, IDictionary<int, double> pOrderCache)
        {
            if (MarkupOrderUpdatedEvent != null)
            {
                MarkupOrderUpdatedEvent(this, new MarkupOrderUpdatedEventArgs(pDocumentID, pPageIndex, pOrderCache));
            }
        }

        /// <summary>
        /// Raised in Begin/End pairs, both from RCPMNB for server batch notices and from RCPBMA
        /// around a decoded list of markups.
        /// </summary>
        protected virtual void RaiseMarkupBatchedEvent(CCommands.MarkupNotifyBatchTypeEnum pBatchNotifyType, int pDocumentID, int pUserID)
        {
            if (this.MarkupBatchedEvent != null)
            {
                MarkupBatchedEvent(this, new MarkupBatchedEventArgs(pBatchNotifyType, pDocumentID, pUserID));
            }
        }

        /// <summary>
        /// pDateTime is DateTime.MinValue when the MOD entry was missing or not a number, and
        /// DateTime.Now for markups delivered through RCPBMA.
        /// </summary>
        protected virtual void RaiseMarkupUpdatedEvent(CCommands.MarkupNotifyTypeEnum pMarkupNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize,
            string pCrc, DateTime pDateTime, int pUserID, string pMarkupType, int pResCount, double pSortKey)
        {
            if (this.MarkupUpdatedEvent != null)
            {
                this.MarkupUpdatedEvent(this, new MarkupUpdatedEventArgs(pMarkupNotifyType, pMarkupID, pDocumentID, pPageNumber, pMarkupSize, pCrc, pDateTime, pUserID, pMarkupType, pResCount, pSortKey));
            }
        }

        protected virtual void RaiseFolloweeUpdatedEvent(int pUserID, int pFolloweeID)
        {
            if (this.FolloweeUpdatedEvent != null)
            {
                FolloweeUpdatedEvent(this, new FolloweeUpdatedEventArgs(pUserID, pFolloweeID));
            }
        }

        protected virtual void RaiseSequencesUpdatedEvent(int pDocumentID)
        {
            if (this.SequencesUpdatedEvent != null)
            {
                SequencesUpdatedEvent(this, new SequencesUpdatedEventArgs(pDocumentID));
            }
        }

        protected virtual void RaiseFollowRequestedEvent(int pUserID)
        {
            if (this.FollowRequestedEvent != null)
            {
                FollowRequestedEvent(this, new FollowRequestedEventArgs(pUserID));
            }
        }

        /// <summary>
        /// Fields missing from the server message arrive as the defaults chosen in RCPC: -1 for
        /// IDs, empty strings for text, chat type 0.
        /// </summary>
        protected virtual void RaiseChatReceivedEvent(CCommands.ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID,
                                string pPagePosition, String pThreeDPosition, int[] pMarkupIDs, String pIconType, int pSequenceID)
        {
            if (this.ChatReceivedEvent != null)
            {
                this.ChatReceivedEvent(this, new ChatReceivedEventArgs(pChatType, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, pThreeDPosition, pMarkupIDs, pIconType, pSequenceID));
            }
        }

        protected virtual void RaisePositionUpdatedEvent(int pUserID, string pDocumentID, string pPagePosition, string pThreeDPosition, string pCursorPosition)
        {
            if (this.PositionUpdatedEvent != null)
            {
                this.PositionUpdatedEvent(this, new PositionUpdatedEventArgs(pUserID, pDocumentID, pPagePosition, pThreeDPosition, pCursorPosition));
            }
        }

        protected virtual void RaiseDocumentUpdatedEvent()
        {
            if (this.DocumentUpdatedEvent != null)
            {
                this.DocumentUpdatedEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseOnAttendeeUpdateEvent()
        {
            if (this.AttendeeUpdatedEvent != null)
            {
                this.AttendeeUpdatedEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaisePendingCheckRequestedEvent()
        {
            if (this.PendingCheckRequestedEvent != null)
            {
                this.PendingCheckRequestedEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseBootedEvent()
        {
            if (this.BootedEvent != null)
            {
                this.BootedEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseSessionJoinedEvent()
        {
            if (SessionJoinedEvent != null)
            {
                SessionJoinedEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseSessionLeftEvent(string pProjectID)
        {
            if (this.SessionLeftEvent != null)
            {
                this.SessionLeftEvent(this, new SessionLeftEventArgs(pProjectID));
            }
        }

        /// <summary>
        /// The project handling below sits inside the subscriber check, so with no SignedInEvent
        /// subscriber the active project is neither rejoined nor has its conflict detection
        /// changed.
        /// </summary>
        protected virtual void RaiseSignInEvent(StudioClientMode mode)
        {
            if (this.SignedInEvent != null)
            {
                this.SignedInEvent(this, new SignedInEventArgs(mode));

                if (InProject)
                {
                    // Online, the active project is rejoined on the server and conflict detection
                    // starts; if that fails the project is left, with InvalidOperationException
                    // only logged and any other error shown to the user. Offline or logged off,
                    // conflict detection stops.
                    switch (mode)
                    {
                        case StudioClientMode.OnlineMode:
                            try
                            {
                                mStudioWebService.Join(ActiveProject.PublicID);
                                ActiveProject.StartDetectingConflicts();
                            }
                            catch (InvalidOperationException e)
                            {
                                PDFUtil.Report.Err(e);
                                LeaveProject();
                            }
                            catch (Exception e)
                            {
                                StudioContainer.Instance.Dialogs.DoErrorMessage(e.Message);
                                LeaveProject();
                            }

                            break;

                        case StudioClientMode.LoggedOffMode:
                        case StudioClientMode.OfflineMode:
                            ActiveProject.StopDetectingConflicts();
                            break;

                        case StudioClientMode.LoggingInMode:
                        default:
                            break;
                    }
                }
            }
        }

        protected virtual void RaiseUpdated2DContextIn3DViewEvent(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pXRefID, int pViewRemoteID,
            string pPagePosition, string pThreeDPosition, string pCursorPosition , bool pShow2DMarkupMode)
        {
            if(this.Updated2DContextIn3DViewEvent != null)
            {
                this.Updated2DContextIn3DViewEvent(this, new Updated2DContextIn3DViewEventArgs(pUserID, pSessionID, pDocumentID, pPageIndex, pAnnotationID, pXRefID, pViewRemoteID, pPagePosition, pThreeDPosition, pCursorPosition, pShow2DMarkupMode));
            }
        }

        protected virtual void RaiseThreeDViewUpdatedEvent(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
        {
            if (ThreeDViewUpdatedEvent != null)
            {
                ThreeDViewUpdatedEvent(this, new ThreeDViewUpdatedEventArgs(pUserID, pSessionID, pDocumentID, pPageIndex, pAnnotationID, pViewID, pSize));
            }
        }

        protected virtual void RaiseUnloadedActiveProjectEvent()
        {
            if (UnloadedActiveProjectEvent != null)
            {
                UnloadedActiveProjectEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseStopAutoLoginEvent()
        {
            if (StopAutoLoginEvent != null)
            {
                StopAutoLoginEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseStartAutoLoginEvent()
        {
            if (StartAutoLoginEvent != null)
            {
                StartAutoLoginEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// As with sign-in, conflict detection on the open project is stopped only when
        /// SignOutEvent has at least one subscriber.
        /// </summary>
        protected virtual void RaiseSignOutEvent()
        {
            if (SignOutEvent != null)
            {
                SignOutEvent(this, EventArgs.Empty);

                if (InProject)
                {
                    ActiveProject.StopDetectingConflicts();
                }
            }
        }

        protected virtual void RaiseProjectDeletedEvent()
        {
            if (ProjectDeletedEvent != null)
            {
                ProjectDeletedEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Core Methods

        /// <summary>
        /// Handler for the container's shutdown notice. It ignores Shutdown's result, so a refused
        /// leave leaves the client unchanged.
        /// </summary>
        private void RedlineShutdown()
        {
            Shutdown();
        }

        /// <summary>
        /// Leaves the project, then the session (sending an exit and offering to cancel while
        /// uploads run), and returns false if either is refused. Only after both succeed does it go
        /// logged off, raise SignOutEvent and unhook its handlers, so a false result keeps the
        /// handlers attached and a later shutdown can try again.
        /// </summary>
        public bool Shutdown()
        {
            // LeaveProject returns false both when no project is open and when leaving was
            // refused, so the earlier InProject value separates the two cases. No project gives
            // false/false and continues; an open project that refuses to close gives true/false
            // and aborts.
            var paranoid_project_check = InProject;

            var projectLeft = LeaveProject();
            if (paranoid_project_check && !projectLeft)
            {
                return false;
            }

            if (!LeaveSession(true, true))
            {
                return false;
            }

            Mode = StudioClientMode.LoggedOffMode;

            RaiseSignOutEvent();

            StudioContainer.Instance.OnRedlineShutdown -= new PDF.Handler(this.RedlineShutdown);
            mPositionTimer.Elapsed -= new ElapsedEventHandler(mPositionTimer_Elapsed);
            return true;
        }

        /// <summary>
        /// Reads server settings into StudioClientUtil statics. Only the provider and feature flags
        /// are reset first, so a flag the server omits ends up false, while numeric limits and the
        /// port keep their previous values when their key is absent.
        /// </summary>
        private void GetStudioConfiguration()
        {
            IEnumerable<Configuration> configurations = StudioWebService.GetStudioConfiguration();

            StudioClientUtil.StudioProvider = null;
            StudioClientUtil.RevisioningEnabled = false;
            StudioClientUtil.ForgettingEnabled = false;
            StudioClientUtil.FinalizeRollbackEnabled = false;
            StudioClientUtil.FlattenSharedFileEnabled = false;
            StudioClientUtil.ServerCheckinFromSessionEnabled = false;
            StudioClientUtil.MajorMinorVersionsEnabled = false;
            var enterpriseRevisioningEnabled = false;



            foreach (Configuration config in configurations)
            {
                switch (config.Name)
                {
                    case "AuthenticationMode":
                        StudioClientUtil.SetAuthenticationMode(config.Value);
                        break;
                    case "MaxFileSize":
                        // TryParse writes 0 (or false) to its out target when parsing fails, so a
                        // malformed value sets that limit to 0 rather than keeping the old one.
                        // The same holds for every TryParse case in this switch.
                        long.TryParse(config.Value, out StudioClientUtil.FILE_SIZE_LIMIT);
                        break;
                    case "MaxFileCount":
                        int.TryParse(config.Value, out StudioClientUtil.FILE_COUNT_LIMIT);
                        break;
                    case "MaxMarkupSize":
                        long.TryParse(config.Value, out StudioClientUtil.MARKUP_SIZE_LIMIT);
                        break;
                    case "MaxAttendeesPerSession":
                        int.TryParse(config.Value, out StudioClientUtil.SESSION_ATTENDEE_LIMIT);
                        break;
                    case "Port":
                        int.TryParse(config.Value, out StudioClientUtil.PORT);
                        break;
                    case "InactivityTimeout":
                        // Parsed with NumberStyles.Number and PDFUtil.NFI, so group and decimal
                        // separators come from that format info rather than the user's current
                        // culture.
                        double.TryParse(config.Value, NumberStyles.Number, PDFUtil.NFI, out StudioClientUtil.INACTIVITY_TIMEOUT);
                        break;
                    case "ChatTimeout":
                        int.TryParse(config.Value, out StudioClientUtil.CHAT_TIMEOUT);
                        break;
                    case "InactiveSessionDays":
                        int.TryParse(config.Value, out StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT);
                        break;
                    case "DeleteSessionDays":
                        int.TryParse(config.Value, out StudioClientUtil.DELETE_SESSION_DAYS_LIMIT);
                        break;
                    case "StudioProvider":
                        StudioClientUtil.StudioProvider = config.Value;
                        break;
                    case "RevisioningEnabled":
                        bool.TryParse(config.Value, out StudioClientUtil.RevisioningEnabled);
                        break;
                    case "EnterpriseRevisioningEnabled":
                        // Kept in a local and OR-ed into RevisioningEnabled after the loop, so
                        // either key set to true enables revisioning; for example,
                        // RevisioningEnabled "false" with EnterpriseRevisioningEnabled "true"
                        // gives true.
                        bool.TryParse(config.Value, out enterpriseRevisioningEnabled);
                        break;
                    case "ForgettingEnabled":
                        bool.TryParse(config.Value, out StudioClientUtil.ForgettingEnabled);
                        break;
                    case "FinalizeRollbackEnabled":
                        bool.TryParse(config.Value, out StudioClientUtil.FinalizeRollbackEnabled);
                        break;
                    case "FeatureSettings.ServerCheckinFromSessionEnabled":
                        bool.TryParse(config.Value, out StudioClientUtil.ServerCheckinFromSessionEnabled);
                        break;
                    case "FeatureSettings.FlattenSharedFileEnabled":
                        bool.TryParse(config.Value, out StudioClientUtil.FlattenSharedFileEnabled);
                        break;
                }
            }

            //Merge Enterprise Revisioning flag with revisioning (both do the same thing)
            StudioClientUtil.RevisioningEnabled = (StudioClientUtil.RevisioningEnabled || enterpriseRevisioningEnabled);

            // Runs after the settings have been applied, so a failing version check throws with
            // StudioClientUtil already updated from this configuration.
            CheckApiVersionCompatibility(configurations);
        }

        /// <summary>
        /// Finds the StudioProvider entry by a case-insensitive name, and throws if it is missing.
        /// If the lower-cased value does not contain the expected product name, the check passes
        /// silently. Otherwise the value is parsed as a product-token list, and the matching
        /// token's version must be at least 3.0; for example, 2.5 throws and 3.1 passes. Every
        /// failure throws StudioException with the same code.
        /// </summary>
        private void CheckApiVersionCompatibility(IEnumerable<Configuration> configurations)
        {
            // A null configuration list passes without any check.
            if (configurations == null) return;

            var userAgentConfig = configurations.FirstOrDefault(x => x.Name.Equals("StudioProvider", StringComparison.OrdinalIgnoreCase));
            if (userAgentConfig == null)
            {
                throw new StudioException(99994);
            }

            var userAgentValue = userAgentConfig.Value.ToLowerInvariant();
            var expectedProduct = "Mirilix-Studio-Enterprise".ToLowerInvariant();

            if (!userAgentValue.Contains(expectedProduct))
            {
                return;
            }

            // Parse the string.
            var parser = new UserAgentParser();
            var productTokens = parser.Parse(userAgentValue);
            if (productTokens == null)
            {
                throw new StudioException(99994);
            }

            var productToken = productTokens.FirstOrDefault(p => p.Name.Equals(expectedProduct, StringComparison.OrdinalIgnoreCase));
            if (productToken == null)
            {
                throw new StudioException(99994);
            }

            System.Version enVersion = productToken.GetStrippedVersion();
            if (enVersion == null)
            {
                throw new StudioException(99994);
            }

            var udpatedVersion = new System.Version("3.0");
            if (enVersion < udpatedVersion)
            {
                throw new StudioException(99994);
            }
        }

        /// <summary>
        /// Closes any previous client without sending an exit, then builds a new one against the
        /// configured SignalR host, using the web service's authentication header as it stands at
        /// this moment, so a token refreshed before this call is picked up. Errors, reconnects and
        /// silent session loss are routed to the connection-recovery methods.
        /// </summary>
        private void CreateSignalRClient()
        {
            if (mSocketClient != null)
            {
                mSocketClient.Close(false);
                mSocketClient = null;
            }

            mSocketClient = new SignalRClient(StudioManager.HostnameProvider.SignalRHostname, 30000, mStudioWebService.AuthenticationHeader, CancellationToken.None, new Mirilix.Studio.Client.SDK.StudioLogger(nameof(StudioClient)));
            mSocketClient.Error += signalRError;
            mSocketClient.Reconnected += ForceSetupSocketConnection;
            mSocketClient.LostSessionConnection += SignalRSilentDeath;
        }

        /// <summary>
        /// Registered before LoginToSession, so access changes and position updates can arrive
        /// during the join; RCPAPU defers the position updates until the join finishes.
        /// </summary>
        private void RegisterCommands()
        {
            mSocketClient.RegisterCommand("EAAC", new Action<Dictionary<string, string>>(RCPAAC));
            mSocketClient.RegisterCommand("EAPU", new Action<Dictionary<string, string>>(RCPAPU));
        }

        /// <summary>
        /// Registered only after a successful LoginToSession; each command name maps to one handler
        /// below that receives the raw string dictionary.
        /// </summary>
        private void RegisterSessionCommands()
        {
            mSocketClient.RegisterCommand("EC", new Action<Dictionary<string, string>>(RCPC));
            mSocketClient.RegisterCommand("EAU", new Action<Dictionary<string, string>>(RCPAU));
            mSocketClient.RegisterCommand("EDU", new Action<Dictionary<string, string>>(RCPDU));
            mSocketClient.RegisterCommand("EMU", new Action<Dictionary<string, string>>(RCPMU));
            mSocketClient.RegisterCommand("EAP", new Action<Dictionary<string, string>>(RCPAP));
            mSocketClient.RegisterCommand("EFU", new Action<Dictionary<string, string>>(RCPFU));
            mSocketClient.RegisterCommand("EAB", new Action<Dictionary<string, string>>(RCPAB));
            mSocketClient.RegisterCommand("EMA", new Action<Dictionary<string, string>>(RCPMKU));
            mSocketClient.RegisterCommand("EMNB", new Action<Dictionary<string, string>>(RCPMNB));
            mSocketClient.RegisterCommand("EBMA", new Action<Dictionary<string, string>>(RCPBMA));
            mSocketClient.RegisterCommand("EMOUN", new Action<Dictionary<string, string>>(RCPMOU));
            mSocketClient.RegisterCommand("EPUN", new Action<Dictionary<string, string>>(RCPPU));
            mSocketClient.RegisterCommand("ESN", new Action<Dictionary<string, string>>(RCPSN));
            mSocketClient.RegisterCommand("ESS", new Action<Dictionary<string, string>>(RCPSS));
            mSocketClient.RegisterCommand("EBM", new Action<Dictionary<string, string>>(RCPMA));
            mSocketClient.RegisterCommand("EFQ", new Action<Dictionary<string, string>>(RCPFQ));
            mSocketClient.RegisterCommand("E3DVN", new Action<Dictionary<string, string>>(RCP3DV));
            mSocketClient.RegisterCommand("EV3DU2D", new Action<Dictionary<string, string>>(RCPV32));
            mSocketClient.RegisterCommand("NewAlertNotification", new Action<Dictionary<string, string>>(RCPAlert));
        }

        /// <summary>
        /// An error first triggers a reconnect attempt, and only a failed Connect is treated as a
        /// lost connection.
        /// </summary>
        private void signalRError(Exception obj)
        {
            if (!mSocketClient.Connect())
            {
                ConnectionProblemDetected(obj);
            }
        }

        /// <summary>
        /// Wraps the silent loss in an exception so ConnectionProblemDetected logs it like any
        /// other connection error.
        /// </summary>
        private void SignalRSilentDeath()
        {
            ConnectionProblemDetected(new Exception("signalR silently lost connection"));
        }

        private void OnSocketDisconnected(object sender, DisconnectedEventArgs e)
        {
            this.ConnectionProblemDetected(e.Exception);
        }

        /// <summary>
        /// Called after the SignalR client reports that it reconnected. Connect is called again,
        /// and a failure is treated as a lost connection with no exception to log.
        /// </summary>
        private void ForceSetupSocketConnection()
        {
            if (!mSocketClient.Connect())
            {
                ConnectionProblemDetected(null);
            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread when needed, so the latch, the dialog and the mode
        /// change all run there. Under the lock, the first problem after going online sets the
        /// latch, logs the exception and shows the connection-lost dialog; later problems skip this
        /// until Mode is set to OnlineMode again. The client then switches to offline mode, and one
        /// background reconnect loop starts if none is running.
        /// </summary>
        private void ConnectionProblemDetected(Exception e)
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new Action<Exception>(ConnectionProblemDetected), e);
                return;
            }

            lock (mSignalRConnectionSyncObject)
            {
                if (!mSignalRConnectionActive)
                {
                    mSignalRConnectionActive = true;
                    if (e != null)
                    {
                        PDFUtil.Report.Err(e);
                    }

                    StudioContainer.Instance.Dialogs.DoErrorMessage(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost);
                }
            }

            // Runs for every problem; SetupOnlineOfflineSocket returns immediately when the client
            // is already offline.
            this.SetupOnlineOfflineSocket();
            if (mConnectionIssueTask == null || mConnectionIssueTask.IsCompleted)
            {
                mConnectionIssueTask = Task.Run(() => CreateConnectionErrorMessage());
            }
        }

        /// <summary>
        /// Shows no message itself. While a session is active it retries Connect every 20 seconds,
        /// stops as soon as the session is gone, and raises the publisher's reconnected event after
        /// a successful connect.
        /// </summary>
        private void CreateConnectionErrorMessage()
        {
            // keeps trying to reconnect while still in a session
            if (!InSession)
            {
                return;
            }

            while (!mSocketClient.Connect())
            {
                Thread.Sleep(TimeSpan.FromSeconds(20));

                if (!InSession)
                {
                    return;
                }
            }

            StudioEventPublisher.Instance.RaiseReconnectedEvent();
        }



        void mPositionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.SendPositionUpdate(false);
        }

        /// <summary>
        /// Invoke (not BeginInvoke) blocks the calling timer thread until RefreshPosition has run
        /// on the UI thread. The timer passes false for pForce, while a join or reconnect passes
        /// true.
        /// </summary>
        public void SendPositionUpdate(Boolean pForce)
        {
            if (InSession && LoggedInToSocketLayer)
            {
                StudioContainer.Instance.GetInvoker().Invoke(new Action(() => this.RefreshPosition(pForce)));
            }
        }

        /// <summary>
        /// Keeps the timer running only while in a session and BeingFollowed is true. It is called
        /// after each followee update, so starting or stopping a follow turns the periodic position
        /// broadcast on or off.
        /// </summary>
        private void UpdateMillisecondTimerEnabledState()
        {
            if (!this.InSession)
            {
                this.mPositionTimer.Stop();
            }
            else
            {
                bool beingFollowed = ActiveSession.SessionAttendees.BeingFollowed;
                if (beingFollowed)
                {
                    if (!this.mPositionTimer.Enabled)
                    {
                        this.mPositionTimer.Start();
                    }
                }
                else
                {
                    this.mPositionTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Creates the socket client on first use and returns at once if it is already connected.
        /// Otherwise the connect runs inside the container's connecting dialog, with
        /// CancelSocketConnection as the cancel action. A false result from the dialog returns
        /// false; otherwise the connect result captured in retVal is returned.
        /// </summary>
        [RequiresMainThread]
        [HasAmbientContextDependencies]
        [RequiresAsync]
        public bool Connect()
        {
            if (mSocketClient == null)
            {
                CreateSignalRClient();
            }

            if (mSocketClient.Connected)
            {
                return true;
            }

            var retVal = false;

            if (!StudioContainer.Instance.Dialogs.ShowConnectingDialog(() => { retVal = mSocketClient.Connect(); }, CancelSocketConnection))
            {
                return false;
            }

            return retVal;
        }


        void CancelSocketConnection()
        {
            mSocketClient.CancelConnect();
        }

        /// <summary>
        /// Logs out over the socket before closing it, because the Logout call needs the open
        /// connection and the current token; pSendExitToServer is passed to Close.
        /// </summary>
        private void DisconnectedFromSocketLayer(bool pSendExitToServer)
        {
            LogoutFromSocketServer();
            if (mSocketClient != null && mSocketClient.Connected)
            {
                mSocketClient.Close(pSendExitToServer);
            }
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// Logs out first, creates the account with the UI language (culture en-US gives "EN"),
        /// then signs in with the new credentials in StudioCredentialsOnly mode. Returns 0 on
        /// success, the server's error code when creation fails, and 20 when sign-in fails or a
        /// disconnect is reported. The outer handler only catches a DisconnectedException from the
        /// creation call, because the inner handler around SignInOnline already catches everything.
        /// </summary>
        public int CreateAccount(string pUserName, string pUserPassword, bool pRememberPassword, string pUserDefaultName, bool pShowEmail)
        {
            Logout();
            String language_code = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpper();
            try
            {
                try
                {
                    mStudioWebService.CreateAccount(pUserName, pUserPassword, pUserDefaultName, pShowEmail, language_code);
                }
                catch (StudioException e)
                {
                    // Codes known to CErrorCodes get the local text; other codes ask the server
                    // for their message. LostPassword, UpdateAccount, ChangePassword, SetFollowee
                    // and FollowMe use the same mapping.
                    if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                    {
                        mLastError = CErrorCodes.Lookup(e.ErrorCode);
                    }
                    else
                    {
                        mLastError = mStudioWebService.GetErrorMessage(e.ErrorCode);
                    }
                    return e.ErrorCode;
                }

                try
                {
                    SignInOnline(pUserName, pUserPassword, pRememberPassword, RequestedAuthenticationMode.StudioCredentialsOnly);
                }
                catch (Exception e)
                {
                    mLastError = e.Message;
                    // A failed sign-in after creation logs out again, which clears the stored
                    // password and signed-in flag set by the attempt.
                    Logout();
                    return 20;
                }

                return 0;
            }
            catch (DisconnectedException e)
            {
                mLastError = e.Message;
                return 20;
            }

        }

        public int LostPassword(string pEmail)
        {
            try
            {
                mStudioWebService.LostPassword(pEmail);
            }
            catch (StudioException e)
            {
                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                }
                else
                {
                    mLastError = mStudioWebService.GetErrorMessage(e.ErrorCode);
                }
                return e.ErrorCode;
            }

            return 0;
        }

        /// <summary>
        /// Requires mSocketClient to be non-null. Offline it returns false with code 30000 and
        /// leaves mLastError alone; a connected client returns true with code 0; otherwise one
        /// Connect attempt is made, and a failure gives code 20 with the could-not-connect text.
        /// Most notify and session methods below call this first and silently do nothing on false.
        /// </summary>
        private bool EstablishSocketLayerConnection(out int retCode)
        {
            if (this.Mode == StudioClientMode.OfflineMode)
            {
                retCode = 30000;
                return false;
            }

            retCode = 0;
            if (mSocketClient.Connected)
            {
                return true;
            }

            if (mSocketClient.Connect())
            {
                return true;
            }

            retCode = 20;
            mLastError = StudioContainer.Instance.Strings.ErrStrCouldNotConnectToStudio;
            return false;
        }

        /// <summary>
        /// The cached name and email flag change only after the server accepts the update.
        /// </summary>
        public int UpdateAccount(string pUserDefaultName, bool pShowEmail)
        {
            try
            {
                mStudioWebService.UpdateAccount(pUserDefaultName, pShowEmail);
            }
            catch (StudioException e)
            {
                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                }
                else
                {
                    mLastError = mStudioWebService.GetErrorMessage(e.ErrorCode);
                }
                return e.ErrorCode;
            }

            mDefaultName = pUserDefaultName;
            mShowEmail = pShowEmail;
            return 0;
        }

        /// <summary>
        /// The new password comes first here, but the service call receives the stored email, then
        /// the old password, then the new one.
        /// </summary>
        public int ChangePassword(string pPasswordNew, string pPasswordOld)
        {
            try
            {
                mStudioWebService.ChangePassword(mCredentialsProvider.Email, pPasswordOld, pPasswordNew);
            }
            catch (StudioException e)
            {
                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                }
                else
                {
                    mLastError = mStudioWebService.GetErrorMessage(e.ErrorCode);
                }

                return e.ErrorCode;
            }

            return 0;
        }

        /// <summary>
        /// Assigning false raises SignOutEvent even when the client is already signed out.
        /// </summary>
        public void ClearSignInFlag()
        {
            SignedIn = false;
        }

        public void Clear()
        {
            mCredentialsProvider.Clear();
        }

        public void ClearPassword()
        {
            mCredentialsProvider.ClearPassword();
        }

        /// <summary>
        /// Does nothing when the server provider reports the service as disabled. Otherwise it
        /// switches the web service online and sets LoggingInMode, which leaves the connection
        /// latch as it is. With an active session it refreshes the user token and rejoins that
        /// session by ID. It is async void, so callers get control back at the first await and
        /// cannot observe the result.
        /// </summary>
        public async void SetupOnlineMode()
        {
            if (!StudioContainer.Instance.ResolveServerProvider().StudioDisabled)
            {
                mStudioWebService.GoOnline();

                Mode = StudioClientMode.LoggingInMode;

                if (InSession)
                {
                    try
                    {
                        // Token failures end the method here: a StudioException shows its mapped
                        // text, an HTTP failure ends silently, and anything else shows the text
                        // for code 12001.
                        mStudioWebService.GetUserToken();
                    }
                    catch (StudioException e)
                    {
                        mLastError = CErrorCodes.Lookup(e.ErrorCode);
                        StudioContainer.Instance.Dialogs.DoErrorMessage(mLastError);
                        return;
                    }
                    catch (HttpRequestException)
                    {
                        return;
                    }
                    catch
                    {
                        mLastError = CErrorCodes.Lookup(12001);
                        StudioContainer.Instance.Dialogs.DoErrorMessage(mLastError);
                        return;
                    }

                    // do not load document state (stored on disk) because session and file contents can be quite old
                    int retCode = await JoinSession(ActiveSession.SessionID, "", false);
                    // A failed rejoin shows the last error, if one is set, and leaves the session
                    // without sending an exit.
                    if (retCode != 0)
                    {
                        if (!String.IsNullOrWhiteSpace(mLastError))
                        {
                            StudioContainer.Instance.Dialogs.DoErrorMessage(mLastError);
                        }
                        LeaveSession(false, false);
                    }

                }
            }
        }

        /// <summary>
        /// Stores the credentials, switches the web service online, then fetches a user token and
        /// the server configuration. Connection-level failures are logged and rethrown as
        /// DisconnectedException with the connection-lost text, recognised security negotiation
        /// failures become clearer StudioExceptions, and any other failure clears the stored
        /// password. The finally block always sets OnlineMode and then SignedIn, so SignedInEvent
        /// (with OnlineMode) or SignOutEvent fires whether or not sign-in succeeded.
        /// </summary>
        public void SignInOnline(string pUserName, string pUserPassword, bool pRememberPassword, RequestedAuthenticationMode pAuthenticationMode)
        {
            mCredentialsProvider.UpdateCredentials(pUserName, pUserPassword, pRememberPassword, pAuthenticationMode);

            //Set at beginning, so RequestFilter has reference to the necessary strings
            String userAgent = mUserAgentProvider.GetUserAgent();

            mStudioWebService.GoOnline();

            bool successfulSignIn = false;
            try
            {
                mStudioWebService.GetUserToken();

                GetStudioConfiguration();
                successfulSignIn = true;

                // Runs only after the token and configuration calls succeed, so an exception here
                // still leaves successfulSignIn true and the user signed in, while the general
                // handler clears the password and rethrows.
                StudioContainer.Instance.DoMigrationWorkflow();
            }
            catch (EndpointNotFoundException e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                throw new DisconnectedException(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
            }
            catch (SecurityNegotiationException e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                var fe = e.InnerException as FaultException;
                if (fe != null)
                {
                    // DestinationUnreachable in the fault subcode is reported as the host not
                    // supporting Windows authentication; FailedAuthentication becomes error code
                    // 12002. Other subcodes fall through to the checks below.
                    if (fe.Code.SubCode.Name.Equals("DestinationUnreachable", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new StudioException(String.Format("The server \"{0}\" does not support windows authentication.", StudioManager.HostnameProvider.DisplayHostname), e);
                    }

                    if (fe.Code.SubCode.Name.Equals("FailedAuthentication", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new StudioException(12002);
                    }
                }

                // An AuthenticationException wrapped in a WebException is reported as being unable
                // to establish a secure connection to the displayed host; anything else is
                // rethrown unchanged.
                var webEx = e.InnerException as WebException;
                if (webEx != null)
                {
                    var authEx = webEx.InnerException as AuthenticationException;
                    if (authEx != null)
                    {
                        throw new StudioException(
                            String.Format("Unable to establish a secure connection to \"{0}\". Please contact your system administrator.", StudioManager.HostnameProvider.DisplayHostname), e);
                    }
                }

                throw e;
            }
            catch (CommunicationException e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                throw new DisconnectedException(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
            }
            catch (DisconnectedException e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                throw;
            }
            catch (HttpRequestException e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                throw new DisconnectedException(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
            }
            catch (Exception e)
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log(e);
                mCredentialsProvider.ClearPassword();
                throw;
            }
            finally
            {
                Mode = StudioClientMode.OnlineMode;

                SignedIn = successfulSignIn;
            }
        }

        /// <summary>
        /// Recovery path from ConnectionProblemDetected. Unless the client is already offline, it
        /// loads the cached user ID for the stored email, switches to offline mode, and fetches a
        /// token and configuration again. A failure clears the password and rethrows; either way
        /// SignedIn is reassigned, which raises SignedInEvent with OfflineMode or SignOutEvent.
        /// </summary>
        private void SetupOnlineOfflineSocket()
        {
            if (this.Mode == StudioClientMode.OfflineMode)
            {
                return;
            }
            mUserID = StudioManager.StudioCacheService.GetUserID(mCredentialsProvider.Email);

            mStudioWebService.GoOffline();
            // Mode is set before SignedIn, so the sign-in event sees OfflineMode and stops project
            // conflict detection; setting OfflineMode also sets the latch, so further problems
            // show no dialog.
            Mode = StudioClientMode.OfflineMode;

            bool successfulSignin = false;
            try
            {
                mStudioWebService.GetUserToken();

                GetStudioConfiguration();

                successfulSignin = true;
            }
            catch
            {
                mCredentialsProvider.ClearPassword();
                throw;
            }
            finally
            {
                SignedIn = successfulSignin;
            }
        }

        /// <summary>
        /// Sends an exit only if the socket is connected, then logs out and closes it, switches the
        /// service and the client to offline, and tells the active session to go offline. SignedIn
        /// is not changed here.
        /// </summary>
        public void SetupOfflineMode()
        {
            this.DisconnectedFromSocketLayer(mSocketClient != null && mSocketClient.Connected);
            this.mStudioWebService.GoOffline();
            this.Mode = StudioClientMode.OfflineMode;
            if (this.mActiveSession != null)
            {
                this.mActiveSession.GoOffline();
            }
        }
        /// <summary>
        /// Stores the credentials and goes offline first, so the token and configuration calls run
        /// against the offline service. A failure clears the password and rethrows, and SignedIn is
        /// reassigned either way.
        /// </summary>
        public void SignInOffline(string pUserName, string pUserPassword, bool pRememberPassword, RequestedAuthenticationMode pRequestedAuthMode)
        {
            mCredentialsProvider.UpdateCredentials(pUserName, pUserPassword, pRememberPassword, pRequestedAuthMode);

            SetupOfflineMode();

            bool successfulSignIn = false;
            try
            {
                mStudioWebService.GetUserToken();
                GetStudioConfiguration();

                successfulSignIn = true;
            }
            catch
            {
                // if getusertoken fails -- remove the password
                mCredentialsProvider.ClearPassword();

                throw;
            }
            finally
            {
                SignedIn = successfulSignIn;
                if (SignedIn)
                {
                    // The user ID comes from the local cache because offline no socket login
                    // supplies it; on failure it stays unchanged.
                    mUserID = StudioManager.StudioCacheService.GetUserID(mCredentialsProvider.Email);
                }
            }
        }

        /// <summary>
        /// Returns the response's own error code, or 99995 if the call throws. The cached name and
        /// email flag are overwritten from the response before its code is returned, whatever that
        /// code is.
        /// </summary>
        public int RefreshAccountSettings()
        {
            try
            {
                var resp = mStudioWebService.GetIdentity();
                mDefaultName = resp.DefaultName;
                mShowEmail = resp.ShowEmail;
                return resp.ErrorCode;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return 99995;
            }
        }

        /// <summary>
        /// Does nothing without a connected client. It stops the position timer and sends Logout
        /// with the current token without waiting for a reply. The finally block resets token and
        /// user ID to -1 even if the send throws, so LoggedInToSocketLayer turns false and
        /// LogoutFromSocketLayer becomes a no-op.
        /// </summary>
        private void LogoutFromSocketServer()
        {
            if (mSocketClient == null || !mSocketClient.Connected)
            {
                return;
            }

            mPositionTimer.Stop();

            try
            {
                mSocketClient.Invoke<LogoutResponse>("Logout", new object[] { mUserToken });
            }
            finally
            {
                mUserToken = -1;
                mUserID = -1;
            }
        }

        /// <summary>
        /// Skipped offline. Otherwise, with mSocketClient required to be non-null, it sends
        /// ExitSession and waits at most two seconds for the reply, carrying on either way.
        /// </summary>
        private void LogoutFromSessionServer(string pSessionID)
        {
            if (this.Mode == StudioClientMode.OfflineMode)
            {
                return;
            }

            if (mSocketClient.Connected)
            {
                var exitSessionTask = mSocketClient.Invoke<ExitSessionResponse>("ExitSession", new object[] { mUserToken, pSessionID});
                exitSessionTask.Wait(TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// Unlike Logout, it ignores whether leaving the project or session succeeded and sends no
        /// exit to the server, so it always ends logged off with the password cleared.
        /// </summary>
        public void SignOutImmediately()
        {
            this.LeaveProject();
            this.LeaveSession(false, false);
            this.Mode = StudioClientMode.LoggedOffMode;
            this.ClearSignInFlag();
            this.mCredentialsProvider.ClearPassword();
            this.mShowEmail = false;
            this.mDefaultName = null;
        }

        /// <summary>
        /// Uses the same order and project check as Shutdown: a refused project or session leave
        /// returns false and leaves the sign-in state untouched. On success it goes logged off,
        /// raises SignOutEvent through ClearSignInFlag, clears the password and forgets the account
        /// display settings.
        /// </summary>
        public Boolean Logout()
        {
            bool paranoid_project_check = InProject;

            bool result = LeaveProject();
            if (paranoid_project_check && !result)
            {
                return false;
            }

            if (!LeaveSession(true, true))
            {
                return false;
            }

            Mode = StudioClientMode.LoggedOffMode;

            ClearSignInFlag();
            mCredentialsProvider.ClearPassword();

            mShowEmail = false;
            mDefaultName = null;
            return true;
        }

        /// <summary>
        /// Skipped when no token is held (-1), so calling it twice, or after LogoutFromSocketServer
        /// has already run, does nothing.
        /// </summary>
        public void LogoutFromSocketLayer(bool pSendExitToServer)
        {
            if (mUserToken < 0)
            {
                return;
            }

            DisconnectedFromSocketLayer(pSendExitToServer);
        }

        /// <summary>
        /// Creates and joins a session on the GranularPermissions version with permission value 0.
        /// CreateSessionAndJoin sends permissions only for the enhanced package, so none are sent
        /// here. It then sets five root permissions and links the session to the project. A failed
        /// join drops the socket login and throws StudioException with the returned code.
        /// </summary>
        public async Task<string> CreateProjectSession(string pPublicProjectID, string pSessionName, bool pRestrictAttendees, bool pSessionEmailNotifications)
        {
            int retCode = await CreateSessionAndJoin(pSessionName,  
                pRestrictAttendees, 0, pSessionEmailNotifications, StudioServerVersions.GranularPermissions, null);

            if (retCode != 0)
            {
                mLastError = CErrorCodes.Lookup(retCode);
                LogoutFromSocketLayer(true);
                throw new StudioException(retCode);
            }
            try
            {
                // Four permissions are allowed and ChangeDocumentChecked is denied. They are set
                // one call at a time, so a failure part way keeps the earlier ones and skips the
                // project link.
                this.mStudioWebService.UpdateSessionPermission(ActiveSession.SessionID, SessionPermissionType.Main, RootPermissionSetting.Allow);
                this.mStudioWebService.UpdateSessionPermission(ActiveSession.SessionID, SessionPermissionType.ChangePermissions, RootPermissionSetting.Allow);
                this.mStudioWebService.UpdateSessionPermission(ActiveSession.SessionID, SessionPermissionType.ChangeAttendees, RootPermissionSetting.Allow);
                this.mStudioWebService.UpdateSessionPermission(ActiveSession.SessionID, SessionPermissionType.ChangeHost, RootPermissionSetting.Allow);
                this.mStudioWebService.UpdateSessionPermission(ActiveSession.SessionID, SessionPermissionType.ChangeDocumentChecked, RootPermissionSetting.Deny);
                this.mStudioWebService.LinkSessionToProject(ActiveSession.SessionID, pPublicProjectID);
            }
            catch (Exception e)
            {
                // The session is already created and joined, so it is still returned.
                PDFUtil.Report.Err(e);
            }




            return ActiveSession.SessionID;
        }

        /// <summary>
        /// Leaves any current session with an exit, creates the session over the web service, then
        /// joins it under the cached default name with cached document state loaded. Permissions
        /// are sent only for the enhanced package; GranularPermissions sends null even when
        /// pSessionPermissions is 5. A StudioException returns its code and sets mLastError only
        /// for codes that CErrorCodes knows.
        /// </summary>
        public async Task<int> CreateSessionAndJoin(string pSessionName, bool pRestrictAttendees, int pSessionPermissions, bool pSessionEmailNotifications, StudioServerVersions pVersion, DateTime? pExpirationTime)
        {
            //Closes session if needed
            LeaveSession(true, false);

            SessionData resp = null;
            try
            {
                int? permissions = null;
                if (pVersion == StudioServerVersions.EnhancedPackage)
                {
                    permissions = pSessionPermissions;
                }

                resp = mStudioWebService.CreateSession(pSessionName, pSessionEmailNotifications, pRestrictAttendees, (int)pVersion, permissions, pExpirationTime);
            }
            catch (StudioException e)
            {
                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                }

                return e.ErrorCode;
            }

            return await this.JoinSession(resp.PublicID, mDefaultName, true);
        }

        /// <summary>
        /// Runs the whole join on a thread-pool task stored in mStartSessionTask, so position
        /// handlers can wait for it, and returns that task's code (0 on success). Rejoining the
        /// active session's ID counts as reconnecting: the session object is kept and refreshed,
        /// and SessionJoinedEvent is not raised. Offline, the session comes from the local cache;
        /// online, a new socket client logs in with LoginToSession and retries once after
        /// refreshing the token when the server reports code 12011.
        /// </summary>
        public async Task<int> JoinSession(String pSessionID, String pAttendeeName, bool pLoadCachedDocumentState = true)
        {
            // Clears the 3D sync state, so a new join never continues sharing a 2D-in-3D context
            // from before.
            m3DStateData = null;
            this.mStartSessionTask = Task.Run(() => 
            {
                // Computed on the pool thread at the start of the join; a different or absent
                // active session is left without sending an exit.
                bool reconnecting = ActiveSession != null && ActiveSession.SessionID == pSessionID;
                if (!reconnecting)
                {
                    //Closes session if needed
                    LeaveSession(false, false);
                }

                if (this.Mode == StudioClientMode.OfflineMode)
                {
                    // With no cached entry for this email and session, the join fails with 30001
                    // and its mapped text.
                    SessionNode sessionInfo = StudioManager.StudioCacheService.GetSessionInfo(mCredentialsProvider.Email, pSessionID);
                    if (sessionInfo == null)
                    {
                        int offlineErrorCode = 30001;
                        mLastError = CErrorCodes.Lookup(offlineErrorCode);
                        return offlineErrorCode;
                    }

                    DateTime ts = DateTime.Now;
                    String finalName = sessionInfo.Name;
                    String finalAttendeeName = sessionInfo.AttendeeName;
                    mUserID = StudioManager.StudioCacheService.GetUserID(mCredentialsProvider.Email);

                    // On an offline reconnect nothing is rebuilt and the existing session is kept
                    // as it is.
                    if (!reconnecting)
                    {
                        // Offline sessions are built with no permissions, an unrestricted attendee
                        // list, the host flag true only when the cached Owner is 1, and the
                        // current time as the creation time. sessionInfo.Version must have a value
                        // here.
                        ActiveSession = new StudioSession(pSessionID, finalName, null, finalAttendeeName, false, sessionInfo.Owner == 1,
                            StorageLocationType.AmazonS3Cloud, sessionInfo.Version.Value, ts, this.mCredentialsProvider.Email, null, false);
                        StudioManager.Client.MarkupAlertManager.GetAlerts();
                        ActiveSession.SessionDocuments.Initialize(pLoadCachedDocumentState);
                    }
                }
                else
                {
                    LoginToSessionResponse resp;
                    int errorCode = 0;

                    // A new socket client is made for every online join, closing the old one
                    // without an exit.
                    this.CreateSignalRClient();

                    if (!EstablishSocketLayerConnection(out errorCode))
                    {
                        return errorCode;
                    }

                    // Commands that may arrive during login are registered now; session commands
                    // wait until login succeeds.
                    RegisterCommands();
                    errorCode = 0;
                    try
                    {
                        // The first argument is always an empty string, and a null or empty
                        // attendee name is sent as an empty string. .Result blocks this pool
                        // thread until the server replies.
                        resp = mSocketClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { String.Empty, GetUserAgent(), pSessionID, (!String.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "") }).Result;
                    }
                    catch (StudioException e)
                    {
                        //Treat token expired errors like a disconnect because they are recoverable
                        if (e.ErrorCode == 12011)
                        {
                            // The token is refreshed through the web service before one retry. If
                            // the refresh fails, the socket login is dropped and the original code
                            // is returned for a StudioException, or 12001 for any other failure.
                            try
                            {
                                mStudioWebService.GetUserToken();
                            }
                            catch (StudioException se)
                            {
                                mLastError = CErrorCodes.Lookup(se.ErrorCode);
                                LogoutFromSocketLayer(true);
                                return e.ErrorCode;
                            }
                            catch
                            {
                                mLastError = CErrorCodes.Lookup(12001);
                                LogoutFromSocketLayer(true);
                                return 12001;
                            }

                            //retry login
                            try
                            {
                                resp = mSocketClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { String.Empty, GetUserAgent(), pSessionID, (!String.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "") })
                                    .Result;
                            }
                            catch (StudioException e2)
                            {
                                if (CErrorCodes.IsValidErrorCode(e2.ErrorCode))
                                {
                                    mLastError = CErrorCodes.Lookup(e2.ErrorCode);
                                }
                                // Code 3001 keeps the socket login after a failed retry; any other
                                // code drops it. The same rule applies to every failure branch
                                // below.
                                if (e2.ErrorCode != 3001)
                                {
                                    LogoutFromSocketLayer(true);
                                }
                                return e2.ErrorCode;
                            }
                        }
                        else
                        {
                            if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                            {
                                mLastError = CErrorCodes.Lookup(e.ErrorCode);
                            }
                            if (e.ErrorCode != 3001)
                            {
                                LogoutFromSocketLayer(true);
                            }
                            return e.ErrorCode;
                        }
                    }
                    // The server can also report failure through the response's errorCode instead
                    // of throwing; the same refresh-and-retry-once rule applies to code 12011.
                    errorCode = resp.errorCode;
                    if (errorCode != 0)
                    {
                        //Treat token expired errors like a disconnect because they are recoverable
                        if (errorCode == 12011)
                        {
                            try
                            {
                                mStudioWebService.GetUserToken();
                            }
                            catch (StudioException e)
                            {
                                mLastError = CErrorCodes.Lookup(e.ErrorCode);
                                LogoutFromSocketLayer(true);
                                return e.ErrorCode;
                            }
                            catch
                            {
                                mLastError = CErrorCodes.Lookup(12001);
                                LogoutFromSocketLayer(true);
                                return 12001;
                            }
                            //retry
                            try
                            {
                                resp = mSocketClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { String.Empty, GetUserAgent(), pSessionID, (!String.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "") }).Result;
                                errorCode = resp.errorCode;
                            }
                            catch (StudioException e)
                            {
                                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                                {
                                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                                }
                                if (e.ErrorCode != 3001)
                                {
                                    LogoutFromSocketLayer(true);
                                }
                                return e.ErrorCode;
                            }
                            if (errorCode != 0)
                            {
                                if (CErrorCodes.IsValidErrorCode(errorCode))
                                {
                                    mLastError = CErrorCodes.Lookup(errorCode);
                                }
                                if (errorCode != 3001)
                                {
                                    LogoutFromSocketLayer(true);
                                }
                                return errorCode;
                            }
                        }
                        else
                        {
                            // Codes 11007 and 11009 show fixed dialogs and leave any session
                            // without an exit; they return without setting mLastError.
                            if (errorCode == 11007)
                            {
                                LeaveSession(false, false);
                                StudioContainer.Instance.Dialogs.DoErrorMessage("You do not have access to join the session.");
                                return errorCode;
                            }
                            if (errorCode == 11009)
                            {
                                LeaveSession(false, false);
                                StudioContainer.Instance.Dialogs.DoErrorMessage("The session no longer exists.");
                                return errorCode;
                            }
                            if (CErrorCodes.IsValidErrorCode(errorCode))
                            {
                                mLastError = CErrorCodes.Lookup(errorCode);
                            }
                            if (errorCode != 3001)
                            {
                                LogoutFromSocketLayer(true);
                            }
                            return errorCode;
                        }
                    }
                    // From here login has succeeded. Session handlers are registered, and the
                    // token, user ID and default name are stored, with ID and name also cached per
                    // email for offline use.
                    RegisterSessionCommands();
                    mUserToken = resp.UserToken;
                    mUserID = resp.UserID;
                    StudioManager.StudioCacheService.SaveUserID(mCredentialsProvider.Email, mUserID);
                    mDefaultName = resp.DefaultName;
                    StudioManager.StudioCacheService.SaveDefaultName(mCredentialsProvider.Email, mDefaultName);
                    mShowEmail = resp.ShowEmail;

                    // On a reconnect the kept session takes the fresh name, permissions,
                    // restriction and expiry, goes online, and this user's position is broadcast
                    // at once.
                    if (ActiveSession != null)
                    {
                        ActiveSession.SetState(resp.SessionV1Permissions,resp.SessionName, resp.SessionRestrictedAttendees, resp.SessionExpirationDate, resp.Expired.HasValue && resp.Expired.Value);
                        ActiveSession.GoOnline();
                        this.SendPositionUpdate(true);
                        return 0;
                    }
                    else
                    {
                        StorageLocationType storageLocation;
                        String sessionContentHost = resp.SessionContentHost;
                        // A content host of "db" or "s3", in any case, picks the storage location;
                        // any other value returns -1 and no session is created.
                        switch (sessionContentHost.ToLower())
                        {
                            case "db":
                                storageLocation = StorageLocationType.StudioServerDB;
                                break;
                            case "s3":
                                storageLocation = StorageLocationType.AmazonS3Cloud;
                                break;
                            default:
                                return -1;
                        }
                        // Assigning ActiveSession runs LeaveSession first, which does nothing here
                        // because no session is active on this path.
                        ActiveSession = new StudioSession(resp.SessionPublicID, resp.SessionName, resp.SessionV1Permissions, resp.AttendeeName,
                            resp.SessionRestrictedAttendees, resp.AttendeeIsHost, storageLocation, resp.SessionVersion, resp.SessionCreated, this.mCredentialsProvider.Email,
                            resp.SessionExpirationDate, resp.Expired.HasValue && resp.Expired.Value);
                        StudioManager.Client.MarkupAlertManager.GetAlerts();
                        ActiveSession.SessionDocuments.Initialize(pLoadCachedDocumentState);
                        // Alerts are fetched and documents initialised before uploads start.
                        ActiveSession.SessionUploader.StartUploading();
                    }
                }

                if (!reconnecting)
                {
                    // Posted to the UI thread because this code runs on a pool thread; reconnects
                    // skip it.
                    StudioContainer.Instance.GetInvoker().BeginInvoke(new Action(this.RaiseSessionJoinedEvent));
                }



                return 0;
            });
            return await this.mStartSessionTask;
        }

        /// <summary>
        /// Returns true when no session is active. Otherwise the session is asked to close,
        /// optionally offering to cancel while uploads are pending, and a refusal returns false
        /// with nothing changed and no event. On success the session is dropped and the socket
        /// login ended (sending an exit if asked). Alerted attendees are cleared, and
        /// SessionLeftEvent carries the project ID, which is empty in offline mode.
        /// </summary>
        public bool LeaveSession(Boolean pSendExitToServer, Boolean pOfferCancelBecauseUploading)
        {
            if (InSession)
            {
                String projectID = "";
                bool cancelled = false;
                if (Mode != StudioClientMode.OfflineMode)
                {
                    projectID = ActiveSession.GetProjectID();
                }

                // The finally block runs on both return paths, and the cancelled flag stops it
                // from clearing alerts or raising the event after a refusal. If Close throws,
                // cancelled is still false, so the event fires while the session stays set.
                try
                {
                    if (!this.mActiveSession.Close(pOfferCancelBecauseUploading))
                    {
                        cancelled = true;
                        return false;
                    }

                    // Assigning through the ActiveSession setter would call LeaveSession again on
                    // the still-set session, so the field is written directly.
                    mActiveSession = null;
                    LogoutFromSocketLayer(pSendExitToServer);
                    return true;
                }
                finally
                {
                    if (cancelled == false)
                    {
                        MarkupAlertManager.ClearAlertedAttendees();
                        RaiseSessionLeftEvent(projectID);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a project was open and was unloaded. Leave may refuse by
        /// returning false, which keeps the project; an exception from Leave counts as success, so
        /// the project is still unloaded. After a successful leave, conflict detection stops,
        /// UnloadingActiveProjectEvent sees the project, the field is cleared, and
        /// UnloadedActiveProjectEvent follows.
        /// </summary>
        public bool LeaveProject()
        {
            if (InProject)
            {
                bool retVal = false;

                try
                {
                    retVal = ActiveProject.Leave();
                }
                //paranoid exception handler to stop application closing.
                catch
                {
                    retVal = true;
                }
                finally
                {
                    if (retVal && ActiveProject != null)
                    {
                        ActiveProject.StopDetectingConflicts();
                    }
                }

                if (retVal)
                {
                    if (ActiveProject != null)
                    {
                        RaiseUnloadingActiveProjectEvent(ActiveProject);
                        ActiveProject = null;
                        RaiseUnloadedActiveProjectEvent();
                        return true;
                    }
                }
            }

            return false;
        }

        public void Chat(string pMessage)
        {
            ChatTextOrMarkup(CCommands.ChatTypeEnum.Chat, null, pMessage, null);
        }

        public void ChatMarkups(string pMessage, HashSet<Annotation> pMarkups)
        {
            ChatTextOrMarkup(CCommands.ChatTypeEnum.Markup, null, pMessage, pMarkups);
        }

        /// <summary>
        /// Builds the same arguments ChatMarkups would send, without sending them, so the caller
        /// can inspect or send them later.
        /// </summary>
        public ChatArgs BuildMarkupChatArgs(string pMessage, HashSet<Annotation> pMarkups)
        {
            return StudioContainer.Instance.BuildChatArgs(CCommands.ChatTypeEnum.Markup, this.ActiveSession, null, pMessage, pMarkups);
        }

        public void ChatDocument(string pMessage, string pDocumentID)
        {
            ChatTextOrMarkup(CCommands.ChatTypeEnum.Document, pDocumentID, pMessage, null);
        }

        /// <summary>
        /// Does nothing outside a session. It builds the chat arguments through the container and
        /// queues them on the session uploader. Any exception, including a non-numeric document ID,
        /// is reported rather than thrown.
        /// </summary>
        void ChatTextOrMarkup(CCommands.ChatTypeEnum pChatType, string pDocumentID, string pMessage, HashSet<Annotation> pMarkups)
        {
            try
            {
                if (!InSession)
                {
                    return;
                }

                ChatArgs chatArgs = StudioContainer.Instance.BuildChatArgs(pChatType, this.ActiveSession, pDocumentID, pMessage, pMarkups);

                ChatTextOrMarkup(chatArgs);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// A null or empty DocumentID is queued as no document; otherwise it must parse as an int,
        /// so "42" becomes 42 and a non-number throws FormatException.
        /// </summary>
        void ChatTextOrMarkup(ChatArgs chatArgs)
        {
            int? documentID = null;
            if (!string.IsNullOrEmpty(chatArgs.DocumentID))
            {
                documentID = int.Parse(chatArgs.DocumentID);
            }
            this.ActiveSession.SessionUploader.AddChat(chatArgs.ChatType, documentID, chatArgs.Message, chatArgs.PagePos, chatArgs.ThreeDPos,
                chatArgs.MarkupIDs);
        }

        /// <summary>
        /// Sends a queued chat directly over the web service; only a StudioException turns into
        /// false, and other exceptions propagate to the caller.
        /// </summary>
        public Boolean Chat(PendingChat c)
        {
            try
            {
                mStudioWebService.Chat(c);
            }
            catch (StudioException)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Requires mSocketClient to be non-null. It returns quietly when disconnected, when no
        /// socket connection can be established, or outside a session; otherwise the container
        /// builds the position data and hands it to SendPositionUpdateAsync, with pForce passed
        /// through.
        /// </summary>
        void RefreshPosition(Boolean pForce)
        {
            if (!mSocketClient.Connected)
            {
                return;
            }

            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return;
            }

            if (!InSession)
            {
                return;
            }

            StudioContainer.Instance.DoRefreshPosition(pForce, SendPositionUpdateAsync, ActiveSession);
        }

        /// <summary>
        /// Copies one key from the new position into the stored 3D state, or removes it when the
        /// new data lacks that key, so the state never keeps an outdated value. m3DStateData must
        /// not be null.
        /// </summary>
        private void CopyPositionValue(string pKey, Dictionary<string, string> data)
        {
            if (data.ContainsKey(pKey))
            {
                m3DStateData[pKey] = data[pKey];
                return;
            }

            m3DStateData.Remove(pKey);
        }

        /// <summary>
        /// Adds the token under UT (Add throws if the caller already set it) and sends RP. While a
        /// 2D-in-3D context is shared and the document is unchanged, the current positions replace
        /// those in the stored context and it is sent again as NV3DU2D. A different or missing DID
        /// ends the sharing.
        /// </summary>
        private void SendPositionUpdateAsync(Dictionary<string, string> data)
        {
            data.Add("UT", mUserToken.ToString());
            mSocketClient.Send("RP", data);
            if (m3DStateData != null)
            {
                if (!data.ContainsKey("DID") || m3DStateData["DID"] != data["DID"])
                {
                    m3DStateData = null;  // user changed the document hes viewing.  disable syncing of the 3d and page position
                    return;
                }

                CopyPositionValue("DP", data);
                CopyPositionValue("PP", data);
                CopyPositionValue("CURP", data);
                CopyPositionValue("DID", data);
                mSocketClient.Send("NV3DU2D", m3DStateData);
            }
        }

        /// <summary>
        /// Sends an RP position with an empty DID and empty position fields, then clears the
        /// container's cached last position. Nothing is sent offline, without a connection, or
        /// outside a session.
        /// </summary>
        public void CloseCurrentDocument()
        {
            int retCode;

            if (this.EstablishSocketLayerConnection(out retCode) && InSession)
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"DID", string.Empty},
                        {"PP", string.Empty},
                        {"DP", string.Empty},
                        {"CURP", string.Empty}
                    };
                mSocketClient.Send("RP", data);

                //clear cache of last position
                StudioContainer.Instance.ClearPositionCache();
            }
        }

        /// <summary>
        /// Returns the connection code when no socket is available; outside a session it returns 0
        /// with pActualFollowee left at -1. Otherwise the server's Follow reply decides: an error
        /// code is returned with mLastError set, and on success pActualFollowee receives the
        /// followee ID from the reply.
        /// </summary>
        public int SetFollowee(int pFollowee, out int pActualFollowee)
        {
            pActualFollowee = -1;
            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return retCode;
            }

            if (InSession)
            {
                FollowResponse resp = mSocketClient.Invoke<FollowResponse>("Follow", new object[] { mUserToken, ActiveSession.SessionID, pFollowee }).Result;
                if (resp.errorCode != 0)
                {
                    if (CErrorCodes.IsValidErrorCode(resp.errorCode))
                    {
                        mLastError = CErrorCodes.Lookup(resp.errorCode);
                    }
                    else
                    {
                        mLastError = mStudioWebService.GetErrorMessage(resp.errorCode);
                    }
                    return resp.errorCode;
                }
                pActualFollowee = resp.FolloweeID;
            }

            return 0;
        }

        /// <summary>
        /// Only hosts or attendees with full control send FollowMe. Success shows the
        /// follow-request message, while a failure only sets mLastError, so callers read LastError
        /// to notice it.
        /// </summary>
        public void FollowMe()
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                if (InSession && ActiveSession.HostOrFullControl)
                {
                    FollowMeResponse resp = mSocketClient.Invoke<FollowMeResponse>("FollowMe", new object[] { mUserToken, ActiveSession.SessionID }).Result;
                    if (resp.errorCode != 0)
                    {
                        if (CErrorCodes.IsValidErrorCode(resp.errorCode))
                        {
                            mLastError = CErrorCodes.Lookup(resp.errorCode);
                        }
                        else
                        {
                            mLastError = mStudioWebService.GetErrorMessage(resp.errorCode);
                        }
                    }
                    else
                    {
                        StudioContainer.Instance.Dialogs.DoMessage(StudioContainer.Instance.Strings.StrStudioFollowRequestMessage);
                    }
                }
            }
        }

        public void RefreshDocuments()
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode) && InSession)
            {
                SendDocumentRefresh(ActiveSession.SessionID);
            }
        }

        /// <summary>
        /// Sends RD for any session ID without checking the connection; RefreshDocuments is the
        /// checked path for the active session.
        /// </summary>
        public void SendDocumentRefresh(string sessionID)
        {
            Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", sessionID}};

            mSocketClient.Send("RD", data);
        }

        /// <summary>
        /// Joins the addresses with semicolons and no trailing separator, so [a, b, c] becomes
        /// "a;b;c" and an empty list becomes "". Only hosts or full-control attendees invite;
        /// others get 0 without a call. On failure mLastError takes the exception's message, not
        /// the CErrorCodes text.
        /// </summary>
        public int Invite(List<string> pEmails, String pMessage)
        {
            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return retCode;
            }

            if (InSession && this.ActiveSession.HostOrFullControl)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < pEmails.Count; i++)
                {
                    sb.Append(pEmails[i]);
                    if (i < pEmails.Count - 1)
                    {
                        sb.Append(';');
                    }
                }
                String emails = sb.ToString();

                try
                {
                    mStudioWebService.InviteToSession(ActiveSession.SessionID, emails, pMessage);
                }
                catch(StudioException e)
                {
                    mLastError = e.Message;
                    return e.ErrorCode;
                }
            }

            return 0;
        }

        /// <summary>
        /// The public overloads discard the result code, so a failure is visible only through
        /// LastError.
        /// </summary>
        public void UpdateAttendeeAccess(String pEmail, int pAccess)
        {
            UpdateAttendeeAccess(pEmail, null, pAccess);
        }

        public void UpdateAttendeeAccess(int pUserID, int pAccess)
        {
            UpdateAttendeeAccess(null, pUserID, pAccess);
        }

        /// <summary>
        /// The public overloads pass exactly one of pEmail and pUserID as non-null. It requires
        /// host or full control; other callers get 0 without a call. Success also raises the
        /// publisher's access-changed event.
        /// </summary>
        private int UpdateAttendeeAccess(string pEmail, int? pUserID, int pAccess)
        {
            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return retCode;
            }

            if (InSession && this.ActiveSession.HostOrFullControl)
            {
                try
                {
                    mStudioWebService.UpdateAttendeeAccess(ActiveSession.SessionID, pEmail, pUserID, pAccess);
                    StudioEventPublisher.Instance.RaiseAttendeeAccessChangedEvent();
                }
                catch (StudioException e)
                {
                    if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                    {
                        mLastError = CErrorCodes.Lookup(e.ErrorCode);
                    }
                    return e.ErrorCode;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 without a call when no socket is available, outside a session, or when nothing
        /// changes; a refused change returns the server code and leaves the local cache as it was.
        /// </summary>
        public int SetStatusMessage(String pStatus)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                // Outside a session there is no attendee whose status could be set.
                IStudioSessionAttendee me = ActiveSession?.ActiveAttendee;
                if (me == null)
                {
                    return 0;
                }

                // Null and empty count as the same status, so clearing an already empty status
                // makes no call.
                if (String.IsNullOrEmpty(pStatus) && String.IsNullOrEmpty(me.StatusMessage))
                {
                    return 0;
                }

                // The comparison ignores case, so changing "Busy" to "busy" makes no call. The
                // local status cache is updated only after the server accepts the change.
                if (InSession && String.Compare(pStatus, me.StatusMessage, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    try
                    {
                        mStudioWebService.SetStatus(ActiveSession.SessionID, pStatus);
                    }
                    catch (StudioException e)
                    {
                        //Don't set our status cache
                        if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                        {
                            mLastError = CErrorCodes.Lookup(e.ErrorCode);
                        }
                        return e.ErrorCode;
                    }
                    StudioSessionAttendee.UpdateSessionStatusCache(pStatus);
                }
            }

            return 0;
        }

        /// <summary>
        /// Keeps the current name and expiry and sends no permission change; with no active session
        /// it only writes a log line.
        /// </summary>
        public void UpdateSession(bool pRestrictAttendees)
        {
            if (this.ActiveSession != null)
            {
                this.UpdateSession(ActiveSession.SessionName, null, pRestrictAttendees, this.ActiveSession.ExpirationDate);
            }
            else
            {
                ((IStudioContainerExternal)StudioContainer.Instance).Log("Tried to update a session the user is no longer in");
            }
        }

        /// <summary>
        /// Permissions are sent only for sessions on the enhanced package, and null otherwise. The
        /// reply overwrites the local name, permissions and attendee restriction; a refused update
        /// sets mLastError for known codes and returns.
        /// </summary>
        public void UpdateSession(String pSessionName, int? pPermissions, bool? pRestrictAttendees, DateTime? pExpirationDate)
        {
            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return;
            }

            if (!InSession)
            {
                return;
            }

            SessionData resp;
            try
            {
                resp = mStudioWebService.UpdateSession(ActiveSession.SessionID, pSessionName, pRestrictAttendees, null, (this.ActiveSession.Version != StudioServerVersions.EnhancedPackage) ? (int?) null : pPermissions, pExpirationDate);
            }
            catch (StudioException e)
            {
                if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    mLastError = CErrorCodes.Lookup(e.ErrorCode);
                }

                if (retCode != 3001)
                {
                    LogoutFromSocketLayer(true);
                }

                return;
            }

            this.ActiveSession.SessionName = resp.Name;

            this.ActiveSession.SessionPermissions.SessionUpdated(resp.Permission);

            // A stored RestrictAttendees value (the session's Type) of 0 means false; any other value means true.
            this.ActiveSession.RestrictAttendees = resp.Type == 0 ? false : true;
        }

        /// <summary>
        /// Host or full control only. After the server accepts, it polls every 200 ms, refreshing
        /// the attendee list, until no other attendee is online, blocking the calling thread until
        /// then. A refused finalize sets mLastError for known codes and returns.
        /// </summary>
        public void FinalizeSession()
        {
            int retCode;
            if (!EstablishSocketLayerConnection(out retCode))
            {
                return;
            }

            if (InSession && ActiveSession.HostOrFullControl)
            {
                try
                {
                    mStudioWebService.FinalizeSession(ActiveSession.SessionID);
                }
                catch (StudioException e)
                {
                    if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                    {
                        mLastError = CErrorCodes.Lookup(e.ErrorCode);
                    }
                    return;
                }

                while (ActiveSession.SessionAttendees.Any(r => !r.MyAttendee && r.OnLine))
                {
                    Thread.Sleep(200);
                    ActiveSession.SessionAttendees.RefreshSessionAttendeeList(false);
                }
            }
        }

        /// <summary>
        /// Uses the session ID passed in rather than ActiveSession. The notify type goes out as its
        /// integer value, and the sort key is formatted with PDFUtil.NFI rather than the thread
        /// culture.
        /// </summary>
        public void NotifyMarkup(CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize,
            string pCRC, string pType, int pResCount, double pSortKey, string pSessionID)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", pSessionID},
                        {"MNT", ((int)pNotifyType).ToString()}, 
                        {"MKID", pMarkupID.ToString()}, 
                        {"DID", pDocumentID.ToString()},
                        {"PN", pPageNumber.ToString()}, 
                        {"MS", pMarkupSize.ToString()},
                        {"CRC", pCRC},
                        {"MT", pType },
                        {"MRC", pResCount.ToString()}, 
                        {"MSK", pSortKey.ToString(PDFUtil.NFI)}
                    };
                mSocketClient.Send("NM", data);
            }
        }

        /// <summary>
        /// Reads ActiveSession.SessionID, so it must be called during a session; the order map is
        /// packed under MOC by CCommands.SetDictionary.
        /// </summary>
        public void NotifyMarkupOrderUpdate(int pDocumentID, int pPageIndex, Dictionary<int, double> pOrderCache)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"DID", pDocumentID.ToString()}, 
                        {"PN", pPageIndex.ToString()}, 
                    };

                CCommands.SetDictionary(data, "MOC", pOrderCache);
                mSocketClient.Send("NMOU", data);
            }
        }

        /// <summary>
        /// Like NotifyMarkup, it takes the session ID from its caller; the popup text goes out
        /// unchanged under POP.
        /// </summary>
        public void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData, string pSessionID)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", pSessionID},
                        {"DID", pDocumentID.ToString()}, 
                        {"MKID", pMarkupID.ToString()}, 
                        {"PN", pPageIndex.ToString()}, 
                        {"POP", pPopupData},
                    };

                mSocketClient.Send("NP", data);
            }
        }

        /// <summary>
        /// Reads ActiveSession.SessionID, so it must be called during a session.
        /// </summary>
        public void NotifySequences(int pDocumentID)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"DID", pDocumentID.ToString()}, 
                    };

                mSocketClient.Send("NS", data);
            }
        }

        /// <summary>
        /// The size sent is the length of pArgs.PBlob, and the user ID is this client's own.
        /// </summary>
        public void Notify3DView(SessionViewArgs pArgs, int viewID)
        {
            ThreeDViewUpdatedEventArgs notify = new ThreeDViewUpdatedEventArgs(mUserID, pArgs.PSessionId, pArgs.PDocumentId, pArgs.PPageIndex,
                                            pArgs.PAnnotationId, viewID, pArgs.PBlob.Length);
            Notify3DView(notify);
        }

        public void Notify3DView(ThreeDViewUpdatedEventArgs pArgs)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"UI", pArgs.UserID.ToString()},
                        {"MID", pArgs.SessionID},
                        {"DID", pArgs.DocumentID.ToString()}, 
                        {"PN", pArgs.PageIndex.ToString()},
                        {"AID", pArgs.AnnotationID.ToString()},
                        {"3DVID", pArgs.ViewID.ToString()},
                        {"SIZE", pArgs.Size.ToString()}
                    };

                mSocketClient.Send("N3DV", data);
            }
        }

        /// <summary>
        /// When Show2DMode is on, the same dictionary that is sent is kept as m3DStateData;
        /// SendPositionUpdateAsync later edits it and sends it again with each position update.
        /// Turning the mode off stops that. Show2DMode goes out as "True" or "False".
        /// </summary>
        public void NotifyView3DUpdate2D(Updated2DContextIn3DViewEventArgs pArgs)
        {
            int retCode;
            if (this.EstablishSocketLayerConnection(out retCode))
            {
                Dictionary<string, string> data = new Dictionary<string, string>()
                {
                    {"UT", mUserToken.ToString()},
                    {"UI", pArgs.UserID.ToString()},
                    {"MID", pArgs.SessionID},
                    {"DID", pArgs.DocumentID.ToString()}, 
                    {"PN", pArgs.PageIndex.ToString()},
                    {"AID", pArgs.AnnotationID.ToString()},
                    {"XREFID", pArgs.ViewXRefID.ToString()},
                    {"3DVID", pArgs.ViewRemoteID.ToString()},
                    {"PP", pArgs.PagePosition},
                    {"DP", pArgs.ThreeDPosition},
                    {"CURP", pArgs.CursorPosition},
                    {"S2DMM", pArgs.Show2DMode.ToString()}
                };
                if (pArgs.Show2DMode)
                {
                    m3DStateData = data; //used to sync user following with a 2d context in a 3d view
                }
                else
                {
                    m3DStateData = null;
                }

                mSocketClient.Send("NV3DU2D", data);
            }
        }

        public void NotifyMarkupBatchBegin(int pDocumentID)
        {
            this.NotifyMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum.Begin, pDocumentID);
        }

        public void NotifyMarkupBatchEnd(int pDocumentID, bool pCancelled)
        {
            this.NotifyMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum.End, pDocumentID);
        }

        /// <summary>
        /// Sends NMB with the batch type as its integer value; ActiveSession must be set.
        /// </summary>
        void NotifyMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum pChangeType, int pDocumentID)
        {
            int retCode;
            if (EstablishSocketLayerConnection(out retCode))
            {
                //send off CMD notification
                Dictionary<string, string> data = new Dictionary<string, string>(){
                        {"UT", mUserToken.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"MNBT", ((int)pChangeType).ToString()}, 
                        {"DID", pDocumentID.ToString()}
                    };
                mSocketClient.Send("NMB", data);
            }
        }

        #endregion

        #region Event Subscription Methods

        /// <summary>
        /// Unlike most handlers it does not move to the UI thread, so ChatReceivedEvent fires on
        /// the thread the socket client delivers on. Missing keys fall back to defaults: chat type
        /// 0, IDs -1, empty strings, and whatever GetArrayInt returns for ML.
        /// </summary>
        void RCPC(Dictionary<string, string> pData)    // Post Chat
        {
            if (!InSession)
            {
                return; //User has left the session
            }

            CCommands.ChatTypeEnum ct = (CCommands.ChatTypeEnum)CCommands.GetInt(pData, "CT", 0);

            DateTime ts = CCommands.GetDate(pData, "TS");
            int userID = CCommands.GetInt(pData, "UI", -1);
            int chatID = CCommands.GetInt(pData, "CID", -1);

            string message = CCommands.GetString(pData, "CM", string.Empty);
            string docID = CCommands.GetString(pData, "DID", string.Empty);
            string pagePos = CCommands.GetString(pData, "PP", string.Empty);
            string threeDPos = CCommands.GetString(pData, "DP", string.Empty);

            int[] markups = CCommands.GetArrayInt(pData, "ML");
            
            string iconType = CCommands.GetString(pData, "IT", string.Empty);
            int sequenceID = CCommands.GetInt(pData, "SEQ", -1);
            this.RaiseChatReceivedEvent(ct, ts, userID, chatID, message, docID, pagePos, threeDPos, markups, iconType, sequenceID);
        }

        /// <summary>
        /// After moving to the UI thread and checking the session, it posts the attendee event once
        /// more instead of raising it directly, so the event runs after work already queued on the
        /// UI thread.
        /// </summary>
        void RCPAU(Dictionary<string, string> pData)    // Attendee updated
        {
            // Most handlers follow this pattern: when off the UI thread, re-post the same handler
            // with the same data through BeginInvoke and return, so all later checks and events
            // run on the UI thread.
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            StudioContainer.Instance.GetInvoker().BeginInvoke(new Action(this.RaiseOnAttendeeUpdateEvent));
        }

        void RCPDU(Dictionary<string, string> pData)    // Document updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPDU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            this.RaiseDocumentUpdatedEvent();
        }

        /// <summary>
        /// SessionEndDate is read as a tick count, and Int64.Parse throws on a non-number. Expired
        /// is true only for the exact string "1". A missing MRA defaults to restricted, a missing
        /// MEN to no notifications.
        /// </summary>
        void RCPMU(Dictionary<string, string> pData)    // Meeting updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPMU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            string name = CCommands.GetString(pData, "MN", string.Empty);
            int permission = CCommands.GetInt(pData, "MP", 0);
            bool restricted = CCommands.GetBool(pData, "MRA", true);
            bool emailnotifications = CCommands.GetBool(pData, "MEN", false);
            DateTime? expirationDate = null;
            if (pData.ContainsKey("SessionEndDate"))
            {
                string dateStr = pData["SessionEndDate"];
                long dateTicks = Int64.Parse(dateStr);
                expirationDate = new DateTime(dateTicks);
            }
            bool? expired = null;
            if (pData.ContainsKey("Expired"))
            {
                string expiredStr = pData["Expired"];
                expired = expiredStr == "1";
            }

            this.RaiseSessionUpdateEvent(name, permission, restricted, emailnotifications, expirationDate, expired);
        }

        /// <summary>
        /// No session check: the pending-check event is raised whenever the command arrives.
        /// </summary>
        void RCPAP(Dictionary<string, string> pData)    // All pendings
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAP), pData);
                return;
            }

            this.RaisePendingCheckRequestedEvent();
        }

        /// <summary>
        /// Registered before session login and not tied to the active session, so the session ID
        /// from MID is passed on for handlers to match.
        /// </summary>
        void RCPAAC(Dictionary<string, string> pData)    // Attendee access changed
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAAC), pData);
                return;
            }

            string sessionID = CCommands.GetString(pData, "MID", string.Empty);
            int access = CCommands.GetInt(pData, "AA", 0);

            this.RaiseAttendeeAccessChangedEvent(sessionID, access);
        }

        /// <summary>
        /// Registered with the pre-login commands, so updates can arrive while JoinSession is still
        /// running.
        /// </summary>
        void RCPAPU(Dictionary<string, string> pData)    // Attendee position updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAPU), pData);
                return;
            }

            // A position update received while a join is still running is queued to run on the UI
            // thread after the join, and only when the join succeeded.
            if (mStartSessionTask != null && !mStartSessionTask.IsCompleted)
            {
                // The continuation runs on a pool thread and re-posts the handler to the UI
                // thread, where the finished join lets it reach ProcessPositionUpdate. A failed,
                // faulted or cancelled join drops the update.
                mStartSessionTask.ContinueWith(t =>
                {
                    if (t.Status == TaskStatus.RanToCompletion && t.Result == 0)
                    {
                        StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAPU), pData);
                    }
                });
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            ProcessPositionUpdate(pData);
        }

        /// <summary>
        /// Null data is ignored. Missing keys become -1 for the user and empty strings for document
        /// and positions.
        /// </summary>
        void ProcessPositionUpdate(Dictionary<string, string> pData)
        {
            if (pData != null)
            {
                int userID = CCommands.GetInt(pData, "UI", -1);
                string docID = CCommands.GetString(pData, "DID", string.Empty);
                string pagePos = CCommands.GetString(pData, "PP", string.Empty);
                string threeDPos = CCommands.GetString(pData, "DP", string.Empty);
                string cursorPos = CCommands.GetString(pData, "CURP", string.Empty);

                this.RaisePositionUpdatedEvent(userID, docID, pagePos, threeDPos, cursorPos);
            }
        }

        /// <summary>
        /// When this client shares a 2D context in 3D and the server reports this user as the
        /// followee, a delayed forced position refresh is scheduled, tied to the session's exit
        /// token. The followee event is raised, and the timer state updated, in every case.
        /// </summary>
        void RCPFU(Dictionary<string, string> pData)    // Followee updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPFU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int userID = CCommands.GetInt(pData, "UI", -1);
            int followeeID = CCommands.GetInt(pData, "FID", -1);
            if (m3DStateData != null && followeeID == this.UserID)
            {
                Task.Run(new Func<Task>(this.ThreeDFolloweeUpdate), mActiveSession.ExitSessionCancelToken);  // if it is just 2d update this would fire an event back+forth.  we want the view to show change rather than the 2d markups
            }

            this.RaiseFolloweeUpdatedEvent(userID, followeeID);

            this.UpdateMillisecondTimerEnabledState();
        }

        /// <summary>
        /// Waits 400 ms, then posts a forced RefreshPosition to the UI thread. The token given to
        /// Task.Run only stops the task from starting; it does not cancel the delay.
        /// </summary>
        async Task ThreeDFolloweeUpdate()
        {
            await Task.Delay(400); // attendee will send out a followee update on move of 2d window or other side effect.  a bit of a hack, but attempt to correct it here
            StudioContainer.Instance.GetInvoker().BeginInvoke(new Action(this.ForcePositionRefresh));
        }

        void ForcePositionRefresh()
        {
            this.RefreshPosition(true);
        }

        /// <summary>
        /// Leaves the session with an exit and raises BootedEvent before any message, then shows a
        /// text for finalize or duplicate-login boots; other boot types get no message. There is no
        /// session check, so a boot after leaving still raises the event.
        /// </summary>
        void RCPAB(Dictionary<string, string> pData)    // Attendee booted
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPAB), pData);
                return;
            }

            CCommands.AttendeeBootTypeEnum bootType = (CCommands.AttendeeBootTypeEnum)CCommands.GetInt(pData, "ABT", 0);

            LeaveSession(true, false);
            RaiseBootedEvent();

            switch (bootType)
            {
                case CCommands.AttendeeBootTypeEnum.Finalize:
                    StudioContainer.Instance.Dialogs.DoMessage(StudioContainer.Instance.Strings.StrSessionHostHasFinalized);
                    break;
                case CCommands.AttendeeBootTypeEnum.DuplicateLogin:
                    {
                        StudioContainer.Instance.Dialogs.DoMessage(StudioContainer.Instance.Strings.StrStudioDuplicateLoginMessage);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the broadcast text only when CM is non-empty; there is no session check, so it can
        /// arrive outside a session.
        /// </summary>
        void RCPMA(Dictionary<string, string> pData)    // Meeting alert
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPMA), pData);
                return;
            }

            String message = CCommands.GetString(pData, "CM", string.Empty);
            if (!String.IsNullOrEmpty(message))
            {
                StudioContainer.Instance.Dialogs.DoBroadcastMessage(message);
            }
        }

        /// <summary>
        /// Missing document or page entries become -1; the order map is decoded from MOC and passed
        /// on as is.
        /// </summary>
        void RCPMOU(Dictionary<String, String> pData)    // Markup order updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPMOU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int documentID = CCommands.GetInt(pData, "DID", -1);
            int pageIndex = CCommands.GetInt(pData, "PN", -1);

            Dictionary<int, double> cache = CCommands.GetDictionaryIntDouble(pData, "MOC");

            this.RaiseMarkupOrderUpdatedEvent(documentID, pageIndex, cache);
        }

        /// <summary>
        /// MOD is parsed as a tick count; a missing or non-numeric value leaves DateTime.MinValue.
        /// Numeric fields default to -1, except the resource count, which defaults to 0.
        /// </summary>
        void RCPMKU(Dictionary<String, String> pData)    // Markup updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPMKU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            CCommands.MarkupNotifyTypeEnum mnt = (CCommands.MarkupNotifyTypeEnum)CCommands.GetInt(pData, "MNT", 0);
            int markupID = CCommands.GetInt(pData, "MKID", -1);
            int docID = CCommands.GetInt(pData, "DID", -1);
            int pageIndex = CCommands.GetInt(pData, "PN", -1);
            int size = CCommands.GetInt(pData, "MS", -1);

            string crc = CCommands.GetString(pData, "CRC", string.Empty);

            string modtime = CCommands.GetString(pData, "MOD", string.Empty);
            System.DateTime date = System.DateTime.MinValue;
            long modtimeL;
            if (Int64.TryParse(modtime, out modtimeL))
            {
                date = new System.DateTime(modtimeL);
            }

            int user = CCommands.GetInt(pData, "UI", -1);
            string markupType = CCommands.GetString(pData, "MT", string.Empty);

            int resCount = CCommands.GetInt(pData, "MRC", 0);

            double sortKey = CCommands.GetDouble(pData, "MSK", -1.0);

            this.RaiseMarkupUpdatedEvent(mnt, markupID, docID, pageIndex, size, crc, date, user, markupType, resCount, sortKey);
        }

        /// <summary>
        /// Data holds a JSON list of MarkupNotification values. The first item's document ID labels
        /// the Begin and End batch events around one MarkupUpdatedEvent per item, each stamped with
        /// the local time of receipt. A missing Data key or an empty list throws, through the
        /// dictionary indexer or First.
        /// </summary>
        void RCPBMA(Dictionary<string, string> pData)
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPBMA), pData);
                return;
            }
            if (!InSession) return;
            var json = JsonConvert.DeserializeObject<List<MarkupNotification>>(pData["Data"]);
            int documentID = json.First().documentID;
            int user = CCommands.GetInt(pData, "UI", -1);

            RaiseMarkupBatchedEvent(CCommands.MarkupNotifyBatchTypeEnum.Begin, documentID, user);

            foreach (var data in json)
            {
                RaiseMarkupUpdatedEvent(data.NotifyType, data.MarkupID, data.documentID, data.pageNumber, data.Size, data.Crc, DateTime.Now, data.userID, data.Type, data.ResourceCount, data.SortKey);
            }

            RaiseMarkupBatchedEvent(CCommands.MarkupNotifyBatchTypeEnum.End, documentID, user);
        }

        /// <summary>
        /// The batch type arrives as an integer under MNBT and is cast to the enum; 0 is used when
        /// it is missing.
        /// </summary>
        void RCPMNB(Dictionary<string, string> pData)   // Markup notify batch
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPMNB), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            CCommands.MarkupNotifyBatchTypeEnum mncbt = (CCommands.MarkupNotifyBatchTypeEnum)CCommands.GetInt(pData, "MNBT", 0);

            int docID = CCommands.GetInt(pData, "DID", -1);

            int user = CCommands.GetInt(pData, "UI", -1);

            this.RaiseMarkupBatchedEvent(mncbt, docID, user);
        }

        /// <summary>
        /// POP defaults to null, unlike the other string fields, which default to empty strings.
        /// </summary>
        void RCPPU(Dictionary<string, string> pData)    // Popup updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPPU), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int docID = CCommands.GetInt(pData, "DID", -1);
            int markupID = CCommands.GetInt(pData, "MKID", -1);
            int user = CCommands.GetInt(pData, "UI", -1);
            int pageIndex = CCommands.GetInt(pData, "PN", -1);
            string popupData = CCommands.GetString(pData, "POP", null);

            this.RaisePopupUpdatedEvent(docID, markupID, user, pageIndex, popupData);
        }

        void RCPSN(Dictionary<string, string> pData)    // Sequences updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPSN), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int docID = CCommands.GetInt(pData, "DID", -1);
            this.RaiseSequencesUpdatedEvent(docID);
        }

        /// <summary>
        /// Leaves the session (sending an exit) before the project. The maintenance message appears
        /// only if either was open, while BootedEvent is raised in every case.
        /// </summary>
        void RCPSS(Dictionary<string, string> pData)    // Shutdown eminent
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPSS), pData);
                return;
            }
            bool leftProject = false;
            bool leftSession = false;
            if (InSession)
            {
                leftSession = true;
                LeaveSession(true, false);
            }
            if (InProject)
            {
                leftProject = true;
                LeaveProject();
            }

            if (leftSession || leftProject)
            {
                StudioContainer.Instance.Dialogs.DoMessage(StudioContainer.Instance.Strings.StrStudioShutdownForMaintenance);
            }
            RaiseBootedEvent();
        }

        /// <summary>
        /// A missing UI entry gives -1 as the requesting user.
        /// </summary>
        void RCPFQ(Dictionary<String, String> pData)   // Follow Requested
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPFQ), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int userID = CCommands.GetInt(pData, "UI", -1);

            this.RaiseFollowRequestedEvent(userID);
        }

        /// <summary>
        /// The 3DVID entry becomes the view ID passed on; missing values default to -1 and a
        /// missing MID to an empty string.
        /// </summary>
        void RCP3DV(Dictionary<String, String> pData)   // 3D View has been updated
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCP3DV), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }

            int userID = CCommands.GetInt(pData, "UI", -1);
            string sessionID = CCommands.GetString(pData, "MID", string.Empty);
            int docID = CCommands.GetInt(pData, "DID", -1);
            int pageIndex = CCommands.GetInt(pData, "PN", -1);
            int annotID = CCommands.GetInt(pData, "AID", -1);
            int nodeID = CCommands.GetInt(pData, "3DVID", -1);
            int size = CCommands.GetInt(pData, "SIZE", -1);

            this.RaiseThreeDViewUpdatedEvent(userID, sessionID, docID, pageIndex, annotID, nodeID, size);
        }

        /// <summary>
        /// Runs on whatever thread delivers it, without a session check, and only asks the alert
        /// manager to fetch alerts.
        /// </summary>
        void RCPAlert(Dictionary<String, String> pData)
        {
            MarkupAlertManager.GetAlerts();
        }

        /// <summary>
        /// S2DMM defaults to false, so a message without it is treated as the 2D mode being off.
        /// </summary>
        void RCPV32(Dictionary<string, string> pData)
        {
            if (StudioContainer.Instance.GetInvoker().InvokeRequired)
            {
                StudioContainer.Instance.GetInvoker().BeginInvoke(new HandlerRCommand(RCPV32), pData);
                return;
            }

            if (!InSession)
            {
                return; //User has left the session
            }
            int userID = CCommands.GetInt(pData, "UI", -1);
            string sessionID = CCommands.GetString(pData, "MID", string.Empty);
            int docID = CCommands.GetInt(pData, "DID", -1);
            int pageIndex = CCommands.GetInt(pData, "PN", -1);
            int annotID = CCommands.GetInt(pData, "AID", -1);
            int xrefID = CCommands.GetInt(pData, "XREFID", -1);
            int viewID = CCommands.GetInt(pData, "3DVID", -1);
            string pagePos = CCommands.GetString(pData, "PP", string.Empty);
            string threeDPos = CCommands.GetString(pData, "DP", string.Empty);
            String cursorPos = CCommands.GetString(pData, "CURP", string.Empty);
            bool shared2Dcontext = CCommands.GetBool(pData, "S2DMM", false);
            this.RaiseUpdated2DContextIn3DViewEvent(userID, sessionID, docID, pageIndex, annotID, xrefID, viewID, pagePos, threeDPos, cursorPos, shared2Dcontext);
        }

        #endregion

        #region Groups

        /// <summary>
        /// Fetches the group list, then makes one member request per group, so the call count grows
        /// with the group count. Each group maps to its members, all as units marked Clean.
        /// </summary>
        public Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships()
        {
            MirilixCollaborationResponse resp = StudioWebService.GetGroups();
            List<OrganizationUnit> groups = new List<OrganizationUnit>();
            Dictionary<OrganizationUnit, List<OrganizationUnit>> result = new Dictionary<OrganizationUnit, List<OrganizationUnit>>();

            foreach (GroupNode group in resp.Groups)
            {
                OrganizationUnit member = new OrganizationUnit();
                member.Name = group.Name;
                member.Type = OrganizationUnitType.Group;
                member.State = UIState.Clean;
                groups.Add(member);
            }

            foreach (OrganizationUnit group in groups)
            {
                List<OrganizationUnit> groupMembers = GetGroupMembers(group);
                result.Add(group, groupMembers);
            }

            return result;
        }

        /// <summary>
        /// Reads only the first group in the reply; members become user units whose Name is their
        /// email.
        /// </summary>
        public List<OrganizationUnit> GetSessionGroupMembers(String SessionID, OrganizationUnit pGroup)
        {
            MirilixCollaborationResponse resp = StudioWebService.GetSessionGroupMembers(SessionID, pGroup.Name);
            List<OrganizationUnit> results = new List<OrganizationUnit>();

            foreach (User member in resp.Groups[0].GroupMembers)
            {
                OrganizationUnit newMember = new OrganizationUnit();
                newMember.Name = member.Email;
                newMember.Type = OrganizationUnitType.User;
                newMember.State = UIState.Clean;

                results.Add(newMember);
            }

            return results;
        }

        /// <summary>
        /// Same conversion as GetSessionGroupMembers, but for account-wide groups rather than one
        /// session's groups.
        /// </summary>
        public List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup)
        {
            MirilixCollaborationResponse resp = StudioWebService.GetGroupMembers(pGroup.Name);
            List<OrganizationUnit> results = new List<OrganizationUnit>();

            foreach (User member in resp.Groups[0].GroupMembers)
            {
                OrganizationUnit newMember = new OrganizationUnit();
                newMember.Name = member.Email;
                newMember.Type = OrganizationUnitType.User;
                newMember.State = UIState.Clean;

                results.Add(newMember);
            }

            return results;
        }

        public void CreateGroup(OrganizationUnit pGroup)
        {
            StudioWebService.CreateGroup(pGroup.Name);
        }

        /// <summary>
        /// Renames from pGroup.Name to pGroup.NewName; the unit itself is not changed here.
        /// </summary>
        public void RenameGroup(OrganizationUnit pGroup)
        {
            StudioWebService.RenameGroup(pGroup.Name, pGroup.NewName);
        }

        public void DeleteGroup(OrganizationUnit pGroup)
        {
            StudioWebService.DeleteGroup(pGroup.Name);
        }

        public void AddMemberToGroup(OrganizationUnit pUser, OrganizationUnit pGroup)
        {
            StudioWebService.AddMemberToGroup(pUser.Name, pGroup.Name);
        }

        public void RemoveMemberFromGroup(OrganizationUnit pUser, OrganizationUnit pGroup)
        {
            StudioWebService.RemoveMemberFromGroup(pUser.Name, pGroup.Name);
        }
        #endregion

        #region Sessions

        public bool AccountExists(string pEmail)
        {
            return StudioWebService.AccountExists(pEmail);
        }

        /// <summary>
        /// Copies only name, public ID and owner email from each session in the reply.
        /// </summary>
        public List<SessionDTO> GetSessionsForProject(string pPublicProjectID)
        {
            List<SessionDTO> pSessions = new List<SessionDTO>();

            MirilixCollaborationResponse resp = StudioWebService.GetProjectSessions(pPublicProjectID);

            foreach (Session session in resp.Sessions)
            {
                SessionDTO newSession = new SessionDTO();
                newSession.Name = session.Name;
                newSession.PublicID = session.PublicID;
                newSession.OwnerEmail = session.OwnerEmail;
                pSessions.Add(newSession);
            }
            
            return pSessions;
        }

        #endregion

        #region Projects

        /// <summary>
        /// Shows the wait cursor for the call and restores it even if the delete throws; the
        /// deleted event fires only after success.
        /// </summary>
        public void DeleteProject(string pPublicProjectID)
        {
            try
            {
                StudioContainer.Instance.WaitCursor();
                StudioWebService.DeleteProject(pPublicProjectID);
                RaiseProjectDeletedEvent();
            }
            finally
            {
                StudioContainer.Instance.ResetCursorToDefault();
            }
        }
        #endregion

        #region Asynchronous Socket Connections

        /// <summary>
        /// Resets the completion event first, so waiters block from this point until StopAutoLogin
        /// sets it.
        /// </summary>
        public void StartAutoLogin()
        {
            mAutoLoginCompleteEvent.Reset();
            RaiseStartAutoLoginEvent();
        }

        public void StopAutoLogin()
        {
            mAutoLoginCompleteEvent.Set();
            RaiseStopAutoLoginEvent();
        }

        public void WaitForAutoLoginToComplete()
        {
            mAutoLoginCompleteEvent.WaitOne();
        }

        /// <summary>
        /// A 1 ms wait acts as a poll: true when no auto-login is running or it has finished.
        /// </summary>
        public bool AutoLoginReady()
        {
            bool retVal = mAutoLoginCompleteEvent.WaitOne(TimeSpan.FromMilliseconds(1));
            return retVal;
        }

        #endregion

        #region Forget

        public void ForgetSession(string pSessionID)
        {
           StudioWebService.ForgetSession(pSessionID);
        }

        public void ForgetProject(string pProjectID)
        {
            StudioWebService.ForgetProject(pProjectID);
        }
        #endregion

        #region Alerting

        /// <summary>
        /// JSON target for RCPBMA; Json.NET matches member names case-insensitively by default, so
        /// fields such as documentID still bind.
        /// </summary>
        public struct MarkupNotification
        {
            public int MarkupID;
            public CCommands.MarkupNotifyTypeEnum NotifyType;
            public int userID;
            public int documentID;
            public int pageNumber;
            public int Size;
            public string Crc;
            public string Type;
            public int ResourceCount;
            public Double SortKey;
        }

        /// <summary>
        /// Sends the alert through the web service first, then queues each chat message as an Alert
        /// chat; an exception from the service call stops the chats from being queued.
        /// </summary>
        public void SendAlert(AlertArgs args)
        {
            StudioWebService.SendAlert(args);
            foreach (String m in args.ChatMessages)
            {
                ChatTextOrMarkup(CCommands.ChatTypeEnum.Alert, null, m, null);
            }
        }

        /// <summary>
        /// Does nothing outside a session. Records each directly alerted attendee and group with
        /// the alert manager, turns them into user IDs and group names (empty arrays when null),
        /// and queues one alert for one subject on the session uploader.
        /// </summary>
        private void AlertAttendeeMarkup(IStudioSessionAttendee[] attendees, OrganizationUnit[] groups,
            IEnumerable<Mirilix.Studio.Data.AlertSubject> subjects, string value, string pagePosition, List<string> alertMessages)
        {
            if (ActiveSession == null)
            {
                return;
            }
            int[] attendeeIDs = null;
            string[] groupMembers = null;

            if (attendees != null)
            {
                foreach (IStudioSessionAttendee attendee in attendees)
                {
                    MarkupAlertManager.RecordAlertedAttendee(attendee);
                }
                attendeeIDs = attendees.Select(attendee => attendee.UserID).ToArray();
            }
            else
            {
                attendeeIDs = new int[] { };
            }
            
            if (groups != null)
            {
                foreach (OrganizationUnit group in groups)
                {
                    MarkupAlertManager.RecordAlertedGroup(group);
                }
                groupMembers = groups.Select(group => group.Name).ToArray();
            }
            else
            {
                groupMembers = new string[] { };
            }
            

            ActiveSession.SessionUploader.Alert(new AlertArgs(attendeeIDs, groupMembers, subjects.ToArray(), value, pagePosition, ActiveSession.SessionID, alertMessages));
        }

        /// <summary>
        /// For each receiving attendee and each subject, adds an "alert name ( subject )" line
        /// keyed by the subject value. With receivers A and B and subject 7 shown as "Cloud 3",
        /// result[7] holds two lines, one naming A and one naming B; no receivers gives an empty
        /// dictionary.
        /// </summary>
        private Dictionary<int, List<String>> GetAttendeeMessages(int[] pAttendeeIDs, IEnumerable<KeyValuePair<int, string>> alertedSubjects, IStudioSessionDocument document)
        {
            IEnumerable<IStudioSessionAttendee> toSend = ActiveSession.SessionAttendees.Where(r => pAttendeeIDs.Contains(r.UserID));
            Dictionary<int, List<String>> result = new Dictionary<int,List<string>>();

            foreach (IStudioSessionAttendee attendee in toSend)
            {
                if (attendee == null)
                {
                    throw new Exception(StudioContainer.Instance.Strings.ErrStrUserDoesNotExistInSession);
                }
                foreach (var alertedSubject in alertedSubjects)
                {
                    if (!result.ContainsKey(alertedSubject.Key))
                    {
                        result[alertedSubject.Key] = new List<string>();
                    }
                    result[alertedSubject.Key].Add(String.Format("{0} {1} ( {2} )", StudioContainer.Instance.Strings.StrAlert, attendee.Name, alertedSubject.Value));
                }
            }

            return result;
        }

        /// <summary>
        /// Alerts users to the currently selected annotations.
        /// Users that are to be alerted are called alert receivers.
        /// Null values in attendees or groups will mean the set of alert 
        /// recievers is empty.  Empty arrays (attendees.Length = 0)
        /// also mean the set of alert receivers will be 0.
        /// </summary>
        /// <param name="attendees">Users to directly alert</param>
        /// <param name="groups">Groups to alert</param>
        public void AlertAttendeeMarkup(IStudioSessionAttendee[] attendees, OrganizationUnit[] groups)
        {
            //Check for empty send
            if ((attendees == null || !attendees.Any())
                && (groups == null || !groups.Any()))
            {
                return;
            }

            // The container also returns the document the subjects belong to; GetAttendeeMessages
            // receives it but builds the messages from attendees and subjects only.
            IStudioSessionDocument document;
            List<AlertSubject> subjects = StudioContainer.Instance.GetAlertSubjects(ActiveSession, out document);

            //Check for empty save
            if (!subjects.Any())
            {
                return;
            }

            Dictionary<int, List<String>> alertMessages = new Dictionary<int,List<string>>();
            HashSet<int> alertReceivingAttendeeIDs = new HashSet<int>();

            // Direct attendees and session members of the chosen groups merge into one set, so a
            // user selected both ways receives one message per subject.
            if (attendees != null)
            {
                alertReceivingAttendeeIDs.UnionWith(attendees.Select(re => re.UserID));
            }
            if (groups != null)
            {
                alertReceivingAttendeeIDs.UnionWith(GetAlertAttendeesFromOrganizationUnits(groups));
            }

            //Filter out self from AlertReceiver set
            int selfUserID = ActiveSession.ActiveAttendee.UserID;
            if (alertReceivingAttendeeIDs.Contains(selfUserID))
            {
                alertReceivingAttendeeIDs.Remove(selfUserID);
            }

            // If only this user was selected, the set is now empty, GetAttendeeMessages returns an
            // empty dictionary, and no subject is sent.
            int[] receiverArray = alertReceivingAttendeeIDs.ToArray();
            alertMessages = GetAttendeeMessages(receiverArray, subjects.Select(s=> new KeyValuePair<int, string>(s.Value, s.DisplayValue)), document);

            // Each subject is sent as its own alert with document, comment, status, space, layer
            // and page-label data; subjects without messages are skipped. The original attendees
            // and groups, not the filtered receiver set, are passed on.
            foreach(var subject in subjects)
            {
                var subjectData = new List<Mirilix.Studio.Data.AlertSubjectData>();
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData{Key="DocumentName", Value = subject.Annot.GetDocumentFileName()});
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData { Key = "MarkupComment", Value = subject.Annot.GetCommentText() });
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData { Key = "MarkupStatus", Value = subject.Annot.GetLatestStatusText() });
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData { Key = "MarkupSpace", Value = subject.Annot.GetSpace() });
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData { Key = "MarkupLayer", Value = subject.Annot.GetLayerName() });
                subjectData.Add(new Mirilix.Studio.Data.AlertSubjectData { Key = "PageLabel", Value = subject.Annot.Page.PageLabel() });
                var newSubject = new Mirilix.Studio.Data.AlertSubject { Type = subject.Type, Value = subject.Value, Data = subjectData};
                List<Mirilix.Studio.Data.AlertSubject> sendMe = new List<Mirilix.Studio.Data.AlertSubject> { newSubject };
                if (alertMessages.ContainsKey(subject.Value))
                {
                    AlertAttendeeMarkup(attendees, groups, sendMe, subject.DisplayValue, subject.PagePosition, alertMessages[subject.Value]);
                }

            }
        }

        /// <summary>
        /// Returns null outside a session. Collects the emails of user members of each group (one
        /// request per group, duplicates removed by the set), then selects session attendees whose
        /// email matches, ignoring members who are not in the session. The query is lazy and runs
        /// when the caller enumerates it.
        /// </summary>
        private IEnumerable<int> GetAlertAttendeesFromOrganizationUnits(OrganizationUnit[] pGroups)
        {
            if (ActiveSession == null)
            {
                return null;
            }

            HashSet<string> memberEmails = new HashSet<string>();

            foreach (OrganizationUnit group in pGroups)
            {
                var groupMemberDTOs = GetSessionGroupMembers(ActiveSession.SessionID, group);

                memberEmails.UnionWith(groupMemberDTOs.Where(g => g.Type == OrganizationUnitType.User).Select(g => g.Name)); //If type is user, g.Name is email
            }

            var groupedAttendeeIDs = ActiveSession.SessionAttendees.Where(p => memberEmails.Contains(p.Email))
                                                                .Select(p => p.UserID);

            return groupedAttendeeIDs;
        }

        /// <summary>
        /// Resolved from the container on every access rather than stored.
        /// </summary>
        public ISessionMarkupAlertManager MarkupAlertManager
        {
            get { return StudioContainer.Instance.ResolveMarkupAlertManager(); }
        }
        #endregion

        /// <summary>
        /// Only the active session can be returned; any other ID, or no active session, gives null.
        /// </summary>
        public IStudioSession GetSessionFromID(string sessionID)
        {
            if (this.ActiveSession != null && sessionID == this.ActiveSession.SessionID)
            {
                return this.ActiveSession;
            }
            else
            {
                return null;
            }
        }


        #region Projects

        private IProjectContext mActiveProject;

        /// <summary>
        /// Written only in the constructor, JoinProject and LeaveProject; InProject and
        /// ActivelyInProject test it for null.
        /// </summary>
        public IProjectContext ActiveProject
        {
            get
            {
                return mActiveProject;
            }
            private set
            {
                mActiveProject = value;
            }
        }

        public event EventHandler<LoadedActiveProjectEventArgs> LoadedActiveProjectEvent;
        public event EventHandler<UnloadingActiveProjectEventArgs> UnloadingActiveProjectEvent;

        protected virtual void RaiseUnloadingActiveProjectEvent(IProjectContext pActiveProject)
        {
            if (UnloadingActiveProjectEvent != null)
            {
                UnloadingActiveProjectEvent(this, new UnloadingActiveProjectEventArgs(pActiveProject));
            }
        }

        protected virtual void RaiseLoadedActiveProjectEvent(IProjectContext pActiveProject)
        {
            if (LoadedActiveProjectEvent != null)
            {
                LoadedActiveProjectEvent(this, new LoadedActiveProjectEventArgs(pActiveProject));
            }
        }


        /// <summary>
        /// Marks projects owned by the stored email as Created and the others as Joined, then sorts
        /// by that type. OrderBy is stable, so the server's order is kept within each type.
        /// </summary>
        public List<IStudioProject> GetProjects()
        {
            var projects = StudioWebService.GetProjectsJoined().Projects
                .Select(p => new StudioProject(p, p.OwnerEmail == this.mCredentialsProvider.Email ? ProjectType.Created : ProjectType.Joined)).OrderBy(a => a.Type).Cast<IStudioProject>().ToList();





            return projects;
        }

        /// <summary>
        /// Joining the already open project returns at once; a different open project must be left
        /// first, and a refusal aborts. The new project context is built, announced, joined, and
        /// starts conflict detection only in online mode. A failed join unloads it again. The wait
        /// cursor is restored in all cases.
        /// </summary>
        public void JoinProject(string pPublicProjectID)
        {
            try
            {
                StudioContainer.Instance.WaitCursor();

                if (InProject && ActiveProject.PublicID != pPublicProjectID)
                {
                    var result = LeaveProject();
                    if (!result)
                    {
                        return;
                    }
                }
                else if (InProject && ActiveProject.PublicID == pPublicProjectID)
                {
                    return;
                }

                var studioProject = new StudioProject(pPublicProjectID);
                ActiveProject = StudioContainer.Instance.BuildProjectContext(mCredentialsProvider, studioProject, StudioWebService);

                // The loaded event fires before Join, so handlers see the project even when
                // joining then fails and unloads it.
                RaiseLoadedActiveProjectEvent(ActiveProject);

                try
                {
                    ActiveProject.Join();

                    if (this.Mode == StudioClientMode.OnlineMode)
                    {
                        ActiveProject.StartDetectingConflicts();
                    }
                }
                catch (InvalidOperationException e)
                {
                    PDFUtil.Report.Err(e);
                    LeaveProject();
                }
                catch (Exception e)
                {
                    StudioContainer.Instance.Dialogs.DoErrorMessage(e.Message);
                    LeaveProject();
                }
            }
            finally
            {
                StudioContainer.Instance.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Leaves the active project, ignoring the result, then creates the project and reads its
        /// details back to build a Created project. Any failure returns null.
        /// </summary>
        public IStudioProject CreateProject(string pProjectName)
        {
            LeaveProject(); // close active project - process unnecessary dirty state checks
            try
            {
                string publicProjectID = StudioWebService.CreateProject(pProjectName);
                MirilixCollaborationResponse resp = StudioWebService.GetProjectInfo(publicProjectID);
                return new StudioProject(resp.Projects[0], ProjectType.Created);
            }
            catch (Exception e)
            {
                StudioException se = e as StudioException;
                // Code -1 shows the could-not-connect text, other StudioExceptions show their
                // message, and other exceptions are only reported.
                if(se != null) StudioContainer.Instance.Dialogs.DoErrorMessage(se.ErrorCode == -1 ? StudioContainer.Instance.Strings.ErrStrCouldNotConnectToStudio : se.Message);

                PDFUtil.Report.Err(e.ToString());
                return null;
            }
        }
        #endregion

        #endregion
    }
}
