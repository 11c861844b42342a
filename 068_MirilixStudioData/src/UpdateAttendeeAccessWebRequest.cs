/*
 * Carries the input for changing one attendee's access to a session: the caller's token, the
 * session's public ID, the attendee named by email or by user ID, and the status to apply.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class UpdateAttendeeAccessWebRequest
    {
        private string _userToken;
        private string _publicSessionId;
        private string _attendeeEmail;
        private int? _attendeeUserId;
        private RestrictedUserStatus _attendeeAccess;

        public string UserToken
        {
            get
            {
                return _userToken;
            }
            set
            {
                _userToken = value;
            }
        }

        public string PublicSessionID
        {
            get
            {
                return _publicSessionId;
            }
            set
            {
                _publicSessionId = value;
            }
        }

        /// <summary>
        /// When non-empty, this wins over AttendeeUserID, and it is trimmed before use.
        /// </summary>
        public string AttendeeEmail
        {
            get
            {
                return _attendeeEmail;
            }
            set
            {
                _attendeeEmail = value;
            }
        }

        /// <summary>
        /// Nullable so the request can name an attendee by email alone; it is read only when the
        /// email is null or empty.
        /// </summary>
        public int? AttendeeUserID
        {
            get
            {
                return _attendeeUserId;
            }
            set
            {
                _attendeeUserId = value;
            }
        }

        public RestrictedUserStatus AttendeeAccess
        {
            get
            {
                return _attendeeAccess;
            }
            set
            {
                _attendeeAccess = value;
            }
        }
    }
}
