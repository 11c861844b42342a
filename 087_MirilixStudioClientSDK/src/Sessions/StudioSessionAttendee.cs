using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// One attendee of a joined session, as the server lists them.
    /// </summary>
    public class StudioSessionAttendee : INotifyPropertyChanged
    {
        private string latestActivity;
        private string cursorPosition;

        /// <summary>
        /// The current user's own attendee, which also knows whom the user follows.
        /// </summary>
        public class MyAttendee : StudioSessionAttendee
        {
            public MyAttendee(SessionAttendeeDto data) : base(data)
            {
            }

            /// <summary>
            /// The attendee whose view the user follows; null when following no one.
            /// </summary>
            public StudioSessionAttendee FollowTarget { get; set; }

            /// <summary>
            /// Asks the server to follow the attendee, or to stop following with null; false when
            /// this attendee belongs to no session's list or the server refused.
            /// </summary>
            public Task<bool> TryFollow(StudioSessionAttendee target)
            {
                if (Attendees == null)
                {
                    return Task.FromResult(false);
                }

                return Attendees.Follow(target?.Data);
            }
        }

        public StudioSessionAttendee(SessionAttendeeDto data)
        {
            Data = data;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SessionAttendeeDto Data { get; private set; }

        /// <summary>
        /// The session's attendee list this attendee belongs to; set when the list adds it.
        /// </summary>
        public StudioSessionAttendees Attendees { get; internal set; }

        public int UserID => Data.UserID;

        public string Email => Data.Email;

        /// <summary>
        /// The name the attendee goes by in this session.
        /// </summary>
        public string SessionName => Data.SessionName;

        public bool Host => Data.Host == 1;

        public bool Self => Data.Self == 1;

        public string StatusMessage => Data.StatusMessage;

        public bool Online => Data.Status > 0;

        public SessionRestrictedStatus RestrictedStatus => (SessionRestrictedStatus)Data.RestrictedStatus;

        /// <summary>
        /// What the attendee did last in the session, shown beside the name while online.
        /// </summary>
        public string LatestActivity
        {
            get { return latestActivity; }
            set
            {
                if (latestActivity != value)
                {
                    latestActivity = value;
                    OnPropertyChanged(nameof(LatestActivity));
                }
            }
        }

        /// <summary>
        /// True when the current user follows this attendee.
        /// </summary>
        public bool IsFollowedBySelf => Attendees?.Self?.FollowTarget == this;

        /// <summary>
        /// True for the attendee the current user follows.
        /// </summary>
        public bool ShouldUseFollowingIcon => IsFollowedBySelf;

        /// <summary>
        /// True when any attendee other than this one is online.
        /// </summary>
        public async Task<bool> OtherAttendeesAreOnline()
        {
            if (Attendees == null)
            {
                return false;
            }

            var attendees = await Attendees.GetAttendees();
            return attendees.Any(attendee => attendee != this && attendee.Online);
        }

        /// <summary>
        /// True when the attendee's markups were handed to someone else when their access was
        /// restricted (set from the session's restricted-user list).
        /// </summary>
        public bool TransferredMarkups { get; set; }

        public void Update(SessionAttendeeDto data)
        {
            bool wasOnline = Online;
            Data = data;
            if (wasOnline != Online)
            {
                OnPropertyChanged(nameof(Online));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The name shown for the attendee: the one they go by in this session.
        /// </summary>
        public string Name => SessionName;

        /// <summary>
        /// The attendee's cursor on the page, in PDF units, from the last position update ("x|y",
        /// e.g. "120|45"); empty while none came or the text is not of that form.
        /// </summary>
        public Point CursorPosition
        {
            get
            {
                string[] xy = string.IsNullOrEmpty(cursorPosition) ? null : cursorPosition.Split('|');
                if (xy == null || xy.Length != 2 || !int.TryParse(xy[0], out int x) || !int.TryParse(xy[1], out int y))
                {
                    return Point.Empty;
                }

                return new Point(x, y);
            }
        }

        internal void SetCursorPosition(string position)
        {
            cursorPosition = position;
        }

        /// <summary>
        /// When the current user last alerted this attendee.
        /// </summary>
        public DateTime Alerted { get; set; }
    }
}
