/*
 * Plain data holder carrying a user email, a public session identifier, an attendee status message
 * and a chat message, all settable strings with no validation.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class SetAttendeeStatusMessageRequest
    {
        public string UserEmail
        {
            get;
            set;
        }

        public string PublicSessionID
        {
            get;
            set;
        }

        public string AttendeeStatusMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Separate from the status text, so either may be left null.
        /// </summary>
        public string ChatMessage
        {
            get;
            set;
        }
    }
}
