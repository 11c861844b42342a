/*
 * Keeps the session's attendee list, keyed by user ID, in step with the server, and passes
 * realtime attendee events on to subscribers. The constructor links each realtime command to a
 * handler. It also builds a refresher that fetches attendees when signed in online or falls back
 * to the cache, sorts them by status, hands them to Update and then reloads the not-joined email
 * list. Incoming follow and position events are parsed, stored in per-user maps and raised as
 * events. Outgoing follow and position calls go through the realtime connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Attendees are keyed by the int returned from GetKey, which is the attendee's UserID.
    /// </summary>
    public class AttendeeState: ServerStateComponent<int, SessionAttendeeDto>
    {
        public class FollowUpdateEventArgs : EventArgs
        {
            public int FolloweeID;
            public int UserID;
        }

        public struct PositionUpdate
        {
            public int userId;
            public int? documentId;
            public string pagePosition;
            public string position3D;
            public string cursorPosition;
            /// <summary>
            /// Parses the text before the first '|' of pagePosition as an int: "3|0.5|0.2" gives 3.
            /// A null or empty pagePosition gives null, and a non-numeric leading segment makes
            /// int.Parse throw.
            /// </summary>
            public int? pageIndex => string.IsNullOrEmpty(pagePosition) ? null : (int?)int.Parse(pagePosition.Split('|').FirstOrDefault());
        }

        public delegate void AttendeePositionUpdate(object sender, PositionUpdate e);
        public delegate void AttendeeViewPositionUpdate(object sender, ViewPositionUpdate e);
        public delegate void FollowUpdate(object sender, FollowUpdateEventArgs e);

        /// <summary>
        /// CMD_ constants are the realtime command names given to RegisterEventHandler in the
        /// constructor, and KEY_ constants are keys read from RealtimeEvent.Data.
        /// </summary>
        private const string CMD_EVENT_ATTENDEE_UPDATE = "EAU";
        private const string CMD_EVENT_FOLLOW_UPDATE = "EFU";
        private const string CMD_EVENT_ATTENDEE_POSITION_UPDATE = "EAPU";
        private const string CMD_EVENT_ATTENDEE_ACTIVE_VIEW_UPDATE = "EV3DU2D";
        public const string CMD_EVENT_FOLLOW_REQUEST = "EFQ";
        private const string KEY_USER_ID = "UI";
        private const string KEY_FOLLOWEE_ID = "FID";
        public const string KEY_DOCUMENT_ID = "DID";
        public const string KEY_PAGE_POSITION = "PP";
        public const string KEY_3D_POSITION = "DP";
        public const string KEY_CURSOR_POSITION = "CURP";
        public const string KEY_PAGE_NUMBER = "PN";
        public const string KEY_ANNOTATION_ID = "AID";
        public const string KEY_XREF_ID = "XREFID";
        public const string KEY_VIEW_ID = "3DVID";
        public const string KEY_SHOW_2D_MARKUP_MODE = "S2DMM";
        public const string CMD_EVENT_ATTENDEE_ACCESS_UPDATED = "EUAA";
        /// <summary>
        /// Its contents are replaced under a lock on the list itself in UpdateNotJoinedEmails.
        /// </summary>
        public readonly List<string> notJoinedEmailList;
        private readonly Task<SessionRestrictedUsers> restrictedUsers;

        public event NotJoinedListUpdate OnNotJoinedListUpdated;

        public struct NotJoinedListUpdateEventArgs
        {
            public List<string> EmailList;
        }
        public delegate void NotJoinedListUpdate(object sender, NotJoinedListUpdateEventArgs e);

        public AttendeeState(SessionServerState serverState)
            : base(serverState, "Attendees")
        {
            // This event's payload is ignored, and it only triggers a full Refresh.
            serverState.RegisterEventHandler(CMD_EVENT_ATTENDEE_UPDATE, _ => Refresh());
            serverState.RegisterEventHandler(CMD_EVENT_FOLLOW_UPDATE, UpdateWhoIsFollowingWhom);
            serverState.RegisterEventHandler(CMD_EVENT_ATTENDEE_POSITION_UPDATE, ReceivePositionUpdate);
            serverState.RegisterEventHandler(CMD_EVENT_ATTENDEE_ACTIVE_VIEW_UPDATE, Received3DPositionUpdate);
            serverState.RegisterEventHandler(CMD_EVENT_FOLLOW_REQUEST, ReceivedFollowRequest);
            serverState.RegisterEventHandler(CMD_EVENT_ATTENDEE_ACCESS_UPDATED, HandleRestrictedUsersUpdated);
            // Refresh also runs when a connection is made, so the list is reloaded after
            // connecting.
            serverState.RegisterOnConnected(Refresh);

            notJoinedEmailList = new List<string>();
            restrictedUsers = Session.GetRestrictedUserManager();

            refresher = new TaskRefresher(async () =>
            {
                Logger.Info("Refreshing");
                List<SessionAttendeeDto> latest = null;

                // Only the SignedInOnline state asks the server, and every other state goes
                // straight to the cache path below.
                if (serverState.ConnectionState == ConnectionState.SignedInOnline)
                {
                    try
                    {
                        latest = (await serverState.Connection.GetAttendees(Session.Id)).ToList();
                        // Writing the server result into the cache lets later refreshes that can't
                        // reach the server load it.
                        await serverState.Cache.Update(latest);
                    }
                    catch (Exception e)
                    {
                        // Don't bother refreshing if the session is being deleted
                        if (serverState.Session.Finalized && e is SessionDeletedException)
                        {
                            // Returning here skips Update, so the attendee list keeps its previous
                            // contents.
                            return;
                        }

                        // After logging, latest stays null, so the cache fallback below runs
                        // instead.
                        Logger.Error("Refreshing Error: " + e.Message);
                    }
                }

                if (latest == null)
                {
                    Logger.Info("Loading Cache");
                    latest = serverState.Cache.Attendees.ToList();

                    if (latest == null)
                    {
                        Logger.Error("Loading Cache Failed");
                        throw new Exception("Failed to retrieve cached attendees");
                    }
                }

                // OrderByDescending is a stable sort, so attendees with equal Status keep their
                // server or cache order.
                latest = latest.OrderByDescending(a => a.Status).ToList();

                Update(latest);
                // The returned task is not awaited, so the refresh finishes without waiting for
                // the email fetch.
                UpdateNotJoinedEmails();
            });
        }

        /// <summary>
        /// Returns early with no connection or while the session is finalizing. Otherwise it
        /// fetches the not-joined emails, swaps them into notJoinedEmailList and raises
        /// OnNotJoinedListUpdated with a copy.
        /// </summary>
        private async Task UpdateNotJoinedEmails()
        {
            if (serverState.Connection == null)
            {
                return;
            }

            if (serverState.Session.Finalizing)
            {
                return;
            }

            var emailList = (await serverState.Connection.GetNotJoinedAttendeeEmails(Session.Id)).ToList();
            List<string> updatedList = null;

            // Clearing and refilling under the lock keeps other holders of the lock from seeing a
            // half-filled list. The copy is taken inside the lock, so event handlers get a
            // snapshot that later refreshes won't change.
            lock (notJoinedEmailList)
            {
                notJoinedEmailList.Clear();
                notJoinedEmailList.AddRange(emailList);
                updatedList = notJoinedEmailList.ToList();
            }

            if (OnNotJoinedListUpdated != null)
            {
                OnNotJoinedListUpdated(this, new NotJoinedListUpdateEventArgs
                {
                    EmailList = updatedList
                });
            }
        }

        /// <summary>
        /// An access change reloads only the not-joined emails, not the attendee list.
        /// </summary>
        private Task HandleRestrictedUsersUpdated(RealtimeEvent arg)
        {
            return UpdateNotJoinedEmails();
        }

        /// <summary>
        /// Holds only the latest PositionUpdate per user, written by ParseReceivedUpdate.
        /// View-position events write here too, because their parser calls it.
        /// </summary>
        private readonly Dictionary<int, PositionUpdate> userPagePositionMap = new Dictionary<int, PositionUpdate>();
        private readonly Dictionary<int, ViewPositionUpdate> ViewPositionMap = new Dictionary<int, ViewPositionUpdate>();

        public event FollowUpdate FollowUpdated;
        /// <summary>
        /// Maps a follower's user ID to the followee's user ID, and a user absent from the map
        /// follows no one.
        /// </summary>
        private readonly Dictionary<int, int> followIdMap = new Dictionary<int, int>(); 

        /// <summary>
        /// A missing followee key means the user stopped following and is carried as -1. For
        /// example, {UI:"5", FID:"9"} sets followIdMap[5]=9 and raises FolloweeID 9, while {UI:"5"}
        /// removes 5 and raises FolloweeID -1. A missing or non-numeric user ID throws.
        /// </summary>
        private Task UpdateWhoIsFollowingWhom(RealtimeEvent e)
        {
            var userID = int.Parse(e.Data[KEY_USER_ID]);
            var followeeId = e.Data.ContainsKey(KEY_FOLLOWEE_ID) ? int.Parse(e.Data[KEY_FOLLOWEE_ID]) : -1;

            if (followeeId == -1)
            {
                followIdMap.Remove(userID);
                Logger.Debug(userID + " is no longer following");
            }
            else
            {
                followIdMap[userID] = followeeId;
                Logger.Debug(userID + " is now following " + followeeId);
            }

            FollowUpdated?.Invoke(this, new FollowUpdateEventArgs() { FolloweeID = followeeId, UserID = userID });
            // The handler is synchronous, so it returns an already completed task.
            return Task.FromResult(true);
        }

        public override int GetKey(SessionAttendeeDto value)
        {
            return value.UserID;
        }
        
        public async Task SetStatusMessage(string statusMessage)
        {
            await serverState.Connection.SetSessionAttendeeStatusMessage(Session.Id, statusMessage);
        }

        /// <summary>
        /// A null toFollow sends -1, the same value used for "no longer following", and labels the
        /// analytics event "stop". Returns the realtime connection's boolean result.
        /// </summary>
        public async Task<bool> Follow(SessionAttendeeDto toFollow, AnalyticsEventAccumulator pEvents = null)
        {
            // If no external analytics events are accumulating, create our own
            var events = pEvents ?? new AnalyticsEventAccumulator(AnalyticsCategory.REALTIME_COLLAB, toFollow == null ? "stop" : "start", "follow");
            // Finalize runs before the follow call, so it doesn't wait for the result.
            events.Finalize(Logger.Analytics);

            int userID = -1;
            if (toFollow != null)
            {
                userID = toFollow.UserID;
            }
            Logger.Info("Following user with ID " + userID);
            var followResult = await serverState.realtimeConnection.Follow(userID);
            return followResult;
        }

        public async Task FollowMe()
        {
            var events = new AnalyticsEventAccumulator(AnalyticsCategory.REALTIME_COLLAB, "follow_me", "follow");
            events.Finalize(Logger.Analytics);

            await serverState.realtimeConnection.FollowMe();
        }

        /// <summary>
        /// The update is dropped unless signed in online, and the ?. also skips it when there is no
        /// realtime connection. The struct's userId is not sent.
        /// </summary>
        public void SendPositionUpdate(PositionUpdate update)
        {
            if (serverState.ConnectionState == ConnectionState.SignedInOnline)
            {
                serverState.realtimeConnection?.SendPositionUpdate(update.documentId, update.pagePosition, update.position3D, update.cursorPosition);
            }
        }

        public void SendViewPositionUpdate(ViewPositionUpdate update)
        {
            if (serverState.ConnectionState == ConnectionState.SignedInOnline)
            {
                // Unlike SendPositionUpdate, this sends the caller-supplied userId along with
                // every view field.
                serverState.realtimeConnection?.SendViewPositionUpdate(update.userId, update.documentId, update.pageIndex, update.annotationID, update.xrefID, update.viewID, update.pagePosition,
                    update.position3D, update.cursorPosition, update.show2DMarkupMode);
            }

        }

        public event AttendeePositionUpdate PositionUpdated;

        private Task ReceivePositionUpdate(RealtimeEvent arg)
        {
            // With no PositionUpdated subscriber, ?. skips evaluating the argument, so no parsing,
            // logging or map write happens.
            PositionUpdated?.Invoke(this, ParseReceivedUpdate(arg));
            return Task.FromResult(true);
        }

        /// <summary>
        /// The user ID is required and parsed with int.Parse. A document ID that is missing or
        /// non-numeric becomes null instead of throwing, and absent string keys stay null. For
        /// example, {UI:"7", DID:"abc", PP:"2|x"} gives documentId null and pageIndex 2.
        /// </summary>
        private PositionUpdate ParseReceivedUpdate(RealtimeEvent arg)
        {
            var userID = int.Parse(arg.Data[KEY_USER_ID]);
            var docID = arg.Data.ContainsKey(KEY_DOCUMENT_ID) && int.TryParse(arg.Data[KEY_DOCUMENT_ID], out var id) ? (int?)id : null;
            var pagePos = arg.Data.ContainsKey(KEY_PAGE_POSITION) ? arg.Data[KEY_PAGE_POSITION] : null;
            var dPos = arg.Data.ContainsKey(KEY_3D_POSITION) ? arg.Data[KEY_3D_POSITION] : null;
            var cursorPos = arg.Data.ContainsKey(KEY_CURSOR_POSITION) ? arg.Data[KEY_CURSOR_POSITION] : null;
            var update = new PositionUpdate
            {
                userId = userID,
                documentId = docID,
                pagePosition = pagePos,
                position3D = dPos,
                cursorPosition = cursorPos
            };

            Logger.Debug("Received position update for user " + userID + ": " + JsonConvert.SerializeObject(update));

            // Overwrites any earlier entry for this user.
            userPagePositionMap[userID] = update;

            return update;
        }

        public event AttendeeViewPositionUpdate ViewPositionUpdated;

        private Task Received3DPositionUpdate(RealtimeEvent arg)
        {
            // As with PositionUpdated, having no subscriber skips the parse and the
            // ViewPositionMap write.
            ViewPositionUpdated?.Invoke(this, ParseReceivedViewPositionUpdate(arg));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Reuses ParseReceivedUpdate for the shared fields, which also writes userPagePositionMap.
        /// The page number, annotation, xref, view and markup-mode keys are then required, and
        /// int.Parse or bool.Parse throws if any is missing or malformed. This pageIndex comes from
        /// KEY_PAGE_NUMBER, not from pagePosition.
        /// </summary>
        public ViewPositionUpdate ParseReceivedViewPositionUpdate(RealtimeEvent arg)
        {
            var update = ParseReceivedUpdate(arg);
            var pageIndex = int.Parse(arg.Data[KEY_PAGE_NUMBER]);
            var annotationId = int.Parse(arg.Data[KEY_ANNOTATION_ID]);
            var xrefId = int.Parse(arg.Data[KEY_XREF_ID]);
            var viewId = int.Parse(arg.Data[KEY_VIEW_ID]);
            var show2DMarkupMode = bool.Parse(arg.Data[KEY_SHOW_2D_MARKUP_MODE]);
            var userID = int.Parse(arg.Data[KEY_USER_ID]);
            var threeDUpdate = new ViewPositionUpdate
            {
                documentId = update.documentId,
                pagePosition = update.pagePosition,
                annotationID = annotationId,
                pageIndex = pageIndex,
                cursorPosition = update.cursorPosition,
                position3D = update.position3D,
                viewID = viewId,
                show2DMarkupMode = show2DMarkupMode,
                xrefID = xrefId,
                userId = userID
            };

            Logger.Debug("Received 3d position update for user " + userID + ": " + JsonConvert.SerializeObject(threeDUpdate));

            ViewPositionMap[userID] = threeDUpdate;

            return threeDUpdate;
        }

        /// <summary>
        /// Unlike PositionUpdate, pageIndex here is a stored field, not derived from pagePosition.
        /// </summary>
        public struct ViewPositionUpdate
        {
            public int userId;
            public int? documentId;
            public string pagePosition;
            public string position3D;
            public string cursorPosition;
            public int pageIndex;
            public int annotationID;
            public int xrefID;
            public int viewID;
            public bool show2DMarkupMode;
        }

        /// <summary>
        /// Drops the request, in this order, when following is disabled, the user ID is missing or
        /// unparseable, the attendee is unknown or that user is already the follow target. Each
        /// drop returns a completed task. Otherwise the request goes to the user's
        /// FollowRequestHandler with the requester's name and a callback that follows them.
        /// </summary>
        private Task ReceivedFollowRequest(RealtimeEvent arg)
        {
            if (!Session.user.Behaviors.SessionFollowingEnabled)
            {
                Logger.Warn("Dropping a follow request because the sessions following feature is disabled");
                return Task.FromResult(true);
            }

            if (!arg.Data.ContainsKey(KEY_USER_ID))
            {
                Logger.Warn("Dropping a follow request that is missing a userID");
                return Task.FromResult(true);
            }
            var userIDStr = arg.Data[KEY_USER_ID];

            if (!int.TryParse(userIDStr, out int userId))
            {
                Logger.Warn("Dropping a follow request with a userID that couldn't be parsed");
                return Task.FromResult(true);
            }
            
            // Looks the requester up in the current attendee list, so a request from a user not
            // yet brought in by a refresh is dropped.
            if (!TryGetValue(userId, out SessionAttendeeDto attendee))
            {
                Logger.Warn("Dropping a follow request because cant find attendee with userID " + userId);
                return Task.FromResult(true);
            }

            if (Session.Attendees.Self != null && Session.Attendees.Self.FollowTarget != null && Session.Attendees.Self.FollowTarget.UserID == userId)
            {
                Logger.Info("Received a follow request for target I am already following, dropping");
                return Task.FromResult(true);
            }

            var events = new AnalyticsEventAccumulator(AnalyticsCategory.REALTIME_COLLAB, "start", "follow");
            // The same accumulator is passed to Follow through the callback, so Follow finalizes
            // it instead of creating its own.
            events.Add("request", "accept", false);
            Session.user.Behaviors.FollowRequestHandler.ReceivedFollowRequest(attendee.SessionName, () => Follow(attendee, events), events);
            return Task.FromResult(true);
        }

        /// <summary>
        /// An existing attendee counts as changed if any listed field differs.
        /// </summary>
        protected override bool UpdateRequired(SessionAttendeeDto existing, SessionAttendeeDto other)
        {
            // Static Equals compares the reference fields without failing on null, and value
            // fields use their own Equals. A difference only in an unlisted field doesn't mark the
            // attendee as changed.
            return !(
                Equals(existing.DefaultName, other.DefaultName)
                && Equals(existing.Email, other.Email)
                && existing.Host.Equals(other.Host)
                && existing.RestrictedStatus.Equals(other.RestrictedStatus)
                && existing.Self.Equals(other.Self)
                && Equals(existing.SessionName, other.SessionName)
                && existing.Status.Equals(other.Status)
                && Equals(existing.StatusMessage, other.StatusMessage)
                && existing.UserID.Equals(other.UserID));
        }
    }
}
