using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// One attendee of a joined session, as the server lists them.
    /// </summary>
    public class StudioSessionAttendee
    {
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
        }

        public StudioSessionAttendee(SessionAttendeeDto data)
        {
            Data = data;
        }

        public SessionAttendeeDto Data { get; private set; }

        public int UserID => Data.UserID;

        public string Email => Data.Email;

        /// <summary>
        /// The name the attendee goes by in this session.
        /// </summary>
        public string SessionName => Data.SessionName;

        public bool Host => Data.Host == 1;

        public bool Self => Data.Self == 1;

        public string StatusMessage => Data.StatusMessage;

        /// <summary>
        /// True when the attendee's markups were handed to someone else when their access was
        /// restricted (set from the session's restricted-user list).
        /// </summary>
        public bool TransferredMarkups { get; set; }

        public void Update(SessionAttendeeDto data)
        {
            Data = data;
        }
    }
}
