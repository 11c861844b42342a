using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Exceptions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using DisconnectedException = Mirilix.Windows.Tabs.Studio.Exceptions.DisconnectedException;
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using Redline = Mirilix.Framework.Redline;
    using UIState = Mirilix.Studio.Client.UIState;

    /// <summary>
    /// Built once with its three collaborators and torn down by Shutdown. The constructor
    /// subscribes to two application-wide events and to the web service's disconnect event;
    /// Shutdown removes the application-wide ones again.
    /// </summary>
    public class StudioClient : Models.Abstractions.IStudioClient
    {
        #region Member Variables & Properties
        /// <summary>
        /// Sent as UV by CreateAccount and SignInToSocketLayer, formatted with PDFUtil.NFI rather
        /// than the current culture, so the text does not change with the user's language settings.
        /// </summary>
        public const double VERSION = 1.0;

        #region Events
        /// <summary>
        /// Most server notifications are raised twice from the same parsed values: once through the
        /// delegate or Action events in this first group, and once through the EventHandler events
        /// further down. A listener that subscribes to both forms receives each notification twice.
        /// </summary>
        public event Action<StudioEventArgs.ChatEventArgs> ChatEvent = null;
        public event Handler JoinSessionEvent = null;
        public event Handler LoadedSessionEvent = null;
        public event Handler OnAttendeeUpdate = null;
        public event Handler OnDocumentUpdate = null;
        public event Action<StudioEventArgs.SessionUpdateEventArgs> SessionUpdateEvent = null;
        public event Handler OnAttendeePending = null;
        public event HandlerStringInt OnAttendeeAccessChanged = null;
        public event Action<StudioEventArgs.AttendeePositionUpdateEventArgs> AttendeePositionUpdateEvent = null;
        public event HandlerIntInt OnFolloweeUpdate = null;
        public event Handler OnAttendeeBoot = null;
        public event Action<StudioEventArgs.MarkupNotificationEventArgs> MarkupNotificationEvent = null;
        public event Action<StudioEventArgs.MarkupBatchNotificationEventArgs> MarkupBatchNotificationEvent = null;
        public event Action<StudioEventArgs.MarkupOrderUpdateNotificationEventArgs> MarkupOrderUpdateNotificationEvent = null;
        public event Action<StudioEventArgs.PopupUpdateNotificationEventArgs> PopupUpdateNotificationEvent = null;
        public event HandlerInt OnSequencesNotify = null;
        public event HandlerInt OnFollowRequest = null;
        public event Action<On3DViewNotifyEventArgs> On3DViewNotify = null;
        public event Action<Updated2DContextIn3DViewEventArgs> OnView3DUpdate2DNotify = null;
        /// <summary>
        /// Raised by the SignedIn setter with the Mode current at that moment. The sign-in methods
        /// therefore set Mode before they assign SignedIn.
        /// </summary>
        public event Action<StudioClientMode> SignInEvent = null;
        public event Action SignOutEvent = null;
        /// <summary>
        /// The string is the project ID captured by LeaveSession before the session closes.
        /// CloseSession always passes an empty string here.
        /// </summary>
        public event Action<string> LeaveSessionEvent = null;
        /// <summary>
        /// Raised by LeaveProject while ActiveProject still holds the leaving project.
        /// UnloadedActiveProjectEvent follows once it has been cleared.
        /// </summary>
        public event Action<Models.Abstractions.IProjectContext> UnloadingActiveProjectEvent = null;
        public event Action UnloadedActiveProjectEvent = null;
        public event Action<Models.Abstractions.IProjectContext> LoadedActiveProjectEvent = null;
        public event Action ProjectDeletedEvent = null;
        public event EventHandler<System.EventArgs> AttendeeUpdatedEvent = null;
        public event EventHandler<System.EventArgs> DocumentUpdatedEvent = null;
        public event EventHandler<System.EventArgs> PendingCheckRequestedEvent = null;
        public event EventHandler<System.EventArgs> SessionLoadedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.ChatReceivedEventArgs> ChatReceivedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.FollowRequestedEventArgs> FollowRequestedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.FolloweeUpdatedEventArgs> FolloweeUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupBatchedEventArgs> MarkupBatchedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupOrderUpdatedEventArgs> MarkupOrderUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.MarkupUpdatedEventArgs> MarkupUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.PopupUpdatedEventArgs> PopupUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs> PositionUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.SequencesUpdatedEventArgs> SequencesUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.SessionUpdatedEventArgs> SessionUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs> ThreeDViewUpdatedEvent = null;
        public event EventHandler<Mirilix.Windows.Tabs.Studio.Updated2DContextIn3DViewEventArgs> Updated2DContextIn3DViewEvent = null;
        #endregion

        #region Mode
        /// <summary>
        /// Starts logged off. _modeLock guards only _connectionLostHandled, which is shared by the
        /// Mode setter and the two connection-lost handlers; those handlers run on the UI thread
        /// after marshalling themselves there.
        /// </summary>
        private StudioClientMode _mode = StudioClientMode.LoggedOffMode;
        private object _modeLock = new object();
        public StudioClientMode Mode
        {
            get { return _mode; }
            private set
            {
                _mode = value;
                // Each mode change re-arms or silences the lost-connection message. Offline and
                // logged-off modes mark a loss as already handled, so nothing is shown. OnlineMode
                // clears the flag, so the next loss is reported once. LoggingInMode leaves the
                // flag as it was.
                switch (_mode)
                {
                    case StudioClientMode.LoggedOffMode:
                    case StudioClientMode.OfflineMode:
                        {
                            lock (_modeLock)
                            {
                                _connectionLostHandled = true;
                            }
                        }
                        break;
                    case StudioClientMode.OnlineMode:
                        {
                            lock (_modeLock)
                            {
                                _connectionLostHandled = false;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region Studio Preferences
        /// <summary>
        /// Holds -1 until a socket login or account creation returns a UI value. Sign-out,
        /// CloseSession and both setup methods reset it to -1.
        /// </summary>
        private int _userID = -1;
        public int UserID { get { return _userID; } }
        private bool _signedIn = false;
        public bool SignedIn
        {
            get { return _signedIn; }
            // Every assignment raises an event, even when the value does not change. A repeated
            // false therefore sends SignOutEvent again, as Logout does through ClearSignInFlag.
            private set
            {
                _signedIn = value;
                if (_signedIn)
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
        /// All project handling sits inside the subscriber check. With no SignInEvent subscriber,
        /// an open project is neither rejoined nor stopped here.
        /// </summary>
        protected void RaiseSignInEvent(StudioClientMode mode)
        {
            if (SignInEvent != null)
            {
                SignInEvent(mode);
                // Only an open project reacts to the mode. Offline and logged-off modes stop
                // conflict detection. Online mode rejoins the project on the server and restarts
                // detection. LoggingInMode changes nothing.
                if (InProject)
                {
                    switch (mode)
                    {
                        case StudioClientMode.LoggingInMode:
                            break;
                        case StudioClientMode.LoggedOffMode:
                        case StudioClientMode.OfflineMode:
                            ActiveProject.StopDetectingConflicts();
                            break;
                        case StudioClientMode.OnlineMode:
                            {
                                try
                                {
                                    // The project is rejoined by its public ID before detection
                                    // starts. An InvalidOperationException is only reported, while
                                    // any other exception is shown to the user. Either way the
                                    // project is dropped through LeaveProject, so a project that
                                    // cannot rejoin does not stay half-active.
                                    StudioWebService.Join(ActiveProject.PublicID);
                                    ActiveProject.StartDetectingConflicts();
                                }
                                catch (InvalidOperationException ioe)
                                {
                                    PDFUtil.Report.Err(ioe);
                                    LeaveProject();
                                }
                                catch (Exception ex)
                                {
                                    Redline.Core.DoErrorMessage(ex.Message);
                                    LeaveProject();
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Conflict detection stops only when someone has subscribed to SignOutEvent, with the same
        /// shape as RaiseSignInEvent.
        /// </summary>
        protected void RaiseSignOutEvent()
        {
            if (SignOutEvent != null)
            {
                SignOutEvent();
                if (InProject)
                {
                    ActiveProject.StopDetectingConflicts();
                }
            }
        }
        /// <summary>
        /// The provider's string is sent as UAGENT in the account and login commands, and is passed
        /// to GoOnline when switching the web service online.
        /// </summary>
        private string UserAgent()
        {
            return _userAgentProvider.GetUserAgent();
        }
        private bool _loggedInToSocketLayer = false;
        public bool LoggedInToSocketLayer
        {
            get
            {
                // Recomputed on every read from the live socket and the token: it requires a
                // socket, a connection, and _token at 0 or above. After LogoutFromSocketLayer
                // resets the token to -1, this reads false even while the socket stays connected.
                bool loggedIn = _socket != null && _socket.Connected && _token >= 0;
                if (_loggedInToSocketLayer != loggedIn)
                {
                    _loggedInToSocketLayer = loggedIn;
                }
                return _loggedInToSocketLayer;
            }
        }
        /// <summary>
        /// Carries everything outside the socket protocol. Its DisconnectedEvent is wired to
        /// Udp_Connection_Lost in the constructor.
        /// </summary>
        private readonly Models.Abstractions.IStudioWebService _streetTalkWebService;
        public Models.Abstractions.IStudioWebService StudioWebService
        {
            get { return _streetTalkWebService; }
        }
        private ISession _activeSession;
        public ISession ActiveSession
        {
            get { return _activeSession; }
            // Replacing or clearing the session cancels the previous session's download first.
            // Assigning the instance already held returns at once, so nothing is cancelled.
            private set
            {
                if (_activeSession == value)
                {
                    return;
                }
                if (_activeSession != null)
                {
                    _activeSession.CancelDownload();
                }
                _activeSession = value;
            }
        }
        public bool InSession
        {
            get { return ActiveSession != null; }
        }
        /// <summary>
        /// Evaluation stops at the InSession test when no session exists, so ActiveSession is never
        /// dereferenced while null.
        /// </summary>
        public bool ActivelyInSession(string pPublicSessionID)
        {
            bool active = true;
            active = active && InSession;
            active = active && ActiveSession.SessionID == pPublicSessionID;
            return active;
        }
        private readonly ICredentialsProvider _credentialsProvider;
        private readonly Models.Abstractions.IUserAgentProvider _userAgentProvider;
        private Models.Abstractions.IProjectContext _activeProject;

        public Models.Abstractions.IProjectContext ActiveProject
        {
            get { return _activeProject; }
            private set
            {
                _activeProject = value;
            }
        }
        public bool InProject { get { return ActiveProject != null; } }
        /// <summary>
        /// A null or empty ID never counts as active, even while a project is open. The checks run
        /// in order, so ActiveProject is only read once InProject is true.
        /// </summary>
        public bool ActivelyInProject(string pPublicProjectID)
        {
            bool active = true;
            active = active && InProject;
            active = active && !string.IsNullOrEmpty(pPublicProjectID);
            active = active && ActiveProject.PublicID == pPublicProjectID;
            return active;
        }
        /// <summary>
        /// Holds the text of the most recent failure. Successful calls never clear it, so it only
        /// describes a call that has just returned a non-zero code.
        /// </summary>
        private string _lastError = null;
        public string LastError { get { return _lastError; } }
        private string _defaultName;
        public string DefaultName { get { return _defaultName; } }
        private bool _showEmail;
        public bool ShowEmail { get { return _showEmail; } }
        #endregion

        #region Studio Connection
        /// <summary>
        /// Replaced by each Local_Connect_Socket call. Most members use it without a null check, so
        /// one of the setup or sign-in methods must run before them.
        /// </summary>
        CClient _socket = null;
        private object _reconnectLock = new object();
        /// <summary>
        /// Starts signaled, so WaitForAutoLoginToComplete returns at once until StartAutoLogin
        /// resets it.
        /// </summary>
        private ManualResetEvent _autoLoginCompleteSignal = new ManualResetEvent(true);
        /// <summary>
        /// -1 means there is no socket login. SignInToSocketLayer and CreateAccount set it from the
        /// UT value in their responses, and it is sent back as UT with later commands.
        /// </summary>
        private int _token = -1;

        /// <summary>
        /// Together with the next two fields, records the last document, page position and cursor
        /// that SendUDPPoint sent.
        /// </summary>
        private string _udpPollDocumentID = null;
        private string _udpPollPagePos = null;
        private System.Drawing.Point _udpPollCursorPos = System.Drawing.Point.Empty;
        /// <summary>
        /// Holds the administrator message dialog while it is on screen, or null. A second message
        /// then replaces the text of the open dialog instead of opening another one.
        /// </summary>
        private DialogMessage _studioServerMessageModal = null;
        /// <summary>
        /// Signaled by Udp_Response_UDPResponse, so Setup_Udp_Connection can stop waiting as soon
        /// as the server answers the handshake.
        /// </summary>
        private ManualResetEvent _udpOnLineSignal = null;
        private bool _udpOnLine = false;
        /// <summary>
        /// Becomes true once a connection loss has been reported. It is guarded by _modeLock and
        /// goes back to false only when Mode becomes OnlineMode.
        /// </summary>
        private bool _connectionLostHandled;
        /// <summary>
        /// This timer and the next two are created in the constructor and driven elsewhere: cursor
        /// echo while this user is followed, the inactivity check, and the UDP keep-alive.
        /// </summary>
        private System.Timers.Timer _followeeCursorTimer;
        private System.Timers.Timer _keepAliveTimer;
        private System.Timers.Timer _udpKeepAliveTimer;
        /// <summary>
        /// Holds the parameters of the last TCP EAPU command. HandleAttendeeFollowDelegate replays
        /// them after a session is created or joined.
        /// </summary>
        private Dictionary<string, string> _requestFollowParams;
        #endregion
        #endregion

        public StudioClient(ICredentialsProvider pCredentialsProvider, Models.Abstractions.IStudioWebService pStudioWebService,
            Models.Abstractions.IUserAgentProvider pUserAgentProvider)
        {
            // The web service's disconnect goes to Udp_Connection_Lost. The socket's own
            // disconnect is hooked separately for each new socket in Local_Connect_Socket.
            _credentialsProvider = pCredentialsProvider;
            _streetTalkWebService = pStudioWebService;
            _userAgentProvider = pUserAgentProvider;
            _streetTalkWebService.DisconnectedEvent += Udp_Connection_Lost;
            // Both properties start out null already, so these assignments change nothing; the
            // ActiveSession setter returns early because the value is the same.
            ActiveSession = null;
            ActiveProject = null;
            _token = -1;
            _userID = -1;
            _lastError = null;
            _defaultName = null;
            _showEmail = false;
            // Application-wide subscriptions that Shutdown removes again. Document-context changes
            // drive the TCP position updates in OnUserActiveActiveDocumentContextChanged.
            Redline.Core.OnRedlineShutdown += Redline_OnRedlineShutdown;
            Redline.Core.OnDocumentContextSettled += OnUserActiveActiveDocumentContextChanged;

            _followeeCursorTimer = new System.Timers.Timer();
            // 100 ms allows at most ten cursor updates a second while this user is followed.
            // TickTimerEchoUserActivity starts and stops this timer.
            _followeeCursorTimer.Interval = 100;
            _followeeCursorTimer.Elapsed += Tick_UDP_Point;

            _keepAliveTimer = new System.Timers.Timer();
            // One minute between inactivity checks. A successful Connect starts the timer;
            // socket_Disconnected and SignOutOfSocketServers stop it.
            _keepAliveTimer.Interval = 60000;
            _keepAliveTimer.Elapsed += Tick_Timer_Check_Session;

            _udpKeepAliveTimer = new System.Timers.Timer();
            // Sends a UDP keep-alive every 15 seconds. It starts only after the UDP handshake in
            // Setup_Udp_Connection has been answered.
            _udpKeepAliveTimer.Interval = 15000;
            _udpKeepAliveTimer.Elapsed += Tick_UDP_Keep_Alive_Timer;

            _udpPollDocumentID = null;
            _udpPollPagePos = null;
            _udpPollCursorPos = System.Drawing.Point.Empty;
            _studioServerMessageModal = null;
            // Created non-signaled. Setup_Udp_Connection resets it before each handshake in any
            // case.
            _udpOnLineSignal = new ManualResetEvent(false);
        }

        private void Redline_OnRedlineShutdown()
        {
            // Shutting down the application tears down the client the same way a direct Shutdown
            // call does.
            Shutdown();
        }

        public void Shutdown()
        {
            // The order matters. The session is left while the socket token is still valid, so the
            // exit can reach the server. The project is left next, and the mode drops to logged
            // off before listeners get the sign-out event. Removing the timer handlers keeps later
            // ticks from reaching this instance.
            LeaveSession(true);
            LeaveProject();
            Mode = StudioClientMode.LoggedOffMode;
            RaiseSignOutEvent();
            Redline.Core.OnRedlineShutdown -= Redline_OnRedlineShutdown;
            Redline.Core.OnDocumentContextSettled -= OnUserActiveActiveDocumentContextChanged;
            _followeeCursorTimer.Elapsed -= Tick_UDP_Point;
            _keepAliveTimer.Elapsed -= Tick_Timer_Check_Session;
            _udpKeepAliveTimer.Elapsed -= Tick_UDP_Keep_Alive_Timer;
        }

        // Times out the local Studio socket if it's inactive for a period of time greater than the INACTIVITY_TIMEOUT
        private void Tick_Timer_Check_Session(object pSender, System.Timers.ElapsedEventArgs pElapsedEventArgs)
        {
            if (_socket != null)
            {
                // Runs on a timer thread once a minute and compares idle time in minutes. With a
                // timeout of 30 and the last activity 31 minutes ago, the check passes and the
                // disconnect is queued to the UI thread. If the check passes again before that
                // queued call stops the timer, it can queue the disconnect a second time.
                if ((DateTime.Now - _socket.LastActivity).TotalMinutes > StudioClientUtil.INACTIVITY_TIMEOUT)
                {
                    Revu.Application.BeginInvoke(new Handler(socket_Disconnected));
                }
            }
        }

        /// <summary>
        /// Handles an idle socket: it leaves the session with an exit to the server, raises
        /// OnAttendeeBoot, and reports the lost session by ID. The keep-alive timer stays off until
        /// the next successful Connect.
        /// </summary>
        private void socket_Disconnected()
        {
            // Disable the keep alive timer so it doesn't trigger this again
            _keepAliveTimer.Stop();

            // The ID has to be read before LeaveSession sets ActiveSession to null.
            string sessionID = null;
            if (InSession)
            {
                sessionID = ActiveSession.SessionID;
            }

            LeaveSession(true);

            if (OnAttendeeBoot != null)
            {
                OnAttendeeBoot();
            }

            // No message is shown when no session was open, so an idle socket outside a session
            // closes silently.
            if (!String.IsNullOrEmpty(sessionID))
            {
                Redline.Core.DoErrorMessage(String.Format(Properties.Resources.ErrStrStudioSessionConnectionLost, sessionID));
            }
        }

        /// <summary>
        /// Reads the Studio server configuration and applies its limits and settings
        /// </summary>
        private void LoadStudioConfiguration()
        {
            // Replaces the shared StudioClientUtil settings with the values the server sends as
            // XML. An empty or null string skips parsing entirely, so every setting keeps its
            // earlier value.
            string configuration = StudioWebService.GetStudioConfiguration();
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // A null resolver stops the XML parser from fetching external resources, such as DTDs,
            // while loading.
            xmlDocument.XmlResolver = null;
            System.Xml.XmlNode rootNode = null;
            if (!String.IsNullOrEmpty(configuration))
            {
                xmlDocument.LoadXml(configuration);
                // Only the document's first child is searched for CfgNode elements.
                rootNode = xmlDocument.FirstChild;
            }
            if (rootNode != null)
            {
                System.Xml.XmlNodeList configNodes = rootNode.SelectNodes("CfgNode");
                if (configNodes != null && configNodes.Count > 0)
                {
                    // The provider and the three feature flags are reset before reading, so a flag
                    // the server no longer lists ends up off. The numeric limits are not reset;
                    // they keep earlier values unless the server lists them again.
                    StudioClientUtil.StudioProvider = null;
                    StudioClientUtil.RevisioningEnabled = false;
                    StudioClientUtil.ForgettingEnabled = false;
                    StudioClientUtil.FinalizeRollbackEnabled = false;
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    foreach (System.Xml.XmlNode configNode in configNodes)
                    {
                        try
                        {
                            // Each CfgNode is flattened into child-name to text pairs. A node
                            // whose Name child holds Port and whose Value child holds 1234 gives
                            // Name=Port and Value=1234, so PORT becomes 1234. Clearing the
                            // dictionary first keeps values from the previous node out.
                            values.Clear();
                            foreach (System.Xml.XmlNode child in configNode.ChildNodes)
                            {
                                // A child without content has no first child and is left out, so a
                                // later lookup of its name throws.
                                System.Xml.XmlNode valueNode = child.FirstChild;
                                if (valueNode != null)
                                {
                                    values[child.Name] = valueNode.Value;
                                }
                            }
                            // A node without a Name or Value entry throws KeyNotFoundException.
                            // The catch below reports it and the loop moves on to the next node.
                            // Names that match no case are ignored.
                            switch (values["Name"])
                            {
                                case "MaxFileSize":
                                    // TryParse writes 0, or false for the flags, into the field
                                    // when the text does not parse. A malformed value therefore
                                    // replaces the previous limit instead of keeping it.
                                    long.TryParse(values["Value"], out StudioClientUtil.FILE_SIZE_LIMIT);
                                    break;
                                case "MaxFileCount":
                                    int.TryParse(values["Value"], out StudioClientUtil.FILE_COUNT_LIMIT);
                                    break;
                                case "MaxMarkupSize":
                                    long.TryParse(values["Value"], out StudioClientUtil.MARKUP_SIZE_LIMIT);
                                    break;
                                case "MaxAttendeesPerSession":
                                    int.TryParse(values["Value"], out StudioClientUtil.SESSION_ATTENDEE_LIMIT);
                                    break;
                                case "Port":
                                    int.TryParse(values["Value"], out StudioClientUtil.PORT);
                                    break;
                                case "InactivityTimeout":
                                    // Parsed with NumberStyles.Number and PDFUtil.NFI, the same
                                    // format provider VERSION is written with, not the current
                                    // culture. Tick_Timer_Check_Session reads the result as
                                    // minutes.
                                    double.TryParse(values["Value"], System.Globalization.NumberStyles.Number, PDFUtil.NFI, out StudioClientUtil.INACTIVITY_TIMEOUT);
                                    break;
                                case "ChatTimeout":
                                    int.TryParse(values["Value"], out StudioClientUtil.CHAT_TIMEOUT);
                                    break;
                                case "InactiveSessionDays":
                                    int.TryParse(values["Value"], out StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT);
                                    break;
                                case "DeleteSessionDays":
                                    int.TryParse(values["Value"], out StudioClientUtil.DELETE_SESSION_DAYS_LIMIT);
                                    break;
                                case "StudioProvider":
                                    // Stored as raw text without parsing; the reset above leaves
                                    // it null when the server does not send it.
                                    StudioClientUtil.StudioProvider = values["Value"];
                                    break;
                                case "RevisioningEnabled":
                                    bool.TryParse(values["Value"], out StudioClientUtil.RevisioningEnabled);
                                    break;
                                case "ForgettingEnabled":
                                    bool.TryParse(values["Value"], out StudioClientUtil.ForgettingEnabled);
                                    break;
                                case "FinalizeRollbackEnabled":
                                    bool.TryParse(values["Value"], out StudioClientUtil.FinalizeRollbackEnabled);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A bad node is reported and skipped, and the remaining nodes still
                            // apply.
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
            }
        }

        #region Studio Session Setup
        /// <summary>
        /// Create a socket connection to synchronize the Local Host Session
        /// </summary>
        private void Local_Connect_Socket()
        {
            // Unhooking the old socket first stops its later disconnect from running
            // Connection_Lost while the new socket is in use.
            if (_socket != null) _socket.DisconnectedEvent -= Connection_Lost;
            // PORT and CHAT_TIMEOUT are read at this moment, so configuration loaded afterwards
            // only affects the next socket. In each sign-in path this runs before
            // LoadStudioConfiguration, so a new socket uses the values from the previous load.
            _socket = new CClient(DradeZa.APreferences.Keg.StudioURL, StudioClientUtil.PORT, StudioClientUtil.CHAT_TIMEOUT);
            _socket.DisconnectedEvent += Connection_Lost;
            // Binds each server command code to its handler. A code without a registration reaches
            // no handler in this class. Apart from the chat handler, each handler checks
            // InvokeRequired and moves itself to the UI thread.
            _socket.RegisterCommand("EC", Udp_Response_ChatEvent);
            _socket.RegisterCommand("EAU", Socket_AttendeeUpdated);
            _socket.RegisterCommand("EDU", Socket_DocumentUpdated);
            _socket.RegisterCommand("EMU", Socket_MaximumUpdate);
            _socket.RegisterCommand("EAP", Socket_AttendeePendingUpdate);
            _socket.RegisterCommand("EAAC", Socket_AttendeeAccessChanged);
            _socket.RegisterCommand("EAPU", Socket_AttendeePositionUpdate);
            // EAPU is registered on both channels. The TCP form goes to
            // Socket_AttendeePositionUpdate, which also stores the parameters for replay; the UDP
            // form goes to Udp_Response_AttendeePosition, which does not store them.
            _socket.RegisterUdpCommand("EAPU", Udp_Response_AttendeePosition);
            _socket.RegisterCommand("EFU", Socket_FolloweeAttendeeUpdated);
            _socket.RegisterCommand("EAB", Socket_AttendeeBoot);
            _socket.RegisterCommand("EMA", Broadcast_MarkupNotify);
            _socket.RegisterCommand("EMNB", Udp_MarkupBatch);
            _socket.RegisterCommand("EMOUN", Udp_MarkupNotifyOrderUpdate);
            _socket.RegisterCommand("EPUN", Udp_MarkupNotifyPopupUpdate);
            _socket.RegisterCommand("ESN", Broadcast_SequencesNotify);
            _socket.RegisterCommand("ESS", Socket_MaintenanceBoot);
            _socket.RegisterCommand("EBM", Socket_AdministratorMessage);
            _socket.RegisterCommand("EFQ", Udp_RequestFollow);
            _socket.RegisterCommand("E3DVN", Udp_Response_Notify3DView);
            _socket.RegisterCommand("EV3DU2D", Udp_Response_View3DUpdate2D);
        }

        /// <summary>
        /// Connection Lost Event Handler
        /// </summary>
        /// <param name="pException">The exception for why connection was lost</param>
        private void Connection_Lost(Exception pException)
        {
            // Marshals itself to the UI thread and returns. The real work runs in the queued call,
            // which serialises it with the other UI-thread handlers.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action<Exception>(Connection_Lost), pException);
                return;
            }
            // The flag makes the message appear once per loss. The first report shows it, and
            // ReconnectOffline then keeps later reports silent by setting OfflineMode, which marks
            // the loss as handled.
            lock (_modeLock)
            {
                if (!_connectionLostHandled)
                {
                    _connectionLostHandled = true;
                    PDFUtil.Report.Err(pException);
                    Redline.Core.DoErrorMessage(Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);
                }
            }
            // Switches to offline mode, then closes the session locally without sending an exit.
            // If the web login inside ReconnectOffline throws, the exception leaves this handler
            // before CloseSession runs.
            ReconnectOffline();
            CloseSession();
        }
        /// <summary>
        /// Follows the same steps as Connection_Lost but is triggered by the web service's
        /// DisconnectedEvent. Because both handlers share the flag, a loss on both channels shows a
        /// single message.
        /// </summary>
        private void Udp_Connection_Lost(Exception pException)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action<Exception>(Udp_Connection_Lost), pException);
                return;
            }
            lock (_modeLock)
            {
                if (!_connectionLostHandled)
                {
                    _connectionLostHandled = true;
                    PDFUtil.Report.Err(pException);
                    Redline.Core.DoErrorMessage(Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);
                }
            }
            ReconnectOffline();
            CloseSession();
        }
        #endregion

        #region User Account
        #region UDP Connection
        /// <summary>
        /// Used to setup and go online for UDP syncing
        /// </summary>
        /// <param name="pEncryptionKey"></param>
        private void Setup_Udp_Connection(string pEncryptionKey)
        {
            try
            {
                // Clears the result of any earlier handshake before sending again.
                _udpOnLineSignal.Reset();
                _udpOnLine = false;
                // The key comes from the UK value of the login response and has to be set before
                // the first UDP send.
                _socket.UdpEncryptionKey = pEncryptionKey;
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()}
                };
                // Tries the handshake up to five times, waiting at most 500 ms for the UDPR reply
                // each time. An unanswered handshake gives up after about 2.5 seconds and leaves
                // _udpOnLine false.
                for (int attempt = 0; attempt < 5; ++attempt)
                {
                    // Registered inside the loop and removed in the finally block, so UDPR replies
                    // are accepted only while a handshake is running.
                    _socket.RegisterUdpCommand("UDPR", Udp_Response_UDPResponse);
                    _socket.SendUdp(_socket.RemoteEndPoint, "UDP", commandParams);
                    // Give the UDP response a bit of time to come back before the next try
                    _udpOnLineSignal.WaitOne(500);
                    if (_udpOnLine)
                    {
                        break;
                    }
                }
                if (_udpOnLine)
                {
                    // The keep-alive starts only after a reply. Without one, no UKA is ever sent
                    // for this login.
                    _udpKeepAliveTimer.Start();
                }
            }
            finally
            {
                // Runs even when a send throws, so a failed handshake leaves no UDPR handler
                // behind. Exceptions still propagate to the login method.
                _socket.UnregisterUdpCommand("UDPR");
            }
        }

        /// <summary>
        /// Called for each UDPR reply. It marks UDP as working and wakes the waiting handshake
        /// loop, which then stops retrying.
        /// </summary>
        private void Udp_Response_UDPResponse(System.Net.EndPoint pSender, Dictionary<string, string> pParameters)
        {
            _udpOnLine = true;
            _udpOnLineSignal.Set();
        }

        /// <summary>
        /// Tick Timer for UDP communication. Every time it ticks we send out a UDP Keep Alive to
        /// the Studio server in order to keep the UDP connection alive.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pElapsedEventArgs"></param>
        private void Tick_UDP_Keep_Alive_Timer(object pSender, System.Timers.ElapsedEventArgs pElapsedEventArgs)
        {
            // Runs on a timer thread and sends whatever token is current as UT.
            // SignOutOfSocketServers stops this timer before it resets the token.
            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()}
            };
            _socket.SendUdp(_socket.RemoteEndPoint, "UKA", commandParams);
        }

        /// <summary>
        /// Tick Timer  for UDP communication. Each tick of the event we send a point request to the
        /// Studio server to distribute our cursor position to other session attendees
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pElapsedEventArgs"></param>
        private void Tick_UDP_Point(object pSender, System.Timers.ElapsedEventArgs pElapsedEventArgs)
        {
            // Runs on a timer thread every 100 ms while the timer is on. Invoke blocks until
            // SendUDPPoint has run on the UI thread with the active document context, sent over
            // UDP.
            if (InSession && LoggedInToSocketLayer)
            {
                Revu.Application.Invoke(new HandlerDocumentContextBool(SendUDPPoint), 
                    Redline.Core.ActiveDocumentContext, true);
            }
        }
        #endregion
        #region User Account Settings
        private void TickTimerEchoUserActivity()
        {
            // Keeps the cursor timer in step with the follow state. It runs only inside a session
            // whose attendee list reports BeingFollowed, and it is re-evaluated after each
            // followee update.
            if (!InSession)
            {
                _followeeCursorTimer.Stop();
                return;
            }
            bool isFollowed = ActiveSession.SessionAttendees.BeingFollowed;
            if (isFollowed)
            {
                // A timer that is already running is left alone, so its interval is not restarted.
                if (!_followeeCursorTimer.Enabled)
                {
                    _followeeCursorTimer.Start();   // Repeat
                }
            }
            else
            {
                _followeeCursorTimer.Stop();
            }
        }
        #endregion
        #endregion

        private void OnUserActiveActiveDocumentContextChanged(DocumentContext pArg1)
        {
            // Fires when the user's document context settles. The new position goes over TCP
            // (pIsUdp false), unlike the periodic UDP points sent while followed.
            if (SignedIn && InSession)
            {
                SendUDPPoint(pArg1, false);
            }
        }

        /// <summary>
        /// Connects to the Studio socket server
        /// </summary>
        /// <returns>true if success, false if failure</returns>
        public bool Connect()
        {
            // When already connected, returns true without touching UDP or the keep-alive timer,
            // which the earlier connect set up.
            if (_socket.Connected)
            {
                return true;
            }
            bool retVal = false;
            // The blocking connect runs inside a cancellable progress dialog, and the delegate
            // stores its result in retVal.
            var result = DialogStudioProgress.RunProgress(
                Properties.Resources.StrStudioProgressConnecting, true, delegate()
                {
                    retVal = _socket.Connect();
                }, 2000);
            // Cancel wins even if the connect has already finished: CancelConnect is called and
            // false is returned.
            if (result == DialogResult.Cancel)
            {
                _socket.CancelConnect();
                retVal = false;
            }
            else if (retVal)
            {
                // UDP and the inactivity timer start only after a successful TCP connect.
                _socket.ConnectUdp();
                _keepAliveTimer.Start();
            }
            return retVal;
        }

        private void Close(bool pSendExitToServer)
        {
            // Only a connected socket is closed. The argument reaches CClient.Close negated, so
            // Close(false) calls _socket.Close(true).
            if (_socket != null && _socket.Connected)
            {
                _socket.Close(!pSendExitToServer);
            }
        }

        /// <summary>
        /// Create an account for MirilixStudio as well as login to the MirilixStudio socket server.
        /// </summary>
        /// <param name="pUserEmail">Email for user to be used for login</param>
        /// <param name="pUserPassword">Password for user to be used for login</param>
        /// <param name="pUserDefaultName">Default name for the user</param>
        /// <param name="pShowEmail">Should the email be shown in queries</param>
        /// <returns>0 - Success, else Error</returns>
        public int CreateAccount(string pUserEmail, string pUserPassword, string pUserDefaultName, bool pShowEmail)
        {
            // Logs out first, so account creation starts with no project, no session and
            // logged-off mode.
            Logout();
            
            if (!Connect())
            {
                _lastError = Properties.Resources.ErrStrCouldNotConnectToStudio;
                // 20 is the code this class returns whenever it cannot connect to the server.
                return 20;
            }

            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UE", pUserEmail},
                {"UP", pUserPassword},
                {"UserDefaultName", pUserDefaultName},
                {"USE", pShowEmail.ToString()},
                {"UL", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpper()},
                {"UV", VERSION.ToString(PDFUtil.NFI)},
                {"UAGENT", UserAgent()}
            };

            // Sends CA and blocks until the matching CAR response arrives.
            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "CA", "CAR", commandParams);

            int errorCode;
            string errorMsg;
            // Known codes are turned into text with CErrorCodes.Lookup, and unknown codes keep the
            // server's own message. The server's code is returned in both cases. Most requests
            // below follow the same pattern.
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                return errorCode;
            }
            // We are now signed in on the socket server
            _token = CCommands.GetInt(response, "UT", -1);
            // The new account is now logged in on the socket. The token is stored before the UDP
            // handshake because the handshake sends it as UT.
            Setup_Udp_Connection(CCommands.GetString(response, "UK", String.Empty));
            _userID = CCommands.GetInt(response, "UI", -1);

            // The name and email visibility are stored from the arguments, not from the response.
            _defaultName = pUserDefaultName;
            _showEmail = pShowEmail;

            try
            {
                // A full online sign-in follows. SetupOnlineMode inside it closes this socket and
                // resets _token and _userID to -1.
                SignInOnline(pUserEmail, pUserPassword);
            }
            catch
            {
                // Any sign-in failure logs out and returns 20. The exception itself is discarded.
                Logout();
                LogoutFromSocketLayer(false);
                return 20;
            }

            // SetupOnlineMode has already reset _token to -1, so this returns at its token check
            // unless something in between set the token again.
            LogoutFromSocketLayer(true);

            return 0;
        }

        /// <summary>
        /// Request that the Admin send an email password reminder
        /// </summary>
        /// <param name="pEmail">The email address to send the password reminder to</param>
        /// <returns></returns>
        public int LostPassword(string pEmail)
        {
            // Sent without the connection gate and without a token, so the socket must already be
            // connected when this is called.
            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"EM", pEmail}
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "LP", "LPR", commandParams);

            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                return errorCode;
            }

            return 0;
        }

        private bool CanPerformAccountSocketOperation(out int pError)
        {
            // This is the gate every socket operation passes. It makes sure the socket is
            // connected, then that it is logged in, logging in with the stored credentials when
            // needed. It returns true with pError 0, or false with the error code set and
            // _lastError filled.
            pError = 0;
    
            // Make sure that we are connected to the socket server
            if (Connect())
            {
                // Connected and logged in, with stored credentials present: nothing more to do.
                if (LoggedInToSocketLayer &&
                    !String.IsNullOrEmpty(_credentialsProvider.Email) &&
                    !String.IsNullOrEmpty(_credentialsProvider.Password))
                {
                    return true;
                }
                else if (!LoggedInToSocketLayer &&
                         !String.IsNullOrEmpty(_credentialsProvider.Email) &&
                         !String.IsNullOrEmpty(_credentialsProvider.Password))
                {
                    // SignInToSocketLayer begins with LeaveSession, so an operation that has to
                    // log in again ends any open session first. Callers that test InSession
                    // afterwards see false.
                    pError = SignInToSocketLayer(_credentialsProvider.Email, _credentialsProvider.Password);
                    return pError == 0;
                }
                else
                {
                    // 30 is paired with the missing-credentials message: the socket is connected,
                    // but no email or password is stored.
                    pError = 30;
                    _lastError = Properties.Resources.ErrStrStudioMissingCredentials;
                    return false;
                }
            }
            // Reached only when Connect fails or is cancelled.
            pError = 20;
            _lastError = Properties.Resources.ErrStrCouldNotConnectToStudio;
            return false;
        }

        /// <summary>
        /// Update the Users account information
        /// </summary>
        /// <param name="pUserDefaultName">Default name for the user</param>
        /// <param name="pShowEmail">Should the email be shown in queries</param>
        /// <returns>0 - Success, else Error</returns>
        public int UpdateAccount(string pUserDefaultName, bool pShowEmail)
        {
            int error;
            // The gate's code is returned unchanged when the socket cannot be used.
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            // Only the name and visibility are sent. The server identifies the account by the
            // token.
            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()},
                {"UserDefaultName", pUserDefaultName},
                {"USE", pShowEmail.ToString()},
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "UA", "UAR", commandParams);

            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                return errorCode;
            }

            // The local copies change only after the server has accepted the update.
            _defaultName = pUserDefaultName;
            _showEmail = pShowEmail;

            return 0;
        }

        /// <summary>
        /// Change the Users password.
        /// </summary>
        /// <param name="pPasswordNew">New password</param>
        /// <param name="pPasswordOld">Current password</param>
        /// <returns>0 - Success, else Error</returns>
        public int ChangePassword(string pPasswordNew, string pPasswordOld)
        {
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            // The email is taken from the stored credentials rather than from the caller, and the
            // old password travels with the new one.
            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()},
                {"UE", _credentialsProvider.Email},
                {"UPO", pPasswordOld},
                {"UP", pPasswordNew},
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "CP", "CPR", commandParams);

            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                return errorCode;
            }

            // The stored password changes only after the server has accepted the change, so a
            // rejected change keeps the old one.
            _credentialsProvider.UpdateCredentials(_credentialsProvider.Email, pPasswordNew);

            return 0;
        }

        #region Login/Logout
        public void ClearSignInFlag()
        {
            // Setting the flag raises SignOutEvent even when the client is already signed out.
            SignedIn = false;
        }

        public void Clear()
        {
            // This method and ClearPassword only touch the credentials provider; the connection
            // and session are left as they are.
            _credentialsProvider.Clear();
        }

        public void ClearPassword()
        {
            _credentialsProvider.ClearPassword();
        }

        public void SetupOnlineMode()
        {
            // Clears everything tied to the previous socket before a new one is built. It leaves
            // the session with an exit, closes the socket, forgets the token, user ID and UDP
            // state, and switches the web service online.
            LeaveSession(true);
            
            Close(false);
            _token = -1;
            _userID = -1;
            _udpOnLine = false;
            _streetTalkWebService.GoOnline(UserAgent());

            try
            {
                Local_Connect_Socket();                
            }
            finally
            {
                // Mode becomes LoggingInMode even if building the socket throws, so a failed
                // attempt still ends in that mode.
                Mode = StudioClientMode.LoggingInMode;
            }
        }

        /// <summary>
        /// Sign in to the Studio socket server as well as MirilixStudio web server
        /// Throws exceptions in the event of errors that need to be handled.
        /// </summary>
        /// <param name="pUserEmail">Email for user to be used for login</param>
        /// <param name="pUserPassword">Password for user to be used for login</param>
        public void SignInOnline(string pUserEmail, string pUserPassword)
        {
            // The credentials are stored before anything else. On failure below, only the password
            // is cleared again.
            _credentialsProvider.UpdateCredentials(pUserEmail, pUserPassword);

            SetupOnlineMode();

            bool signedIn = false;
            try
            {
                try
                {
                    // The web login runs first. signedIn becomes true only after both it and the
                    // configuration load have succeeded.
                    _streetTalkWebService.Login();
                    // Reads the server limits. The socket built just before this still uses the
                    // earlier PORT and CHAT_TIMEOUT.
                    LoadStudioConfiguration();
                    signedIn = true;

                    try
                    {
                        // Migration runs only when an old cache folder exists and no migration log
                        // has been written for this user and server.
                        if (System.IO.Directory.Exists(Migrator.GetBaseCachePathRevu10()))
                        {
                            if (!MigrationLogPathExists())
                            {
                                Mirilix.Studio.Client.StudioServiceReference.IDataService client =
                                    Migrator.GetStudioWebServiceClient(Migrator.BuildStudioWebServiceURL(DradeZa.APreferences.Keg.StudioURL));
                                var projectsAndFiles = Migrator.GetProjectFilesToMigrate(client, DradeZa.APreferences.Keg.StudioURL,
                                                                                         _credentialsProvider.Email,
                                                                                         _streetTalkWebService.
                                                                                             UserToken);
                                // When there are projects to move, the wizard is shown modally.
                                // When there are none, a log entry is written now, so the check is
                                // skipped at the next sign-in.
                                if (projectsAndFiles.Keys.Count > 0)
                                {
                                    Dialogs.MigrationWizardDialog dlgWiz =
                                        new Dialogs.MigrationWizardDialog(
                                            DradeZa.APreferences.Keg.StudioURL,
                                            _credentialsProvider.Email,
                                            _streetTalkWebService.UserToken,
                                            projectsAndFiles);

                                    dlgWiz.ShowDialog(Revu.Application);
                                }
                                else
                                {
                                    // We don't have any projects to migrate so log the migration.
                                    Migrator.LogMigration(new Dialogs.Pages.Migration { MigrationDate = DateTime.UtcNow },
                                                          StudioManager.UserCodeProvider.GetUserCodeFor(
                                                              DradeZa.APreferences.Keg.StudioURL, _credentialsProvider.Email));
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Migration errors are ignored; the user can migrate at any time later on.
                    }
                }
                catch (System.ServiceModel.EndpointNotFoundException endpointNotFoundException)
                { throw new DisconnectedException(Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, endpointNotFoundException); }
                catch (System.ServiceModel.CommunicationException comrade)
                { throw new DisconnectedException(Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, comrade); }
                catch (DisconnectedException)
                {
                    // A DisconnectedException passes through without clearing the stored password.
                    // Exceptions thrown from the two catches above never reach the later clauses,
                    // so endpoint and communication failures keep the password as well.
                    throw;
                }
                catch
                {
                    // Any other failure, a rejected login included, clears the stored password
                    // before rethrowing.
                    _credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                // Runs on both success and failure. Mode is set first, so the SignedIn setter
                // reports OnlineMode; a failure assigns false, which raises SignOutEvent instead
                // of SignInEvent.
                Mode = StudioClientMode.OnlineMode;
                SignedIn = signedIn;
            }
        }

        private bool MigrationLogPathExists()
        {
            // The log path is keyed by the user code for the current server and email, so each
            // account on each server keeps its own migration record.
            int userCode = StudioManager.UserCodeProvider.GetUserCodeFor(DradeZa.APreferences.Keg.StudioURL, _credentialsProvider.Email);
            return System.IO.File.Exists(StudioPathUtil.MigrationLogPath(userCode));
        }

        /// <summary>
        /// Switches to offline mode and signs in to the web server again after the connection was lost
        /// </summary>
        private void ReconnectOffline()
        {
            // Runs after a connection loss. It switches the web service offline and rebuilds the
            // socket without sending an exit to the server.
            _streetTalkWebService.GoOffline();

            Close(false);

            try
            {
                Local_Connect_Socket();
            }
            finally
            {
                // OfflineMode also marks the loss as handled, so later disconnect reports stay
                // silent until the client goes online again.
                Mode = StudioClientMode.OfflineMode;
            }

            bool signedIn = false;
            try
            {
                try
                {
                    _streetTalkWebService.Login();
                    LoadStudioConfiguration();
                    signedIn = true;
                }
                catch
                {
                    // A failed login clears the password and rethrows. The finally block still
                    // assigns false to SignedIn, which raises SignOutEvent.
                    _credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                SignedIn = signedIn;
            }
        }

        /// <summary>
        /// Used to enable offline mode of the StudioClient.
        /// </summary>
        public void SetupOfflineMode()
        {
            // Performs the same reset as SetupOnlineMode, except that the web service goes offline
            // and the mode is set straight to OfflineMode instead of LoggingInMode.
            LeaveSession(true);
            Close(false);
            _token = -1;
            _userID = -1;
            _udpOnLine = false;
            _streetTalkWebService.GoOffline();

            try
            {
                Local_Connect_Socket();
            }
            finally
            {
                Mode = StudioClientMode.OfflineMode;
            }
        }


        /// <summary>
        /// Signs in to the StudioClient in offline mode. 
        /// Use SignInOnline() for setting the StudioClient in online mode.
        /// </summary>
        /// <param name="pUserEmail"></param>
        /// <param name="pUserPassword"></param>
        public void SignInOffline(string pUserEmail, string pUserPassword)
        {
            _credentialsProvider.UpdateCredentials(pUserEmail, pUserPassword);

            // The offline counterpart of SignInOnline. It has no exception conversion and no
            // migration, and Mode is already OfflineMode from SetupOfflineMode when SignedIn is
            // assigned.
            SetupOfflineMode();

            bool signedIn = false;
            try
            {
                try
                {
                    _streetTalkWebService.Login();
                    LoadStudioConfiguration();
                    signedIn = true;
                }
                catch
                {
                    // Every failure here clears the password, including communication errors,
                    // which SignInOnline would keep.
                    _credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                // On success this raises SignInEvent with OfflineMode, which stops conflict
                // detection for an open project.
                SignedIn = signedIn;
            }
        }

        /// <summary>
        /// True when signing in without the server to the account asks for the offline PIN: when the preferences require
        /// one, or when the credentials stored for the account are not the NO_PASSWORD_REQUIRED marker of a user who
        /// chose to sign in offline without a PIN. Credentials are stored for the active server only, so another
        /// endpoint always asks for the PIN.
        /// </summary>
        public bool RequiresOfflinePIN(Mirilix.Studio.Client.SDK.StudioEndpoint pEndpoint, Mirilix.Studio.Client.SDK.StudioCredentials pCredentials)
        {
            // The active-server test and the preference are checked first, so another server, or
            // the PIN preference, always asks for a PIN whatever is stored.
            if (DradeZa.APreferences.Keg.StudioRequireOfflinePIN || !IsActiveServer(pEndpoint))
                return true;

            // With an account cache, the cache decides whether the no-PIN marker verifies for this
            // email. Without one, the stored provider credentials must match the email, ignoring
            // case, and hold the marker as their password. For example, a matching email with the
            // marker as password returns false, so no PIN is asked.
            var accountCache = OfflineAccountCache;
            if (accountCache != null)
                return !accountCache.VerifyCredentials(pCredentials.Email, Mirilix.Studio.Client.SDK.StudioCredentials.NO_PASSWORD_REQUIRED);

            return !(string.Equals(_credentialsProvider.Email, pCredentials.Email, StringComparison.OrdinalIgnoreCase) &&
                     _credentialsProvider.Password == Mirilix.Studio.Client.SDK.StudioCredentials.NO_PASSWORD_REQUIRED);
        }

        /// <summary>
        /// Signs in without the server with the offline PIN of the credentials (NO_PASSWORD_REQUIRED when none is given),
        /// checked against the credentials stored for the account, and returns the signed-in user of the endpoint.
        /// Throws FirstTimeSignInRequiredException when nothing is stored for the account (it has never signed in
        /// online here) and CredentialsMismatchException when the PIN does not match.
        /// </summary>
        public Mirilix.Studio.Client.SDK.StudioUser SignInOffline(Mirilix.Studio.Client.SDK.StudioEndpoint pEndpoint, Mirilix.Studio.Client.SDK.StudioCredentials pCredentials)
        {
            string email = pCredentials.Email;
            // A missing PIN is tried as the NO_PASSWORD_REQUIRED marker, so an account stored
            // without a PIN signs in when none is given.
            string offlinePIN = pCredentials.OfflinePIN ?? Mirilix.Studio.Client.SDK.StudioCredentials.NO_PASSWORD_REQUIRED;

            // Credentials are held only for the active server, so any other endpoint counts as
            // never signed in.
            if (!IsActiveServer(pEndpoint))
                throw new Mirilix.Studio.Client.SDK.FirstTimeSignInRequiredException();

            var accountCache = OfflineAccountCache;
            if (accountCache != null)
            {
                // When verification fails, loading the account tells the two cases apart. If
                // nothing is stored, AccountInfoNotFoundException becomes
                // FirstTimeSignInRequiredException. If an account is stored, the PIN was wrong.
                if (!accountCache.VerifyCredentials(email, offlinePIN))
                {
                    try
                    {
                        accountCache.LoadAccountInfo(email);
                    }
                    catch (Mirilix.Studio.Client.Cache.Exceptions.AccountInfoNotFoundException)
                    {
                        throw new Mirilix.Studio.Client.SDK.FirstTimeSignInRequiredException();
                    }
                    throw new Mirilix.Studio.Client.SDK.CredentialsMismatchException();
                }
            }
            else
            {
                // Without a cache, only the single set of provider credentials is checked. A
                // different email counts as a first-time sign-in, and the right email with another
                // password counts as a mismatch.
                if (!string.Equals(_credentialsProvider.Email, email, StringComparison.OrdinalIgnoreCase))
                    throw new Mirilix.Studio.Client.SDK.FirstTimeSignInRequiredException();
                if (_credentialsProvider.Password != offlinePIN)
                    throw new Mirilix.Studio.Client.SDK.CredentialsMismatchException();
            }

            // The PIN then serves as the password for the regular offline sign-in, which stores it
            // in the credentials provider and logs in to the web service. Exceptions from that
            // sign-in propagate to the caller.
            SignInOffline(email, offlinePIN);

            // The returned user is built from _userID and _defaultName as they stand after that
            // sign-in, together with a new logger and default behaviours.
            var info = new Mirilix.Studio.Client.SDK.StudioUserInfo(new Mirilix.Studio.Client.SDK.StudioUserId(pEndpoint, email), _userID, _defaultName);
            var logger = new Mirilix.Studio.Client.SDK.StudioLogger("Studio");
            return new Mirilix.Studio.Client.SDK.StudioUser(info, email, UserAgent(), new Mirilix.Studio.Client.SDK.DefaultStudioBehaviors(),
                new Mirilix.Studio.Client.SDK.ServerConfiguration(logger), logger);
        }

        /// <summary>
        /// The account cache of the Studio cache (the stored credentials and account information), or null when the
        /// cache holds none.
        /// </summary>
        private static Mirilix.Studio.Client.Cache.IAccountCacheService OfflineAccountCache
        {
            // The as-cast yields null for any other cache service type, and the null-conditional
            // operator then yields null instead of reading the property.
            get { return (StudioManager.StudioCacheService as Mirilix.Studio.Client.Cache.Services.StudioCacheService)?.AccountCacheService; }
        }

        /// <summary>
        /// True when the endpoint is the active server (APreferences.Keg.StudioURL), or none is given.
        /// </summary>
        private static bool IsActiveServer(Mirilix.Studio.Client.SDK.StudioEndpoint pEndpoint)
        {
            // A missing endpoint, an endpoint without a value, or an unset server URL all count as
            // the active server.
            if (pEndpoint == null || pEndpoint.Value == null || string.IsNullOrEmpty(DradeZa.APreferences.Keg.StudioURL))
                return true;
            // Compares through StudioEndpoint.Equals against an endpoint built from the configured
            // URL, not by plain string comparison.
            return pEndpoint.Equals(new Mirilix.Studio.Client.SDK.StudioEndpoint(DradeZa.APreferences.Keg.StudioURL));
        }

        /// <summary>
        /// This method forces the StudioClient to connect/login to the Studio socket layer. 
        /// If there is already a connection to it, this method won't do anything.
        /// </summary>
        public void LoginToSocketLayer()
        {
            // Does nothing when the client is not signed in or is already logged in. The login's
            // error code is discarded, so a failure shows only in LastError.
            if (SignedIn && !LoggedInToSocketLayer)
            {
                SignInToSocketLayer(_credentialsProvider.Email, _credentialsProvider.Password);
            }
        }

        /// <summary>
        /// Logs in on the socket with the given credentials and loads the account's token, user ID,
        /// default name and email visibility. It returns 0 or the server's error code.
        /// </summary>
        private int SignInToSocketLayer(string pUserEmail, string pUserPassword)
        {
            // Any open session is left, with an exit sent, before logging in again.
            LeaveSession(true);

            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UE", pUserEmail},
                {"UP", pUserPassword},
                {"UV", VERSION.ToString(PDFUtil.NFI)},
                {"UAGENT", UserAgent()}
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "L", "LR", commandParams);

            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    switch (errorCode)
                    {
                        // Code 12001 is reported with the text of 12002, while the returned code
                        // stays 12001.
                        case 12001:
                            _lastError = CErrorCodes.Lookup(12002);
                            break;
                        default:
                            _lastError = CErrorCodes.Lookup(errorCode);
                            break;
                    }
                }
                else
                {
                    _lastError = errorMsg;
                }
                return errorCode;
            }

            // Follows the same order as CreateAccount: the token is stored before the UDP
            // handshake that sends it.
            _token = CCommands.GetInt(response, "UT", -1);
            Setup_Udp_Connection(CCommands.GetString(response, "UK", String.Empty));

            _userID = CCommands.GetInt(response, "UI", -1);

            // Unlike CreateAccount, the name and email visibility come from the response, with an
            // empty name and false as defaults.
            _defaultName = CCommands.GetString(response, "UserDefaultName", String.Empty);
            _showEmail = CCommands.GetBool(response, "USE", false);

            // The credentials are stored only after the server has accepted them.
            _credentialsProvider.UpdateCredentials(pUserEmail, pUserPassword);

            return 0;
        }

        private void SignOutOfSocketServers()
        {
            // Stops the three timers before sending LOSYNC and waiting for LOSYNCR. The finally
            // block forgets the token, user ID and UDP state even when the request throws, so
            // LoggedInToSocketLayer reads false afterwards.
            if (_socket.Connected)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()}
                };
                _keepAliveTimer.Stop();
                _udpKeepAliveTimer.Stop();
                _followeeCursorTimer.Stop();
                try
                {
                    _socket.SendWaitForResponse(_socket.Socket, "LOSYNC",
                        "LOSYNCR", commandParams);
                }
                finally
                {
                    _token = -1;
                    _userID = -1;
                    _udpOnLine = false;
                }
            }
        }

        private void SignOutEMServers()
        {
            // Sends EMSYNC with the current token and waits for EMSYNCR, leaving the token and
            // timers alone. It is called only from LeaveSession, before the socket logout.
            if (_socket.Connected)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()}
                };
               _socket.SendWaitForResponse(_socket.Socket, "EMSYNC",
                   "EMSYNCR", commandParams);
            }
        }

        public void Logout()
        {
            // Leaves the project before the session, then drops to logged-off mode and raises
            // SignOutEvent. The socket stays connected; the socket login ends only through
            // LeaveSession, and only when a session was open.
            LeaveProject();
            LeaveSession(true);

            Mode = StudioClientMode.LoggedOffMode;
            ClearSignInFlag();
            // The password survives logout only when the remember-password preference is set.
            if (!DradeZa.APreferences.Keg.SessionRememberPassword)
            {
                _credentialsProvider.ClearPassword();
            }
        }

        public void LogoutFromSocketLayer(bool pSendExitToServer)
        {
            // A token below 0 means there is nothing to log out of, so the socket is neither
            // signed out nor closed.
            if (_token < 0)
            {
                return;
            }

            // Sign-out runs before Close, so LOSYNC still has an open socket to travel on.
            SignOutOfSocketServers();

            Close(pSendExitToServer);
        }
        #endregion

        #region Session
        /// <summary>
        /// Unlike CreateSessionAndJoin, this throws StudioException on failure, and an unknown
        /// storage location falls back to S3 instead of failing. The permission and project-link
        /// calls after creation only report their errors, so the session is still returned when
        /// linking fails.
        /// </summary>
        public string CreateProjectSession(string pPublicProjectID, string pSessionName, bool pRestrictAttendees, bool pSessionEmailNotifications)
        {
            // Any current session is left first, which logs out of the socket layer when a token
            // is held. The gate then connects and logs in again as needed.
            LeaveSession(true);

            // Make sure that we are connected
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                throw new StudioException(error);
            }

            // Always requests a Version2_0 session and sends no MP, since the permissions are set
            // through the web service below.
            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()},
                {"MN", pSessionName},
                {"MRA", pRestrictAttendees.ToString()},
                {"MEN", pSessionEmailNotifications.ToString()},
                {"MVER", (Int32)StudioServerVersions.Version2_0 + String.Empty}
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "CM", "CMR", commandParams);
            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                // A failed create also ends the socket login before throwing.
                LogoutFromSocketLayer(true);
                throw new StudioException(errorCode);
            }

            string sessionID = CCommands.GetString(response, "MID", String.Empty);
            string sessionName = CCommands.GetString(response, "MN", String.Empty);
            // MP is optional here, so a missing value gives null rather than 0.
            int? sessionPermissions = CCommands.GetOptionalInt(response, "MP");
            string hostEmailAddress = CCommands.GetString(response, "AN", String.Empty);
            bool sessionRestrictAttendees = CCommands.GetBool(response, "MRA", false);
            bool sessionEmailNotifications = CCommands.GetBool(response, "MEN", false);
            string locationType = CCommands.GetString(response, "MLOC", String.Empty);
            int version = CCommands.GetInt(response, "MVER", (int)StudioServerVersions.Version1_0);
            DateTime sessionCreationDateTime = CCommands.GetDate(response, "TS");

            // Starts at AmazonS3Cloud, so any value other than db or s3, an empty MLOC included,
            // is treated like s3.
            StorageLocationType locationTypeValue = StorageLocationType.AmazonS3Cloud;
            switch (locationType.ToLower())
            {
                case "db":
                    locationTypeValue = StorageLocationType.StudioServerDB;
                    break;
                case "s3":
                    locationTypeValue = StorageLocationType.AmazonS3Cloud;
                    break;
            }
            ActiveSession = new Session(sessionID, sessionName, sessionPermissions, hostEmailAddress, sessionRestrictAttendees,
                                        sessionEmailNotifications, true, locationTypeValue, version, sessionCreationDateTime); //We set isHost to true on purpose!!

            // The four permission updates and the project link run in order. The first one to
            // throw stops the rest and is only reported; the session stays active and its ID is
            // still returned.
            try
            {
                StudioWebService.UpdateSessionPermission(sessionID, SessionPermissionType.DesignAndDistributionAdministration, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(sessionID, SessionPermissionType.ContributeAndReview, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(sessionID, SessionPermissionType.ViewAndComment, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(sessionID, SessionPermissionType.NonStudioUser, RootPermissionSetting.Deny);

                StudioWebService.LinkSessionToProject(sessionID, pPublicProjectID);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            // Fire a JoinSessionEvent - NOTE: We must start the session via JoinSessionEvent
            Revu.Application.BeginInvoke(new Action(JoinSessionEvent_Callback));
            // Together with the call above, queues three callbacks on the UI thread in order, to
            // run after this method returns: the join event, the attendee update, and a replay of
            // the last stored attendee position.
            Revu.Application.BeginInvoke(new Action(OnAttendeeUpdate_Callback));
            Revu.Application.BeginInvoke(new Action(HandleAttendeeFollowDelegate));

            return sessionID;
        }

        public int CreateSessionAndJoin(string pSessionName, bool pRestrictAttendees, int pSessionPermissions, bool pSessionEmailNotifications, StudioServerVersions pVersion)
        {
            // Works like CreateProjectSession but returns codes instead of throwing. It returns 0
            // on success, the gate's or the server's code on failure, and -1 for an unknown
            // storage location, in which case no session is set locally.
            LeaveSession(true);

            // Make sure that we are connected
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()},
                {"MN", pSessionName},
                {"MRA", pRestrictAttendees.ToString()},
                {"MEN", pSessionEmailNotifications.ToString()},
                {"MVER", (Int32)pVersion + String.Empty}
            };
            // Only Version1_0 sends the permission bits as MP. For other versions
            // pSessionPermissions is not sent at all.
            switch (pVersion)
            {
                case StudioServerVersions.Version1_0:
                    commandParams["MP"] = pSessionPermissions.ToString();
                    break;
            }

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "CM", "CMR", commandParams);
            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                // The socket login is ended before the error is returned, so the next operation
                // logs in again.
                LogoutFromSocketLayer(true);
                return errorCode;
            }

            string sessionID = CCommands.GetString(response, "MID", String.Empty);
            string sessionName = CCommands.GetString(response, "MN", String.Empty);
            int? sessionPermissions = CCommands.GetOptionalInt(response, "MP");
            string hostEmailAddress = CCommands.GetString(response, "AN", String.Empty);
            bool sessionRestrictAttendees = CCommands.GetBool(response, "MRA", false);
            bool sessionEmailNotifications = CCommands.GetBool(response, "MEN", false);
            string locationType = CCommands.GetString(response, "MLOC", String.Empty);
            int version = CCommands.GetInt(response, "MVER", (int)StudioServerVersions.Version1_0);
            DateTime sessionCreationDateTime = CCommands.GetDate(response, "TS");

            StorageLocationType locationTypeValue;
            switch (locationType.ToLower())
            {
                case "db":
                    locationTypeValue = StorageLocationType.StudioServerDB;
                    break;
                case "s3":
                    locationTypeValue = StorageLocationType.AmazonS3Cloud;
                    break;
                default:
                    return -1;
            }
            ActiveSession = new Session(sessionID, sessionName, sessionPermissions, hostEmailAddress, sessionRestrictAttendees,
                                        sessionEmailNotifications, true, locationTypeValue, version, sessionCreationDateTime); //We set isHost to true on purpose!!

            // Fire a JoinSessionEvent - NOTE: We must start the session via JoinSessionEvent
            Revu.Application.BeginInvoke(new Action(JoinSessionEvent_Callback));
            Revu.Application.BeginInvoke(new Action(OnAttendeeUpdate_Callback));
            Revu.Application.BeginInvoke(new Action(HandleAttendeeFollowDelegate));

            return 0;
        }

        public int JoinSession(string pSessionID, string pAttendeeName)
        {
            // Joins an existing session by ID. It returns 0, the gate's or the server's code, or
            // -1 for an unknown storage location.
            LeaveSession(true);

            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }
            // An empty attendee name falls back to the account's default name from the last socket
            // login.
            if (String.IsNullOrEmpty(pAttendeeName))
            {
                pAttendeeName = _defaultName;
            }

            Dictionary<string, string> commandParams = new Dictionary<string, string> {
                {"UT", _token.ToString()},
                {"MID", pSessionID},
                {"AN", pAttendeeName},
            };

            Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                "JM", "JMR", commandParams);
            int errorCode;
            string errorMsg;
            if (CCommands.IsError(response, out errorCode, out errorMsg))
            {
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    _lastError = CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    _lastError = errorMsg;
                }
                // 3001 is the one server error after which the socket login is kept.
                if (errorCode != 3001)
                {
                    LogoutFromSocketLayer(true);
                }
                return errorCode;
            }

            string sessionID = CCommands.GetString(response, "MID", String.Empty);
            string sessionName = CCommands.GetString(response, "MN", String.Empty);
            // MP is read as a plain int here, 0 when missing, whereas session creation keeps it
            // optional.
            int sessionPermissions = CCommands.GetInt(response, "MP", 0);
            string attendeeEmailAddress = CCommands.GetString(response, "AN", String.Empty);
            bool sessionRestrictAttendees = CCommands.GetBool(response, "MRA", false);
            bool sessionEmailNotifications = CCommands.GetBool(response, "MEN", false);
            // Host status comes from UIH in the response, while the creation paths always pass
            // true.
            bool sessionIsHost = CCommands.GetBool(response, "UIH", false);
            string locationType = CCommands.GetString(response, "MLOC", String.Empty);
            int version = CCommands.GetInt(response, "MVER", (int)StudioServerVersions.Version1_0);
            DateTime sessionCreationDateTime = CCommands.GetDate(response, "TS");

            StorageLocationType locationTypeValue;
            switch (locationType.ToLower())
            {
                case "db":
                    locationTypeValue = StorageLocationType.StudioServerDB;
                    break;
                case "s3":
                    locationTypeValue = StorageLocationType.AmazonS3Cloud;
                    break;
                default:
                    return -1;
            }
            ActiveSession = new Session(sessionID, sessionName, sessionPermissions, attendeeEmailAddress, sessionRestrictAttendees, 
                                        sessionEmailNotifications, sessionIsHost, locationTypeValue, version, sessionCreationDateTime);
            
            // Fire a JoinSessionEvent - NOTE: We must start the session via JoinSessionEvent
            Revu.Application.BeginInvoke(new Action(JoinSessionEvent_Callback));
            Revu.Application.BeginInvoke(new Action(OnAttendeeUpdate_Callback));
            Revu.Application.BeginInvoke(new Action(HandleAttendeeFollowDelegate));
            // A join also queues LoadedSessionEvent and the pending-attendee check; the creation
            // paths queue neither.
            Revu.Application.BeginInvoke(new Action(LoadedSessionEvent_Callback));

            // Used to pop the attendee access dialog
            Revu.Application.BeginInvoke(new Action<ISession>(Dialogs.DialogAttendeeAccess.CheckPending), ActiveSession);
            return 0;
        }

        private void JoinSessionEvent_Callback()
        {
            if (JoinSessionEvent != null)
            {
                JoinSessionEvent();
            }
        }
        private void LoadedSessionEvent_Callback()
        {
            // Raises both forms of the loaded notification, in the same order as the other paired
            // events.
            if (LoadedSessionEvent != null)
            {
                LoadedSessionEvent();
            }
            if (SessionLoadedEvent != null)
            {
                SessionLoadedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Leave Session
        /// </summary>
        /// <param name="pSendExitToServer">True to signal to the socket server that we are leaving the session</param>
        public void LeaveSession(bool pSendExitToServer)
        {
            // Acts only when a session is open. It saves and closes the session, signs out of the
            // EM servers, and then logs out of the socket layer.
            if (InSession)
            {
                // Read before the session is closed, so LeaveSessionEvent can still name the
                // project.
                string returnProjectID = ActiveSession.GetProjectID();
                try
                {

                    ActiveSession.SaveSessionInfoOnClose();
                    ActiveSession.Close();
                    // The setter also cancels the closed session's download.
                    ActiveSession = null;

                    SignOutEMServers();
                    LogoutFromSocketLayer(pSendExitToServer);
                }
                finally
                {
                    // Raised from the finally block, so listeners hear about the exit even when
                    // closing or signing out throws. The exception still propagates afterwards.
                    if (LeaveSessionEvent != null)
                    {
                        LeaveSessionEvent(returnProjectID);
                    }
                }
            }
        }

        /// <summary>
        /// Close Session
        /// </summary>
        private void CloseSession()
        {
            // Used after a connection loss. It sends neither EMSYNC nor LOSYNC; it only closes
            // locally and resets the token, user ID and UDP state.
            if (InSession)
            {
                // An empty project ID is always reported to LeaveSessionEvent from this path.
                string returnProjectID = String.Empty;
                try
                {
                    ActiveSession.SaveSessionInfoOnClose();
                    ActiveSession.Close();
                    ActiveSession = null;

                    Close(false);
                }
                finally
                {
                    // The reset happens in the finally block, so the login state is cleared even
                    // when closing throws.
                    _token = -1;
                    _userID = -1;
                    _udpOnLine = false;
                    if (LeaveSessionEvent != null)
                    {
                        LeaveSessionEvent(returnProjectID);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the project was actually unloaded. A project that refuses to
        /// Leave stays active and keeps detecting conflicts. A Leave that throws counts as left, so
        /// a broken project can always be dropped.
        /// </summary>
        public bool LeaveProject()
        {
            if (InProject)
            {
                bool leave = false;
                try
                {
                    leave = ActiveProject.Leave();
                }
                catch
                {
                    leave = true;
                }
                if (leave)
                {
                    ActiveProject.StopDetectingConflicts();
                    // Conflict detection stops first. The Unloading event is raised while
                    // ActiveProject still holds the project, and the Unloaded event after it has
                    // been cleared.
                    if (UnloadingActiveProjectEvent != null)
                    {
                        UnloadingActiveProjectEvent(ActiveProject);
                    }
                    ActiveProject = null;
                    if (UnloadedActiveProjectEvent != null)
                    {
                        UnloadedActiveProjectEvent();
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Chat
        public void Chat(string pMessage)
        {
            // The three chat forms differ only in what they hand ChatInternal: plain text, text
            // with markups, or text tied to a document ID.
            ChatInternal(CCommands.ChatTypeEnum.Chat, null, pMessage, null);
        }

        public void ChatMarkups(string pMessage, HashSet<Annotation> pMarkups)
        {
            ChatInternal(CCommands.ChatTypeEnum.Markup, null, pMessage, pMarkups);
        }

        public void ChatDocument(string pMessage, string pDocumentID)
        {
            ChatInternal(CCommands.ChatTypeEnum.Document, pDocumentID, pMessage, null);
        }

        private void ChatInternal(CCommands.ChatTypeEnum pChatType, string pDocumentID, string pMessage, HashSet<Annotation> pMarkups)
        {
            // Sends a chat message over TCP without waiting for a reply. When no document ID is
            // given, it works one out from the markups or from the active document, adds page and
            // 3D view positions for remote documents, and attaches session markup IDs. Failures
            // are reported, not thrown.
            try
            {
                // Make sure that we are connected
                int token;
                // If the gate has to log in again, SignInToSocketLayer leaves the session first,
                // InSession then fails, and nothing is sent.
                if (CanPerformAccountSocketOperation(out token) && InSession)
                {
                    ISessionDocument document = null;
                    string pagePos = null;
                    string viewPos = null;
                    if (pDocumentID == null)
                    {
                        Document pdfDocument = null;
                        // With markups, the document of the first markup is used. Markups from
                        // other documents still go through the ID lookup below against this
                        // document.
                        if (pMarkups != null && pMarkups.Count > 0)
                        {
                            Annotation annot = pMarkups.First();
                            pdfDocument = annot.Document;
                            // A local document contributes neither a document ID nor positions.
                            if (pdfDocument.IsRemote)
                            {
                                document = ActiveSession.FindDocument(pdfDocument);
                                if (document != null)
                                {
                                    pDocumentID = document.DocumentID.ToString();
                                    // Positions are added only when the document is found in the
                                    // session and has an open context.
                                    DocumentContext dc = Redline.Core.FindDocumentContext(pdfDocument);
                                    if (dc != null)
                                    {
                                        pagePos = dc.GetPagePosition().ToString();
                                        Annotation3D annotation3D = dc.ActiveAnnotation3D;
                                        if (annotation3D != null)
                                        {
                                            viewPos = annotation3D.Scene.RenderState.Get3DPosition();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            DocumentContext dc = Redline.Core.ActiveDocumentContext;
                            if (dc != null)
                            {
                                pdfDocument = dc.Document;
                                if (pdfDocument.IsRemote)
                                {
                                    document = ActiveSession.FindDocument(pdfDocument);
                                    if (document != null)
                                    {
                                        pDocumentID = document.DocumentID.ToString();
                                    }
                                    // Unlike the markup path, the page and 3D positions here are
                                    // sent even when the document is not part of the session.
                                    pagePos = dc.GetPagePosition().ToString();
                                    Annotation3D annotation3D = dc.ActiveAnnotation3D;
                                    if (annotation3D != null)
                                    {
                                        viewPos = annotation3D.Scene.RenderState.Get3DPosition();
                                    }
                                }
                            }
                        }
                    }

                    int[] markupIDs = null;
                    // IDs are collected only when markups were given and a session document was
                    // found. A caller that passes pDocumentID skips the lookup, so no ML is sent.
                    if (pMarkups != null && document != null)
                    {
                        markupIDs = new int[pMarkups.Count];
                        int index = 0;
                        foreach (Annotation annot in pMarkups)
                        {
                            AnnotationMarkup am = annot as AnnotationMarkup;
                            // A single annotation that is not an AnnotationMarkup drops the whole
                            // list, not just that entry.
                            if (am == null)
                            {
                                markupIDs = null;
                                break;
                            }
                            ISessionMarkup sessionMarkup = document.SessionMarkups.FindMarkup(am);
                            if (sessionMarkup != null)
                            {
                                markupIDs[index] = sessionMarkup.MarkupID;
                            }
                            else
                            {
                                // A markup unknown to the session keeps its slot with -1, so three
                                // markups whose second is unknown give 12, -1, 40.
                                markupIDs[index] = -1;
                            }
                            index++;
                        }
                    }

                    string chatMessage = pMessage ?? String.Empty;
                    // Long messages are cut to 1024 characters including the ellipsis. A
                    // 2000-character message keeps its first 1021 characters followed by three
                    // dots.
                    if (chatMessage.Length > 1024)
                    {
                        chatMessage = chatMessage.Substring(0, 1024 - 3);
                        chatMessage = chatMessage + "...";
                    }

                    Dictionary<string, string> commandParams = new Dictionary<string, string> {
                        {"UT", _token.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"CT", ((int)pChatType).ToString()},
                        {"CM", chatMessage}
                    };
                    // Optional keys are added only when they hold a value.
                    if (!String.IsNullOrEmpty(pDocumentID))
                    {
                        commandParams["DID"] = pDocumentID;
                    }
                    if (!String.IsNullOrEmpty(pagePos))
                    {
                        commandParams["PP"] = pagePos;
                    }
                    if (!String.IsNullOrEmpty(viewPos))
                    {
                        commandParams["DP"] = viewPos;
                    }
                    if (markupIDs != null)
                    {
                        CCommands.SetArray(commandParams, "ML", markupIDs);
                    }

                    // No reply is awaited for the chat command.
                    _socket.Send(_socket.Socket, "C", commandParams);
                }
            }
            catch (Exception e)
            {
                // Any failure, a socket error included, is reported and swallowed.
                PDFUtil.Report.Err(e);
            }
        }

        #endregion
        #region Attendee
        /// <summary>
        /// Send point data using the document context to get the current pointer position.
        /// </summary>
        /// <param name="pDocumentContext">The DocumentContext that is currently the user active</param>
        /// <param name="pIsUdp">True to send over UDP, false to send over TCP</param>
        private void SendUDPPoint(DocumentContext pDocumentContext, bool pIsUdp)
        {
            // Each guard returns silently: no socket login, no session, no context, a local
            // document, a document outside the session, or no canvas.
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return;
            }
            if (!InSession)
            {
                return;
            }
            if (pDocumentContext == null)
            {
                return;
            }
            Document pdfDocument = pDocumentContext.Document;
            if (!pdfDocument.IsRemote)
            {
                return;
            }
            if (!ActiveSession.IsDocumentPartOfSession(pdfDocument))
            {
                return;
            }
            DocumentCanvas canvas = pDocumentContext.DocumentCanvas;
            if (canvas == null)
            {
                return;
            }
            // The document is identified by its remote ID, not by a session document ID.
            string pdfDocumentID = pdfDocument.RemoteDocument.RemoteID;
            DocumentContext.PagePosition pagePosition = pDocumentContext.GetPagePosition();
            string pagePosition_Serialized = pagePosition.ToString();
            // Can only get the "true" mouse position off a Control. DocumentCanvas 
            // will always return null from MouseEventArgs.
            Control control = pDocumentContext.DocumentCanvas;
            // The screen cursor position is mapped to canvas client coordinates first, then to PDF
            // space.
            Point pointCursor = control.PointToClient(Cursor.Position);
            // CURP is later sent as X|Y, so a cursor at (120, 45) in PDF space goes out as 120|45.
            Point cursorPdfPos = canvas.ScreenToPDF(pointCursor.ToBB()).ToGDI();
            string threeDPosition = null;
            Annotation3D annotation3D = pDocumentContext.ActiveAnnotation3D;
            // DP stays null unless a 3D annotation is active, and the key is sent either way.
            if (annotation3D != null)
            {
                threeDPosition = annotation3D.Scene.RenderState.Get3DPosition();
            }
            // Both branches send the same RP parameters. UDP sends to the socket's remote end
            // point, while TCP sends over the connected socket.
            if (pIsUdp)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"DID", pdfDocumentID},
                    {"PP", pagePosition_Serialized},
                    {"DP", threeDPosition},
                    {"CURP", cursorPdfPos.X + "|" + cursorPdfPos.Y}
                };
                _socket.SendUdp(_socket.RemoteEndPoint, "RP", commandParams);
            }
            else
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"DID", pdfDocumentID},
                    {"PP", pagePosition_Serialized},
                    {"DP", threeDPosition},
                    {"CURP", cursorPdfPos.X + "|" + cursorPdfPos.Y}
                };
                _socket.Send(_socket.Socket, "RP", commandParams);
            }
            // Records what was sent last.
            _udpPollDocumentID = pdfDocumentID;
            _udpPollPagePos = pagePosition_Serialized;
            _udpPollCursorPos = cursorPdfPos;
        }

        public int SetFollowee(int pFollowee, out int pActualFollowee)
        {
            // Asks the server to change whom this user follows. pActualFollowee receives the FID
            // from the answer, or -1 when it is missing. Outside a session nothing is sent and 0
            // is returned with pActualFollowee still -1.
            pActualFollowee = -1;
            // Make sure that we are connected
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            if (InSession)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"FID", pFollowee.ToString()}
                };

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "SF", "SFR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        _lastError = errorMsg;
                    }
                    return errorCode;
                }
                pActualFollowee = CCommands.GetInt(response, "FID", -1);
            }
            return 0;            
        }

        public void FollowMe()
        {
            // Make sure that we are connected
            int error;
            if (CanPerformAccountSocketOperation(out error))
            {
                // Only the host sends SFM, and no reply is awaited; the follow-request message is
                // shown right after sending.
                if (InSession && ActiveSession.HostOfSession)
                {
                    Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID}
                };

                    _socket.Send(_socket.Socket, "SFM", commandParams);
                    Redline.Core.DoMessage(Properties.Resources.StrStudioFollowRequestMessage);
                }
            }
        }
        #endregion
        #region Documents

        public void RefreshDocuments()
        {
            // Make sure that we are connected
            int error;
            if (CanPerformAccountSocketOperation(out error))
            {
                // Sends RD for the active session. SendDocumentRefresh sends the same command for
                // any session ID and does not require a session.
                if (InSession)
                {
                    Dictionary<string, string> commandParams = new Dictionary<string, string> {
                        {"UT", _token.ToString()},
                        {"MID", ActiveSession.SessionID}
                    };

                    _socket.Send(_socket.Socket, "RD", commandParams);
                }
            }
        }

        public void SendDocumentRefresh(string pSessionID)
        {
            // Make sure that we are connected
            int error;
            if (CanPerformAccountSocketOperation(out error))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", pSessionID}
                };

                _socket.Send(_socket.Socket, "RD", commandParams);
            }
        }

        public void CloseCurrentDocument()
        {
            // Make sure that we are connected
            int error;
            if (CanPerformAccountSocketOperation(out error))
            {
                if (InSession)
                {
                    // Sends the same RP command as SendUDPPoint, over TCP, but with every position
                    // field empty.
                    Dictionary<string, string> commandParams = new Dictionary<string, string> {
                        {"UT", _token.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"DID", String.Empty},
                        {"PP", String.Empty},
                        {"DP", String.Empty},
                        {"CURP", String.Empty}
                    };

                    _socket.Send(_socket.Socket, "RP", commandParams);
                }
            }
        }
        #endregion
        #region Attendees
        /// <summary>
        /// Invite attendees that are not part of the session
        /// </summary>
        /// <param name="pEmails">The email addresses to invite</param>
        /// <param name="pMessage">The message to include in the email invite</param>
        /// <returns>Failure Code</returns>
        public int Invite(List<string> pEmails, string pMessage)
        {
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            // Only the host sends anything. Outside a session, or as a non-host, 0 is returned
            // without a request.
            if (InSession && ActiveSession.HostOfSession)
            {
                // Addresses are joined with semicolons, with none after the last one, so three
                // addresses a, b and c become a;b;c. An empty list sends an empty EML.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < pEmails.Count; i++)
                {
                    sb.Append(pEmails[i]);
                    if (i < pEmails.Count - 1)
                    {
                        sb.Append(';');
                    }
                }
                string email = sb.ToString();

                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"EML", email},
                    {"M", pMessage}
                };

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "I", "IR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        _lastError = errorMsg;
                    }
                    return errorCode;
                }
            }

            return 0;
        }

        public void UpdateAttendeeAccess(string pEmail, int pAccess)
        {
            // Both public overloads discard the result, so a failure shows only through LastError.
            UpdateAttendeeAccess(pEmail, -1, pAccess);
        }

        public void UpdateAttendeeAccess(int pUserID, int pAccess)
        {
            UpdateAttendeeAccess(null, pUserID, pAccess);
        }

        private int UpdateAttendeeAccess(string pEmail, int pUserID, int pAccess)
        {
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return error;
            }

            // Only the host sends anything. The email wins when given; otherwise the user ID is
            // sent when it is 0 or above. With neither, only AA is sent.
            if (InSession && ActiveSession.HostOfSession)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"AA", pAccess.ToString()}
                };
                if (!String.IsNullOrEmpty(pEmail))
                {
                    commandParams["EM"] = pEmail;
                }
                else if (pUserID >= 0)
                {
                    commandParams["UI"] = pUserID.ToString();
                }

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "UAA", "UAAR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        _lastError = errorMsg;
                    }
                    return errorCode;
                }
            }

            return 0;
        }

        public int SetStatusMessage(string pStatus)
        {
            int error;
            // Sends the status only when it differs from the current one, ignoring case. After the
            // server accepts it, the shared status cache is updated.
            if (CanPerformAccountSocketOperation(out error))
            {
                // Outside a session there is no attendee whose status could be set.
                ISessionAttendee selfAttendee = ActiveSession?.ActiveAttendee;
                if (selfAttendee == null)
                {
                    // Shouldn't happen this late
                    return 0;
                }
                if (String.IsNullOrEmpty(pStatus) && String.IsNullOrEmpty(selfAttendee.StatusMessage))
                {
                    // Don't bother sending "" when already ""
                    return 0;
                }

                // Away and away compare equal here, so changing only the case sends nothing.
                if (InSession && String.Compare(pStatus, selfAttendee.StatusMessage,
                    StringComparison.OrdinalIgnoreCase) != 0)
                {
                    Dictionary<string, string> commandParams = new Dictionary<string, string> {
                        {"UT", _token.ToString()},
                        {"MID", ActiveSession.SessionID},
                        {"AS", pStatus}
                    };

                    Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                        "SAS", "SASR", 
                        commandParams);
                    int errorCode;
                    string errorMsg;
                    if (CCommands.IsError(response, out errorCode, out errorMsg))
                    {
                        if (CErrorCodes.IsValidErrorCode(errorCode))
                        {
                            _lastError = CErrorCodes.Lookup(errorCode);
                        }
                        else
                        {
                            _lastError = errorMsg;
                        }
                        return errorCode;
                    }
                    // The cache changes only on success.
                    SessionAttendee.UpdateSessionStatusCache(pStatus);
                }
            }
            return 0;
        }
        #endregion
        #region Session Administration

        /// <summary>
        /// This method allows admin users to change restriction to attendee ability to join the session
        /// </summary>
        /// <param name="pRestrictAttendees">Set to true if restricting attendees from joining</param>
        public void UpdateSession(bool pRestrictAttendees)
        {
            // Make sure that we are connected
            int error;
            // Failures return silently and leave their text in LastError.
            if (!CanPerformAccountSocketOperation(out error))
            {
                return;
            }

            if (InSession && ActiveSession.HostOfSession)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"MRA", pRestrictAttendees.ToString()}
                };

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "UM", "UMR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        _lastError = errorMsg;
                    }
                    return;
                }

                // The local flag changes only after the server has accepted the update.
                ActiveSession.RestrictAttendees = pRestrictAttendees;
            }
        }

        public void UpdateSession(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications)
        {
            // Make sure that we are connected
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return;
            }

            if (InSession && ActiveSession.HostOfSession)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"MN", pSessionName},
                    {"MRA", pRestrictAttendees.ToString()},
                    {"MEN", pEmailNotifications.ToString()}
                };
                // MP is sent only for Version1_0 sessions.
                if (ActiveSession.Version == StudioServerVersions.Version1_0)
                {
                    commandParams["MP"] = pPermissions.ToString();
                }

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "UM", "UMR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        _lastError = errorMsg;
                    }
                    return;
                }

                ActiveSession.SessionName = pSessionName;
                // Version1_0 stores the given permissions, and Version2_0 reloads privileges
                // instead. Any other version changes neither.
                switch (ActiveSession.Version)
                {
                    case StudioServerVersions.Version1_0:
                        ActiveSession.Permissions = pPermissions;
                        break;
                    case StudioServerVersions.Version2_0:
                        ActiveSession.RefreshSessionPrivileges();
                        break;
                }
                ActiveSession.RestrictAttendees = pRestrictAttendees;
                ActiveSession.EmailNotification = pEmailNotifications;
            }
        }

        public void FinalizeSession()
        {
            // Make sure that we are connected
            int error;
            if (!CanPerformAccountSocketOperation(out error))
            {
                return;
            }

            // Only the host sends FM, and the call waits for FMR. Nothing changes locally on
            // success; an error only sets LastError.
            if (InSession && ActiveSession.HostOfSession)
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string> {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID}
                };

                Dictionary<string, string> response = _socket.SendWaitForResponse(_socket.Socket,
                    "FM", "FMR", commandParams);
                int errorCode;
                string errorMsg;
                if (CCommands.IsError(response, out errorCode, out errorMsg))
                {
                    if (CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        _lastError = CErrorCodes.Lookup(errorCode);
                        return;
                    }
                    else
                    {
                        _lastError = errorMsg;
                        return;
                    }
                }
            }
        }
        #endregion
        #region Design

        public void NotifyMarkup(CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID,
            int pPageNumber, int pMarkupSize, string pCRC, string pType, int pResCount, double pSortKey)
        {
            // A convenience form for the active session. It converts the enum by its number and
            // needs a non-null ActiveSession.
            NotifyMarkup((Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum)(int)pNotifyType, pMarkupID, pDocumentID, pPageNumber,
                pMarkupSize, pCRC, pType, pResCount, pSortKey, ActiveSession.SessionID);
        }

        /// <summary>
        /// Sends the notification for the session named, so a markup queued in one session is not
        /// announced in the session joined after it. The type goes out as its number, which both
        /// forms of the enum share.
        /// </summary>
        public void NotifyMarkup(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID,
            int pPageNumber, int pMarkupSize, string pCRC, string pType, int pResCount, double pSortKey, string pSessionID)
        {
            int token;
            // Sent with Send, so no reply is awaited. The sort key is formatted with PDFUtil.NFI.
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", pSessionID},
                    {"MNT", ((int)pNotifyType).ToString()},
                    {"MKID", pMarkupID.ToString()},
                    {"DID", pDocumentID.ToString()},
                    {"PN", pPageNumber.ToString()},
                    {"MS", pMarkupSize.ToString()},
                    {"CRC", pCRC},
                    {"MT", pType},
                    {"MRC", pResCount.ToString()},
                    {"MSK", pSortKey.ToString(PDFUtil.NFI)}
                };
                _socket.Send(_socket.Socket, "NM", commandParams);
            }
        }

        public void NotifyMarkupOrderUpdate(int pDocumentID, int pPageIndex, Dictionary<int, double> pOrderCache)
        {
            int token;
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"DID", pDocumentID.ToString()},
                    {"PN", pPageIndex.ToString()}
                };
                // The page's sort keys are packed as MOC by CCommands.SetDictionary, and the
                // command uses the active session.
                CCommands.SetDictionary(commandParams, "MOC", pOrderCache);
                _socket.Send(_socket.Socket, "NMOU", commandParams);
            }
        }

        public void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData)
        {
            // The first overload uses the active session, and the second the session ID it is
            // given.
            NotifyPopupUpdate(pDocumentID, pMarkupID, pPageIndex, pPopupData, ActiveSession.SessionID);
        }

        public void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData, string pSessionID)
        {
            int token;
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", pSessionID},
                    {"DID", pDocumentID.ToString()},
                    {"MKID", pMarkupID.ToString()},
                    {"PN", pPageIndex.ToString()},
                    {"POP", pPopupData}
                };
                _socket.Send(_socket.Socket, "NP", commandParams);
            }
        }

        /// <summary>
        /// Notify that a document's tags have changed and force an update
        /// </summary>
        /// <param name="pDocumentID">The remote document ID</param>
        public void NotifySequences(int pDocumentID)
        {
            int token;
            // Sends NS with the document ID for the active session, without waiting for a reply.
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>{
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"DID", pDocumentID.ToString()}
                };
                _socket.Send(_socket.Socket, "NS", commandParams);
            }
        }

        public void Notify3DView(On3DViewNotifyEventArgs pArgs)
        {
            int token;
            // The session ID, user ID and view values come from the event arguments, not from
            // ActiveSession.
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"UI", pArgs.UserID.ToString()},
                    {"MID", pArgs.SessionID},
                    {"DID", pArgs.DocumentID.ToString()},
                    {"PN", pArgs.PageIndex.ToString()},
                    {"AID", pArgs.AnnotationID.ToString()},
                    {"3DVID", pArgs.ViewID.ToString()},
                    {"SIZE", pArgs.Size.ToString()}
                };
                _socket.Send(_socket.Socket, "N3DV", commandParams);
            }
        }

        public void NotifyView3DUpdate2D(Updated2DContextIn3DViewEventArgs pArgs)
        {
            int token;
            // Follows the same pattern as Notify3DView, adding the 2D cross-reference, the
            // positions and Show2DMode.
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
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
                _socket.Send(_socket.Socket, "NV3DU2D", commandParams);
            }
        }

        public void NotifyMarkupBatchBegin(int pDocumentID)
        {
            // Begin and End differ only in the MNBT type that RaiseMarkupBatch sends.
            RaiseMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum.Begin, pDocumentID);
        }

        public void NotifyMarkupBatchEnd(int pDocumentID, bool pCancelled)
        {
            RaiseMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum.End, pDocumentID);
        }
        #endregion

        #region Studio Sync Events
        private void RaiseMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum pNotifyType, int pDocumentID)
        {
            int token;
            // Needs an active session for its ID, and sends without waiting for a reply.
            if (CanPerformAccountSocketOperation(out token))
            {
                Dictionary<string, string> commandParams = new Dictionary<string, string>
                {
                    {"UT", _token.ToString()},
                    {"MID", ActiveSession.SessionID},
                    {"MNBT", ((int)pNotifyType).ToString()},
                    {"DID", pDocumentID.ToString()}
                };
                _socket.Send(_socket.Socket, "NMB", commandParams);
            }
        }
        #endregion
        #region Studio Command Handlers
        /// <summary>
        /// Chat commands are not moved to the UI thread, so both chat events run on whatever thread
        /// delivers the command.
        /// </summary>
        private void Udp_Response_ChatEvent(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            if (!InSession)
            {
                return;
            }
            // Missing fields fall back to defaults: type 0, user and message IDs -1, and empty
            // strings. ML becomes the list of markup IDs.
            CCommands.ChatTypeEnum chatMessageType = (CCommands.ChatTypeEnum)CCommands.GetInt(pParameters, "CT", 0);
            DateTime dt = CCommands.GetDate(pParameters, "TS");
            int userID = CCommands.GetInt(pParameters, "UI", -1);
            int chatMessageID = CCommands.GetInt(pParameters, "CID", -1);
            string message = CCommands.GetString(pParameters, "CM", string.Empty);
            string documentID = CCommands.GetString(pParameters, "DID", string.Empty);
            string pagePositionData = CCommands.GetString(pParameters, "PP", string.Empty);
            string threeDPositionData = CCommands.GetString(pParameters, "DP", string.Empty);
            int[] markupIDs = CCommands.GetArrayInt(pParameters, "ML");

            if (ChatEvent != null)
            {
                ChatEvent(new StudioEventArgs.ChatEventArgs(chatMessageType, dt, userID, chatMessageID, message, documentID, 
                                                            pagePositionData, threeDPositionData, markupIDs));
            }
            if (ChatReceivedEvent != null)
            {
                // Only the EventHandler form carries IT.
                ChatReceivedEvent(this, new Mirilix.Windows.Tabs.Studio.ChatReceivedEventArgs((Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum)chatMessageType, dt, userID, chatMessageID, message, documentID,
                                                            pagePositionData, threeDPositionData, markupIDs, CCommands.GetString(pParameters, "IT", string.Empty)));
            }
        }

        private void Socket_AttendeeUpdated(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            // This pattern is shared by the socket handlers below. Off the UI thread, the handler
            // queues itself with the same arguments on that thread and returns. On the UI thread,
            // it drops the command when no session is open.
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AttendeeUpdated), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            // Queued again instead of raised inline, so the attendee callbacks run after any work
            // already queued, such as the join callbacks.
            Revu.Application.BeginInvoke(new Action(OnAttendeeUpdate_Callback));
        }

        private void OnAttendeeUpdate_Callback()
        {
            if (OnAttendeeUpdate != null)
            {
                OnAttendeeUpdate();
            }
            if (AttendeeUpdatedEvent != null)
            {
                AttendeeUpdatedEvent(this, EventArgs.Empty);
            }
        }

        private void Socket_DocumentUpdated(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_DocumentUpdated), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            if (OnDocumentUpdate != null)
            {
                OnDocumentUpdate();
            }
            if (DocumentUpdatedEvent != null)
            {
                DocumentUpdatedEvent(this, EventArgs.Empty);
            }
        }

        private void Socket_MaximumUpdate(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_MaximumUpdate), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            string sessionName = CCommands.GetString(pParameters, "MN", string.Empty);
            int sessionPermissions = CCommands.GetInt(pParameters, "MP", 0);
            // MRA defaults to true when missing, unlike the false default in the session
            // responses.
            bool sessionRestrictAttendees = CCommands.GetBool(pParameters, "MRA", true);
            bool sessionEmailNotifications = CCommands.GetBool(pParameters, "MEN", false);

            if (SessionUpdateEvent != null)
            {
                SessionUpdateEvent(new StudioEventArgs.SessionUpdateEventArgs(sessionName, sessionPermissions, 
                    sessionRestrictAttendees, sessionEmailNotifications));
            }
            if (SessionUpdatedEvent != null)
            {
                SessionUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.SessionUpdatedEventArgs(sessionName, sessionPermissions,
                    sessionRestrictAttendees, sessionEmailNotifications));
            }
        }

        private void Socket_AttendeePendingUpdate(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AttendeePendingUpdate), new object[] { pSender, pParameters });
                return;
            }
            // No session check here, so pending-attendee notices are raised even outside a
            // session.
            if (OnAttendeePending != null)
            {
                OnAttendeePending();
            }
            if (PendingCheckRequestedEvent != null)
            {
                PendingCheckRequestedEvent(this, EventArgs.Empty);
            }
        }

        private void Socket_AttendeeAccessChanged(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AttendeeAccessChanged), new object[] { pSender, pParameters });
                return;
            }
            // Raised without a session check, and with the session ID taken from the command.
            string sessionID = CCommands.GetString(pParameters, "MID", string.Empty);
            int attendeeAccessLevel = CCommands.GetInt(pParameters, "AA", 0);
            if (OnAttendeeAccessChanged != null)
            {
                OnAttendeeAccessChanged(sessionID, attendeeAccessLevel);
            }
        }

        private void Socket_AttendeePositionUpdate(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AttendeePositionUpdate), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            // Stored so HandleAttendeeFollowDelegate can replay this position later, after a
            // session is created or joined.
            _requestFollowParams = pParameters;
            HandleAttendeeFollowDelegate();
        }
        private void HandleAttendeeFollowDelegate()
        {
            // Works on the last stored TCP EAPU parameters. It does nothing until one has arrived,
            // or when nobody is listening.
            var pParameters = _requestFollowParams;
            if ((AttendeePositionUpdateEvent != null || PositionUpdatedEvent != null) && pParameters != null)
            {
                int userID = CCommands.GetInt(pParameters, "UI", -1);
                string documentID = CCommands.GetString(pParameters, "DID", string.Empty);
                string pagePositionData = CCommands.GetString(pParameters, "PP", string.Empty);
                string threeDPositionData = CCommands.GetString(pParameters, "DP", string.Empty);
                string cursorPosition = CCommands.GetString(pParameters, "CURP", string.Empty);
                if (AttendeePositionUpdateEvent != null)
                {
                    AttendeePositionUpdateEvent(new StudioEventArgs.AttendeePositionUpdateEventArgs(userID, documentID, pagePositionData, threeDPositionData, cursorPosition));
                }
                if (PositionUpdatedEvent != null)
                {
                    PositionUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs(userID, documentID, pagePositionData, threeDPositionData, cursorPosition));
                }
            }
        }

        private void Udp_Response_AttendeePosition(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // NOTE: We are on the UdpReceive Thread right now. We need to get to the main thread.
            // Handle the command on the main thread
            Control udpControl = Revu.Application;
            // UDP position updates are raised but not stored, so only TCP updates are ever
            // replayed.
            if (udpControl.InvokeRequired)
            {
                udpControl.BeginInvoke(new HandlerUdpCommand(Udp_Response_AttendeePosition), new Object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            int userID = CCommands.GetInt(pParameters, "UI", -1);
            string documentID = CCommands.GetString(pParameters, "DID", string.Empty);
            string pagePositionData = CCommands.GetString(pParameters, "PP", string.Empty);
            string threeDPositionData = CCommands.GetString(pParameters, "DP", string.Empty);
            string cursorPosition = CCommands.GetString(pParameters, "CURP", string.Empty);

            if (AttendeePositionUpdateEvent != null)
            {
                AttendeePositionUpdateEvent(new StudioEventArgs.AttendeePositionUpdateEventArgs(userID, documentID,
                                    pagePositionData, threeDPositionData, cursorPosition));
            }
            if (PositionUpdatedEvent != null)
            {
                PositionUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs(userID, documentID,
                                    pagePositionData, threeDPositionData, cursorPosition));
            }
        }

        private void Socket_FolloweeAttendeeUpdated(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_FolloweeAttendeeUpdated), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            int userID = CCommands.GetInt(pParameters, "UI", -1);
            int followeeID = CCommands.GetInt(pParameters, "FID", -1);

            if (OnFolloweeUpdate != null)
            {
                OnFolloweeUpdate(userID, followeeID);
            }
            if (FolloweeUpdatedEvent != null)
            {
                FolloweeUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.FolloweeUpdatedEventArgs(userID, followeeID));
            }
            // Starts or stops the cursor timer to match the new follow state.
            TickTimerEchoUserActivity();
        }

        private void Socket_AttendeeBoot(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AttendeeBoot), new object[] { pSender, pParameters });
                return;
            }

            // Read before LeaveSession. Boot types other than Finalize and DuplicateLogin leave
            // the session without a message.
            CCommands.AttendeeBootTypeEnum attendeeBootType = (CCommands.AttendeeBootTypeEnum)CCommands.GetInt(pParameters, "ABT", 0);
            LeaveSession(true);

            if (OnAttendeeBoot != null)
            {
                OnAttendeeBoot();
            }

            switch (attendeeBootType)
            {
                case CCommands.AttendeeBootTypeEnum.Finalize:
                    Redline.Core.DoMessage(Properties.Resources.StrSessionHostHasFinalized);
                    break;
                case CCommands.AttendeeBootTypeEnum.DuplicateLogin:
                    Redline.Core.DoMessage(Properties.Resources.StrStudioDuplicateLoginMessage);
                    break;
            }
        }

        private void Socket_MaintenanceBoot(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_MaintenanceBoot), new object[] { pSender, pParameters });
                return;
            }

            // Shutdown anything we are involved with. We are going to need to restart.
            bool bStudioSessionDisconnectedForMaintenance = false;
            // Each disconnect is noted, so the maintenance message appears only when something was
            // actually closed. OnAttendeeBoot is raised either way.
            bool bStudioProjectDisconnectedForMaintenance = false;
            if (InSession)
            {
                bStudioSessionDisconnectedForMaintenance = true;
                LeaveSession(true);

            }
            if (InProject)
            {
                bStudioProjectDisconnectedForMaintenance = true;
                LeaveProject();
            }

            if (bStudioSessionDisconnectedForMaintenance || bStudioProjectDisconnectedForMaintenance)
            {
                Redline.Core.DoMessage(Properties.Resources.StrStudioShutdownForMaintenance);
            }

            if (OnAttendeeBoot != null)
            {
                OnAttendeeBoot();
            }
        }

        private void Socket_AdministratorMessage(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Socket_AdministratorMessage), new object[] { pSender, pParameters });
                return;
            }

            // The associated message should be popped up to the user
            string message = CCommands.GetString(pParameters, "CM", string.Empty);

            // Empty messages are ignored.
            if (!string.IsNullOrEmpty(message))
            {
                // While the dialog is open, ShowDialog runs a nested message loop. A second
                // message queued meanwhile reaches this branch and replaces the text.
                if (_studioServerMessageModal != null)
                {
                    _studioServerMessageModal.Statement = message;
                }
                else
                {
                    _studioServerMessageModal = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, message);
                    _studioServerMessageModal.Text = BrandManager.CompanyNameShort + " " + Properties.Resources.StrStudio;
                    // Blocks until the dialog is closed. The field is cleared afterwards, so the
                    // next message opens a new dialog.
                    _studioServerMessageModal.ShowDialog(Revu.Application);
                    _studioServerMessageModal = null;
                }
            }
        }

        private void Broadcast_MarkupNotify(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Broadcast_MarkupNotify), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            // Missing values default to -1 for the IDs, page and size, to 0 for the type and
            // resource count, and to -1 for MSK.
            CCommands.MarkupNotifyTypeEnum notifyType = (CCommands.MarkupNotifyTypeEnum)CCommands.GetInt(pParameters, "MNT", 0);
            int markupID = CCommands.GetInt(pParameters, "MKID", -1);
            int documentID = CCommands.GetInt(pParameters, "DID", -1);
            int pageNumber = CCommands.GetInt(pParameters, "PN", -1);
            int markupSize = CCommands.GetInt(pParameters, "MS", -1);
            string crc = CCommands.GetString(pParameters, "CRC", string.Empty);
            string modTimeString = CCommands.GetString(pParameters, "MOD", string.Empty);
            DateTime modDate = DateTime.MinValue;
            long modDateTicks;
            // MOD is read as DateTime ticks. Text that does not parse as a long leaves
            // DateTime.MinValue.
            if (Int64.TryParse(modTimeString, out modDateTicks))
            {
                modDate = new DateTime(modDateTicks);
            }
            int userID = CCommands.GetInt(pParameters, "UI", -1);
            string markupType = CCommands.GetString(pParameters, "MT", string.Empty);
            int markupResCount = CCommands.GetInt(pParameters, "MRC", 0);

            double newSortKey = CCommands.GetDouble(pParameters, "MSK", -1);

            if (MarkupNotificationEvent != null)
            {
                MarkupNotificationEvent(new StudioEventArgs.MarkupNotificationEventArgs(notifyType, markupID, documentID,
                    pageNumber, markupSize, crc, modDate, userID, markupType, markupResCount, newSortKey));
            }
            if (MarkupUpdatedEvent != null)
            {
                MarkupUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.MarkupUpdatedEventArgs((Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum)notifyType, markupID, documentID,
                    pageNumber, markupSize, crc, modDate, userID, markupType, markupResCount, newSortKey));
            }
        }

        private void Udp_MarkupBatch(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Udp_MarkupBatch), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            // A missing MNBT gives type 0, and missing IDs give -1.
            CCommands.MarkupNotifyBatchTypeEnum notifyType = (CCommands.MarkupNotifyBatchTypeEnum)CCommands.GetInt(pParameters, "MNBT", 0);
            int documentID = CCommands.GetInt(pParameters, "DID", -1);
            int userID = CCommands.GetInt(pParameters, "UI", -1);

            if (MarkupBatchNotificationEvent != null)
            {
                MarkupBatchNotificationEvent(new StudioEventArgs.MarkupBatchNotificationEventArgs(notifyType, documentID, userID));
            }
            if (MarkupBatchedEvent != null)
            {
                MarkupBatchedEvent(this, new Mirilix.Windows.Tabs.Studio.MarkupBatchedEventArgs((Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum)notifyType, documentID, userID));
            }
        }

        private void Udp_MarkupNotifyOrderUpdate(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Udp_MarkupNotifyOrderUpdate), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            int documentID = CCommands.GetInt(pParameters, "DID", -1);
            int pageNumber = CCommands.GetInt(pParameters, "PN", -1);
            // MOC is unpacked into the same int-to-double pairs that NotifyMarkupOrderUpdate
            // sends.
            Dictionary<int, double> updates = CCommands.GetDictionaryIntDouble(pParameters, "MOC");

            if (MarkupOrderUpdateNotificationEvent != null)
            {
                MarkupOrderUpdateNotificationEvent(new StudioEventArgs.MarkupOrderUpdateNotificationEventArgs(documentID, pageNumber, updates));
            }
            if (MarkupOrderUpdatedEvent != null)
            {
                MarkupOrderUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.MarkupOrderUpdatedEventArgs(documentID, pageNumber, updates));
            }
        }

        private void Udp_MarkupNotifyPopupUpdate(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Udp_MarkupNotifyPopupUpdate), new object[] { pSender, pParameters });
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            int documentID = CCommands.GetInt(pParameters, "DID", -1);
            int markupID = CCommands.GetInt(pParameters, "MKID", -1);
            int userID = CCommands.GetInt(pParameters, "UI", -1);
            int pageNumber = CCommands.GetInt(pParameters, "PN", -1);
            // POP defaults to null rather than to an empty string.
            string popupData = CCommands.GetString(pParameters, "POP", null);

            if (PopupUpdateNotificationEvent != null)
            {
                PopupUpdateNotificationEvent(new StudioEventArgs.PopupUpdateNotificationEventArgs(documentID, markupID,
                                                userID, pageNumber, popupData));
            }
            if (PopupUpdatedEvent != null)
            {
                PopupUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.PopupUpdatedEventArgs(documentID, markupID,
                                                userID, pageNumber, popupData));
            }
        }

        private void Broadcast_SequencesNotify(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                // The arguments go through params instead of an explicit array, with the same
                // effect as the other handlers.
                control.BeginInvoke(new HandlerCommand(Broadcast_SequencesNotify), pSender, pParameters);
                return;
            }

            // Ignore events if we are not in a session
            if (!InSession)
            {
                return;
            }

            int documentID = CCommands.GetInt(pParameters, "DID", -1);

            if (OnSequencesNotify != null)
            {
                OnSequencesNotify(documentID);
            }
            if (SequencesUpdatedEvent != null)
            {
                SequencesUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.SequencesUpdatedEventArgs(documentID));
            }
        }

        private void Udp_RequestFollow(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control control = Revu.Application;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new HandlerCommand(Udp_RequestFollow), new object[] { pSender, pParameters });
                return;
            }

            if (!InSession)
            {
                return;
            }

            int userID = CCommands.GetInt(pParameters, "UI", -1);

			// Raised only inside a session, with -1 when UI is missing.
			if(OnFollowRequest != null)
				OnFollowRequest(userID);
            if (FollowRequestedEvent != null)
            {
                FollowRequestedEvent(this, new Mirilix.Windows.Tabs.Studio.FollowRequestedEventArgs(userID));
            }
        }
        private void Udp_Response_Notify3DView(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            // Handle the command on the main thread
            Control udpControl = Revu.Application;
            if (udpControl.InvokeRequired)
            {
                udpControl.BeginInvoke(new HandlerCommand(Udp_Response_Notify3DView), new Object[] { pSender, pParameters });
                return;
            }
            if (!InSession)
            {
                return;
            }
            // The sender's session ID is passed on as received; it is not compared with the active
            // session.
            int userID = CCommands.GetInt(pParameters, "UI", -1);
            string sessionID = CCommands.GetString(pParameters, "MID", string.Empty);

            int remoteDocumentID = CCommands.GetInt(pParameters, "DID", -1);
            int pageIndex = CCommands.GetInt(pParameters, "PN", -1);
            int annotationID = CCommands.GetInt(pParameters, "AID", -1);
            int view3DID = CCommands.GetInt(pParameters, "3DVID", -1);
            int zoomSize = CCommands.GetInt(pParameters, "SIZE", -1);

            if (On3DViewNotify != null)
            {
                On3DViewNotify(new On3DViewNotifyEventArgs(userID, sessionID, remoteDocumentID, pageIndex, annotationID, view3DID, zoomSize));
            }
            if (ThreeDViewUpdatedEvent != null)
            {
                ThreeDViewUpdatedEvent(this, new Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs(userID, sessionID, remoteDocumentID, pageIndex, annotationID, view3DID, zoomSize));
            }
        }
        private void Udp_Response_View3DUpdate2D(EndPoint pSender, Dictionary<string, string> pParameters)
        {
            Control udpControl = Revu.Application;
            if (udpControl.InvokeRequired)
            {
                udpControl.BeginInvoke(new HandlerCommand(Udp_Response_View3DUpdate2D), new Object[] { pSender, pParameters });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int userID = CCommands.GetInt(pParameters, "UI", -1);
            string sessionID = CCommands.GetString(pParameters, "MID", string.Empty);
            int remoteDocumentID = CCommands.GetInt(pParameters, "DID", -1);
            int pageIndex = CCommands.GetInt(pParameters, "PN", -1);
            int annotationID = CCommands.GetInt(pParameters, "AID", -1);
            int view2DXRefID = CCommands.GetInt(pParameters, "XREFID", -1);
            int view3DID = CCommands.GetInt(pParameters, "3DVID", -1);
            string pagePositionData = CCommands.GetString(pParameters, "PP", string.Empty);
            string threeDPositionData = CCommands.GetString(pParameters, "DP", string.Empty);
            string cursorPosition = CCommands.GetString(pParameters, "CURP", string.Empty);
            // S2DMM defaults to false. All other fields follow the same defaults as the 3D view
            // handler.
            bool show2DMarkupMode = CCommands.GetBool(pParameters, "S2DMM", false);

            if (OnView3DUpdate2DNotify != null)
            {
                OnView3DUpdate2DNotify(new Updated2DContextIn3DViewEventArgs(userID, sessionID, remoteDocumentID, pageIndex, annotationID, view2DXRefID, view3DID, 
                                                            pagePositionData, threeDPositionData, cursorPosition, show2DMarkupMode));
            }
            if (Updated2DContextIn3DViewEvent != null)
            {
                Updated2DContextIn3DViewEvent(this, new Updated2DContextIn3DViewEventArgs(userID, sessionID, remoteDocumentID, pageIndex, annotationID, view2DXRefID, view3DID,
                                                            pagePositionData, threeDPositionData, cursorPosition, show2DMarkupMode));
            }
        }
        #endregion
        #region Studio Account Management
        public Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships()
        {
            // Makes one call for the group list, then one GetGroupMembers call per group. Each
            // group unit becomes the key for its members.
            var response = _streetTalkWebService.GetGroups();

            List<OrganizationUnit> mships = new List<OrganizationUnit>();
            Dictionary<OrganizationUnit, List<OrganizationUnit>> memberships = new Dictionary<OrganizationUnit, List<OrganizationUnit>>();

            foreach (var g in response.Groups)
            {
                OrganizationUnit ou = new OrganizationUnit();
                ou.Name = g.Name;
                ou.Type = OrganizationUnitType.Group;
                ou.State = UIState.Clean;
                mships.Add(ou);
            }
            foreach (var m in mships)
            {
                List<OrganizationUnit> members = GetGroupMembers(m);
                memberships.Add(m, members);
            }

            return memberships;
        }

        public List<OrganizationUnit> GetSessionGroupMembers(string pSessionID, OrganizationUnit pGroup)
        {
            // Members become user units named by their email and marked Clean. The requested group
            // is read from the first entry of the response.
            var response = _streetTalkWebService.GetSessionGroupMembers(pSessionID, pGroup.Name);

            List<OrganizationUnit> members = new List<OrganizationUnit>();
            // As in GetGroupMembers, the requested group is the response's first entry.
            foreach (var u in response.Groups[0].GroupMembers)
            {
                OrganizationUnit ou = new OrganizationUnit();
                ou.Name = u.Email;
                ou.Type = OrganizationUnitType.User;
                ou.State = UIState.Clean;
                members.Add(ou);
            }
            return members;
        }

        public List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup)
        {
            // Reads Groups[0] of the response as the requested group.
            var response = _streetTalkWebService.GetGroupMembers(pGroup.Name);

            List<OrganizationUnit> members = new List<OrganizationUnit>();
            foreach (var u in response.Groups[0].GroupMembers)
            {
                OrganizationUnit ou = new OrganizationUnit();
                ou.Name = u.Email;
                ou.Type = OrganizationUnitType.User;
                ou.State = UIState.Clean;
                members.Add(ou);
            }
            return members;
        }

        public void CreateGroup(OrganizationUnit pGroup)
        {
            // This and the following group calls pass names straight to the web service;
            // RenameGroup takes the new name from NewName.
            _streetTalkWebService.CreateGroup(pGroup.Name);
        }

        public void RenameGroup(OrganizationUnit pGroup)
        {
            _streetTalkWebService.RenameGroup(pGroup.Name, pGroup.NewName);
        }

        public void DeleteGroup(OrganizationUnit pGroup)
        {
            _streetTalkWebService.DeleteGroup(pGroup.Name);
        }

        public void AddMemberToGroup(OrganizationUnit pUser, OrganizationUnit pGroup)
        {
            _streetTalkWebService.AddMemberToGroup(pUser.Name, pGroup.Name);
        }

        public void RemoveMemberFromGroup(OrganizationUnit pUser, OrganizationUnit pGroup)
        {
            _streetTalkWebService.RemoveMemberFromGroup(pUser.Name, pGroup.Name);
        }

        public bool AccountExists(string pEmail)
        {
            return _streetTalkWebService.AccountExists(pEmail);
        }

        #endregion Studio Account Management
        #region Studio Project Management

        public List<Models.Abstractions.IProject> GetProjects()
        {
            // Owned projects come first, then joined projects that are not also owned. Owned P1
            // and P2 with joined P2 and P3 give P1 and P2 as Created, then P3 as Joined.
            var pojectsOwnedResponse = _streetTalkWebService.GetProjectsOwned();
            var projectsOwned = new List<Models.Abstractions.IProject>();
            foreach (var proj in pojectsOwnedResponse.Projects)
            {
                projectsOwned.Add(new Project(proj, ProjectType.Created));
            }

            var removeDuplicateProjectsList = new List<Models.Abstractions.IProject>();
            var projectsJoinedResponse = _streetTalkWebService.GetProjectsJoined();
            foreach (var proj in projectsJoinedResponse.Projects)
            {
                removeDuplicateProjectsList.Add(new Project(proj, ProjectType.Joined));
            }

            // The query is lazy and is enumerated again for each joined project that RemoveAll
            // tests.
            var createdProjectIds = from createdProject in projectsOwned
                                    select createdProject.PublicID;
            removeDuplicateProjectsList.RemoveAll(p => createdProjectIds.Contains(p.PublicID));

            var returnProjects = new List<Models.Abstractions.IProject>();
            returnProjects.AddRange(projectsOwned);
            returnProjects.AddRange(removeDuplicateProjectsList);

            return returnProjects;
        }

        public void JoinProject(string pPublicProjectID, bool pForceRejoin = false)
        {
            // Switches the active project. A different project is left first, and the switch stops
            // if that project refuses to leave. The same project is rejoined only with
            // pForceRejoin.
            try
            {
                Revu.Application.WaitCursor();
                // DoEvents lets the wait cursor appear before the blocking calls below.
                Application.DoEvents();
                if (InProject && ActiveProject.PublicID != pPublicProjectID)
                {
                    if (!LeaveProject())
                    {
                        return;
                    }
                }
                else if (InProject && ActiveProject.PublicID == pPublicProjectID && !pForceRejoin)
                {
                    return;
                }
                Project projectData = new Project(pPublicProjectID);
                // Assigned to the field directly, which has the same effect as the property
                // setter.
                _activeProject = new ProjectContext(_credentialsProvider, projectData, StudioWebService);
                // LoadedActiveProjectEvent fires before Join, so listeners may see a project that
                // is dropped again below.
                if (LoadedActiveProjectEvent != null)
                {
                    LoadedActiveProjectEvent(ActiveProject);
                }

                try
                {
                    _activeProject.Join();
                    // Conflict detection starts only in OnlineMode. Offline joins keep the project
                    // active without it.
                    if (Mode == StudioClientMode.OnlineMode)
                    {
                        _activeProject.StartDetectingConflicts();
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // As in RaiseSignInEvent, an InvalidOperationException is reported quietly and
                    // anything else is shown. Both cases drop the project.
                    PDFUtil.Report.Err(ioe);
                    LeaveProject();
                }
                catch (Exception ex)
                {
                    Redline.Core.DoErrorMessage(ex.Message);
                    LeaveProject();
                }
            }
            finally
            {
                // The cursor is reset even when an early return or an exception leaves the method.
                Revu.Application.ResetCursorToDefault();
            }
        }

        public Models.Abstractions.IProject CreateProject(string pProjectName)
        {
            //When creating a new project make sure we don't still have the last
            //project in the Project tree.
            LeaveProject();

            try
            {
                string publicProjectID = _streetTalkWebService.CreateProject(pProjectName);
                // Reads the created project back and takes the first entry of the response.
                var newProjectInfoResponse = _streetTalkWebService.GetProjectInfo(publicProjectID);
                return new Project(newProjectInfoResponse.Projects[0], ProjectType.Created);
            }
            catch (Exception e)
            {
                // Only StudioException messages are shown to the user, but every failure is
                // reported.
                var se = e as StudioException;
                if (se != null) //StudioException
                {
                    Redline.Core.DoErrorMessage(se.Message);
                }
                PDFUtil.Report.Err(e.ToString());
                return null;
            }
        }

        public List<DataTransferObjects.SessionDTO> GetSessionsForProject(string pPublicProjectID)
        {
            var returnSessions = new List<DataTransferObjects.SessionDTO>();

            // Each project session is mapped to a SessionDTO holding its name, public ID and owner
            // email.
            var response = _streetTalkWebService.GetProjectSessions(pPublicProjectID);
            foreach (var s in response.Sessions)
            {
                var session = new DataTransferObjects.SessionDTO
                {
                    Name = s.Name,
                    PublicID = s.PublicID,
                    OwnerEmail = s.OwnerEmail
                };

                returnSessions.Add(session);
            }
            return returnSessions;
        }

        public void DeleteProject(string pPublicProjectID)
        {
            try
            {
                Revu.Application.WaitCursor();

                _streetTalkWebService.DeleteProject(pPublicProjectID);
                // ProjectDeletedEvent fires only after the web call returns. An exception skips it
                // and propagates, with the cursor still reset.
                if (ProjectDeletedEvent != null)
                {
                    ProjectDeletedEvent();
                }
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }
        }
        #endregion

        /// <summary>
        /// An event to be fired when we should start an auto login.
        /// </summary>
        public event Action StartAutoLoginEvent = null;
        /// <summary>
        /// An event to be fired when we can stop auto login.
        /// </summary>
        public event Action StopAutoLoginEvent = null;

        public void StartAutoLogin()
        {
            // Reset before the event is raised, so anyone waiting blocks until StopAutoLogin runs.
            _autoLoginCompleteSignal.Reset();
            if (StartAutoLoginEvent != null)
            {
                StartAutoLoginEvent();
            }
        }

        public void StopAutoLogin()
        {
            // Releases all waiters before StopAutoLoginEvent is raised.
            _autoLoginCompleteSignal.Set();

            if (StopAutoLoginEvent != null)
            {
                StopAutoLoginEvent();
            }
        }

        public void WaitForAutoLoginToComplete()
        {
            // Blocks with no timeout.
            _autoLoginCompleteSignal.WaitOne();
        }

        public bool AutoLoginReady()
        {
            // Polls the signal for one millisecond and returns true when no auto-login is running.
            return _autoLoginCompleteSignal.WaitOne(TimeSpan.FromMilliseconds(1));
        }

        public void ForgetSession(string pSessionID)
        {
            // This and ForgetProject pass straight through to the web service.
            _streetTalkWebService.ForgetSession(pSessionID);
        }
        public void ForgetProject(string pProjectID)
        {
            _streetTalkWebService.ForgetProject(pProjectID);
        }
    }
}
