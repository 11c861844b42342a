/*
 * Keeps a desktop client connected to a collaboration server. It signs the user in online or
 * offline through a web service, joins and leaves one session and one project at a time, sends
 * chat, position and markup notices over a SignalR connection, and turns commands pushed by the
 * server into .NET events. Sign-in always sets Mode before SignedIn, because the SignedIn setter
 * raises the sign-in or sign-out event, and that handler starts or stops conflict detection for an
 * open project. JoinSession logs into the socket layer with the web service's token and stores the
 * userToken that later socket commands carry; only then are most push handlers registered.
 * Connection errors from either channel end up in _HandleConnectionError, which reports the loss
 * once under modeLock, switches to offline mode and starts a background loop that retries every 20
 * seconds while a session stays open.
 */
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio
{
    public class StudioClient : Mirilix.Windows.Tabs.Studio.IStudioClient
    {
        public const double VERSION = 1.0;
        /// <summary>
        /// Each event is raised by a protected Raise method near the end of the class, which checks
        /// for subscribers first. Push-driven events reach subscribers on the UI thread only where
        /// the matching command handler marshals there before raising.
        /// </summary>
        public event System.EventHandler<System.EventArgs> AttendeeUpdatedEvent;
        public event System.EventHandler<System.EventArgs> BootedEvent;
        public event System.EventHandler<System.EventArgs> DocumentUpdatedEvent;
        public event System.EventHandler<System.EventArgs> PendingCheckRequestedEvent;
        public event System.EventHandler<System.EventArgs> ProjectDeletedEvent;
        public event System.EventHandler<System.EventArgs> SessionJoinedEvent;
        public event System.EventHandler<System.EventArgs> SessionLoadedEvent;
        public event System.EventHandler<System.EventArgs> SignOutEvent;
        public event System.EventHandler<System.EventArgs> StartAutoLoginEvent;
        public event System.EventHandler<System.EventArgs> StopAutoLoginEvent;
        public event System.EventHandler<System.EventArgs> UnloadedActiveProjectEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.AttendeeAccessChangedEventArgs> AttendeeAccessChangedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.ChatReceivedEventArgs> ChatReceivedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.FollowRequestedEventArgs> FollowRequestedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.FolloweeUpdatedEventArgs> FolloweeUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.LoadedActiveProjectEventArgs> LoadedActiveProjectEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.MarkupBatchedEventArgs> MarkupBatchedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.MarkupOrderUpdatedEventArgs> MarkupOrderUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.MarkupUpdatedEventArgs> MarkupUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.PopupUpdatedEventArgs> PopupUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs> PositionUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.SequencesUpdatedEventArgs> SequencesUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.SessionLeftEventArgs> SessionLeftEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.SessionUpdatedEventArgs> SessionUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.SignedInEventArgs> SignedInEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs> ThreeDViewUpdatedEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.UnloadingActiveProjectEventArgs> UnloadingActiveProjectEvent;
        public event System.EventHandler<Mirilix.Windows.Tabs.Studio.Updated2DContextIn3DViewEventArgs> Updated2DContextIn3DViewEvent;
        /// <summary>
        /// Backing field for Mode. It is written only through the Mode setter, which keeps
        /// connectionLostReported in step with it.
        /// </summary>
        private Mirilix.Windows.Tabs.Studio.StudioClientMode mode;
        /// <summary>
        /// Socket connection for session commands. It stays null until SetupSignalRClient or
        /// Connect first creates it, and it is replaced by a new client whenever JoinSession enters
        /// a different session. Several methods dereference it without a null check, so they expect
        /// a client to exist already.
        /// </summary>
        private Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR.SignalRClient signalRClient;
        /// <summary>
        /// Token returned by the socket login in JoinSession and sent under "UT" with later socket
        /// commands. A value of -1 means there is no socket login, and LogoutFromSocketLayer does
        /// nothing while the value is negative.
        /// </summary>
        private int userToken;
        /// <summary>
        /// This user's ID, or -1 when unknown. Online it comes from the session login reply and is
        /// saved to the cache by email; offline it is read back from that cache.
        /// </summary>
        private int userID;
        /// <summary>
        /// Text of the most recent failure, which callers read after a non-zero return. Outside the
        /// constructor it is never cleared on success, so it can still describe an earlier call.
        /// </summary>
        private string lastError;
        private string defaultName;
        private bool showEmail;
        /// <summary>
        /// Fires every 200 ms on a thread-pool thread while other attendees follow this user. It is
        /// created stopped and is only started by _UpdateExistingPositiveRelationships.
        /// </summary>
        private System.Timers.Timer followTimer;
        /// <summary>
        /// This field and the next two hold the last position actually sent, so that
        /// _SendPositionUpdate can skip a send when nothing has changed.
        /// </summary>
        private string lastPositionDocumentID;
        private string lastPagePosition;
        private System.Drawing.Point lastCursorPosition;
        /// <summary>
        /// Non-null only while an administrator message dialog is open. A further message during
        /// that time replaces the dialog's text instead of opening a second dialog.
        /// </summary>
        private Mirilix.Framework.Dialogs.DialogMessage administratorMessageDialog;
        private readonly Mirilix.Windows.Tabs.Studio.IUserAgentProvider userAgentProvider;
        private bool signedIn;
        /// <summary>
        /// Holds the result of the last LoggedInToSocketLayer read. The getter recomputes the value
        /// on every read, so the field is never used on its own.
        /// </summary>
        private bool loggedInToSocketLayer;
        private Mirilix.Windows.Tabs.Studio.Sessions.IStudioSession activeSession;
        private readonly Mirilix.Studio.Client.ICredentialsProvider credentialsProvider;
        private readonly Mirilix.Windows.Tabs.Studio.IStudioWebService studioWebService;
        /// <summary>
        /// Changed only under modeLock. While it is true, a connection error does not show the
        /// lost-connection message again. Going online clears it; going offline or logged off sets
        /// it.
        /// </summary>
        private bool connectionLostReported;
        /// <summary>
        /// Background retry loop started by _HandleConnectionError. A new loop starts only when
        /// none exists or the previous one has completed, and that check always runs on the UI
        /// thread, so at most one loop runs at a time.
        /// </summary>
        private System.Threading.Tasks.Task reconnectionTask;
        /// <summary>
        /// Most recent position command pushed by another attendee. It is kept even outside a
        /// session, so that RaisePositionUpdate can replay it right after a join.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> lastPositionCommand;
        private Mirilix.Windows.Tabs.Studio.Projects.IProjectContext activeProject;
        /// <summary>
        /// Setting Mode also updates connectionLostReported under modeLock. Offline and logged-off
        /// modes mark the loss as already reported, online mode allows the next loss to be
        /// reported, and any other mode, such as LoggingInMode, leaves the flag unchanged.
        /// </summary>
        public Mirilix.Windows.Tabs.Studio.StudioClientMode Mode
        {
            get
            {
                return mode;
            }
            private set
            {
                mode = value;
                switch (mode)
                {
                    case Mirilix.Windows.Tabs.Studio.StudioClientMode.LoggedOffMode:
                    case Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode:
                        lock (modeLock)
                        {
                            connectionLostReported = true;
                        }
                        break;
                    case Mirilix.Windows.Tabs.Studio.StudioClientMode.OnlineMode:
                        lock (modeLock)
                        {
                            connectionLostReported = false;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Asks the provider again on every read. The value is sent with the socket login and
        /// passed to the web service when it switches online.
        /// </summary>
        private string UserAgent
        {
            get
            {
                return userAgentProvider.GetUserAgent();
            }
        }
        public int UserID
        {
            get
            {
                return userID;
            }
        }
        /// <summary>
        /// Setting SignedIn raises an event every time, even when the value does not change: true
        /// raises the sign-in event with the current Mode, and false raises the sign-out event.
        /// Callers therefore set Mode before SignedIn so that the event carries the new mode.
        /// </summary>
        public bool SignedIn
        {
            get
            {
                return signedIn;
            }
            private set
            {
                signedIn = value;
                if (signedIn)
                {
                    RaiseSignInEvent(Mode);
                    return;
                }
                RaiseSignOutEvent();
            }
        }
        /// <summary>
        /// True only when a client exists, reports Connected and holds a non-negative userToken.
        /// For example, a connected socket with userToken -1 still reads as false, which is the
        /// state between SetupSignalRClient and a successful session login.
        /// </summary>
        public bool LoggedInToSocketLayer
        {
            get
            {
                bool connected = signalRClient != null && signalRClient.Connected && !(userToken < 0);
                if (loggedInToSocketLayer != connected)
                {
                    loggedInToSocketLayer = connected;
                }
                return loggedInToSocketLayer;
            }
        }
        public Mirilix.Windows.Tabs.Studio.IStudioWebService StudioWebService
        {
            get
            {
                return studioWebService;
            }
        }
        /// <summary>
        /// Assigning a different session closes the previous one with Close(false), and assigning
        /// the same object does nothing. LeaveSession writes the field directly instead, because it
        /// has already closed the session itself and needs Close's result.
        /// </summary>
        public Mirilix.Windows.Tabs.Studio.Sessions.IStudioSession ActiveSession
        {
            get
            {
                return activeSession;
            }
            private set
            {
                if (activeSession == value)
                {
                    return;
                }
                if (activeSession != null)
                {
                    activeSession.Close(false);
                }
                activeSession = value;
            }
        }
        public bool InSession
        {
            get
            {
                return !(ActiveSession == null);
            }
        }
        /// <summary>
        /// The &amp;&amp; chain stops at InSession, so ActiveSession is never dereferenced when
        /// there is no session, and the result is then false.
        /// </summary>
        public bool ActivelyInSession(string pPublicSessionID)
        {
            bool result = true;
            result = result && InSession;
            result = result && ActiveSession.SessionID == pPublicSessionID;
            return result;
        }
        public Mirilix.Windows.Tabs.Studio.Projects.IProjectContext ActiveProject
        {
            get
            {
                return activeProject;
            }
            private set
            {
                activeProject = value;
            }
        }
        public bool InProject
        {
            get
            {
                return !(ActiveProject == null);
            }
        }
        /// <summary>
        /// Returns false for a null or empty ID even when a project is active. Otherwise the active
        /// project's public ID must match exactly, with case counted.
        /// </summary>
        public bool ActivelyInProject(string pPublicProjectID)
        {
            bool result = true;
            result = result && InProject;
            result = result && !string.IsNullOrEmpty(pPublicProjectID);
            result = result && ActiveProject.PublicID == pPublicProjectID;
            return result;
        }
        public string LastError
        {
            get
            {
                return lastError;
            }
        }
        public string DefaultName
        {
            get
            {
                return defaultName;
            }
        }
        public bool ShowEmail
        {
            get
            {
                return showEmail;
            }
        }
        /// <summary>
        /// Guards connectionLostReported, which both the Mode setter and _HandleConnectionError
        /// write.
        /// </summary>
        private readonly object modeLock = new object();
        /// <summary>
        /// Starts in the signalled state, so AutoLoginReady reports true and
        /// WaitForAutoLoginToComplete returns at once until StartAutoLogin resets it. StopAutoLogin
        /// signals it again.
        /// </summary>
        private System.Threading.ManualResetEvent autoLoginCompleteEvent = new System.Threading.ManualResetEvent(initialState: true);
        /// <summary>
        /// Subscribes to the web service's disconnect event and to the host framework's shutdown
        /// and settled-document events; Shutdown later removes the two host subscriptions.
        /// userToken and userID start at -1, which means not logged in, and the follow timer is
        /// configured but not started.
        /// </summary>
        public StudioClient(Mirilix.Studio.Client.ICredentialsProvider pCredentialsProvider, Mirilix.Windows.Tabs.Studio.IStudioWebService pStudioWebService, Mirilix.Windows.Tabs.Studio.IUserAgentProvider pUserAgentProvider) : base()
        {
            credentialsProvider = pCredentialsProvider;
            studioWebService = pStudioWebService;
            userAgentProvider = pUserAgentProvider;
            studioWebService.DisconnectedEvent += new System.EventHandler<DisconnectedEventArgs>(_ConnectionErrorHandler);
            ActiveSession = null;
            ActiveProject = null;
            userToken = -1;
            userID = -1;
            lastError = null;
            defaultName = null;
            showEmail = false;
            // Host shutdown leads to Shutdown. A settled document context sends this user's
            // position while signed in and in a session.
            Mirilix.Framework.Redline.Core.OnRedlineShutdown += new DradeZa.Handler(ShutdownIfClosing);
            Mirilix.Framework.Redline.Core.OnDocumentContextSettled += new HandlerDocumentContext(_ActiveDocumentContextChanged);
            followTimer = new System.Timers.Timer();
            followTimer.Interval = 200d;
            followTimer.Elapsed += new System.Timers.ElapsedEventHandler(_OnRevuIdle);
            lastPositionDocumentID = null;
            lastPagePosition = null;
            lastCursorPosition = System.Drawing.Point.Empty;
            administratorMessageDialog = null;
        }
        /// <summary>
        /// Adapts Shutdown to the host's parameterless handler type; Shutdown's result is dropped
        /// here.
        /// </summary>
        private void ShutdownIfClosing()
        {
            Shutdown();
        }
        /// <summary>
        /// Leaves the project first, then the session with an exit message and an offer to cancel.
        /// If either step refuses, Shutdown returns false and stays subscribed to the host events,
        /// so it can run again. LeaveProject also returns false when no project is open, which is
        /// why wasInProject is checked. On success it switches to logged-off mode and raises
        /// sign-out.
        /// </summary>
        public bool Shutdown()
        {
            bool wasInProject = InProject;
            bool leftProject = LeaveProject();
            if (wasInProject && !leftProject)
            {
                return false;
            }
            if (!LeaveSession(true, true))
            {
                return false;
            }
            Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.LoggedOffMode;
            RaiseSignOutEvent();
            // Removing a handler through a new delegate instance works because delegates compare
            // equal by target and method.
            Mirilix.Framework.Redline.Core.OnRedlineShutdown -= new DradeZa.Handler(ShutdownIfClosing);
            Mirilix.Framework.Redline.Core.OnDocumentContextSettled -= new HandlerDocumentContext(_ActiveDocumentContextChanged);
            followTimer.Elapsed -= new System.Timers.ElapsedEventHandler(_OnRevuIdle);
            return true;
        }
        /// <summary>
        /// Fetches the server's configuration XML and copies each recognised setting into the
        /// static StudioClientUtil fields. It then passes the same text to
        /// LoadConfigurationSuccess, whose provider version check can throw. An empty response
        /// skips the parsing here but still reaches that check. Every sign-in path calls this
        /// method right after its login.
        /// </summary>
        private void LoadConfiguration()
        {
            string configuration = StudioWebService.GetStudioConfiguration();
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            System.Xml.XmlNode root = null;
            if (!string.IsNullOrEmpty(configuration))
            {
                document.LoadXml(configuration);
                // CfgNode elements are looked up directly under the document's first child node.
                root = document.FirstChild;
            }
            if (root != null)
            {
                System.Xml.XmlNodeList nodes = root.SelectNodes("CfgNode");
                // The provider and the three feature flags are reset only when at least one
                // CfgNode exists, so a configuration without any CfgNode keeps the previous
                // values. The numeric limits are never reset here.
                if (nodes != null && nodes.Count > 0)
                {
                    Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.StudioProvider = null;
                    Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.RevisioningEnabled = false;
                    Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.ForgettingEnabled = false;
                    Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.FinalizeRollbackEnabled = false;
                    // This flag stays local and is combined into RevisioningEnabled after each
                    // node, so revisioning ends up on if either flag is true.
                    bool enterpriseRevisioningEnabled = false;
                    System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        try
                        {
                            try
                            {
                                // values is reused for each node: the value of each child
                                // element's first child is stored under that child's name. An
                                // empty child element has no first child and is left out. A
                                // missing Name or Value therefore throws KeyNotFoundException,
                                // which the catch below reports before the loop moves on to the
                                // next node.
                                values.Clear();
                                foreach (System.Xml.XmlNode child in node.ChildNodes)
                                {
                                    System.Xml.XmlNode text = child.FirstChild;
                                    if (text != null)
                                    {
                                        values[child.Name] = text.Value;
                                    }
                                }
                                // Unknown names fall through and are ignored. The TryParse calls
                                // write directly into the static fields, and TryParse stores zero
                                // or false when parsing fails, so a malformed number sets that
                                // limit to 0 instead of keeping the old value.
                                switch (values["Name"])
                                {
                                    case "AuthenticationMode":
                                        Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.SetAuthenticationMode(values["Value"]);
                                        break;
                                    case "MaxFileSize":
                                        long.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.FILE_SIZE_LIMIT);
                                        break;
                                    case "MaxFileCount":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.FILE_COUNT_LIMIT);
                                        break;
                                    case "MaxMarkupSize":
                                        long.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.MARKUP_SIZE_LIMIT);
                                        break;
                                    case "MaxAttendeesPerSession":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.SESSION_ATTENDEE_LIMIT);
                                        break;
                                    case "Port":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.PORT);
                                        break;
                                    case "InactivityTimeout":
                                        // Only this value is parsed with an explicit number
                                        // format, the shared NFI, so its decimal separator does
                                        // not follow the current culture. The int and long parses
                                        // above use the current culture.
                                        double.TryParse(values["Value"], System.Globalization.NumberStyles.Number, DradeZa.Util.PDFUtil.NFI, out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.INACTIVITY_TIMEOUT);
                                        break;
                                    case "ChatTimeout":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.CHAT_TIMEOUT);
                                        break;
                                    case "InactiveSessionDays":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT);
                                        break;
                                    case "DeleteSessionDays":
                                        int.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.DELETE_SESSION_DAYS_LIMIT);
                                        break;
                                    case "StudioProvider":
                                        Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.StudioProvider = values["Value"];
                                        break;
                                    case "RevisioningEnabled":
                                        bool.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.RevisioningEnabled);
                                        break;
                                    case "EnterpriseRevisioningEnabled":
                                        bool.TryParse(values["Value"], out enterpriseRevisioningEnabled);
                                        break;
                                    case "ForgettingEnabled":
                                        bool.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.ForgettingEnabled);
                                        break;
                                    case "FinalizeRollbackEnabled":
                                        bool.TryParse(values["Value"], out Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.FinalizeRollbackEnabled);
                                        break;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                DradeZa.Util.PDFUtil.Report.Err(ex);
                            }
                        }
                        finally
                        {
                            // Runs in finally, so after every node, including one whose parsing
                            // failed. Example: nodes EnterpriseRevisioningEnabled=true and then
                            // RevisioningEnabled=false leave RevisioningEnabled true. The second
                            // node first writes false, and this line then turns the field back on
                            // from the local flag.
                            Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.RevisioningEnabled = Mirilix.Windows.Tabs.Studio.Utilities.StudioClientUtil.RevisioningEnabled ? true : enterpriseRevisioningEnabled;
                        }
                    }
                }
            }
            LoadConfigurationSuccess(configuration);
        }
        /// <summary>
        /// Deserializes the same configuration text as a response object and requires a
        /// StudioProvider entry, matched without regard to case. Without that entry it throws
        /// StudioException 99994, and every failed version check below throws the same code. A null
        /// response or a null configuration list makes the method return without checking anything.
        /// </summary>
        private void LoadConfigurationSuccess(string pResponseString)
        {
            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = Mirilix.Studio.Client.Serialization.Serializer.DeserializeObjectFromXML<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>(pResponseString);
            if (response == null)
            {
                return;
            }
            System.Collections.Generic.List<Mirilix.Studio.Data.ResponseObjects.Configuration> configurations = response.Configurations;
            if (configurations == null)
            {
                return;
            }
            Mirilix.Studio.Data.ResponseObjects.Configuration provider = System.Linq.Enumerable.FirstOrDefault(configurations, c => c.Name.Equals("StudioProvider", System.StringComparison.OrdinalIgnoreCase));
            if (provider == null)
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(99994);
            }
            string providerValue = provider.Value.ToLowerInvariant();
            string expectedValue = "Mirilix-Studio-Enterprise".ToLowerInvariant();
            // Only a provider whose lowercased value contains the expected product name gets a
            // version check; any other provider passes. The value is parsed as user-agent product
            // tokens, and the matching token's version must be at least 3.0. A version of 2.9
            // throws, while 3.0 or 3.4 passes.
            if (providerValue.Contains(expectedValue))
            {
                Mirilix.Utilities.UserAgent.UserAgentParser parser = new Mirilix.Utilities.UserAgent.UserAgentParser();
                System.Collections.Generic.IEnumerable<Mirilix.Utilities.UserAgent.UserAgentProductToken> tokens = parser.Parse(providerValue);
                if (tokens == null)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(99994);
                }
                Mirilix.Utilities.UserAgent.UserAgentProductToken token = System.Linq.Enumerable.FirstOrDefault(tokens, p => p.Name.Equals(expectedValue, System.StringComparison.OrdinalIgnoreCase));
                if (token == null)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(99994);
                }
                System.Version version = token.GetStrippedVersion();
                if (version == null)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(99994);
                }
                System.Version minimumVersion = new System.Version("3.0");
                if (version < minimumVersion)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(99994);
                }
            }
        }
        /// <summary>
        /// Closes any existing client without sending an exit, then creates a new one for the
        /// SignalR host name and wires up its error and reconnected events. No commands are
        /// registered here; JoinSession registers them.
        /// </summary>
        private void SetupSignalRClient()
        {
            if (signalRClient != null)
            {
                signalRClient.Close(false);
                signalRClient = null;
            }
            signalRClient = new Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR.SignalRClient(StudioManager.HostnameProvider.SignalRHostname, 30000);
            signalRClient.Error += new System.Action<System.Exception>(_ConnectionErrorHandler);
            signalRClient.Reconnected += new System.Action(_ReconnectedHandler);
        }
        /// <summary>
        /// Registers only the access-change command, and JoinSession calls it before the socket
        /// login. RegisterCommandHandlers adds the rest only after the login succeeds. The
        /// access-change handler does not check InSession, so it can run before a session object
        /// exists.
        /// </summary>
        private void RegisterCommands()
        {
            signalRClient.RegisterCommand("EAAC", new System.Action<System.Collections.Generic.Dictionary<string, string>>(AttendeeAccessChangedHandler));
        }
        /// <summary>
        /// Maps each pushed command name to its handler. Most handlers re-post themselves to the UI
        /// thread and ignore commands outside a session. ChatReceivedHandler and
        /// newAlertNotificationHandler run on whatever thread delivers the command.
        /// </summary>
        private void RegisterCommandHandlers()
        {
            signalRClient.RegisterCommand("EC", new System.Action<System.Collections.Generic.Dictionary<string, string>>(ChatReceivedHandler));
            signalRClient.RegisterCommand("EAU", new System.Action<System.Collections.Generic.Dictionary<string, string>>(AttendeeUpdatedHandler));
            signalRClient.RegisterCommand("EDU", new System.Action<System.Collections.Generic.Dictionary<string, string>>(DocumentUpdatedHandler));
            signalRClient.RegisterCommand("EMU", new System.Action<System.Collections.Generic.Dictionary<string, string>>(SessionUpdatedHandler));
            signalRClient.RegisterCommand("EAP", new System.Action<System.Collections.Generic.Dictionary<string, string>>(PendingCheckHandler));
            signalRClient.RegisterCommand("EAPU", new System.Action<System.Collections.Generic.Dictionary<string, string>>(PositionUpdatedHandler));
            signalRClient.RegisterCommand("EFU", new System.Action<System.Collections.Generic.Dictionary<string, string>>(FolloweeUpdatedHandler));
            signalRClient.RegisterCommand("EAB", new System.Action<System.Collections.Generic.Dictionary<string, string>>(BootAttendeeHandler));
            signalRClient.RegisterCommand("EMA", new System.Action<System.Collections.Generic.Dictionary<string, string>>(MarkupUpdatedHandler));
            signalRClient.RegisterCommand("EMNB", new System.Action<System.Collections.Generic.Dictionary<string, string>>(MarkupBatchHandler));
            signalRClient.RegisterCommand("EMOUN", new System.Action<System.Collections.Generic.Dictionary<string, string>>(MarkupOrderUpdatedHandler));
            signalRClient.RegisterCommand("EPUN", new System.Action<System.Collections.Generic.Dictionary<string, string>>(PopupUpdatedHandler));
            signalRClient.RegisterCommand("ESN", new System.Action<System.Collections.Generic.Dictionary<string, string>>(SequencesUpdatedHandler));
            signalRClient.RegisterCommand("ESS", new System.Action<System.Collections.Generic.Dictionary<string, string>>(ShutdownServerCommandHandler));
            signalRClient.RegisterCommand("EBM", new System.Action<System.Collections.Generic.Dictionary<string, string>>(HandleAdministratorMessageCommand));
            signalRClient.RegisterCommand("EFQ", new System.Action<System.Collections.Generic.Dictionary<string, string>>(FollowRequestedHandler));
            signalRClient.RegisterCommand("E3DVN", new System.Action<System.Collections.Generic.Dictionary<string, string>>(ThreeDViewUpdatedHandler));
            signalRClient.RegisterCommand("EV3DU2D", new System.Action<System.Collections.Generic.Dictionary<string, string>>(updated2DContextIn3DView));
            signalRClient.RegisterCommand("NewAlertNotification", new System.Action<System.Collections.Generic.Dictionary<string, string>>(newAlertNotificationHandler));
        }
        /// <summary>
        /// Socket error path: makes one immediate reconnect attempt, and the connection is handled
        /// as lost only if that attempt fails.
        /// </summary>
        private void _ConnectionErrorHandler(System.Exception pCause)
        {
            if (!signalRClient.Connect(null))
            {
                _ConnectionLostHandler(pCause);
            }
        }
        private void _ConnectionLostHandler(System.Exception pCause)
        {
            _HandleConnectionError(pCause);
        }
        /// <summary>
        /// Web service disconnect path: makes no reconnect attempt and handles the connection as
        /// lost at once.
        /// </summary>
        private void _ConnectionErrorHandler(object pSender, DisconnectedEventArgs pArgs)
        {
            _HandleConnectionError(pArgs.Exception);
        }
        /// <summary>
        /// After the SignalR layer reports a reconnect, Connect is called once more. A false result
        /// counts as a lost connection, with no exception to report.
        /// </summary>
        private void _ReconnectedHandler()
        {
            if (!signalRClient.Connect(null))
            {
                _HandleConnectionError(null);
            }
        }
        /// <summary>
        /// Re-posts itself to the UI thread, so all connection-loss handling runs there, in order.
        /// The error message and report appear once per loss, because connectionLostReported is
        /// checked and set under modeLock. The method then switches to offline mode and starts the
        /// retry loop unless one is still running.
        /// </summary>
        private void _HandleConnectionError(System.Exception pCause)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new System.Action<System.Exception>(_HandleConnectionError), new object[] { pCause });
                return;
            }
            lock (modeLock)
            {
                if (!connectionLostReported)
                {
                    connectionLostReported = true;
                    if (pCause != null)
                    {
                        DradeZa.Util.PDFUtil.Report.Err(pCause);
                    }
                    Mirilix.Framework.Redline.Core.DoErrorMessage(Mirilix.Windows.Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);
                }
            }
            // _SwitchToOfflineMode returns at once when the client is already offline, so repeated
            // errors do not sign in offline again.
            _SwitchToOfflineMode();
            if (reconnectionTask == null || reconnectionTask.IsCompleted)
            {
                reconnectionTask = System.Threading.Tasks.Task.Run(new System.Action(_ReconnectionThreadProc));
            }
        }
        /// <summary>
        /// Runs on a thread-pool task. It gives up as soon as no session is open, checking before
        /// the first attempt and after each 20-second wait. Once Connect succeeds, it calls
        /// AutoSignInOnline on the panel of the dock tab registered as "Studio", on the UI thread,
        /// and waits for that call to finish. If the tab is missing, nothing further happens.
        /// </summary>
        private void _ReconnectionThreadProc()
        {
            if (!InSession)
            {
                return;
            }
            while (!signalRClient.Connect(null))
            {
                System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(20d));
                if (!InSession)
                {
                    return;
                }
            }
            DockTabStudio studioTab = Mirilix.Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
            if (studioTab != null)
            {
                Revu.Application.GetInvoker().Invoke(new System.Action(studioTab.StudioPanel.AutoSignInOnline));
            }
        }
        /// <summary>
        /// Timer callback on a thread-pool thread. The position update runs on the UI thread
        /// through Invoke, which blocks this thread until it finishes. Nothing is sent unless the
        /// client is in a session and logged into the socket layer.
        /// </summary>
        private void _OnRevuIdle(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (InSession && LoggedInToSocketLayer)
            {
                Revu.Application.GetInvoker().Invoke(new System.Action<Mirilix.Framework.View.DocumentContext>(_SendPositionUpdate), new object[] { Mirilix.Framework.Redline.Core.ActiveDocumentContext });
            }
        }
        /// <summary>
        /// Starts the follow timer when the session reports that this user is being followed, and
        /// stops it otherwise or when there is no session. FolloweeUpdatedHandler calls it after
        /// every followee change.
        /// </summary>
        private void _UpdateExistingPositiveRelationships()
        {
            if (!InSession)
            {
                followTimer.Stop();
                return;
            }
            bool beingFollowed = ActiveSession.SessionAttendees.BeingFollowed;
            if (beingFollowed)
            {
                if (!followTimer.Enabled)
                {
                    followTimer.Start();
                }
            }
            else
            {
                followTimer.Stop();
            }
        }
        /// <summary>
        /// Sends this user's position when the host settles on a document context, as long as the
        /// client is signed in and in a session.
        /// </summary>
        private void _ActiveDocumentContextChanged(Mirilix.Framework.View.DocumentContext pDC)
        {
            if (SignedIn && InSession)
            {
                _SendPositionUpdate(pDC);
            }
        }
        /// <summary>
        /// Creates the client on first use and returns true at once if it is already connected.
        /// Otherwise it connects under a cancellable progress dialog. Cancelling calls
        /// CancelConnect and returns false; any other result returns whatever Connect reported
        /// inside the dialog's handler.
        /// </summary>
        public bool Connect()
        {
            if (signalRClient == null)
            {
                SetupSignalRClient();
            }
            if (signalRClient.Connected)
            {
                return true;
            }
            bool retVal = false;
            System.Windows.Forms.DialogResult result = Mirilix.Windows.Tabs.Studio.Dialogs.DialogStudioProgress.RunProgress(Mirilix.Windows.Properties.Resources.StrStudioProgressConnecting, true, new DradeZa.Handler(() =>
            {
                retVal = signalRClient.Connect(null);
            }), 2000d);
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                signalRClient.CancelConnect();
                return false;
            }
            return retVal;
        }
        /// <summary>
        /// When pSendExitToServer is true and a session is open, it first tells the server that
        /// this user is leaving the session. It then closes the socket with the same flag. A client
        /// that is not connected is not closed.
        /// </summary>
        private void _DisconnectClient(bool pSendExitToServer)
        {
            if (InSession && pSendExitToServer)
            {
                _DoExitSession(ActiveSession.SessionID);
            }
            if (signalRClient != null && signalRClient.Connected)
            {
                signalRClient.Close(pSendExitToServer);
            }
        }
        /// <summary>
        /// Logs out first, then creates the account with the UI language as an upper-case
        /// two-letter code; for example "en" becomes "EN". A non-zero service code is returned,
        /// with lastError taken from the known-code table or, for other codes, from the server's
        /// message. On success it signs in online. A sign-in failure of any kind stores its
        /// message, logs out again and returns 20, and a DisconnectedException from the account
        /// call also returns 20.
        /// </summary>
        public int CreateAccount(string pUserName, string pUserPassword, bool pRememberPassword, string pUserDefaultName, bool pShowEmail)
        {
            Logout();
            string language = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpper();
            try
            {
                int errorCode = studioWebService.CreateAccount(pUserName, pUserPassword, pUserDefaultName, pShowEmail, language);
                if (errorCode != 0)
                {
                    if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                    }
                    else
                    {
                        lastError = studioWebService.GetErrorMessage(errorCode);
                    }
                }
                else
                {
                    try
                    {
                        SignInOnline(pUserName, pUserPassword, pRememberPassword, Mirilix.Studio.Client.RequestedAuthenticationMode.Default);
                    }
                    catch (System.Exception ex)
                    {
                        lastError = ex.Message;
                        Logout();
                        return 20;
                    }
                }
                return errorCode;
            }
            catch (DisconnectedException ex)
            {
                lastError = ex.Message;
                return 20;
            }
        }
        /// <summary>
        /// Uses the same error mapping as CreateAccount. A result of 0 leaves lastError unchanged.
        /// </summary>
        public int LostPassword(string pEmail)
        {
            int errorCode = studioWebService.LostPassword(pEmail);
            if (errorCode != 0)
            {
                if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                {
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    lastError = studioWebService.GetErrorMessage(errorCode);
                }
            }
            return errorCode;
        }
        /// <summary>
        /// Gate for socket calls. In offline mode it fails with 30000 and leaves the network and
        /// lastError alone. A connected client passes at once; otherwise one reconnect is tried,
        /// and if that fails it returns 20 and puts a could-not-connect message in lastError. It
        /// expects signalRClient to exist.
        /// </summary>
        private bool _PreMethodConnect(out int pErrorCode)
        {
            if (Mode == Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode)
            {
                pErrorCode = 30000;
                return false;
            }
            pErrorCode = 0;
            if (signalRClient.Connected)
            {
                return true;
            }
            if (signalRClient.Connect(null))
            {
                return true;
            }
            pErrorCode = 20;
            lastError = Mirilix.Windows.Properties.Resources.ErrStrCouldNotConnectToStudio;
            return false;
        }
        /// <summary>
        /// The local name and email-visibility copies change only when the service returns 0.
        /// </summary>
        public int UpdateAccount(string pUserDefaultName, bool pShowEmail)
        {
            int errorCode = studioWebService.UpdateAccount(pUserDefaultName, pShowEmail);
            if (errorCode != 0)
            {
                if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                {
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    lastError = studioWebService.GetErrorMessage(errorCode);
                }
            }
            else
            {
                defaultName = pUserDefaultName;
                showEmail = pShowEmail;
            }
            return errorCode;
        }
        /// <summary>
        /// The method takes the new password first, but the service call receives the stored email,
        /// then the old password, then the new one.
        /// </summary>
        public int ChangePassword(string pPasswordNew, string pPasswordOld)
        {
            int errorCode = studioWebService.ChangePassword(credentialsProvider.Email, pPasswordOld, pPasswordNew);
            if (errorCode != 0)
            {
                if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                {
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                }
                else
                {
                    lastError = studioWebService.GetErrorMessage(errorCode);
                }
            }
            return errorCode;
        }
        /// <summary>
        /// Goes through the SignedIn setter, so the sign-out event fires even when the client was
        /// already signed out.
        /// </summary>
        public void ClearSignInFlag()
        {
            SignedIn = false;
        }
        public void Clear()
        {
            credentialsProvider.Clear();
        }
        public void ClearPassword()
        {
            credentialsProvider.ClearPassword();
        }
        /// <summary>
        /// Switches the web service online and sets LoggingInMode, which leaves
        /// connectionLostReported as it was. With a session open, it logs in with the stored
        /// credentials and rejoins that same session. JoinSession then keeps the existing session
        /// object, sends the socket login with an empty attendee name and calls GoOnline on the
        /// session.
        /// </summary>
        public void SetupOnlineMode()
        {
            StudioWebService.SetupOnlineMode(UserAgent);
            Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.LoggingInMode;
            if (!InSession)
            {
                return;
            }
            studioWebService.Login();
            JoinSession(ActiveSession.SessionID, "", false);
        }
        /// <summary>
        /// Stores the credentials, switches the web service online, logs in, loads the
        /// configuration and then runs the migration workflow. Whatever happens, the finally block
        /// sets OnlineMode and then SignedIn, in that order, so the sign-in event sees OnlineMode.
        /// After a failure SignedIn becomes false, and the sign-out event fires instead.
        /// </summary>
        public void SignInOnline(string pUserName, string pUserPassword, bool pRememberPassword, Mirilix.Studio.Client.RequestedAuthenticationMode pAuthenticationMode)
        {
            credentialsProvider.UpdateCredentials(pUserName, pUserPassword, pRememberPassword, pAuthenticationMode);
            string userAgent = userAgentProvider.GetUserAgent();
            StudioWebService.GoOnline(userAgent);
            bool success = false;
            try
            {
                try
                {
                    StudioWebService.Login(pUserName, pUserPassword);
                    LoadConfiguration();
                    // success becomes true once login and configuration loading have finished; the
                    // migration workflow runs after this point.
                    success = true;
                    Mirilix.Windows.Tabs.Studio.Workflows.IWorkflow workflow = new Mirilix.Windows.Tabs.Studio.Workflows.MigrationWorkflow(StudioManager.UserCodeProvider, StudioManager.HostnameProvider, userAgentProvider, StudioManager.Credentials, StudioManager.PendingChangesCacheService);
                    workflow = new Mirilix.Windows.Tabs.Studio.Workflows.SafeWorkflowContext(workflow);
                    workflow.Execute();
                }
                catch (System.ServiceModel.EndpointNotFoundException ex)
                {
                    throw new DisconnectedException(Mirilix.Windows.Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, ex);
                }
                catch (System.ServiceModel.Security.SecurityNegotiationException ex)
                {
                    // A fault inside the negotiation error is checked by its sub-code name:
                    // DestinationUnreachable and FailedAuthentication each become a
                    // StudioException. An AuthenticationException inside a WebException becomes a
                    // secure-connection message. Any other negotiation error is thrown again as
                    // the same exception object.
                    System.ServiceModel.FaultException fault = ex.InnerException as System.ServiceModel.FaultException;
                    if (fault != null)
                    {
                        if (fault.Code.SubCode.Name.Equals("DestinationUnreachable", System.StringComparison.OrdinalIgnoreCase))
                        {
                            throw new Mirilix.Core.Utilities.Collaboration.StudioException(string.Format("The server \"{0}\" does not support windows authentication.", StudioManager.HostnameProvider.DisplayHostname), ex);
                        }
                        if (fault.Code.SubCode.Name.Equals("FailedAuthentication", System.StringComparison.OrdinalIgnoreCase))
                        {
                            throw new Mirilix.Core.Utilities.Collaboration.StudioException(12002);
                        }
                    }
                    System.Net.WebException webException = ex.InnerException as System.Net.WebException;
                    if (webException != null)
                    {
                        System.Security.Authentication.AuthenticationException authenticationException = webException.InnerException as System.Security.Authentication.AuthenticationException;
                        if (authenticationException != null)
                        {
                            throw new Mirilix.Core.Utilities.Collaboration.StudioException(string.Format("Unable to establish a secure connection to \"{0}\". Please contact your system administrator.", StudioManager.HostnameProvider.DisplayHostname), ex);
                        }
                    }
                    throw ex;
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    throw new DisconnectedException(Mirilix.Windows.Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, ex);
                }
                catch (DisconnectedException)
                {
                    throw;
                }
                catch
                {
                    credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.OnlineMode;
                SignedIn = success;
            }
        }
        /// <summary>
        /// Used after a connection loss. It reads the cached user ID for the stored email, switches
        /// the web service offline, sets OfflineMode and logs in offline with the stored
        /// credentials. SignedIn is set from the result, which raises the sign-in or sign-out
        /// event. A failure clears the password and is passed on to the caller.
        /// </summary>
        private void _SwitchToOfflineMode()
        {
            if (Mode == Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode)
            {
                return;
            }
            userID = StudioManager.StudioCacheService.GetUserID(credentialsProvider.Email);
            StudioWebService.GoOffline();
            Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode;
            bool success = false;
            try
            {
                try
                {
                    StudioWebService.Login();
                    LoadConfiguration();
                    success = true;
                }
                catch
                {
                    credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                SignedIn = success;
            }
        }
        /// <summary>
        /// Sends an exit and closes the socket only when connected, then switches the web service
        /// and Mode to offline and tells an open session to go offline. It does not sign in.
        /// </summary>
        public void SetupOfflineMode()
        {
            _DisconnectClient(signalRClient != null && signalRClient.Connected);
            StudioWebService.GoOffline();
            Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode;
            if (activeSession != null)
            {
                activeSession.GoOffline();
            }
        }
        /// <summary>
        /// Follows the same pattern as SignInOnline but against the offline service. The user ID is
        /// read from the cache only after the sign-in has succeeded.
        /// </summary>
        public void SignInOffline(string pUserName, string pUserPassword, bool pRememberPassword, Mirilix.Studio.Client.RequestedAuthenticationMode pRequestedAuthMode)
        {
            credentialsProvider.UpdateCredentials(pUserName, pUserPassword, pRememberPassword, pRequestedAuthMode);
            SetupOfflineMode();
            bool success = false;
            try
            {
                try
                {
                    StudioWebService.Login(pUserName, pUserPassword);
                    LoadConfiguration();
                    success = true;
                }
                catch
                {
                    credentialsProvider.ClearPassword();
                    throw;
                }
            }
            finally
            {
                SignedIn = success;
                if (SignedIn)
                {
                    userID = StudioManager.StudioCacheService.GetUserID(credentialsProvider.Email);
                }
            }
        }
        /// <summary>
        /// Copies the name and email visibility from the identity response even when its ErrorCode
        /// is non-zero, and returns that code. An exception is reported and turned into 99995.
        /// </summary>
        public int RefreshAccountSettings()
        {
            try
            {
                Mirilix.Studio.Client.StudioServiceReference.GetIdentityResponse identity = studioWebService.GetIdentity();
                defaultName = identity.DefaultName;
                showEmail = identity.ShowEmail;
                return identity.ErrorCode;
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
                return 99995;
            }
        }
        /// <summary>
        /// Stops the follow timer and sends the socket logout, blocking until the reply comes. The
        /// finally block resets userToken and userID to -1 even if the call throws, so
        /// LoggedInToSocketLayer reads false either way.
        /// </summary>
        private void _DisconnectFromServer()
        {
            if (!signalRClient.Connected)
            {
                return;
            }
            followTimer.Stop();
            try
            {
                // The reply is not inspected; only a thrown error ends the method early, and the
                // finally block still runs.
                LogoutResponse response = signalRClient.Invoke<LogoutResponse>("Logout", new object[] { userToken }).Result;
            }
            finally
            {
                userToken = -1;
                userID = -1;
            }
        }
        /// <summary>
        /// Tells the server that this user is leaving the session, waits up to 2 seconds, and then
        /// carries on whether or not a reply came. Nothing is sent while offline or disconnected.
        /// </summary>
        private void _DoExitSession(string pPublicSessionID)
        {
            if (Mode == Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode)
            {
                return;
            }
            if (signalRClient.Connected)
            {
                signalRClient.Invoke<ExitSessionResponse>("ExitSession", new object[] { userToken, pPublicSessionID }).Wait(System.TimeSpan.FromSeconds(2d));
            }
        }
        /// <summary>
        /// Uses the same leave sequence as Shutdown but stays subscribed to the host events.
        /// Instead, it clears the sign-in flag, which raises sign-out, the stored password and the
        /// cached account settings. It returns false if the project or the session refuses to
        /// close.
        /// </summary>
        public bool Logout()
        {
            bool wasInProject = InProject;
            bool leftProject = LeaveProject();
            if (wasInProject && !leftProject)
            {
                return false;
            }
            if (!LeaveSession(true, true))
            {
                return false;
            }
            Mode = Mirilix.Windows.Tabs.Studio.StudioClientMode.LoggedOffMode;
            ClearSignInFlag();
            credentialsProvider.ClearPassword();
            showEmail = false;
            defaultName = null;
            return true;
        }
        /// <summary>
        /// Does nothing without a socket login. Otherwise it first logs out over the socket, which
        /// resets userToken, and then closes the client, sending an exit for the current session
        /// only if asked and still in one.
        /// </summary>
        public void LogoutFromSocketLayer(bool pSendExitToServer)
        {
            if (userToken < 0)
            {
                return;
            }
            _DisconnectFromServer();
            _DisconnectClient(pSendExitToServer);
        }
        /// <summary>
        /// Creates a version 2.0 session and joins it, so no numeric permission value is sent. A
        /// non-zero join code sets lastError, logs out of the socket layer and throws. The five
        /// permission settings and the project link are then applied one by one. The first failure
        /// stops the rest and is reported but not rethrown, so the session ID is returned either
        /// way.
        /// </summary>
        public string CreateProjectSession(string pPublicProjectID, string pSessionName, bool pRestrictAttendees, bool pSessionEmailNotifications)
        {
            int errorCode = CreateSessionAndJoin(pSessionName, pRestrictAttendees, 0, pSessionEmailNotifications, Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version2_0);
            if (errorCode != 0)
            {
                lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                LogoutFromSocketLayer(true);
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(errorCode);
            }
            try
            {
                StudioWebService.UpdateSessionPermission(ActiveSession.SessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.SaveCopy, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(ActiveSession.SessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.Print, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(ActiveSession.SessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.Markup, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(ActiveSession.SessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.MarkupAlert, RootPermissionSetting.Allow);
                StudioWebService.UpdateSessionPermission(ActiveSession.SessionID, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.AddDocuments, RootPermissionSetting.Deny);
                StudioWebService.LinkSessionToProject(ActiveSession.SessionID, pPublicProjectID);
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
            return ActiveSession.SessionID;
        }
        /// <summary>
        /// Leaves any current session with an exit message but no offer to cancel, creates the new
        /// session, then joins it under the default name with the cached document state loaded.
        /// Permission bits are sent only for version 1.0 sessions. A StudioException from creation
        /// returns its code, and lastError is set only for known codes.
        /// </summary>
        public int CreateSessionAndJoin(string pSessionName, bool pRestrictAttendees, int pSessionPermissions, bool pSessionEmailNotifications, Mirilix.Core.Utilities.Collaboration.StudioServerVersions pVersion)
        {
            LeaveSession(true, false);
            Mirilix.Studio.Data.SessionData session = null;
            try
            {
                System.Nullable<int> permissions = null;
                if (pVersion == Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version1_0)
                {
                    permissions = pSessionPermissions;
                }
                session = studioWebService.CreateSession(pSessionName, pSessionEmailNotifications, pRestrictAttendees, (int)pVersion, permissions);
            }
            catch (Mirilix.Core.Utilities.Collaboration.StudioException ex)
            {
                if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(ex.ErrorCode))
                {
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(ex.ErrorCode);
                }
                return ex.ErrorCode;
            }
            return JoinSession(session.PublicID, defaultName, true);
        }
        /// <summary>
        /// Joining the session that is already open counts as a rejoin: the session object is kept
        /// and no joined events are posted. Otherwise the current session is left without an exit
        /// message and a new socket client is created. Offline, the session is rebuilt from the
        /// local cache. Online, the socket login uses the web service's token, and the reply's
        /// token, user ID and account settings are stored before the session object is built.
        /// Returns 0 on success, otherwise an error code.
        /// </summary>
        public int JoinSession(string pSessionID, string pAttendeeName, bool pLoadCachedDocumentState = true)
        {
            bool alreadyInSession = ActiveSession != null && ActiveSession.SessionID == pSessionID;
            if (!alreadyInSession)
            {
                LeaveSession(false, false);
                SetupSignalRClient();
            }
            if (Mode == Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode)
            {
                // Offline joins work only for sessions cached for this email. Any other session
                // returns 30001, with lastError taken from the code table.
                Mirilix.Studio.Data.ResponseObjects.SessionNode sessionInfo = StudioManager.StudioCacheService.GetSessionInfo(credentialsProvider.Email, pSessionID);
                if (sessionInfo == null)
                {
                    int notCachedError = 30001;
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(notCachedError);
                    return notCachedError;
                }
                System.DateTime now = System.DateTime.Now;
                string sessionName = sessionInfo.Name;
                string attendeeName = sessionInfo.AttendeeName;
                userID = StudioManager.StudioCacheService.GetUserID(credentialsProvider.Email);
                if (!alreadyInSession)
                {
                    // A cached Owner value of 1 marks this user as host. Offline sessions carry no
                    // permissions and are not restricted. Version.Value throws if the cache holds
                    // no version.
                    ActiveSession = new Mirilix.Windows.Tabs.Studio.Sessions.StudioSession(pSessionID, sessionName, null, attendeeName, false, sessionInfo.Owner == 1, StorageLocationType.StudioServerDB, sessionInfo.Version.Value, now, credentialsProvider.Email);
                    ActiveSession.SessionDocuments.Initialize(pLoadCachedDocumentState);
                }
            }
            else
            {
                int connectError;
                if (!_PreMethodConnect(out connectError))
                {
                    return connectError;
                }
                // The access-change handler is registered before the login, so it is already in
                // place while the login runs. The other handlers are added only after a successful
                // login.
                RegisterCommands();
                int errorCode = 0;
                LoginToSessionResponse response;
                try
                {
                    // .Result blocks the calling thread until the server replies. When no attendee
                    // name is given, an empty string is sent.
                    response = signalRClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { studioWebService.UserToken, UserAgent, pSessionID, !string.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "" }).Result;
                }
                catch (Mirilix.Core.Utilities.Collaboration.StudioException ex)
                {
                    // A thrown 12011 gets exactly one retry after the web service's user token is
                    // cleared. Any other thrown code ends the join, with lastError set for known
                    // codes. Every failing code except 3001 also logs out of the socket layer.
                    if (ex.ErrorCode != 12011)
                    {
                        if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(ex.ErrorCode))
                        {
                            lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(ex.ErrorCode);
                        }
                        if (ex.ErrorCode != 3001)
                        {
                            LogoutFromSocketLayer(true);
                        }
                        return ex.ErrorCode;
                    }
                    studioWebService.UserToken = null;
                    try
                    {
                        response = signalRClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { studioWebService.UserToken, UserAgent, pSessionID, !string.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "" }).Result;
                    }
                    catch (Mirilix.Core.Utilities.Collaboration.StudioException retryEx)
                    {
                        if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(retryEx.ErrorCode))
                        {
                            lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(retryEx.ErrorCode);
                        }
                        if (retryEx.ErrorCode != 3001)
                        {
                            LogoutFromSocketLayer(true);
                        }
                        return retryEx.ErrorCode;
                    }
                }
                // The same rules apply when the error comes back in the reply instead of as an
                // exception: 12011 is retried once. 11007 and 11009 leave the session, show their
                // own error message to the user and return the code without setting lastError.
                errorCode = response.errorCode;
                if (errorCode != 0)
                {
                    if (errorCode == 12011)
                    {
                        studioWebService.UserToken = null;
                        try
                        {
                            response = signalRClient.Invoke<LoginToSessionResponse>("LoginToSession", new object[] { studioWebService.UserToken, UserAgent, pSessionID, !string.IsNullOrEmpty(pAttendeeName) ? pAttendeeName : "" }).Result;
                            errorCode = response.errorCode;
                        }
                        catch (Mirilix.Core.Utilities.Collaboration.StudioException retryEx)
                        {
                            if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(retryEx.ErrorCode))
                            {
                                lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(retryEx.ErrorCode);
                            }
                            if (retryEx.ErrorCode != 3001)
                            {
                                LogoutFromSocketLayer(true);
                            }
                            return retryEx.ErrorCode;
                        }
                        if (errorCode != 0)
                        {
                            if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                            {
                                lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                            }
                            if (errorCode != 3001)
                            {
                                LogoutFromSocketLayer(true);
                            }
                            return errorCode;
                        }
                    }
                    else if (errorCode == 11007)
                    {
                        LeaveSession(false, false);
                        Mirilix.Framework.Redline.Core.DoErrorMessage("You do not have access to join the session.");
                        return errorCode;
                    }
                    else if (errorCode == 11009)
                    {
                        LeaveSession(false, false);
                        Mirilix.Framework.Redline.Core.DoErrorMessage("The session no longer exists.");
                        return errorCode;
                    }
                    else
                    {
                        if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                        {
                            lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                        }
                        if (errorCode != 3001)
                        {
                            LogoutFromSocketLayer(true);
                        }
                        return errorCode;
                    }
                }
                // The session login is now complete. The remaining push handlers are registered,
                // and the token, user ID, default name and email visibility are stored. The ID and
                // name are also saved to the cache by email, and the offline paths read the ID
                // back from there.
                RegisterCommandHandlers();
                userToken = response.UserToken;
                userID = response.UserID;
                StudioManager.StudioCacheService.SaveUserID(credentialsProvider.Email, userID);
                defaultName = response.DefaultName;
                StudioManager.StudioCacheService.SaveDefaultName(credentialsProvider.Email, defaultName);
                showEmail = response.ShowEmail;
                // When a session object already exists, as on a rejoin, it receives the server's
                // current name, permissions and restriction flag and goes online. The joined and
                // loaded events are not posted again.
                if (ActiveSession != null)
                {
                    ActiveSession.SessionUpdatedEvent(new SessionUpdatedEventArgs(response.SessionName, response.SessionV1Permissions, response.SessionRestrictedAttendees, true));
                    ActiveSession.GoOnline();
                    return 0;
                }
                StorageLocationType storageLocation;
                // The content host is compared in lower case, so "DB" or "db" selects server
                // storage and "S3" or "s3" selects cloud storage. Any other value returns -1
                // without creating a session, while the socket login and the stored token remain.
                switch (response.SessionContentHost.ToLower())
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
                ActiveSession = new Mirilix.Windows.Tabs.Studio.Sessions.StudioSession(response.SessionPublicID, response.SessionName, response.SessionV1Permissions, response.AttendeeName, response.SessionRestrictedAttendees, response.AttendeeIsHost, storageLocation, response.SessionVersion, response.SessionCreated, credentialsProvider.Email);
                ActiveSession.SessionDocuments.Initialize(pLoadCachedDocumentState);
                ActiveSession.SessionUploader.StartUploading();
            }
            // A new join posts four UI callbacks in this order: session joined, a replay of the
            // last received position, session loaded, and the pending-attendee check for the new
            // session.
            if (!alreadyInSession)
            {
                Revu.Application.GetInvoker().BeginInvoke(new System.Action(RaiseSessionJoinedEvent));
                Revu.Application.GetInvoker().BeginInvoke(new System.Action(RaisePositionUpdate));
                Revu.Application.GetInvoker().BeginInvoke(new System.Action(RaiseSessionLoadedEvent));
                Revu.Application.GetInvoker().BeginInvoke(new System.Action<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSession>(Mirilix.Windows.Tabs.Studio.Dialogs.DialogAttendeeAccess.CheckPending), new object[] { ActiveSession });
            }
            return 0;
        }
        /// <summary>
        /// Returns true at once when no session is open. Otherwise it asks the session to close; if
        /// Close returns false, LeaveSession returns false and raises nothing. After a successful
        /// close the field is cleared directly, bypassing the ActiveSession setter, and the exit
        /// and socket logout follow when requested.
        /// </summary>
        public bool LeaveSession(bool pSendExitToServer, bool pOfferCancelBecauseUploading)
        {
            if (InSession)
            {
                bool cancelled = false;
                string projectID = "";
                // The project ID is read only while online; offline, the left event carries an
                // empty string.
                if (Mode != Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode)
                {
                    projectID = ActiveSession.GetProjectID();
                }
                try
                {
                    string sessionID = ActiveSession.SessionID;
                    if (!ActiveSession.Close(pOfferCancelBecauseUploading))
                    {
                        cancelled = true;
                        return false;
                    }
                    activeSession = null;
                    if (!pSendExitToServer)
                    {
                        return true;
                    }
                    _DoExitSession(sessionID);
                    // By now the field is null, so when LogoutFromSocketLayer reaches
                    // _DisconnectClient it finds no session and does not send a second exit.
                    LogoutFromSocketLayer(true);
                    return true;
                }
                finally
                {
                    // Runs on every path except a refused close, including when the exit or the
                    // logout throws. It clears the alerted-attendee records and raises
                    // SessionLeftEvent with the project ID read earlier.
                    if (!cancelled)
                    {
                        MarkupAlertManager.ClearAlertedAttendees();
                        RaiseSessionLeftEvent(projectID);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns true only when a project was open and its Leave call either reported success or
        /// threw; an exception from Leave counts as having left. Subscribers receive the unloading
        /// event while ActiveProject still refers to the project, and the unloaded event after it
        /// has been cleared.
        /// </summary>
        public bool LeaveProject()
        {
            if (InProject)
            {
                bool left = false;
                try
                {
                    left = ActiveProject.Leave();
                }
                catch
                {
                    left = true;
                }
                if (left && ActiveProject != null)
                {
                    // Conflict detection stops only when the project is left; when Leave returned
                    // false the project stays active and keeps detecting conflicts.
                    ActiveProject.StopDetectingConflicts();
                    RaiseUnloadingActiveProjectEvent(ActiveProject);
                    ActiveProject = null;
                    RaiseUnloadedActiveProjectEvent();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The three public chat methods differ only in the chat type and in whether they pass a
        /// document ID or markups. All of them go through _Chat, and the session uploader queues
        /// the message instead of it being sent over the socket here.
        /// </summary>
        public void Chat(string pMessage)
        {
            _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum.Normal, null, pMessage, null);
        }
        public void ChatMarkups(string pMessage, System.Collections.Generic.HashSet<DradeZa.Annotations.Annotation> pMarkups)
        {
            _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum.Markup, null, pMessage, pMarkups);
        }
        public void ChatDocument(string pMessage, string pDocumentID)
        {
            _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum.Document, pDocumentID, pMessage, null);
        }
        /// <summary>
        /// Works out which session document and position a chat refers to, collects markup IDs,
        /// shortens the text if needed and queues it. It does nothing outside a session, and any
        /// exception is reported instead of being thrown to the caller.
        /// </summary>
        private void _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum pChatType, string pDocumentID, string pMessage, System.Collections.Generic.HashSet<DradeZa.Annotations.Annotation> pMarkups)
        {
            try
            {
                if (!InSession)
                {
                    return;
                }
                Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionDocument sessionDocument = null;
                string pagePosition = null;
                string threeDPosition = null;
                // An explicit document ID, such as the one ChatDocument passes, skips this lookup,
                // so such chats carry no page or 3D position and no markup IDs. Otherwise the
                // document comes from the first markup or, with no markups, from the active view,
                // and only remote documents are used. A HashSet has no defined order, so with
                // markups from several documents the choice among them is arbitrary.
                if (pDocumentID == null)
                {
                    DradeZa.Document document = null;
                    if (pMarkups != null && pMarkups.Count > 0)
                    {
                        DradeZa.Annotations.Annotation firstMarkup = System.Linq.Enumerable.First(pMarkups);
                        document = firstMarkup.Document;
                        if (document.IsRemote)
                        {
                            sessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(document);
                            if (sessionDocument != null)
                            {
                                pDocumentID = sessionDocument.DocumentID.ToString();
                                Mirilix.Framework.View.DocumentContext documentContext = Mirilix.Framework.Redline.Core.FindDocumentContext(document);
                                if (documentContext != null)
                                {
                                    pagePosition = documentContext.GetPagePosition().ToString();
                                    DradeZa.PDFGraphics3D.Scene.Scene3D scene = documentContext.ActiveScene3D;
                                    if (scene != null)
                                    {
                                        threeDPosition = scene.RenderState.Get3DPosition();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Mirilix.Framework.View.DocumentContext activeContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
                        if (activeContext != null)
                        {
                            document = activeContext.Document;
                            if (document.IsRemote)
                            {
                                sessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(document);
                                if (sessionDocument != null)
                                {
                                    pDocumentID = sessionDocument.DocumentID.ToString();
                                }
                                // In the active-view branch the page and 3D positions are captured
                                // for any remote document, even one not found in the session. In
                                // the markup branch they are captured only when a session document
                                // was found.
                                pagePosition = activeContext.GetPagePosition().ToString();
                                DradeZa.PDFGraphics3D.Scene.Scene3D scene = activeContext.ActiveScene3D;
                                if (scene != null)
                                {
                                    threeDPosition = scene.RenderState.Get3DPosition();
                                }
                            }
                        }
                    }
                }
                int[] markupIDs = null;
                // Markup IDs are sent only when there is a session document. A markup the session
                // does not know yet contributes -1. If any entry is not an AnnotationMarkup, the
                // whole list is dropped and the chat goes without IDs. Example: three markups
                // where the second is unknown give {12, -1, 40}.
                if (pMarkups != null && sessionDocument != null)
                {
                    markupIDs = new int[pMarkups.Count];
                    int index = 0;
                    foreach (DradeZa.Annotations.Annotation annotation in pMarkups)
                    {
                        DradeZa.Annotations.AnnotationMarkup annotationMarkup = annotation as DradeZa.Annotations.AnnotationMarkup;
                        if (annotationMarkup == null)
                        {
                            markupIDs = null;
                            break;
                        }
                        Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionMarkup sessionMarkup = sessionDocument.SessionMarkups.FindMarkup(annotationMarkup);
                        if (sessionMarkup != null)
                        {
                            markupIDs[index] = sessionMarkup.MarkupID;
                        }
                        else
                        {
                            markupIDs[index] = -1;
                        }
                        index++;
                    }
                }
                string message = pMessage ?? string.Empty;
                // Messages longer than 1024 characters are cut to 1021 and get "..." appended, so
                // the result is exactly 1024 characters. A 1500-character message therefore
                // becomes 1021 characters plus the dots, while one of exactly 1024 stays as it is.
                if (message.Length > 1024)
                {
                    message = message.Substring(0, 1021);
                    message += "...";
                }
                _Chat(pChatType, pDocumentID, message, pagePosition, threeDPosition, markupIDs);
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }
        /// <summary>
        /// int.Parse throws on a non-numeric ID, and the calling overload's catch reports it. A
        /// null or empty ID sends no document. It reads ActiveSession without a check, so it relies
        /// on the caller having confirmed a session.
        /// </summary>
        private void _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum pChatType, string pDocumentID, string pMessage, string pPagePosition, string pThreeDPosition, int[] pMarkupIDs)
        {
            System.Nullable<int> documentID = null;
            if (!string.IsNullOrEmpty(pDocumentID))
            {
                documentID = int.Parse(pDocumentID);
            }
            // The uploader queues the chat together with its optional document, positions and
            // markup IDs.
            ActiveSession.SessionUploader.AddChat(pChatType, documentID, pMessage, pPagePosition, pThreeDPosition, pMarkupIDs);
        }
        /// <summary>
        /// Sends an already prepared chat straight through the web service and reports success only
        /// for code 0. Unlike the other chat methods, it does not check for a session.
        /// </summary>
        public bool Chat(Mirilix.Windows.Tabs.Studio.Sessions.PendingChat c)
        {
            int errorCode = studioWebService.Chat(c);
            return errorCode == 0;
        }
        /// <summary>
        /// Sends this user's document, page, 3D view and cursor position to the session, and skips
        /// the send when nothing has changed enough. The early Connected check means a disconnected
        /// client does not trigger the reconnect attempt that _PreMethodConnect would otherwise
        /// make on every idle tick or document change.
        /// </summary>
        private void _SendPositionUpdate(Mirilix.Framework.View.DocumentContext pDC)
        {
            if (!signalRClient.Connected)
            {
                return;
            }
            int errorCode;
            if (_PreMethodConnect(out errorCode) && InSession && pDC != null)
            {
                DradeZa.Document document = pDC.Document;
                // Only remote documents that belong to the session and have a canvas are reported.
                if (document.IsRemote && ActiveSession.SessionDocuments.DocumentIsPartOfSession(document) && pDC.DocumentCanvas != null)
                {
                    string documentID = document.RemoteDocument.RemoteID;
                    Mirilix.Framework.View.DocumentContext.PagePosition position = pDC.GetPagePosition();
                    string pagePosition = position.ToString();
                    Mirilix.Framework.View.DocumentCanvas canvas = pDC.DocumentCanvas;
                    System.Drawing.Point clientPoint = canvas.PointToClient(System.Windows.Forms.Cursor.Position);
                    // The screen cursor is converted to canvas client coordinates and then,
                    // through ScreenToPDF, to document coordinates, so the tolerance below is
                    // measured in document units.
                    System.Drawing.Point cursorPosition = WinExtentions.ToGDI(canvas.ScreenToPDF(WinExtentions.ToBB(clientPoint)));
                    string threeDPosition = null;
                    DradeZa.PDFGraphics3D.Scene.Scene3D scene = pDC.ActiveScene3D;
                    if (scene != null)
                    {
                        threeDPosition = scene.RenderState.Get3DPosition();
                    }
                    bool cursorMoved = false;
                    // 18 is divided by the zoom scale and truncated: at scale 2 the tolerance is
                    // 9, at 0.5 it is 36, and at 0.7 it is 25. A move counts only when X or Y
                    // differs by more than that from the last cursor position sent, so small moves
                    // add up until they pass it.
                    int tolerance = (int)(18f / pDC.Scale);
                    if (System.Math.Abs(cursorPosition.X - lastCursorPosition.X) > tolerance || System.Math.Abs(cursorPosition.Y - lastCursorPosition.Y) > tolerance)
                    {
                        cursorMoved = true;
                    }
                    if (lastPositionDocumentID == documentID && lastPagePosition == pagePosition && !cursorMoved)
                    {
                        return;
                    }
                    // The cursor is sent as "X|Y", for example "120|340". The 3D position is null
                    // when no 3D scene is active.
                    System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "UT", userToken.ToString() },
                        { "MID", ActiveSession.SessionID },
                        { "DID", documentID },
                        { "PP", pagePosition },
                        { "DP", threeDPosition },
                        { "CURP", cursorPosition.X.ToString() + "|" + cursorPosition.Y.ToString() }
                    };
                    // The last-sent fields change only after a send, which keeps later comparisons
                    // relative to the last reported position.
                    signalRClient.Send("RP", command);
                    lastPositionDocumentID = documentID;
                    lastPagePosition = pagePosition;
                    lastCursorPosition = cursorPosition;
                }
            }
        }
        /// <summary>
        /// Asks the server to make this user follow pFollowee and returns the followee the server
        /// actually set. Outside a session it returns 0 and leaves pActualFollowee at -1. The call
        /// blocks until the reply comes.
        /// </summary>
        public int SetFollowee(int pFollowee, out int pActualFollowee)
        {
            pActualFollowee = -1;
            int errorCode;
            if (!_PreMethodConnect(out errorCode))
            {
                return errorCode;
            }
            if (InSession)
            {
                FollowResponse response = signalRClient.Invoke<FollowResponse>("Follow", new object[] { userToken, ActiveSession.SessionID, pFollowee }).Result;
                if (response.errorCode != 0)
                {
                    if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(response.errorCode))
                    {
                        lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(response.errorCode);
                    }
                    else
                    {
                        lastError = studioWebService.GetErrorMessage(response.errorCode);
                    }
                    return response.errorCode;
                }
                pActualFollowee = response.FolloweeID;
            }
            return 0;
        }
        /// <summary>
        /// Only a host or an attendee with full control can ask everyone to follow them. On success
        /// a confirmation message is shown; on failure only lastError is set, and a connection
        /// failure passes without any sign.
        /// </summary>
        public void FollowMe()
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode) && InSession && ActiveSession.HostOrFullControl)
            {
                FollowMeResponse response = signalRClient.Invoke<FollowMeResponse>("FollowMe", new object[] { userToken, ActiveSession.SessionID }).Result;
                if (response.errorCode != 0)
                {
                    if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(response.errorCode))
                    {
                        lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(response.errorCode);
                        return;
                    }
                    lastError = studioWebService.GetErrorMessage(response.errorCode);
                    return;
                }
                Mirilix.Framework.Redline.Core.DoMessage(Mirilix.Windows.Properties.Resources.StrStudioFollowRequestMessage);
            }
        }
        /// <summary>
        /// Sends the refresh only when connected and in a session. SendDocumentRefresh checks
        /// neither of these itself and accepts any session ID.
        /// </summary>
        public void RefreshDocuments()
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode) && InSession)
            {
                SendDocumentRefresh(ActiveSession.SessionID);
            }
        }
        public void SendDocumentRefresh(string sessionID)
        {
            System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "UT", userToken.ToString() },
                { "MID", sessionID }
            };
            signalRClient.Send("RD", command);
        }
        /// <summary>
        /// Sends the same position command as _SendPositionUpdate, with every position field empty.
        /// The last-sent position fields are not reset, so a later update with the same document,
        /// page and cursor is still skipped as unchanged.
        /// </summary>
        public void CloseCurrentDocument()
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode) && InSession)
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", ActiveSession.SessionID },
                    { "DID", string.Empty },
                    { "PP", string.Empty },
                    { "DP", string.Empty },
                    { "CURP", string.Empty }
                };
                signalRClient.Send("RP", command);
            }
        }
        /// <summary>
        /// Joins the addresses with semicolons; for example ["a", "b", "c"] gives "a;b;c", and an
        /// empty list gives "". Outside a session, or without host or full-control rights, nothing
        /// is sent and 0 is returned. A StudioException returns its code and puts its message in
        /// lastError.
        /// </summary>
        public int Invite(System.Collections.Generic.List<string> pEmails, string pMessage)
        {
            int errorCode;
            if (!_PreMethodConnect(out errorCode))
            {
                return errorCode;
            }
            if (InSession && ActiveSession.HostOrFullControl)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < pEmails.Count; i++)
                {
                    builder.Append(pEmails[i]);
                    if (i < pEmails.Count - 1)
                    {
                        builder.Append(';');
                    }
                }
                string emails = builder.ToString();
                try
                {
                    studioWebService.InviteToSession(ActiveSession.SessionID, emails, pMessage);
                }
                catch (Mirilix.Core.Utilities.Collaboration.StudioException ex)
                {
                    lastError = ex.Message;
                    return ex.ErrorCode;
                }
            }
            return 0;
        }
        /// <summary>
        /// Both public overloads discard the result code, so callers read lastError to find out
        /// about a failure.
        /// </summary>
        public void UpdateAttendeeAccess(string pEmail, int pAccess)
        {
            _UpdateAttendeeAccess(pEmail, null, pAccess);
        }
        public void UpdateAttendeeAccess(int pUserID, int pAccess)
        {
            _UpdateAttendeeAccess(null, pUserID, pAccess);
        }
        /// <summary>
        /// The callers set exactly one of email and user ID. Outside a session, or without host or
        /// full-control rights, it returns 0 without calling the service.
        /// </summary>
        private int _UpdateAttendeeAccess(string pEmail, int? pUserID, int pAccess)
        {
            int connectError;
            if (!_PreMethodConnect(out connectError))
            {
                return connectError;
            }
            if (InSession && ActiveSession.HostOrFullControl)
            {
                int errorCode = studioWebService.UpdateAttendeeAccess(ActiveSession.SessionID, pEmail, pUserID, pAccess);
                if (errorCode != 0)
                {
                    if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                    }
                    return errorCode;
                }
            }
            return 0;
        }
        /// <summary>
        /// Sends the status only when it differs, ignoring case, from the attendee's current
        /// status: changing "Busy" to "busy" sends nothing, and a null or empty status returns
        /// early when the current one is also empty. On success the session status cache is
        /// updated. A connection failure returns 0, not an error code.
        /// </summary>
        public int SetStatusMessage(string pStatus)
        {
            int connectError;
            if (_PreMethodConnect(out connectError))
            {
                // Outside a session there is no attendee whose status could be set.
                Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee attendee = InSession ? ActiveSession.ActiveAttendee : null;
                if (attendee == null)
                {
                    return 0;
                }
                if (string.IsNullOrEmpty(pStatus) && string.IsNullOrEmpty(attendee.StatusMessage))
                {
                    return 0;
                }
                if (InSession && string.Compare(pStatus, attendee.StatusMessage, System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    int errorCode = studioWebService.SetStatus(ActiveSession.SessionID, pStatus);
                    if (errorCode != 0)
                    {
                        if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                        {
                            lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                        }
                        return errorCode;
                    }
                    Mirilix.Windows.Tabs.Studio.Sessions.StudioSessionAttendee.UpdateSessionStatusCache(pStatus);
                }
            }
            return 0;
        }
        /// <summary>
        /// Keeps the current session name and sends no permission value.
        /// </summary>
        public void UpdateSession(bool pRestrictAttendees)
        {
            UpdateSession(ActiveSession.SessionName, null, pRestrictAttendees);
        }
        /// <summary>
        /// Sends only the values given. Email notifications are never changed here, and permissions
        /// are sent only for version 1.0 sessions. After the server replies, the local session
        /// takes the returned name, permissions and restriction flag, and any non-zero flag means
        /// restricted. A StudioException sets lastError for known codes and logs out of the socket
        /// layer.
        /// </summary>
        public void UpdateSession(string pSessionName, int? pPermissions, bool? pRestrictAttendees)
        {
            int connectError;
            if (!_PreMethodConnect(out connectError))
            {
                return;
            }
            if (!InSession)
            {
                return;
            }
            Mirilix.Studio.Data.SessionData session;
            int errorCode = 0;
            try
            {
                System.Nullable<bool> emailNotifications = null;
                System.Nullable<int> permissions = ActiveSession.Version != Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version1_0 ? null : pPermissions;
                session = studioWebService.UpdateSession(ActiveSession.SessionID, pSessionName, pRestrictAttendees, emailNotifications, permissions);
            }
            catch (Mirilix.Core.Utilities.Collaboration.StudioException ex)
            {
                if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(ex.ErrorCode))
                {
                    lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(ex.ErrorCode);
                }
                if (errorCode != 3001)
                {
                    LogoutFromSocketLayer(true);
                }
                return;
            }
            ActiveSession.SessionName = session.Name;
            ActiveSession.SessionPermissions.SessionUpdated(session.Permission);
            ActiveSession.RestrictAttendees = !(session.RestrictAttendees == 0);
        }
        /// <summary>
        /// Only a host or an attendee with full control can finalize. A failure code only sets
        /// lastError, and a connection failure returns without any sign.
        /// </summary>
        public void FinalizeSession()
        {
            int connectError;
            if (!_PreMethodConnect(out connectError))
            {
                return;
            }
            if (InSession && ActiveSession.HostOrFullControl)
            {
                int errorCode = studioWebService.FinalizeSession(ActiveSession.SessionID);
                if (errorCode != 0)
                {
                    if (Mirilix.Core.Utilities.Collaboration.CErrorCodes.IsValidErrorCode(errorCode))
                    {
                        lastError = Mirilix.Core.Utilities.Collaboration.CErrorCodes.Lookup(errorCode);
                    }
                    return;
                }
                // This blocks the calling thread, polling every 200 ms, until every other attendee
                // is offline. There is no time limit; the wait runs only after the finalize call
                // succeeded.
                while (System.Linq.Enumerable.Any<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee>(ActiveSession.SessionAttendees, a => !a.MyAttendee && a.OnLine))
                {
                    System.Threading.Thread.Sleep(200);
                    ActiveSession.SessionAttendees.RefreshSessionAttendeeList(false);
                }
            }
        }
        /// <summary>
        /// Tells the other attendees about a markup change in the given session, which need not be
        /// the active one. The sort key is written with the shared NFI number format instead of the
        /// current culture. Nothing is sent when _PreMethodConnect fails.
        /// </summary>
        public void NotifyMarkup(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, string pCRC, string pType, int pResCount, double pSortKey, string pSessionID)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", pSessionID },
                    { "MNT", ((int)pNotifyType).ToString() },
                    { "MKID", pMarkupID.ToString() },
                    { "DID", pDocumentID.ToString() },
                    { "PN", pPageNumber.ToString() },
                    { "MS", pMarkupSize.ToString() },
                    { "CRC", pCRC },
                    { "MT", pType },
                    { "MRC", pResCount.ToString() },
                    { "MSK", pSortKey.ToString(DradeZa.Util.PDFUtil.NFI) }
                };
                signalRClient.Send("NM", command);
            }
        }
        /// <summary>
        /// Unlike NotifyMarkup, this uses the active session's ID, so it needs an open session.
        /// SetDictionary packs the order cache into the command under "MOC".
        /// </summary>
        public void NotifyMarkupOrderUpdate(int pDocumentID, int pPageIndex, System.Collections.Generic.Dictionary<int, double> pOrderCache)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", ActiveSession.SessionID },
                    { "DID", pDocumentID.ToString() },
                    { "PN", pPageIndex.ToString() }
                };
                Mirilix.Core.Utilities.Collaboration.CCommands.SetDictionary(command, "MOC", pOrderCache);
                signalRClient.Send("NMOU", command);
            }
        }
        /// <summary>
        /// Sends the popup data as given, for the session ID the caller passes.
        /// </summary>
        public void NotifyPopupUpdate(int pDocumentID, int pMarkupID, int pPageIndex, string pPopupData, string pSessionID)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", pSessionID },
                    { "DID", pDocumentID.ToString() },
                    { "MKID", pMarkupID.ToString() },
                    { "PN", pPageIndex.ToString() },
                    { "POP", pPopupData }
                };
                signalRClient.Send("NP", command);
            }
        }
        /// <summary>
        /// Uses the active session's ID, so it needs an open session.
        /// </summary>
        public void NotifySequences(int pDocumentID)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", ActiveSession.SessionID },
                    { "DID", pDocumentID.ToString() }
                };
                signalRClient.Send("NS", command);
            }
        }
        /// <summary>
        /// Builds the event arguments from the session view arguments, using this client's user ID
        /// and the blob's length as the size, and then sends them.
        /// </summary>
        public void Notify3DView(Mirilix.Windows.Tabs.Studio.Sessions.SessionEventHandlers.SessionViewArgs pArgs, int viewID)
        {
            Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs args = new Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs(userID, pArgs.PSessionId, pArgs.PDocumentId, pArgs.PPageIndex, pArgs.PAnnotationId, viewID, pArgs.PBlob.Length);
            Notify3DView(args);
        }
        /// <summary>
        /// Sends the user ID from the arguments in addition to the token.
        /// </summary>
        public void Notify3DView(Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs pArgs)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "UI", pArgs.UserID.ToString() },
                    { "MID", pArgs.SessionID },
                    { "DID", pArgs.DocumentID.ToString() },
                    { "PN", pArgs.PageIndex.ToString() },
                    { "AID", pArgs.AnnotationID.ToString() },
                    { "3DVID", pArgs.ViewID.ToString() },
                    { "SIZE", pArgs.Size.ToString() }
                };
                signalRClient.Send("N3DV", command);
            }
        }
        /// <summary>
        /// Sends the 2D page, 3D and cursor positions together with the cross-reference ID, the
        /// remote view ID and the show-2D flag, all as strings.
        /// </summary>
        public void NotifyView3DUpdate2D(Mirilix.Windows.Tabs.Studio.Updated2DContextIn3DViewEventArgs pArgs)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "UI", pArgs.UserID.ToString() },
                    { "MID", pArgs.SessionID },
                    { "DID", pArgs.DocumentID.ToString() },
                    { "PN", pArgs.PageIndex.ToString() },
                    { "AID", pArgs.AnnotationID.ToString() },
                    { "XREFID", pArgs.ViewXRefID.ToString() },
                    { "3DVID", pArgs.ViewRemoteID.ToString() },
                    { "PP", pArgs.PagePosition },
                    { "DP", pArgs.ThreeDPosition },
                    { "CURP", pArgs.CursorPosition },
                    { "S2DMM", pArgs.Show2DMode.ToString() }
                };
                signalRClient.Send("NV3DU2D", command);
            }
        }
        /// <summary>
        /// Begin and end markers surround a batch of markup notices for one document; both go
        /// through _NotifyMarkupBatch.
        /// </summary>
        public void NotifyMarkupBatchBegin(int pDocumentID)
        {
            _NotifyMarkupBatch(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum.Begin, pDocumentID);
        }
        public void NotifyMarkupBatchEnd(int pDocumentID, bool pCancelled)
        {
            _NotifyMarkupBatch(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum.End, pDocumentID);
        }
        /// <summary>
        /// Uses the active session's ID and sends the batch type as its integer value.
        /// </summary>
        private void _NotifyMarkupBatch(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum pBatchNotifyType, int pDocumentID)
        {
            int errorCode;
            if (_PreMethodConnect(out errorCode))
            {
                System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "UT", userToken.ToString() },
                    { "MID", ActiveSession.SessionID },
                    { "MNBT", ((int)pBatchNotifyType).ToString() },
                    { "DID", pDocumentID.ToString() }
                };
                signalRClient.Send("NMB", command);
            }
        }
        /// <summary>
        /// Runs on whatever thread delivers the command and is not moved to the UI thread, so
        /// ChatReceivedEvent subscribers must not assume they run on the UI thread. Each field
        /// reader is passed a default: 0 for the chat type, -1 for the IDs and empty strings for
        /// the text.
        /// </summary>
        private void ChatReceivedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (!InSession)
            {
                return;
            }
            Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum chatType = (Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum)Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "CT", 0);
            System.DateTime timeStamp = Mirilix.Core.Utilities.Collaboration.CCommands.GetDate(pDictionary, "TS");
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            int chatID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "CID", -1);
            string message = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "CM", string.Empty);
            string documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "DID", string.Empty);
            string pagePosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "PP", string.Empty);
            string threeDPosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "DP", string.Empty);
            int[] markupIDs = Mirilix.Core.Utilities.Collaboration.CCommands.GetArrayInt(pDictionary, "ML");
            string iconType = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "IT", string.Empty);
            RaiseChatReceivedEvent(chatType, timeStamp, senderID, chatID, message, documentID, pagePosition, threeDPosition, markupIDs, iconType);
        }
        /// <summary>
        /// After moving to the UI thread, it posts the event once more with BeginInvoke, so
        /// subscribers run on a later pass of the message loop instead of inside this handler.
        /// </summary>
        private void AttendeeUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(AttendeeUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            Revu.Application.GetInvoker().BeginInvoke(new System.Action(RaiseOnAttendeeUpdateEvent));
        }
        private void DocumentUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(DocumentUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            RaiseDocumentUpdatedEvent();
        }
        /// <summary>
        /// The restriction flag is read with true as its default and email notifications with
        /// false.
        /// </summary>
        private void SessionUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(SessionUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            string sessionName = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MN", string.Empty);
            int permissions = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MP", 0);
            bool restrictAttendees = Mirilix.Core.Utilities.Collaboration.CCommands.GetBool(pDictionary, "MRA", true);
            bool emailNotifications = Mirilix.Core.Utilities.Collaboration.CCommands.GetBool(pDictionary, "MEN", false);
            RaiseSessionUpdateEvent(sessionName, permissions, restrictAttendees, emailNotifications);
        }
        /// <summary>
        /// Raised whether or not a session is open.
        /// </summary>
        private void PendingCheckHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(PendingCheckHandler), new object[] { pDictionary });
                return;
            }
            RaisePendingCheckRequestedEvent();
        }
        /// <summary>
        /// Has no session check: this command is registered before the socket login, so it can
        /// arrive before any session object exists.
        /// </summary>
        private void AttendeeAccessChangedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(AttendeeAccessChangedHandler), new object[] { pDictionary });
                return;
            }
            string sessionID = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MID", string.Empty);
            int access = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "AA", 0);
            RaiseAttendeeAccessChangedEvent(sessionID, access);
        }
        /// <summary>
        /// Stores the command before the session check, so that the RaisePositionUpdate call posted
        /// by JoinSession can replay the latest position after a join.
        /// </summary>
        private void PositionUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(PositionUpdatedHandler), new object[] { pDictionary });
                return;
            }
            lastPositionCommand = pDictionary;
            if (!InSession)
            {
                return;
            }
            RaisePositionUpdate();
        }
        /// <summary>
        /// Replays lastPositionCommand, if there is one, as a PositionUpdatedEvent. The field is
        /// read once into a local variable.
        /// </summary>
        private void RaisePositionUpdate()
        {
            System.Collections.Generic.Dictionary<string, string> command = lastPositionCommand;
            if (command != null)
            {
                int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(command, "UI", -1);
                string documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(command, "DID", string.Empty);
                string pagePosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(command, "PP", string.Empty);
                string threeDPosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(command, "DP", string.Empty);
                string cursorPosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(command, "CURP", string.Empty);
                RaisePositionUpdatedEvent(senderID, documentID, pagePosition, threeDPosition, cursorPosition);
            }
        }
        /// <summary>
        /// After raising the event, it checks again whether this user is being followed and starts
        /// or stops the follow timer to match.
        /// </summary>
        private void FolloweeUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(FolloweeUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int followerID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            int followeeID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "FID", -1);
            RaiseFolloweeUpdatedEvent(followerID, followeeID);
            _UpdateExistingPositiveRelationships();
        }
        /// <summary>
        /// Leaves the session with an exit message and no offer to cancel, raises BootedEvent, and
        /// then shows a message for the finalized and duplicate-login boot types. Any other type
        /// shows nothing.
        /// </summary>
        private void BootAttendeeHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(BootAttendeeHandler), new object[] { pDictionary });
                return;
            }
            Mirilix.Core.Utilities.Collaboration.CCommands.AttendeeBootTypeEnum bootType = (Mirilix.Core.Utilities.Collaboration.CCommands.AttendeeBootTypeEnum)Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "ABT", 0);
            LeaveSession(true, false);
            RaiseBootedEvent();
            switch (bootType)
            {
                case Mirilix.Core.Utilities.Collaboration.CCommands.AttendeeBootTypeEnum.Finalized:
                    Mirilix.Framework.Redline.Core.DoMessage(Mirilix.Windows.Properties.Resources.StrSessionHostHasFinalized);
                    return;
                case Mirilix.Core.Utilities.Collaboration.CCommands.AttendeeBootTypeEnum.DuplicateLogin:
                    Mirilix.Framework.Redline.Core.DoMessage(Mirilix.Windows.Properties.Resources.StrStudioDuplicateLoginMessage);
                    return;
            }
        }
        /// <summary>
        /// Leaves the session and then the project. The maintenance message appears only if one of
        /// them was open, while BootedEvent is raised in every case.
        /// </summary>
        private void ShutdownServerCommandHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(ShutdownServerCommandHandler), new object[] { pDictionary });
                return;
            }
            bool leftSession = false;
            bool leftProject = false;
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
                Mirilix.Framework.Redline.Core.DoMessage(Mirilix.Windows.Properties.Resources.StrStudioShutdownForMaintenance);
            }
            RaiseBootedEvent();
        }
        /// <summary>
        /// ShowDialog is modal but keeps pumping messages, so a second administrator message posted
        /// while the dialog is open reaches this handler and replaces the open dialog's text. The
        /// field is cleared once the dialog closes. Empty messages are ignored.
        /// </summary>
        private void HandleAdministratorMessageCommand(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(HandleAdministratorMessageCommand), new object[] { pDictionary });
                return;
            }
            string message = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "CM", string.Empty);
            if (!string.IsNullOrEmpty(message))
            {
                if (administratorMessageDialog != null)
                {
                    administratorMessageDialog.Statement = message;
                    return;
                }
                administratorMessageDialog = new Mirilix.Framework.Dialogs.DialogMessage(Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Msg, message);
                administratorMessageDialog.Text = Mirilix.Utilities.Brand.BrandManager.CompanyNameShort + " " + Mirilix.Windows.Properties.Resources.StrStudio;
                administratorMessageDialog.ShowDialog(Mirilix.Framework.Redline.Core.DMSManager.ParentForm);
                administratorMessageDialog = null;
            }
        }
        /// <summary>
        /// Reads the markup change fields with -1, 0 or empty strings as defaults; a missing sort
        /// key gets -1.
        /// </summary>
        private void MarkupUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(MarkupUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum notifyType = (Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum)Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MNT", 0);
            int markupID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MKID", -1);
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int pageNumber = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "PN", -1);
            int markupSize = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MS", -1);
            string crc = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "CRC", string.Empty);
            string modified = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MOD", string.Empty);
            System.DateTime modifiedDate = System.DateTime.MinValue;
            long ticks;
            // The modified time arrives as a tick count: a numeric string becomes new
            // DateTime(ticks), and anything else leaves DateTime.MinValue.
            if (long.TryParse(modified, out ticks))
            {
                modifiedDate = new System.DateTime(ticks);
            }
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            string markupType = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MT", string.Empty);
            int resCount = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MRC", 0);
            double sortKey = Mirilix.Core.Utilities.Collaboration.CCommands.GetDouble(pDictionary, "MSK", -1d);
            RaiseMarkupUpdatedEvent(notifyType, markupID, documentID, pageNumber, markupSize, crc, modifiedDate, senderID, markupType, resCount, sortKey);
        }
        private void MarkupBatchHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(MarkupBatchHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum batchType = (Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum)Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MNBT", 0);
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            RaiseMarkupBatchedEvent(batchType, documentID, senderID);
        }
        private void MarkupOrderUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(MarkupOrderUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int pageIndex = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "PN", -1);
            System.Collections.Generic.Dictionary<int, double> orderCache = Mirilix.Core.Utilities.Collaboration.CCommands.GetDictionaryIntDouble(pDictionary, "MOC");
            RaiseMarkupOrderUpdatedEvent(documentID, pageIndex, orderCache);
        }
        private void PopupUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(PopupUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int markupID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "MKID", -1);
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            int pageIndex = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "PN", -1);
            // The popup data is read with null as its default, not an empty string.
            string popupData = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "POP", null);
            RaisePopupUpdatedEvent(documentID, markupID, senderID, pageIndex, popupData);
        }
        private void SequencesUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(SequencesUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            RaiseSequencesUpdatedEvent(documentID);
        }
        private void FollowRequestedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(FollowRequestedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            RaiseFollowRequestedEvent(senderID);
        }
        private void ThreeDViewUpdatedHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(ThreeDViewUpdatedHandler), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            string sessionID = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MID", string.Empty);
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int pageIndex = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "PN", -1);
            int annotationID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "AID", -1);
            int viewID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "3DVID", -1);
            int size = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "SIZE", -1);
            RaiseThreeDViewUpdatedEvent(senderID, sessionID, documentID, pageIndex, annotationID, viewID, size);
        }
        /// <summary>
        /// Neither moves to the UI thread nor checks for a session; it only asks the alert manager
        /// to fetch alerts.
        /// </summary>
        private void newAlertNotificationHandler(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            MarkupAlertManager.GetAlerts();
        }
        /// <summary>
        /// Reads back the keys that NotifyView3DUpdate2D sends, with -1 and empty strings as
        /// defaults and false for the show-2D flag.
        /// </summary>
        private void updated2DContextIn3DView(System.Collections.Generic.Dictionary<string, string> pDictionary)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().BeginInvoke(new Mirilix.Utilities.Collaboration.HandlerRCommand(updated2DContextIn3DView), new object[] { pDictionary });
                return;
            }
            if (!InSession)
            {
                return;
            }
            int senderID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "UI", -1);
            string sessionID = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "MID", string.Empty);
            int documentID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "DID", -1);
            int pageIndex = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "PN", -1);
            int annotationID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "AID", -1);
            int xRefID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "XREFID", -1);
            int viewRemoteID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(pDictionary, "3DVID", -1);
            string pagePosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "PP", string.Empty);
            string threeDPosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "DP", string.Empty);
            string cursorPosition = Mirilix.Core.Utilities.Collaboration.CCommands.GetString(pDictionary, "CURP", string.Empty);
            bool show2DMarkupMode = Mirilix.Core.Utilities.Collaboration.CCommands.GetBool(pDictionary, "S2DMM", false);
            RaiseUpdated2DContextIn3DViewEvent(senderID, sessionID, documentID, pageIndex, annotationID, xRefID, viewRemoteID, pagePosition, threeDPosition, cursorPosition, show2DMarkupMode);
        }
        /// <summary>
        /// Fetches all groups and then one member list per group, each through its own web call, so
        /// n groups cost n + 1 calls. The group objects are newly built, marked Clean and used as
        /// dictionary keys.
        /// </summary>
        public System.Collections.Generic.Dictionary<Mirilix.Windows.Tabs.Studio.OrganizationUnit, System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>> GetMemberships()
        {
            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = StudioWebService.GetGroups();
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> groups = new System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>();
            System.Collections.Generic.Dictionary<Mirilix.Windows.Tabs.Studio.OrganizationUnit, System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>> memberships = new System.Collections.Generic.Dictionary<Mirilix.Windows.Tabs.Studio.OrganizationUnit, System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>>();
            foreach (Mirilix.Studio.Data.ResponseObjects.GroupNode groupNode in response.Groups)
            {
                Mirilix.Windows.Tabs.Studio.OrganizationUnit group = new Mirilix.Windows.Tabs.Studio.OrganizationUnit();
                group.Name = groupNode.Name;
                group.Type = OrganizationUnitType.Group;
                group.State = UIState.Clean;
                groups.Add(group);
            }
            foreach (Mirilix.Windows.Tabs.Studio.OrganizationUnit group in groups)
            {
                System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> members = GetGroupMembers(group);
                memberships.Add(group, members);
            }
            return memberships;
        }
        /// <summary>
        /// Reads members from the first group in the response only and returns them as user units
        /// named by email.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> GetSessionGroupMembers(string SessionID, Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = StudioWebService.GetSessionGroupMembers(SessionID, pGroup.Name);
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> members = new System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>();
            foreach (Mirilix.Studio.Data.ResponseObjects.User user in response.Groups[0].GroupMembers)
            {
                Mirilix.Windows.Tabs.Studio.OrganizationUnit member = new Mirilix.Windows.Tabs.Studio.OrganizationUnit();
                member.Name = user.Email;
                member.Type = OrganizationUnitType.User;
                member.State = UIState.Clean;
                members.Add(member);
            }
            return members;
        }
        /// <summary>
        /// Same as GetSessionGroupMembers but without a session.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> GetGroupMembers(Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = StudioWebService.GetGroupMembers(pGroup.Name);
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> members = new System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit>();
            foreach (Mirilix.Studio.Data.ResponseObjects.User user in response.Groups[0].GroupMembers)
            {
                Mirilix.Windows.Tabs.Studio.OrganizationUnit member = new Mirilix.Windows.Tabs.Studio.OrganizationUnit();
                member.Name = user.Email;
                member.Type = OrganizationUnitType.User;
                member.State = UIState.Clean;
                members.Add(member);
            }
            return members;
        }
        public void CreateGroup(Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            StudioWebService.CreateGroup(pGroup.Name);
        }
        public void RenameGroup(Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            StudioWebService.RenameGroup(pGroup.Name, pGroup.NewName);
        }
        public void DeleteGroup(Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            StudioWebService.DeleteGroup(pGroup.Name);
        }
        public void AddMemberToGroup(Mirilix.Windows.Tabs.Studio.OrganizationUnit pUser, Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            StudioWebService.AddMemberToGroup(pUser.Name, pGroup.Name);
        }
        public void RemoveMemberFromGroup(Mirilix.Windows.Tabs.Studio.OrganizationUnit pUser, Mirilix.Windows.Tabs.Studio.OrganizationUnit pGroup)
        {
            StudioWebService.RemoveMemberFromGroup(pUser.Name, pGroup.Name);
        }
        public bool AccountExists(string pEmail)
        {
            return StudioWebService.AccountExists(pEmail);
        }
        /// <summary>
        /// Projects owned by the stored email are marked Created and the rest Joined, using an
        /// exact, case-sensitive comparison. OrderBy is stable, so within each type the projects
        /// keep the server's order.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.Projects.IStudioProject> GetProjects()
        {
            System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Projects.StudioProject> projects = System.Linq.Enumerable.Select(StudioWebService.GetProjectsJoined().Projects, p => new Mirilix.Windows.Tabs.Studio.Projects.StudioProject(p, p.OwnerEmail == credentialsProvider.Email ? ProjectType.Created : ProjectType.Joined));
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Mirilix.Windows.Tabs.Studio.Projects.IStudioProject>(System.Linq.Enumerable.OrderBy(projects, p => p.Type)));
        }
        /// <summary>
        /// Shows a wait cursor and lets the UI repaint with DoEvents. A different open project is
        /// left first, and the join is abandoned if that project will not leave. The same project
        /// is joined again only when pForceRejoin is true. If Join fails, the project is left
        /// again: an InvalidOperationException is only logged, and any other error is shown to the
        /// user.
        /// </summary>
        public void JoinProject(string pPublicProjectID, bool pForceRejoin = false)
        {
            try
            {
                Revu.Application.RevuControl.WaitCursor();
                System.Windows.Forms.Application.DoEvents();
                if (InProject && ActiveProject.PublicID != pPublicProjectID)
                {
                    bool left = LeaveProject();
                    if (!left)
                    {
                        return;
                    }
                }
                else if (InProject && ActiveProject.PublicID == pPublicProjectID && !pForceRejoin)
                {
                    return;
                }
                Mirilix.Windows.Tabs.Studio.Projects.StudioProject project = new Mirilix.Windows.Tabs.Studio.Projects.StudioProject(pPublicProjectID);
                // ActiveProject is set, and LoadedActiveProjectEvent raised, before Join runs, so
                // InProject is already true during the join. Conflict detection starts only in
                // online mode.
                ActiveProject = new Mirilix.Windows.Tabs.Studio.Projects.ProjectContext(credentialsProvider, project, StudioWebService);
                RaiseLoadedActiveProjectEvent(ActiveProject);
                try
                {
                    ActiveProject.Join();
                    if (Mode == Mirilix.Windows.Tabs.Studio.StudioClientMode.OnlineMode)
                    {
                        ActiveProject.StartDetectingConflicts();
                    }
                }
                catch (System.InvalidOperationException ex)
                {
                    DradeZa.Util.PDFUtil.Report.Err(ex);
                    LeaveProject();
                }
                catch (System.Exception ex)
                {
                    Mirilix.Framework.Redline.Core.DoErrorMessage(ex.Message);
                    LeaveProject();
                }
            }
            finally
            {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }
        /// <summary>
        /// Leaves the open project first, whatever the result, then creates the project and reads
        /// its info back to build the returned object. On any failure it returns null. Only a
        /// StudioException's message is shown to the user, but every failure is logged.
        /// </summary>
        public Mirilix.Windows.Tabs.Studio.Projects.IStudioProject CreateProject(string pProjectName)
        {
            LeaveProject();
            try
            {
                string projectID = StudioWebService.CreateProject(pProjectName);
                Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse projectInfo = StudioWebService.GetProjectInfo(projectID);
                return new Mirilix.Windows.Tabs.Studio.Projects.StudioProject(projectInfo.Projects[0], ProjectType.Created);
            }
            catch (System.Exception ex)
            {
                Mirilix.Core.Utilities.Collaboration.StudioException studioException = ex as Mirilix.Core.Utilities.Collaboration.StudioException;
                if (studioException != null)
                {
                    Mirilix.Framework.Redline.Core.DoErrorMessage(studioException.Message);
                }
                DradeZa.Util.PDFUtil.Report.Err(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Maps each session of the project to a DTO holding its name, public ID and owner email.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO> GetSessionsForProject(string pPublicProjectID)
        {
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO> sessions = new System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO>();
            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = StudioWebService.GetProjectSessions(pPublicProjectID);
            foreach (Mirilix.Studio.Data.ResponseObjects.Session session in response.Sessions)
            {
                Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO dto = new Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO() { Name = session.Name, PublicID = session.PublicID, OwnerEmail = session.OwnerEmail };
                sessions.Add(dto);
            }
            return sessions;
        }
        /// <summary>
        /// The deleted event fires only when the web call returns without throwing; the cursor is
        /// reset either way.
        /// </summary>
        public void DeleteProject(string pPublicProjectID)
        {
            try
            {
                Revu.Application.RevuControl.WaitCursor();
                StudioWebService.DeleteProject(pPublicProjectID);
                RaiseProjectDeletedEvent();
            }
            finally
            {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }
        /// <summary>
        /// Resets the completion event, so waiters block until StopAutoLogin runs.
        /// </summary>
        public void StartAutoLogin()
        {
            autoLoginCompleteEvent.Reset();
            RaiseStartAutoLoginEvent();
        }
        public void StopAutoLogin()
        {
            autoLoginCompleteEvent.Set();
            RaiseStopAutoLoginEvent();
        }
        public void WaitForAutoLoginToComplete()
        {
            autoLoginCompleteEvent.WaitOne();
        }
        /// <summary>
        /// Polls with a 1 ms wait instead of blocking. It returns true once StopAutoLogin has run,
        /// or if StartAutoLogin has never run.
        /// </summary>
        public bool AutoLoginReady()
        {
            bool ready = autoLoginCompleteEvent.WaitOne(System.TimeSpan.FromMilliseconds(1d));
            return ready;
        }
        public void ForgetSession(string pSessionID)
        {
            StudioWebService.ForgetSession(pSessionID);
        }
        public void ForgetProject(string pProjectID)
        {
            StudioWebService.ForgetProject(pProjectID);
        }
        /// <summary>
        /// Each Raise method checks for subscribers and invokes the event on the current thread.
        /// The methods are protected virtual, so a subclass can change how an event is raised.
        /// </summary>
        protected virtual void RaiseAttendeeAccessChangedEvent(string pSessionID, int pAccess)
        {
            if (AttendeeAccessChangedEvent != null)
            {
                AttendeeAccessChangedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.AttendeeAccessChangedEventArgs(pSessionID, pAccess));
            }
        }
        protected virtual void RaiseSessionUpdateEvent(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications)
        {
            if (SessionUpdatedEvent != null)
            {
                SessionUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.SessionUpdatedEventArgs(pSessionName, pPermissions, pRestrictAttendees, pEmailNotifications));
            }
        }
        protected virtual void RaisePopupUpdatedEvent(int pDocumentID, int pMarkupID, int pUserID, int pPageIndex, string pPopupData)
        {
            if (PopupUpdatedEvent != null)
            {
                PopupUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.PopupUpdatedEventArgs(pDocumentID, pMarkupID, pUserID, pPageIndex, pPopupData));
            }
        }
        protected virtual void RaiseMarkupOrderUpdatedEvent(int pDocumentID, int pPageIndex, System.Collections.Generic.IDictionary<int, double> pOrderCache)
        {
            if (MarkupOrderUpdatedEvent != null)
            {
                MarkupOrderUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.MarkupOrderUpdatedEventArgs(pDocumentID, pPageIndex, pOrderCache));
            }
        }
        protected virtual void RaiseMarkupBatchedEvent(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum pBatchNotifyType, int pDocumentID, int pUserID)
        {
            if (MarkupBatchedEvent != null)
            {
                MarkupBatchedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.MarkupBatchedEventArgs(pBatchNotifyType, pDocumentID, pUserID));
            }
        }
        protected virtual void RaiseMarkupUpdatedEvent(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum pMarkupNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, string pCrc, System.DateTime pDateTime, int pUserID, string pMarkupType, int pResCount, double pSortKey)
        {
            if (MarkupUpdatedEvent != null)
            {
                MarkupUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.MarkupUpdatedEventArgs(pMarkupNotifyType, pMarkupID, pDocumentID, pPageNumber, pMarkupSize, pCrc, pDateTime, pUserID, pMarkupType, pResCount, pSortKey));
            }
        }
        protected virtual void RaiseFolloweeUpdatedEvent(int pUserID, int pFolloweeID)
        {
            if (FolloweeUpdatedEvent != null)
            {
                FolloweeUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.FolloweeUpdatedEventArgs(pUserID, pFolloweeID));
            }
        }
        protected virtual void RaiseSequencesUpdatedEvent(int pDocumentID)
        {
            if (SequencesUpdatedEvent != null)
            {
                SequencesUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.SequencesUpdatedEventArgs(pDocumentID));
            }
        }
        protected virtual void RaiseFollowRequestedEvent(int pUserID)
        {
            if (FollowRequestedEvent != null)
            {
                FollowRequestedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.FollowRequestedEventArgs(pUserID));
            }
        }
        protected virtual void RaiseChatReceivedEvent(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum pChatType, System.DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string pThreeDPosition, int[] pMarkupIDs, string pIconType)
        {
            if (ChatReceivedEvent != null)
            {
                ChatReceivedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.ChatReceivedEventArgs(pChatType, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, pThreeDPosition, pMarkupIDs, pIconType));
            }
        }
        protected virtual void RaisePositionUpdatedEvent(int pUserID, string pDocumentID, string pPagePosition, string pThreeDPosition, string pCursorPosition)
        {
            if (PositionUpdatedEvent != null)
            {
                PositionUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.PositionUpdatedEventArgs(pUserID, pDocumentID, pPagePosition, pThreeDPosition, pCursorPosition));
            }
        }
        protected virtual void RaiseDocumentUpdatedEvent()
        {
            if (DocumentUpdatedEvent != null)
            {
                DocumentUpdatedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseOnAttendeeUpdateEvent()
        {
            if (AttendeeUpdatedEvent != null)
            {
                AttendeeUpdatedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaisePendingCheckRequestedEvent()
        {
            if (PendingCheckRequestedEvent != null)
            {
                PendingCheckRequestedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseBootedEvent()
        {
            if (BootedEvent != null)
            {
                BootedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseSessionLoadedEvent()
        {
            if (SessionLoadedEvent != null)
            {
                SessionLoadedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseSessionJoinedEvent()
        {
            if (SessionJoinedEvent != null)
            {
                SessionJoinedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseSessionLeftEvent(string pProjectID)
        {
            if (SessionLeftEvent != null)
            {
                SessionLeftEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.SessionLeftEventArgs(pProjectID));
            }
        }
        /// <summary>
        /// Besides raising the event, it adjusts an open project to the new mode. Offline and
        /// logged-off modes stop conflict detection. Online mode rejoins the project on the server
        /// and restarts detection, and leaves the project if that fails. This project handling runs
        /// only when the event has at least one subscriber.
        /// </summary>
        protected virtual void RaiseSignInEvent(Mirilix.Windows.Tabs.Studio.StudioClientMode mode)
        {
            if (SignedInEvent != null)
            {
                SignedInEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.SignedInEventArgs(mode));
                if (InProject)
                {
                    switch (mode)
                    {
                        case Mirilix.Windows.Tabs.Studio.StudioClientMode.LoggedOffMode:
                        case Mirilix.Windows.Tabs.Studio.StudioClientMode.OfflineMode:
                            ActiveProject.StopDetectingConflicts();
                            return;
                        case Mirilix.Windows.Tabs.Studio.StudioClientMode.OnlineMode:
                            try
                            {
                                StudioWebService.Join(ActiveProject.PublicID);
                                ActiveProject.StartDetectingConflicts();
                            }
                            catch (System.InvalidOperationException ex)
                            {
                                DradeZa.Util.PDFUtil.Report.Err(ex);
                                LeaveProject();
                            }
                            catch (System.Exception ex)
                            {
                                Mirilix.Framework.Redline.Core.DoErrorMessage(ex.Message);
                                LeaveProject();
                            }
                            break;
                    }
                }
            }
        }
        protected virtual void RaiseUpdated2DContextIn3DViewEvent(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pXRefID, int pViewRemoteID, string pPagePosition, string pThreeDPosition, string pCursorPosition, bool pShow2DMarkupMode)
        {
            if (Updated2DContextIn3DViewEvent != null)
            {
                Updated2DContextIn3DViewEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.Updated2DContextIn3DViewEventArgs(pUserID, pSessionID, pDocumentID, pPageIndex, pAnnotationID, pXRefID, pViewRemoteID, pPagePosition, pThreeDPosition, pCursorPosition, pShow2DMarkupMode));
            }
        }
        protected virtual void RaiseThreeDViewUpdatedEvent(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
        {
            if (ThreeDViewUpdatedEvent != null)
            {
                ThreeDViewUpdatedEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.ThreeDViewUpdatedEventArgs(pUserID, pSessionID, pDocumentID, pPageIndex, pAnnotationID, pViewID, pSize));
            }
        }
        protected virtual void RaiseUnloadingActiveProjectEvent(Mirilix.Windows.Tabs.Studio.Projects.IProjectContext pActiveProject)
        {
            if (UnloadingActiveProjectEvent != null)
            {
                UnloadingActiveProjectEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.UnloadingActiveProjectEventArgs(pActiveProject));
            }
        }
        protected virtual void RaiseLoadedActiveProjectEvent(Mirilix.Windows.Tabs.Studio.Projects.IProjectContext pActiveProject)
        {
            if (LoadedActiveProjectEvent != null)
            {
                LoadedActiveProjectEvent.Invoke(this, new Mirilix.Windows.Tabs.Studio.LoadedActiveProjectEventArgs(pActiveProject));
            }
        }
        protected virtual void RaiseUnloadedActiveProjectEvent()
        {
            if (UnloadedActiveProjectEvent != null)
            {
                UnloadedActiveProjectEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseStopAutoLoginEvent()
        {
            if (StopAutoLoginEvent != null)
            {
                StopAutoLoginEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        protected virtual void RaiseStartAutoLoginEvent()
        {
            if (StartAutoLoginEvent != null)
            {
                StartAutoLoginEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Stops conflict detection for an open project, but only when the event has subscribers.
        /// </summary>
        protected virtual void RaiseSignOutEvent()
        {
            if (SignOutEvent != null)
            {
                SignOutEvent.Invoke(this, System.EventArgs.Empty);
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
                ProjectDeletedEvent.Invoke(this, System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Sends the alert through the web service first, then queues each of its chat messages as
        /// an Alert chat. That chat is queued only while a session is open.
        /// </summary>
        public void SendAlert(Mirilix.Windows.Tabs.Studio.Sessions.AlertArgs args)
        {
            StudioWebService.SendAlert(args);
            foreach (string message in args.ChatMessages)
            {
                _Chat(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum.Alert, null, message, null);
            }
        }
        /// <summary>
        /// Records the alerted attendees and groups in the alert manager, turns null recipient
        /// arrays into empty ones and queues the alert, with its chat text, on the session
        /// uploader. Does nothing without a session.
        /// </summary>
        private void _SendAlert(Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee[] attendees, Mirilix.Windows.Tabs.Studio.OrganizationUnit[] groups, System.Collections.Generic.IEnumerable<Mirilix.Studio.Data.AlertSubject> alertData, string chatMessage, string pageLabel, System.Collections.Generic.List<string> chatTextData = null)
        {
            if (ActiveSession == null)
            {
                return;
            }
            int[] attendeeIDs = null;
            string[] groupNames = null;
            if (attendees != null)
            {
                foreach (Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee attendee in attendees)
                {
                    MarkupAlertManager.RecordAlertedAttendee(attendee);
                }
                attendeeIDs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(attendees, a => a.UserID));
            }
            else
            {
                attendeeIDs = new int[0];
            }
            if (groups != null)
            {
                foreach (Mirilix.Windows.Tabs.Studio.OrganizationUnit group in groups)
                {
                    MarkupAlertManager.RecordAlertedGroup(group);
                }
                groupNames = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(groups, g => g.Name));
            }
            else
            {
                groupNames = new string[0];
            }
            ActiveSession.SessionUploader.Alert(new Mirilix.Windows.Tabs.Studio.Sessions.AlertArgs(attendeeIDs, groupNames, System.Linq.Enumerable.ToArray(alertData), chatMessage, pageLabel, ActiveSession.SessionID, chatTextData));
        }
        /// <summary>
        /// Builds one chat line per markup ID for each listed attendee who is in the session, made
        /// of the alert label, the attendee's name and the markup subject in parentheses. Example:
        /// two matching attendees and three markups give three keys with two lines each. IDs with
        /// no matching attendee add nothing, so when nobody matches the dictionary is empty.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> _getAlertedAttendees(int[] pAttendeeIDs, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, string>> pAlertedMarkupIDs, Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionDocument pSessionDocument)
        {
            System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee> alertedAttendees = System.Linq.Enumerable.Where<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee>(ActiveSession.SessionAttendees, k => System.Linq.Enumerable.Contains(pAttendeeIDs, k.UserID));
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> chatTexts = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
            foreach (Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee attendee in alertedAttendees)
            {
                if (attendee == null)
                {
                    throw new System.Exception(Mirilix.Windows.Properties.Resources.ErrStrUserDoesNotExistInSession);
                }
                foreach (System.Collections.Generic.KeyValuePair<int, string> markup in pAlertedMarkupIDs)
                {
                    if (!chatTexts.ContainsKey(markup.Key))
                    {
                        chatTexts[markup.Key] = new System.Collections.Generic.List<string>();
                    }
                    chatTexts[markup.Key].Add(string.Format("{0} {1} ( {2} )", Mirilix.Windows.Properties.Resources.StrAlert, attendee.Name, markup.Value));
                }
            }
            return chatTexts;
        }
        /// <summary>
        /// Alerts attendees and groups about the chosen markups in the active document. It matches
        /// those markups to session markups by NameID, folds grouped children into their parent's
        /// subject, builds chat lines for every recipient except this user, and queues one alert
        /// per subject. It returns without an active document, throws when the document is not part
        /// of the session, and reads ActiveSession without a check.
        /// </summary>
        public void AlertAttendeeMarkup(Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee[] attendees, Mirilix.Windows.Tabs.Studio.OrganizationUnit[] groups)
        {
            Mirilix.Framework.View.DocumentContext dc = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
            if (dc == null)
            {
                return;
            }
            DradeZa.Document document = dc.Document;
            System.Collections.Generic.IEnumerable<DradeZa.Annotations.AnnotationMarkup> annots;
            // Selected markups in a group take priority over the active annotations. Entries that
            // are not markups are left out.
            if (System.Linq.Enumerable.Any(System.Linq.Enumerable.Select(dc.SelectedInGroupAnnotations, a => a as DradeZa.Annotations.AnnotationMarkup)))
            {
                annots = System.Linq.Enumerable.OfType<DradeZa.Annotations.AnnotationMarkup>(dc.SelectedInGroupAnnotations);
            }
            else
            {
                annots = System.Linq.Enumerable.OfType<DradeZa.Annotations.AnnotationMarkup>(dc.ActiveAnnotations);
            }
            Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionDocument sessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(document);
            if (sessionDocument == null)
            {
                throw new System.Exception(Mirilix.Windows.Properties.Resources.ErrStrTheSessionDoesNotContainTheActiveDocument);
            }
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionMarkup> sessionMarkups = System.Linq.Enumerable.ToList<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionMarkup>(sessionDocument.SessionMarkups);
            // A session markup is chosen when its remote markup has the same NameID as one of the
            // chosen annotations. pairs then links each session markup ID to that annotation.
            System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionMarkup> selectedMarkups = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(sessionMarkups, m => m.RemoteMarkup != null && m.RemoteMarkup.Markup != null && System.Linq.Enumerable.Any(annots, b => b.NameID == m.RemoteMarkup.Markup.NameID)));
            var pairs = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(selectedMarkups, m => new { id = m.MarkupID, annot = System.Linq.Enumerable.FirstOrDefault(annots, b => b.NameID == m.RemoteMarkup.Markup.NameID) }));
            System.Collections.Generic.List<alertSubject> subjects = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(pairs, pair => new alertSubject
            {
                Type = "MarkupID",
                ID = pair.id,
                Subject = pair.annot.Subject,
                PagePosition = new Mirilix.Framework.View.DocumentContext.PagePosition(dc, pair.annot.Page.Index).ToString(),
                Markup = pair.annot
            }));
            // Iterates over a copy, because subjects changes inside the loop. A child whose group
            // parent is also chosen is removed, and its subject is added to the parent's. Example:
            // parent "Cloud" in group "G" with children "Arrow" and "Text" ends as "G [Cloud,
            // Arrow, Text]". The text is rebuilt from the parent's own subject each time, so it
            // does not nest. Children whose parent was not chosen stay as separate subjects.
            foreach (alertSubject subject in System.Linq.Enumerable.ToList(subjects))
            {
                if (subject.Markup.IsGroupedChild)
                {
                    alertSubject parent = System.Linq.Enumerable.FirstOrDefault(subjects, s => s.Markup == subject.Markup.GroupParent as DradeZa.Annotations.AnnotationMarkup);
                    if (parent != null)
                    {
                        subjects.Remove(subject);
                        if (parent.GroupedSubjects == null)
                        {
                            parent.GroupedSubjects = new System.Collections.Generic.List<string>();
                        }
                        parent.GroupedSubjects.Add(subject.Subject);
                        parent.Subject = string.Concat(new string[]
                        {
                            parent.Markup.GroupNesting.Subject,
                            " [",
                            parent.Markup.Subject,
                            ",",
                            System.Linq.Enumerable.Aggregate(parent.GroupedSubjects, "", (current, next) => current + " " + next + ",").TrimEnd(new char[] { ',' }),
                            "]"
                        });
                    }
                }
            }
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> chatTexts = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
            if (System.Linq.Enumerable.Any(subjects))
            {
                // The recipients are the listed attendees plus any session attendees whose email
                // belongs to the chosen groups. A set is used, so nobody is counted twice.
                System.Collections.Generic.HashSet<int> attendeeIDs = new System.Collections.Generic.HashSet<int>();
                if (attendees != null)
                {
                    attendeeIDs.UnionWith(System.Linq.Enumerable.Select(attendees, a => a.UserID));
                }
                if (groups != null)
                {
                    attendeeIDs.UnionWith(GetIdsFromGroupNames(groups));
                }
                // This user's own ID is removed, so the sender never gets chat lines for their own
                // alert.
                int myUserID = ActiveSession.ActiveAttendee.UserID;
                if (attendeeIDs.Contains(myUserID))
                {
                    attendeeIDs.Remove(myUserID);
                }
                chatTexts = _getAlertedAttendees(System.Linq.Enumerable.ToArray(attendeeIDs), System.Linq.Enumerable.Select(subjects, s => new System.Collections.Generic.KeyValuePair<int, string>(s.ID, s.Subject)), sessionDocument);
            }
            // A subject is sent only when chatTexts has lines for it, which needs at least one
            // recipient in the session; with no recipients, nothing is sent.
            foreach (alertSubject subject in subjects)
            {
                // Each alert carries six named values taken from the markup: document name,
                // comment, status, space, layer and page label.
                System.Collections.Generic.List<Mirilix.Studio.Data.AlertSubjectData> data = new System.Collections.Generic.List<Mirilix.Studio.Data.AlertSubjectData>();
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "DocumentName", Value = subject.Markup.GetDocumentFileName() });
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "MarkupComment", Value = subject.Markup.GetCommentText() });
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "MarkupStatus", Value = subject.Markup.GetLatestStatusText() });
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "MarkupSpace", Value = subject.Markup.GetSpace() });
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "MarkupLayer", Value = subject.Markup.GetLayerName() });
                data.Add(new Mirilix.Studio.Data.AlertSubjectData() { Key = "PageLabel", Value = subject.Markup.Page.PageLabel() });
                Mirilix.Studio.Data.AlertSubject alert = new Mirilix.Studio.Data.AlertSubject() { Type = subject.Type, Value = subject.ID, Data = data.ToArray() };
                System.Collections.Generic.List<Mirilix.Studio.Data.AlertSubject> alerts = new System.Collections.Generic.List<Mirilix.Studio.Data.AlertSubject>() { alert };
                if (chatTexts.ContainsKey(subject.ID))
                {
                    _SendAlert(attendees, groups, alerts, subject.Subject, subject.PagePosition, chatTexts[subject.ID]);
                }
            }
        }
        /// <summary>
        /// Makes one web call per group for its session members, collects their emails and returns
        /// the IDs of session attendees with those emails. The HashSet uses the default
        /// case-sensitive comparer, so emails must match exactly. Returns null without a session.
        /// The result is lazy and is evaluated when the caller enumerates it.
        /// </summary>
        private System.Collections.Generic.IEnumerable<int> GetIdsFromGroupNames(Mirilix.Windows.Tabs.Studio.OrganizationUnit[] pGroups)
        {
            if (ActiveSession == null)
            {
                return null;
            }
            System.Collections.Generic.HashSet<string> memberEmails = new System.Collections.Generic.HashSet<string>();
            foreach (Mirilix.Windows.Tabs.Studio.OrganizationUnit group in pGroups)
            {
                System.Collections.Generic.List<Mirilix.Windows.Tabs.Studio.OrganizationUnit> members = GetSessionGroupMembers(ActiveSession.SessionID, group);
                memberEmails.UnionWith(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(members, m => m.Type == OrganizationUnitType.User), m => m.Name));
            }
            System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee> groupAttendees = System.Linq.Enumerable.Where<Mirilix.Windows.Tabs.Studio.Sessions.IStudioSessionAttendee>(ActiveSession.SessionAttendees, p => memberEmails.Contains(p.Email));
            return System.Linq.Enumerable.Select(groupAttendees, p => p.UserID);
        }
        /// <summary>
        /// Resolved from the container on every access; it is not cached here.
        /// </summary>
        public Mirilix.Windows.Tabs.Studio.Sessions.ISessionMarkupAlertManager MarkupAlertManager
        {
            get
            {
                return StudioContainer.Instance.ResolveMarkupAlertManager();
            }
        }
        /// <summary>
        /// Returns the active session only when its ID matches, otherwise null. ActiveSession is
        /// read without a check, so an open session is expected.
        /// </summary>
        public Mirilix.Windows.Tabs.Studio.Sessions.IStudioSession GetSessionFromID(string sessionID)
        {
            if (sessionID == ActiveSession.SessionID)
            {
                return ActiveSession;
            }
            return null;
        }
        /// <summary>
        /// Working record for one alert in AlertAttendeeMarkup. Type is always "MarkupID" there; ID
        /// is the session markup ID; Subject is the text shown, rewritten when grouped children are
        /// folded in; PagePosition is the markup's page as text; Markup is the annotation itself;
        /// GroupedSubjects lists the folded children's subjects.
        /// </summary>
        internal class alertSubject
        {
            internal string Type;
            internal int ID;
            internal string Subject;
            internal string PagePosition;
            internal DradeZa.Annotations.AnnotationMarkup Markup;
            internal System.Collections.Generic.List<string> GroupedSubjects;
        }
    }
}
