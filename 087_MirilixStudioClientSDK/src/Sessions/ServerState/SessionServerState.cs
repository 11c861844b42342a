/*
 * Keeps one studio session connected to the server over a realtime channel and applies the
 * server's pushed events to the local session. Connect logs in, and retries the login for waiting
 * on host approval, pending finalization and a taken attendee name. It then loads permissions,
 * runs the registered on-connected actions and starts draining queued realtime events. Incoming
 * events are looked up by command in a handler table; the constructor fills six entries and other
 * code can add or replace entries. A disconnect handler on each realtime connection may reconnect
 * after a random delay. Cancellation for most waits comes from a token linked to both the
 * connection and leaving the session.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class SessionServerState
    {
        public enum AttendeeAccess
        {
            Allowed = 1,
            Denied = 2
        }

        public enum AttendeeBootType
        {
            Finalize = 0,
            DuplicateLogin = 1,
            Denied = 2,
            SessionReset = 3,
        }

        public delegate void MyAccessChangedEventHandler(object sender, AttendeeAccess e);

        /// <summary>
        /// Each state component receives this instance. The built-in event handlers are registered
        /// last, so later RegisterEventHandler calls for the same commands replace them.
        /// </summary>
        public SessionServerState(StudioSession session)
        {
            Session = session;

            Logger = Session.Logger.GetSubsystemLogger("SessionServerState");
            Cache = new SessionCache(session.user.Info.Id, session.Id, session.PathsProvider, Logger);
            Uploader = new PendingUploader(this, Session.PendingItemFactory);
            Attendees = new AttendeeState(this);
            History = new HistoryState(this);
            Documents = new DocumentState(this);

            RegisterEvents();
        }

        public StudioSession Session { get; }
        public PendingUploader Uploader { get; }
        public AttendeeState Attendees { get; }
        public HistoryState History { get; }

        public DocumentState Documents { get; }


        internal readonly SessionCache Cache;
        internal IAuthenticatedStudioConnection Connection;

        internal ISessionRealtimeConnection realtimeConnection;
        internal IStudioLogger Logger { get; }

        /// <summary>
        /// Combines both connection layers into one state. With no authenticated connection the
        /// session is signed in but offline. Before a realtime connection exists, the authenticated
        /// connection's state is used as is. Once both exist, the state with the lower numeric
        /// value is returned, so the weaker link decides.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                if (Connection == null)
                {
                    return ConnectionState.SignedInOffline;
                }

                else if (realtimeConnection == null)
                {
                    return Connection.State;
                }

                return (ConnectionState)Math.Min((int)realtimeConnection.ConnectionState,
                                                 (int)Connection.State);
            }
        }

        /// <summary>
        /// With no connection, an already-cancelled token is returned, so any wait that uses it
        /// ends at once.
        /// </summary>
        public CancellationToken DisconnectedCanceltoken
        {
            get
            {
                if(Connection == null)
                {
                    return new CancellationToken(true);
                }

                return Connection.CancelToken;
            }
        }

        /// <summary>
        /// These fields cache one linked token source together with the two parent tokens it was
        /// built from. The lock guards them, because the property can be read from event and
        /// reconnect tasks at the same time.
        /// </summary>
        private readonly object _linkedLock = new object();
        private CancellationTokenSource _linkedSource;
        private CancellationToken _linkedDisconnected;
        private CancellationToken _linkedLeave;

        public CancellationToken LinkedCancelToken
        {
            get
            {
                if(Connection == null)
                {
                    return new CancellationToken(true);
                }

                // Cancels when either the connection drops or the session is left. The linked
                // source is reused while both parent tokens stay the same.
                var disconnected = DisconnectedCanceltoken;
                var leave = LeaveSessionCancelToken;
                lock (_linkedLock)
                {
                    // The linked source is rebuilt whenever either parent token differs, for
                    // example after Connect swaps in a connection with a new token. The old source
                    // is disposed first so it does not keep a registration on its parents.
                    if (_linkedSource == null || _linkedDisconnected != disconnected || _linkedLeave != leave)
                    {
                        _linkedSource?.Dispose();
                        _linkedSource = CancellationTokenSource.CreateLinkedTokenSource(disconnected, leave);
                        _linkedDisconnected = disconnected;
                        _linkedLeave = leave;
                    }
                    return _linkedSource.Token;
                }
            }
        }

        public CancellationToken LeaveSessionCancelToken => Session.CancelToken;

        public int UserID { get; private set; }
        private Task _connectionTask;

        internal event Func<Task> LostConnection;
        internal event Func<Task> ConnectionStateChanged;

        private const string KEY_CHAT_MESSAGE = "CM";

        private const string KEY_SESSION_PERMISSIONS = "MP";
        private const string KEY_SESSION_NAME = "MN";
        private const string KEY_SESSION_RESTRICT_ATTENDEES = "MRA";
        private const string KEY_SESSION_ENDDATE = "SessionEndDate";
        private const string KEY_SESSION_EXPIRED = "Expired";
        public const string KEY_ATTENDEE_BOOT_TYPE = "ABT";

        /// <summary>
        /// Per-session gate for host approval, created with a count of zero. MyAccessChanged raises
        /// it, and the restricted-access wait in ConnectInner consumes it.
        /// </summary>
        private readonly Dictionary<StudioSessionId, SemaphoreSlim> HostWaitSemaphores = new Dictionary<StudioSessionId, SemaphoreSlim>();

        private readonly Random random = new Random();

        /// <summary>
        /// Maps a realtime command string to its handler. Because entries are set through the
        /// indexer, the last registration for a command is the one used.
        /// </summary>
        private readonly Dictionary<string, Func<RealtimeEvent, Task>> eventHandlers = new Dictionary<string, Func<RealtimeEvent, Task>>();

        /// <summary>
        /// Actions run after every successful connect and by LoadCache. They start together and are
        /// awaited as a group.
        /// </summary>
        private readonly List<Func<Task>> onConnected = new List<Func<Task>>();

        /// <summary>
        /// A connect already in flight is shared, so callers that overlap get the same task and
        /// trigger only one login. After that task has finished, whether it succeeded or failed,
        /// the next call starts a fresh attempt.
        /// </summary>
        public Task Connect(IAuthenticatedStudioConnection connection)
        {
            if (_connectionTask == null || _connectionTask.IsCompleted)
            {
                _connectionTask = ConnectInner(connection);
            }

            return _connectionTask;
        }

        /// <summary>
        /// Runs on the first connect and again on every reconnect. It replaces the realtime
        /// connection, logs in, refreshes session info and privileges, runs the on-connected
        /// actions and only then starts event processing.
        /// </summary>
        private async Task ConnectInner(IAuthenticatedStudioConnection connection)
        {
            Connection = connection;

            // initialization actually needs doing reuglarly, since reconnection requires
            // reinitialization

            Logger.Info("Connecting...");
            // The previous realtime client is cleaned up before a new one is established, so two
            // clients are never kept for the same session.
            if (realtimeConnection != null)
            {
                realtimeConnection.CleanupSignalRClient();
            }

            // thisConnection remembers which connection this pass created. The disconnect handler
            // below uses it to ignore disconnects from connections that have since been replaced.
            var thisConnection = realtimeConnection = await Connection.EstablishRealtimeConnection(Session.Id,
                                                                                                   LeaveSessionCancelToken,
                                                                                                   Logger.GetSubsystemLogger("RealtimeConnection"));

            if (!HostWaitSemaphores.ContainsKey(Session.Id))
            {
                HostWaitSemaphores.Add(Session.Id, new SemaphoreSlim(0));
            }
            var attendeeAccessGranted = HostWaitSemaphores[Session.Id];
            // Each new realtime connection gets its own handler. Releasing while the count is
            // below one leaves the gate at exactly one, however many access changes arrive. Any
            // result other than Allowed boots the attendee as Denied.
            realtimeConnection.MyAccessChanged += (sender, access) =>
            {
                while (attendeeAccessGranted.CurrentCount < 1)
                {
                    attendeeAccessGranted.Release();
                }

                if(access != AttendeeAccess.Allowed)
                {
                    Session.DoBooted(AttendeeBootType.Denied);
                }
            };

            string attendeeName = Session.user.Info.DefaultSessionAttendeeName;

            // An empty name or one longer than 50 characters is swapped for an alternate name
            // before login. For example, a 60-character default becomes the provider's alternate,
            // which is also saved as the new default.
            if(string.IsNullOrEmpty(attendeeName) || attendeeName.Length > 50)
            {
                attendeeName = Session.Attendees.AlternateNameProvider.GetAlternateName(attendeeName, false);

                await Session.ChangeDefaultAttendeeName(attendeeName);
            }
            LoginToSessionResponse loginResponse;
            // The loop repeats the login until the server answers NoError. Each recoverable error
            // case changes something, such as waiting, cancelling finalization or renaming, and
            // then falls through to retry. Every other error throws.
            do
            {
                loginResponse = await realtimeConnection.LoginToSession(attendeeName);

                if (loginResponse.errorCode != CErrorCodes.NoError)
                {
                    var studioError = (StudioError)loginResponse.errorCode;
                    switch (studioError)
                    {
                        case StudioError.AttendeeAccessRestrictedViaCode:
                            var behaviors = Session.user.Behaviors;
                            // If the user's behaviors do not allow waiting for approval, a
                            // restricted session is reported as host-only instead of blocking.
                            if (!behaviors.WaitForRestrictedAttendeeAccessAllow)
                            {
                                throw StudioException.From(StudioError.SessionRestrictedToHost);
                            }

                            Logger.Info("Waiting for host to let me into session");
                            // The wait ends when the host's decision releases the gate or the
                            // linked token cancels.
                            var accessWait = Task.Run(async () => await behaviors.SessionAccessWaiter.Wait(attendeeAccessGranted, LinkedCancelToken),
                                                      LinkedCancelToken);

                            await accessWait;

                            // If cancellation ended the wait, the method returns without finishing
                            // setup, and no error is raised to the caller.
                            if (LinkedCancelToken.IsCancellationRequested)
                            {
                                return;
                            }
                            break;
                        case StudioError.SessionPendingFinalization:
                            try
                            {
                                await Session.CancelFinalization();
                            }
                            catch
                            {
                                // If cancelling finalization fails, the original login error is
                                // raised. Codes that CErrorCodes does not recognise keep the
                                // server's message.
                                if (!CErrorCodes.IsValidErrorCode(loginResponse.errorCode))
                                {
                                    throw new StudioException(loginResponse.errorCode, loginResponse.errorMessage);
                                }

                                throw StudioException.From(loginResponse.errorCode);
                            }

                            break;
                        case StudioError.AttendeeNameNotAvailable:

                            Logger.Warn("Choosing new attendee name");
                            // Passing true asks the provider for a different name after a
                            // collision, and the loop then logs in again with it.
                            attendeeName = Session.Attendees.AlternateNameProvider.GetAlternateName(attendeeName, true);
                            break;
                        default:
                            if (!CErrorCodes.IsValidErrorCode(loginResponse.errorCode))
                            {
                                throw new StudioException(loginResponse.errorCode, loginResponse.errorMessage);
                            }

                            // For a fatal login error the realtime client is cleaned up before
                            // throwing, so no half-open connection is left behind.
                            realtimeConnection.CleanupSignalRClient();
                            throw StudioException.From(loginResponse.errorCode);
                    }
                }
            }
            while (loginResponse.errorCode != CErrorCodes.NoError);

            // On disconnect the server configuration is refreshed first, because that is where it
            // says whether automatic reconnection is enabled and how much jitter to use.
            realtimeConnection.OnDisconnected += async () =>
            {
                if (realtimeConnection != thisConnection)
                {
                    return;
                }

                try
                {
                    var serverConfig = Session.ServerConfiguration;
                    await serverConfig.Update(connection);
                    if (serverConfig.SessionAutoReconnectionEnabled)
                    {
                        // The delay is (random % jitter) seconds in milliseconds. For example,
                        // with a jitter of 5 and a random value of 17, 17 % 5 is 2, so the
                        // reconnect waits 2000 ms. This spreads reconnects from many clients over
                        // time.
                        await Task.Delay(random.Next() % serverConfig.SessionReconnectionJitterSeconds * 1000);
                        await Connect(connection);
                    }
                }
                catch (Exception e)
                {
                    Logger.Debug("Failed to reconnect: " + e.GetType().Name);
                }
                finally
                {
                    // Whether reconnecting succeeded or threw, listeners are told about the lost
                    // connection and the state change whenever the connection is still not fully
                    // online.
                    if (realtimeConnection.ConnectionState != ConnectionState.SignedInOnline)
                    {
                        LostConnection?.Invoke();
                        ConnectionStateChanged?.Invoke();
                    }
                }
            };

            realtimeConnection.StartCheckingConnectionOnInactivity();

            // Session info is fetched only on the first join. If the server returns none, it is
            // built from the login response, with creation and update times set to now and an end
            // date 90 days ahead.
            if (Session.Info == null)
            {
                Logger.Debug("Fetching session info after first time join");
                Session.Info = await connection.GetSessionInfo(Session.Id);

                if (Session.Info == null)
                {
                    Session.Info = new StudioSessionInfo(Session.Id, loginResponse.SessionName,
                                                         loginResponse.SessionRestrictedAttendees, false, 0,
                                                         loginResponse.AttendeeIsHost, DateTime.Now, DateTime.Now,
                                                         DateTime.Now + TimeSpan.FromDays(90), loginResponse.SessionExpirationDate,
                                                         loginResponse.SessionVersion, loginResponse.AttendeeName);
                }
            }

            // These fields are refreshed from every login, including reconnects, because
            // restriction and the user id can differ each time.
            Session.UserID = loginResponse.UserID;
            Session.Info.Restricted = loginResponse.SessionRestrictedAttendees;
            Session.Info.Created = loginResponse.SessionCreated;

            var sessionPermissions = await SessionPrivileges.Create(Session.Id, loginResponse, connection, Cache);

            await Session.SetPrivileges(sessionPermissions);

            Logger.Info("Connected, starting onConnected actions");

            await DoConnectedActions();

            Logger.Info("onConnected actions finished");

            // we can only register this event after the intial setup was complete and the sever
            // received all important pieces
            realtimeConnection.ReceivedRealtimeEvent +=
                (sender, args) =>
                {
                    ProcessRealtimeEvents();
                };

            // go ahead and process all the realtime events already in the queue
            Task.Run(ProcessRealtimeEvents);

            Session.OnlineChanged();
        }

        /// <summary>
        /// Applies a raw permission value to V1 privileges. The cache is passed along with it.
        /// </summary>
        public void UpdatePrivileges(V1SessionPrivileges privileges, int permissions)
        {
            privileges.Update(permissions, Cache);
        }

        /// <summary>
        /// Leaving the realtime session is skipped when there is no realtime connection, but
        /// listeners are told the online state changed either way.
        /// </summary>
        public async Task Disconnect()
        {
            if (realtimeConnection != null)
            {
                await realtimeConnection.ExitSession();
            }

            Session.OnlineChanged();
        }

        /// <summary>
        /// Runs the same uploader setup and on-connected actions as a connect, without logging in.
        /// </summary>
        public async Task LoadCache()
        {
            await DoConnectedActions();
        }

        /// <summary>
        /// Returns only after the permissions' first refresh has finished, so callers never see an
        /// unloaded object.
        /// </summary>
        public async Task<SessionPermissions> GetPermissions()
        {
            var permissions = new SessionPermissions(this, Logger.GetSubsystemLogger("SessionPermissions"));
            await permissions.InitialRefresh;
            return permissions;
        }

        /// <summary>
        /// When the uploader loses permission for a pending item, the matching session state is
        /// told. For a document, the key is built from its DTO. For markups, each markup DTO is
        /// turned into a key within that document's markup state.
        /// </summary>
        internal async Task UploaderOnLostPermission(PendingItem item)
        {
            if (item is PendingDocument pendingDocument)
            {
                var sessionDocumentId = Documents.GetKey(pendingDocument.BuildSessionDocumentDto());
                await Documents.LostPendingDocumentPermission(sessionDocumentId);
            }

            if (item is PendingMarkups pendingMarkups)
            {
                var markups = Documents.GetDynamicContentState(pendingMarkups.markupsData.SessionDocumentId).Markups;
                var ids = pendingMarkups.GetSessionMarkupDtos().Select(markups.GetKey);
                await markups.LostPendingMarkupPermission(ids);
            }
        }

        private async Task DoConnectedActions()
        {
            // The uploader is initialized once. Later connects reuse it and only run the
            // on-connected actions.
            if (!Uploader.Initialized)
            {
                await Uploader.Initialize();
            }

            await Task.WhenAll(onConnected.Select(a => a()));
        }

        public void RegisterEventHandler(string command, Func<RealtimeEvent, Task> action)
        {
            eventHandlers[command] = action;
        }

        public void RegisterOnConnected(Func<Task> action)
        {
            onConnected.Add(action);
        }

        private readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1);

        /// <summary>
        /// Drains the realtime event queue through the handler table. The semaphore lets only one
        /// drain run at a time, because it is started both by each received-event notification and
        /// once after connect. WaitAsync throws if the linked token cancels while waiting.
        /// </summary>
        public async Task ProcessRealtimeEvents()
        {
            if (LinkedCancelToken.IsCancellationRequested)
            {
                return;
            }
            // make sure two copies are not running at the same time
            await _syncLock.WaitAsync(LinkedCancelToken);
            try
            {
                // This way we don't need to worry about ending this while loop because it will
                // only take what is in the queue at this time.
                while (realtimeConnection.RealtimeEvents.TryTake(out var rt))
                {
                    // Cancellation stops the drain between events. Events not yet taken stay in
                    // the queue.
                    if (LinkedCancelToken.IsCancellationRequested)
                    {
                        break;
                    }

                    if (eventHandlers.ContainsKey(rt.Command))
                    {
                        eventHandlers[rt.Command](rt);
                    }
                    else
                    {
                        Logger.Warn($"Unhandled command {rt.Command}");
                    }
                }
            }
            finally
            {
                // Released in finally, so a throwing handler cannot block every later drain.
                _syncLock.Release();
            }
        }

        private void RegisterEvents()
        {
            RegisterEventHandler("EMU", SessionUpdated);
            RegisterEventHandler("EAP", SessionAttendeePending);
            RegisterEventHandler("EAB", Booted);
            RegisterEventHandler("NewAlertNotification", NewAlert);
            RegisterEventHandler("EBM", ReceivedBroadcastMessage);
            RegisterEventHandler("ESS", ReceivedServerShutdownMessage);
        }

        /// <summary>
        /// A broadcast without the chat-message key is logged and dropped. It is still reported as
        /// handled.
        /// </summary>
        private Task ReceivedBroadcastMessage(RealtimeEvent realtimeEvent)
        {
            if (realtimeEvent.Data.ContainsKey(KEY_CHAT_MESSAGE))
            {
                var message = realtimeEvent.Data[KEY_CHAT_MESSAGE];

                Session.user.Behaviors.BroadcastHandler.ReceivedBroadcastMessage(message);
            }
            else
            {
                Logger.Warn("Received broadcast message without chat message");
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Shows the translated maintenance notice first, then takes the whole user offline, not
        /// only this session.
        /// </summary>
        private async Task ReceivedServerShutdownMessage(RealtimeEvent realtimeEvent)
        {
            Session.user.Behaviors.BroadcastHandler.ReceivedBroadcastMessage(CoreLoc.Translated.StrStudioShutdownForMaintenance);
            await Session.user.GoOffline();
        }

        private Task NewAlert(RealtimeEvent pRealTimeEvent)
        {
            Logger.Debug("Received a new Alert Notification event");
            Session.UpdateAlerts();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Every key in the update is optional. A present end date is read as DateTime ticks. A
        /// blank end date, or one missing from the event, clears the stored end date. A non-blank
        /// value that does not parse leaves the end date unchanged.
        /// </summary>
        private async Task SessionUpdated(RealtimeEvent realtimeEvent)
        {
            Logger.Debug("Received session updated event");

            if (realtimeEvent.Data.ContainsKey(KEY_SESSION_NAME))
            {
                Session.Info.Name = realtimeEvent.Data[KEY_SESSION_NAME];
            }

            if (realtimeEvent.Data.ContainsKey(KEY_SESSION_RESTRICT_ATTENDEES))
            {
                Session.Info.Restricted = bool.Parse(realtimeEvent.Data[KEY_SESSION_RESTRICT_ATTENDEES]);
            }

            if (realtimeEvent.Data.ContainsKey(KEY_SESSION_ENDDATE))
            {
                var endDate = realtimeEvent.Data[KEY_SESSION_ENDDATE];
                if (long.TryParse(endDate, out long result))
                    Session.Info.SessionEndDate = new DateTime(result);

                if (string.IsNullOrWhiteSpace(endDate))
                    Session.Info.SessionEndDate = null;
            }
            else
            {
                Session.Info.SessionEndDate = null;
            }

            if (realtimeEvent.Data.ContainsKey(KEY_SESSION_EXPIRED))
            {
                var expired = realtimeEvent.Data[KEY_SESSION_EXPIRED];
                // Only the exact value "1" marks the session expired. Any other value present
                // clears it.
                Session.HasExpired = expired == "1";
            }

            // V1 privileges change only when the event carries a numeric permissions value. V2
            // privileges are fetched again from the server on every update.
            if (Session.MyPermissions is V1SessionPrivileges)
            {
                if (realtimeEvent.Data.ContainsKey(KEY_SESSION_PERMISSIONS))
                {
                    Logger.Debug("Updating privileges");
                    var myPrivileges = (V1SessionPrivileges)Session.MyPermissions;
                    await myPrivileges.Update(int.Parse(realtimeEvent.Data[KEY_SESSION_PERMISSIONS]), Cache);
                }
            }
            else
            {
                Logger.Debug("Updating privileges");
                if (Session.MyPermissions is V2SessionPrivileges v2Privileges)
                {
                    await v2Privileges.Update(Connection, Cache);
                }
            }

            Session.DoUpdated();
        }

        private Task SessionAttendeePending(RealtimeEvent realtimeEvent)
        {
            Session.DoAttendeePending();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Defaults to Finalize when the boot-type key is missing or not an integer. For example,
        /// "3" becomes SessionReset. Other integers are cast as they are, even if no named member
        /// matches.
        /// </summary>
        private async Task Booted(RealtimeEvent realtimeEvent)
        {
            AttendeeBootType bootType = AttendeeBootType.Finalize;
            if (realtimeEvent.Data.ContainsKey(KEY_ATTENDEE_BOOT_TYPE))
            {
                var sBootType = realtimeEvent.Data[KEY_ATTENDEE_BOOT_TYPE];
                if (int.TryParse(sBootType, out int parsedBootType))
                {
                    bootType = (AttendeeBootType)parsedBootType;
                }
            }

            await Session.DoBooted(bootType);
        }
    }
}
