/*
 * Holds one attendee's record as plain fields, each read and written through a property with no
 * checks, so any value, null included, can be stored; the fields are protected so derived classes
 * can use them directly.
 */
using System;
namespace Mirilix.Studio.Data
{
    public class AttendeeData
    {
        protected int attendeeID;
        protected int userID;
        protected int sessionID;
        /// <summary>
        /// Strings start empty rather than null, so an unset Name or StatusMessage reads as empty
        /// text.
        /// </summary>
        protected string name = string.Empty;
        protected int status;
        /// <summary>
        /// Stays DateTime.MinValue until a value is assigned.
        /// </summary>
        protected DateTime lastConnected;
        protected string statusMessage = string.Empty;

        public int AttendeeID
        {
            get { return attendeeID; }
            set { attendeeID = value; }
        }

        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public int SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTime LastConnected
        {
            get { return lastConnected; }
            set { lastConnected = value; }
        }

        /// <summary>
        /// A mesage from the attendee about their status (ex: Away from keyboard).
        /// </summary>
        public string StatusMessage
        {
            get { return statusMessage; }
            set { statusMessage = value; }
        }
    }
}
