/*
 * Keeps one attendee's live link to a studio session over a SignalR client: it sends session
 * commands as small string dictionaries and turns server pushes into queued events. Connect builds
 * the client and registers the push handlers, LoginToSession then obtains the numeric user token
 * that every later outgoing message carries, and ExitSession or CleanupSignalRClient closes the
 * client. Most incoming pushes are appended to the RealtimeEvents blocking queue, followed by a
 * bare ReceivedRealtimeEvent signal so consumers can take from the queue. Access-change pushes are
 * parsed here and raised directly as MyAccessChanged. Cancellation combines the caller's
 * leave-session token with this object's own source, so either one stops the client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using Newtonsoft.Json;
using SignalRClient = Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR.SignalRClient;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class SessionRealtimeConnection : IEquatable<SessionRealtimeConnection>, ISessionRealtimeConnection
    {
        #region Enums
        /// <summary>
        /// Numeric values are sent as strings under KEY_MARKUP_NOTIFY_TYPE, so Add travels as "0"
        /// and Update as "1"; SendMarkupNotification only ever chooses Add or Update.
        /// </summary>
        public enum MarkupNotifyTypeEnum
        {
            Add = 0,
            Update = 1,
            Delete = 2,
            ParentUpdate = 3
        }
        #endregion

        #region Constants defined in doc
        /// <summary>
        /// CMD_ constants are the command names passed to Send or registered for incoming pushes,
        /// and KEY_ constants are the dictionary keys inside each payload; changing a value changes
        /// the message the server sees.
        /// </summary>
        public const string CMD_REFRESH_DOCUMENTS = "RD";
        public const string KEY_USER_TOKEN = "UT";
        public const string KEY_SESSION_ID = "MID";

        public const string CMD_REFRESH_POSITION = "RP";
        public const string KEY_DOCUMENT_ID = "DID";
        public const string KEY_PAGE_POSITION = "PP";
        public const string KEY_3D_POSITION = "DP";
        public const string KEY_CURSOR_POSITION = "CURP";
        public const string KEY_SHOW_2D_MARKUP_MODE = "S2DMM";
        public const string KEY_XREF_ID = "XREFID";
        
        public const string CMD_NOTIFY_VIEW_3D_UPDATE_2D = "NV3DU2D";
        public const string KEY_CRC = "CRC";
        public const string KEY_PAGE_NUMBER = "PN";
        public const string KEY_MARKUP_NOTIFY_TYPE = "MNT";
        public const string KEY_MARKUP_ID = "MKID";
        public const string KEY_MARKUP_SIZE = "MS";
        public const string KEY_MARKUP_TYPE = "MT";
        public const string KEY_MARKUP_RES_COUNT = "MRC";
        public const string KEY_MARKUP_SORT_KEY = "MSK";
        public const string KEY_MARKUP_LIST = "ML";
        public const string KEY_POPUP = "POP";
        public const string KEY_ICON_TYPE = "IT";

        public const string CMD_NOTIFY_MARKUP = "NM";
        public const string CMD_NOTIFY_SEQUENCES = "NS";

        public const string CMD_NOTIFY_3D_VIEW = "N3DV";
        public const string KEY_ANNOTATION_ID ="AID";
        public const string KEY_VIEW_ID = "3DVID";
        public const string KEY_SIZE = "SIZE";
        public const string KEY_USER_ID = "UI";

        public const string CMD_NOTIFY_POPUP = "NP";
        #endregion

        #region Server event constants
        /// <summary>
        /// Only read by ReceivedMyAccessChanged, which takes the new access level from this key of
        /// the access-changed push.
        /// </summary>
        private const string KEY_ATTENDEE_ACCESS = "AA";

        public const string CMD_EVENT_CHAT = "EC";
        public const string CMD_EVENT_ATTENDEE_UPDATE = "EAU";
        public const string CMD_EVENT_DOCUMENT_UPDATE = "EDU";
        public const string CMD_EVENT_SESSION_UPDATE = "EMU";
        public const string CMD_EVENT_ATTENDEE_PENDING = "EAP";
        public const string CMD_EVENT_ATTENDEE_ACCESS_CHANGED = "EAAC";
        public const string CMD_EVENT_ATTENDEE_POSITION_UPDATE = "EAPU";
        public const string CMD_EVENT_FOLLOWEE_UPDATE = "EFU";
        public const string CMD_EVENT_FOLLOW_REQUEST = "EFQ";

        public const string CMD_EVENT_ATTENDEE_BOOT = "EAB";
        public const string CMD_EVENT_MARKUP_NOTIFY = "EMA";
        public const string CMD_EVENT_MARKUP_NOTIFY_BATCH = "EMNB";
        public const string CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY = "EMOUN";
        public const string CMD_EVENT_POPUP_UPDATE_NOTIFY = "EPUN";
        public const string CMD_EVENT_SERVER_SHUTDOWN = "ESS";
        public const string CMD_EVENT_BROADCAST_MESSAGE = "EBM";

        public const string CMD_EVENT_SEQUENCES_NOTIFY = "ESN";

        public const string CMD_EVENT_3D_VIEW_NOTIFY = "E3DVN";
        public const string CMD_EVENT_VIEW_3D_UPDATE_2D = "EV3DU2D";
        public const string CMD_EVENT_BATCH_MARKUP = "EBMA";
        public const string CMD_EVENT_NEW_ALERT = "NewAlertNotification";
        public const string CMD_EVENT_ATTENDEE_BOOTED = "EAB";
        public const string CMD_EVENT_ATTENDEE_ACCESS_UPDATED = "EUAA";
        public const string CMD_EVENT_MARKUP_TRANSFER_NOTIFY_BATCH = "EMTNB";

        public const string CMD_EVENT_MARKUP_TRANSFER_NOTIFY_REQUEST_FINISHED = "EMTNRF";
        #endregion

        /// <summary>
        /// Filled by ReceivedEvent for every registered push except access changes; consumers are
        /// expected to take items from here after ReceivedRealtimeEvent fires, since that event
        /// carries no data itself.
        /// </summary>
        public BlockingCollection<RealtimeEvent> RealtimeEvents { get; set; }
        public event EventHandler ReceivedRealtimeEvent;
        /// <summary>
        /// Reflects only whether the SignalR client reports itself connected; no other
        /// ConnectionState value is produced here, and the client exists only after Connect has
        /// run.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                if (!signalRClient.Connected)
                {
                    return ConnectionState.SignedOut;
                }
                return ConnectionState.SignedInOnline;
            }
        }
        /// <summary>
        /// The null-conditional call makes this a no-op when Connect has not yet created the
        /// client.
        /// </summary>
        public void StartCheckingConnectionOnInactivity()
        {
            signalRClient?.CheckLastActivity();
        }
        /// <summary>
        /// Unsubscribes first so that a lost-connection notification raised while closing no longer
        /// reaches OnDisconnected, then closes the client and disposes the linked token source.
        /// </summary>
        public void CleanupSignalRClient()
        {
            if (signalRClient != null)
            {
                signalRClient.LostSessionConnection -= SignalRClientOnLostSessionConnection;
                signalRClient.Close(true);
            }
            linkedCancellationTokenSource.Dispose();
        }

        public event Action OnDisconnected;

        /// <summary>
        /// Private source cancelled by ExitSession; its token is one half of the linked source
        /// below.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly CancellationToken cancelToken;
        private readonly CancellationTokenSource linkedCancellationTokenSource;
        private readonly IAuthenticatedStudioConnection connection;
        private readonly IStudioLogger logger;
        private readonly StudioSessionId sessionId;
        /// <summary>
        /// Stays at the default 0 until LoginToSession stores the server's user token, so any
        /// message sent before login carries "0" under KEY_USER_TOKEN.
        /// </summary>
        private int realtimeToken;
        private SignalRClient signalRClient;
        
        public SessionRealtimeConnection(IAuthenticatedStudioConnection connection, StudioSessionId sessionId, CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger)
        {
            logger = pLogger;
            // The linked token is cancelled when either the caller's leave-session token or this
            // object's own source is cancelled, and it is the token handed to the SignalR client
            // in Connect.
            linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(pLeaveSessionCancelToken, cancellationTokenSource.Token);
            cancelToken = linkedCancellationTokenSource.Token; //we need to cancel for our own reasons (ExitSession) as well as when the session is left
            this.connection = connection;
            this.sessionId = sessionId;
            RealtimeEvents = new BlockingCollection<RealtimeEvent>();
        }

        /// <summary>
        /// Needs Connect to have succeeded first, because signalRClient is only assigned there.
        /// When attendeeName is null, the user's default attendee name from the authenticated
        /// connection is used.
        /// </summary>
        public async Task<LoginToSessionResponse> LoginToSession(string attendeeName = null)
        {
            logger.Debug("Logging into session");
            LoginToSessionResponse loginToSessionResponse = await signalRClient.Invoke<LoginToSessionResponse>("LoginToSession",
                string.Empty,
                this.connection.UserAgent,
                sessionId.Value,
                attendeeName ?? this.connection.UserInfo.DefaultSessionAttendeeName);

            // Every later command reads realtimeToken, and the client is also given the same token
            // under KEY_USER_TOKEN for its connection checks, so login has to complete before
            // those sends are meaningful.
            realtimeToken = loginToSessionResponse.UserToken;
            signalRClient.UserTokenForTestConnection = new Dictionary<string, string> { { KEY_USER_TOKEN, realtimeToken.ToString() } };
            return loginToSessionResponse;
        }

        /// <summary>
        /// Cancels this object's source first, which also cancels the linked token given to the
        /// client. Any exception from the exit call is only logged as a warning, and the finally
        /// block closes the client and disposes the linked source even when the call fails.
        /// </summary>
        public async Task ExitSession()
        {
            try
            {
                cancellationTokenSource.Cancel();

                // The exit command is only sent while the client reports itself connected;
                // otherwise the method goes straight to closing.
                if (signalRClient.Connected)
                {
                    await signalRClient.Invoke<ExitSessionResponse>("ExitSession", realtimeToken, sessionId.Value);
                }
            }
            catch (Exception e)
            {
                logger?.WarnException("Exception exiting session", e);
            }
            finally
            {
                signalRClient.Close(true);
                linkedCancellationTokenSource.Dispose();
            }
        }

        public void SendDocumentRefresh()
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
            };
            this.signalRClient.Send(CMD_REFRESH_DOCUMENTS, dictionary);
        }

        /// <summary>
        /// A null documentId is sent as an empty string, so documentId 5 becomes "5" and null
        /// becomes "". The position strings are passed through unchanged.
        /// </summary>
        public void SendPositionUpdate(int? documentId, string pagePosition, string position3D, string cursorPosition)
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
                { KEY_DOCUMENT_ID, documentId.HasValue ? documentId.ToString() : "" },
                { KEY_PAGE_POSITION, pagePosition },
                { KEY_3D_POSITION, position3D },
                { KEY_CURSOR_POSITION, cursorPosition},
            };
            this.signalRClient.Send(CMD_REFRESH_POSITION, dictionary);
        }

        /// <summary>
        /// Notify user changed view
        /// </summary>
        public void SendViewPositionUpdate(int pUserID, int? documentId, int pPageIndex, int pAnnotationID, int pViewXRefID, int pViewRemoteID, string pagePosition, string position3D, string cursorPosition, bool pShow2DMode)
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_USER_ID, pUserID.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
                { KEY_DOCUMENT_ID, documentId.HasValue ? documentId.ToString() : "" },
                { KEY_PAGE_NUMBER, pPageIndex.ToString() },
                { KEY_ANNOTATION_ID, pAnnotationID.ToString() },
                { KEY_XREF_ID, pViewXRefID.ToString() },
                { KEY_VIEW_ID, pViewRemoteID.ToString() },
                { KEY_PAGE_POSITION, pagePosition },
                { KEY_3D_POSITION, position3D },
                { KEY_CURSOR_POSITION, cursorPosition},
                { KEY_SHOW_2D_MARKUP_MODE, pShow2DMode.ToString() }
            };
            signalRClient.Send(CMD_NOTIFY_VIEW_3D_UPDATE_2D, dictionary);
        }

        /// <summary>
        /// Send is called synchronously and its outcome is not awaited, so the returned task is
        /// already complete and signals nothing about delivery.
        /// </summary>
        public Task NotifySequences(StudioSessionDocumentId sessionDocumentId)
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
                { KEY_DOCUMENT_ID, sessionDocumentId.value.ToString() }
            };
            signalRClient.Send(CMD_NOTIFY_SEQUENCES, dictionary);
            return Task.FromResult(true);
        }

        /// <summary>
        /// The document ID comes from the view ID's document, and the page, annotation xref and
        /// size come from the DTO.
        /// </summary>
        public void Notify3DView(SessionViewId viewId, ThreeDViewDto dto, int userId)
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
                { KEY_USER_ID, userId.ToString() },
                { KEY_DOCUMENT_ID, viewId.document.value.ToString() },
                { KEY_PAGE_NUMBER, dto.PageIndex.ToString() },
                { KEY_ANNOTATION_ID, dto.AnnotationXRef.ToString() },
                { KEY_VIEW_ID, viewId.value.ToString() },
                { KEY_SIZE, dto.Size.ToString() }
            };
            signalRClient.Send(CMD_NOTIFY_3D_VIEW, dictionary);
        }

        /// <summary>
        /// Unlike the other senders, the session ID here is taken from the markup ID's document
        /// rather than from this connection's sessionId field. The returned task is already
        /// complete when the method returns.
        /// </summary>
        public Task SendPopupUpdate(SessionMarkupId pMarkupId, int pageIndex, string popup)
        {
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, pMarkupId.document.sessionId.Value },
                { KEY_DOCUMENT_ID, pMarkupId.document.value.ToString() },
                { KEY_MARKUP_ID, pMarkupId.value.ToString() },
                { KEY_PAGE_NUMBER, pageIndex.ToString() },
                { KEY_POPUP, popup }
            };

            signalRClient.Send(CMD_NOTIFY_POPUP, dictionary);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns true only when the server's response names the same followee that was requested;
        /// a different or default FolloweeID yields false.
        /// </summary>
        public async Task<bool> Follow(int userIDToFollow)
        {
            FollowResponse followResponse = await signalRClient.Invoke<FollowResponse>("Follow",
                realtimeToken,
                sessionId.Value,
                userIDToFollow);
            return followResponse.FolloweeID == userIDToFollow;
        }

        /// <summary>
        /// Any non-zero errorCode in the response is turned into a StudioException and thrown; zero
        /// means success and nothing is returned.
        /// </summary>
        public async Task FollowMe()
        {
            var followMeResponse = await signalRClient.Invoke<FollowMeResponse>("FollowMe",
                realtimeToken,
                sessionId.Value);
            if (followMeResponse.errorCode != 0)
            {
                throw StudioException.From(followMeResponse.errorCode);
            }
        }

        public event SessionServerState.MyAccessChangedEventHandler MyAccessChanged;

        /// <summary>
        /// Fetches a fresh authentication header, builds the SignalR client with the linked cancel
        /// token and the connection's expiring authenticator, and connects. The lost-connection
        /// handler is attached before connecting. Push handlers are registered only when
        /// ConnectAsync reports success, so a false result leaves no server events flowing into
        /// RealtimeEvents.
        /// </summary>
        public async Task<bool> Connect()
        {
            var hostnameProvider = this.connection.HostnameProvider;

            string authenticationHeader = await this.connection.GetAuthenticationHeader();
            signalRClient = new SignalRClient(hostnameProvider,
                30 * 1000,
                authenticationHeader,
                cancelToken,
                logger.GetSubsystemLogger("SignalRClient"), this.connection.ExpiringAuthenticator);
            signalRClient.LostSessionConnection += SignalRClientOnLostSessionConnection;
            bool connected = await signalRClient.ConnectAsync();
            if (connected)
            {
                RegisterHandlers();
            }

            return connected;
        }

        /// <summary>
        /// Forwards the client's lost-connection notification as OnDisconnected; subscribers are
        /// invoked directly on whatever thread the client raises it from.
        /// </summary>
        private void SignalRClientOnLostSessionConnection()
        {
            OnDisconnected?.Invoke();
        }

        /// <summary>
        /// A pending markup ID of -1 selects Add and any other value selects Update. The markup ID
        /// sent is the one from the upload response, so an added markup is announced with the
        /// server's ID rather than -1, together with the sort key the server returned. Size, CRC,
        /// type and resource count come from the pending DTO.
        /// </summary>
        public Task SendMarkupNotification(StudioSessionDocumentId documentId, PendingMarkupDto pendingDto, SessionUploadMarkupResponseDto response)
        {
            var notifyType = pendingDto.MarkupID == -1 ? MarkupNotifyTypeEnum.Add : MarkupNotifyTypeEnum.Update;
            var dictionary = new Dictionary<string, string>
            {
                { KEY_USER_TOKEN, realtimeToken.ToString() },
                { KEY_SESSION_ID, sessionId.Value },
                { KEY_MARKUP_NOTIFY_TYPE, ((int)notifyType).ToString() },
                { KEY_MARKUP_ID, response.MarkupID.ToString() },
                { KEY_DOCUMENT_ID, documentId.value.ToString() },
                { KEY_PAGE_NUMBER, pendingDto.PageNumber.ToString() },
                { KEY_MARKUP_SIZE, pendingDto.Size.ToString() },
                { KEY_CRC, pendingDto.CRC },
                { KEY_MARKUP_TYPE, pendingDto.Type },
                { KEY_MARKUP_RES_COUNT, pendingDto.ResourceCount.ToString() },
                { KEY_MARKUP_SORT_KEY, response.SortKey.ToString() }
            };

            signalRClient.Send(CMD_NOTIFY_MARKUP, dictionary);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Two connections count as equal when they share both the authenticated connection and the
        /// session ID; the SignalR client, token and queue are not compared.
        /// </summary>
        public bool Equals(SessionRealtimeConnection other)
        {
            return connection.Equals(other.connection) && sessionId.Equals(other.sessionId);
        }

        /// <summary>
        /// The access-changed push goes to its own parser. Every other registered command is
        /// funnelled into ReceivedEvent, which tells the pushes apart by the EventName value in
        /// their payload rather than by which registration received them.
        /// </summary>
        private void RegisterHandlers()
        {
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_ACCESS_CHANGED,
                ReceivedMyAccessChanged);

            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_POSITION_UPDATE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_CHAT,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_UPDATE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_ACCESS_UPDATED,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_DOCUMENT_UPDATE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_SESSION_UPDATE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_PENDING,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_FOLLOWEE_UPDATE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_ATTENDEE_BOOTED,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_MARKUP_NOTIFY,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_MARKUP_NOTIFY_BATCH,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_POPUP_UPDATE_NOTIFY,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_SEQUENCES_NOTIFY,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_SERVER_SHUTDOWN,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_BROADCAST_MESSAGE,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_FOLLOW_REQUEST,
                ReceivedEvent);

            signalRClient.RegisterCommandAddEventName(CMD_EVENT_3D_VIEW_NOTIFY,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_VIEW_3D_UPDATE_2D,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_BATCH_MARKUP,
                ReceivedEvent);

            signalRClient.RegisterCommandAddEventName(CMD_EVENT_NEW_ALERT,
                ReceivedEvent);
            signalRClient.RegisterCommandAddEventName(CMD_EVENT_MARKUP_TRANSFER_NOTIFY_BATCH,
                ReceivedEvent);

            signalRClient.RegisterCommandAddEventName(CMD_EVENT_MARKUP_TRANSFER_NOTIFY_REQUEST_FINISHED,
                ReceivedEvent);
        }

        /// <summary>
        /// The payload must contain an "EventName" entry, or the dictionary indexer throws
        /// KeyNotFoundException before anything is queued. The event is queued before
        /// ReceivedRealtimeEvent fires, so a handler that takes from RealtimeEvents finds the item
        /// already there.
        /// </summary>
        private void ReceivedEvent(Dictionary<string, string> pData)
        {
            string eventName = pData["EventName"];
            RealtimeEvents.Add(new RealtimeEvent(eventName, pData));
            if (ReceivedRealtimeEvent != null)
            {
                ReceivedRealtimeEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Missing or non-integer access values are ignored without raising anything. For example,
        /// "2" parses to 2 and is cast to AttendeeAccess; the cast does not check that 2 is a
        /// defined member of that enum.
        /// </summary>
        private void ReceivedMyAccessChanged(Dictionary<string, string> pData)
        {
            if (!pData.ContainsKey(KEY_ATTENDEE_ACCESS))
            {
                return;
            }

            string access = pData[KEY_ATTENDEE_ACCESS];
            int accessInt;
            if (!int.TryParse(access, out accessInt))
            {
                return;
            }

            if (MyAccessChanged != null)
            {
                MyAccessChanged(this, (SessionServerState.AttendeeAccess)accessInt);
            }
        }
    }
}
