using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.AttendeeState;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// The attendees of a joined session as StudioSessionAttendee objects, kept in step with the
    /// session's attendee state. The attendee the server marks as Self becomes Self here.
    /// </summary>
    public class StudioSessionAttendees : IStudioSessionAttendees
    {
        private readonly AttendeeState state;

        public StudioSessionAttendees(AttendeeState attendeeState)
        {
            state = attendeeState;
            Attendees = new BindingDictionary<int, StudioSessionAttendee>();

            foreach (var pair in state)
            {
                Add(pair.Key, pair.Value);
            }

            state.ItemAdded += (sender, e) => Add(e.key, e.value);
            state.ItemUpdated += (sender, e) =>
            {
                if (Attendees.TryGetValue(e.key, out StudioSessionAttendee attendee))
                {
                    attendee.Update(e.value);
                }
                else
                {
                    Add(e.key, e.value);
                }
            };
            state.ItemRemoved += (sender, e) => Attendees.Remove(e.key);
            state.PositionUpdated += (sender, e) =>
            {
                if (Attendees.TryGetValue(e.userId, out StudioSessionAttendee attendee))
                {
                    attendee.SetCursorPosition(e.cursorPosition);
                }
            };
        }

        public BindingDictionary<int, StudioSessionAttendee> Attendees { get; }

        public StudioSessionAttendee.MyAttendee Self { get; set; }

        /// <summary>
        /// The session's host; null while no host is listed.
        /// </summary>
        public StudioSessionAttendee Host => Attendees.Values.FirstOrDefault(attendee => attendee.Host);

        public bool Online => state.Session.Online;

        /// <summary>
        /// Gives another attendee name when the one wanted is empty, too long or taken.
        /// </summary>
        public ISessionAttendeeAlternateNameProvider AlternateNameProvider => state.Session.user.Behaviors.AlternateNameProvider;

        public async Task<IEnumerable<StudioSessionAttendee>> GetAttendees()
        {
            await state.SyncLock.WaitAsync();
            try
            {
                return Attendees.Values.ToList();
            }
            finally
            {
                state.SyncLock.Release();
            }
        }

        /// <summary>
        /// The attendees as GetAttendees gives them, waiting on the session's lock without awaiting.
        /// </summary>
        public IEnumerable<StudioSessionAttendee> GetAttendeesSync()
        {
            state.SyncLock.Wait();
            try
            {
                return Attendees.Values.ToList();
            }
            finally
            {
                state.SyncLock.Release();
            }
        }

        public Task SetStatusMessage(string statusMessage)
        {
            return state.SetStatusMessage(statusMessage);
        }

        /// <summary>
        /// A null attendee stops following. Self's follow target changes only when the server
        /// accepted.
        /// </summary>
        public async Task<bool> Follow(SessionAttendeeDto toFollow)
        {
            var followed = await state.Follow(toFollow);
            if (followed && Self != null)
            {
                Self.FollowTarget = toFollow == null ? null : Attendees.Values.FirstOrDefault(attendee => attendee.UserID == toFollow.UserID);
            }

            return followed;
        }

        public Task FollowMe()
        {
            return state.FollowMe();
        }

        public void SendPositionUpdate(PositionUpdate update)
        {
            state.SendPositionUpdate(update);
        }

        public void SendViewPositionUpdate(ViewPositionUpdate update)
        {
            state.SendViewPositionUpdate(update);
        }

        private void Add(int userId, SessionAttendeeDto data)
        {
            if (data.Self == 1)
            {
                Self = new StudioSessionAttendee.MyAttendee(data) { Attendees = this };
                Attendees[userId] = Self;
            }
            else
            {
                Attendees[userId] = new StudioSessionAttendee(data) { Attendees = this };
            }
        }

        /// <summary>
        /// Reads the session's attendees from the server again.
        /// </summary>
        public Task Refresh()
        {
            return state.Refresh();
        }

        /// <summary>
        /// The emails of the people invited to the session who have not joined it, as last read from the server.
        /// </summary>
        public List<string> NotJoinedAttendeeList
        {
            get
            {
                lock (state.notJoinedEmailList)
                {
                    return state.notJoinedEmailList.ToList();
                }
            }
        }
    }
}
