using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Demeanor;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Session expiry and renewal helpers. They change tracked entities but never save; the
    /// caller's DbContext must commit them.
    /// </summary>
    public static class SessionExpirationUtilities
    {
        /// <summary>
        /// Expires the Session and Writes a chat message of session ending
        ///
        /// Note: DbContext must be created by CALLER
        /// - Session is from the database source.
        /// </summary>
        public static void ExpireSession(StudioDbContext dbContext, Session session)
        {
            User user = session.Owner;
            var chatMessage = new ChatWebRequest
            {
                ChatMessage = "Session has expired.",
                ChatType = ChatTypeEnum.System
            };


            //Set Expired
            session.Expired = true;

            //Write Chat Message
            StudioOperationChatWeb.ChatWorker(user, session, chatMessage, dbContext);

            // Register Event
            RealtimeEventForwarder.FireEvent("Session", SessionHistoryDict(session));
        }
        /// <summary>
        /// Renews the Session and Writes a chat message of session Renewing
        ///
        /// Note: DbContext must be created by CALLER
        /// - Session is from the database source.
        /// </summary>
        public static void RenewSession(StudioDbContext DbContext, Session session)
        {
            var chatMessage = new ChatWebRequest
            {
                ChatMessage = "Session has been extended by an administrator.",
                ChatType = ChatTypeEnum.System
            };

            var user = session.Owner;

            // Set Status
            session.Expired = false;
            // Clearing all three flags lets SessionShouldSendExpirationEmail send the full
            // reminder series again for the new end date.
            session.FirstReminder = false;
            session.SecondReminder = false;
            session.LastReminder = false;

            StudioOperationChatWeb.ChatWorker(user, session, chatMessage, DbContext);

            // Register Event
            RealtimeEventForwarder.FireEvent("Session", SessionHistoryDict(session));

            QueueEmail(session, ExpirationEmailType.Renewed);
        }

        /// <summary>
        /// Utility Function to convert session to a history dictionary
        /// </summary>
        private static Dictionary<string, string> SessionHistoryDict(Session session)
        {
            Dictionary<string, string> history = new Dictionary<string, string>();
            history["PublicID"] = session.PublicID;
            history["Name"] = session.Name;
            history["Permission"] = session.Permission.ToString();
            // Type is sent as a boolean string that is "True" only when Type is 1.
            history["Type"] = (session.Type == 1).ToString();
            history["Version"] = session.Version.ToString();
            history["ContentHost"] = session.ContentHost;

            CCommands.SetDate(history, "Created", session.Created);
            if (session.SessionEndDate != null)
            {
                CCommands.SetDate(history, "SessionEndDate", (DateTime)session.SessionEndDate);
            }
            history["Expired"] = session.Expired ? "True" : "False";
            return history;
        }

        /// <summary>
        /// Works out the reminder stage from time left and sets that stage's flag as a side effect,
        /// so each stage sends at most once once the caller saves. With settings of 24h, 1h and
        /// 10m, 5h left sends the first reminder. A null SessionEndDate throws here.
        /// </summary>
        public static bool SessionShouldSendExpirationEmail(Session session)
        {
            bool shouldSend = false;
            // The Emailer Thread has to make sure this Session has End Date...
            TimeSpan timeRemaining = ((DateTime)session.SessionEndDate) - (DateTime.UtcNow);
            if (
               SecondReminder <= timeRemaining &&
               timeRemaining <= FirstReminder &&
               !session.FirstReminder
               )
            {
                shouldSend = true;
                session.FirstReminder = true;
            }
            else if (
               LastReminder <= timeRemaining &&
               timeRemaining <= SecondReminder &&
               !session.SecondReminder
               )
            {
                shouldSend = true;
                session.SecondReminder = true;
            }
            else if (
               TimeSpan.Zero < timeRemaining && // Zero is excluded because if you don't logout... other sessionMonitor worker takes care of the situation.
               timeRemaining <= LastReminder &&
               !session.LastReminder
               )
            {
                shouldSend = true;
                session.LastReminder = true;
            }
            return shouldSend;
        }


        /// <summary>
        /// Logic necessary to expire sessions
        /// </summary>
        public static bool SessionShouldExpire(Session session)
        {
            if (!session.Expired) // Not Expired
            {
                if (session.SessionEndDate != null) // Contains EndDate
                {
                    // The end moment itself counts as expired.
                    return DateTime.UtcNow >= (DateTime)session.SessionEndDate; // Now is greater than endDate;
                }
            }
            return false;
        }

        /// <summary>
        /// Logic necessary to renew sessions
        /// </summary>
        public static bool SessionShouldRenew(Session session)
        {

            if (session.Expired)   // Has Been Expired
            {
                if (session.SessionEndDate != null)   // Contains EndDate
                {
                    return DateTime.UtcNow < (DateTime)session.SessionEndDate; // Now is less than endDate;
                }
                // else
                return true; // There's no end Date           
            }
            return false;
        }

        /// <summary>
        /// Queues the expiration email of the given type to every attendee of the session.
        /// </summary>
        public static void QueueEmail(Session session, ExpirationEmailType emailType)
        {
           // Checked first so the attendee list is not loaded when email is turned off.
           if (!EmailSettingsConfigured)
           {
              // nothing to do, don't do the query if we don't need to
              return;
           }

            String publicID = session.PublicID;

           string expirationDateFormatted;
            if (null != session.SessionEndDate)
            {
               DateTime expirationDate = (DateTime)session.SessionEndDate;
               expirationDateFormatted = expirationDate.ToString(StringEncryptor.EXPIRATION_DATE_FORMAT_STRING);
            }
            else
            {
               expirationDateFormatted = StringEncryptor.EMPTY;
            }
            
            string timeRemainingFormatted;
            if (null != session.SessionEndDate)
            {
               // Measured against the current time, so the text shows the time left when the email
               // is queued, not when it is sent.
               var timeRemaining = ((DateTime)session.SessionEndDate) - (DateTime.UtcNow);
               timeRemainingFormatted = SessionExpirationUtilities.FormatTimeSpan(timeRemaining);
            }
            else
            {
               timeRemainingFormatted = StringEncryptor.EMPTY;
            }


            string sessionName = session.Name;

            // Attendees
            foreach (Attendee attendee in session.Attendees)
            {
               User user = attendee.User;
               switch (emailType)
               {
                  case ExpirationEmailType.Reminder:
                     // Only reminder emails carry the time-remaining parameter.
                     var reminderParameters = new Dictionary<string, string> { { StringEncryptor.EXPIRATION_DATE_KEY, expirationDateFormatted }, { StringEncryptor.SESSION_NAME_KEY, sessionName }, { StringEncryptor.DIRECT_LINK_KEY, publicID }, { StringEncryptor.TIME_REMAINING_KEY, timeRemainingFormatted.ToString() } };
                     EmailDispatcher.QueueEmail(StringEncryptor.SESSION_EXPIRATION_REMINDER_KEY, user.Email, session.SessionID, user.UserID, reminderParameters);
                     break;
                  case ExpirationEmailType.Ended:
                     var emailExpirationParameters = new Dictionary<string, string> { { StringEncryptor.EXPIRATION_DATE_KEY, expirationDateFormatted }, { StringEncryptor.SESSION_NAME_KEY, sessionName }, { StringEncryptor.DIRECT_LINK_KEY, publicID } };
                     EmailDispatcher.QueueEmail(StringEncryptor.ENDED_SESSION_EXPIRATION_KEY, user.Email, session.SessionID, user.UserID, emailExpirationParameters);
                     break;
                  case ExpirationEmailType.Renewed:
                     var emailRenewedParameters = new Dictionary<string, string> { { StringEncryptor.EXPIRATION_DATE_KEY, expirationDateFormatted }, { StringEncryptor.SESSION_NAME_KEY, sessionName }, { StringEncryptor.DIRECT_LINK_KEY, publicID } };
                     EmailDispatcher.QueueEmail(StringEncryptor.SESSION_EXPIRATION_RENEWED_KEY, user.Email, session.SessionID, user.UserID, emailRenewedParameters);
                     break;
               }
            }
        }

      /// <summary>
      /// Uses only the largest nonzero unit and never pluralizes: 2 days 5 hours gives "2 day".
      /// Less than a minute, or a negative span, gives an empty string.
      /// </summary>
      public static string FormatTimeSpan(TimeSpan timeRemaining)
        {
            StringBuilder timeRemainingSB = new StringBuilder();

            if (timeRemaining.Days > 0)
            {
                timeRemainingSB.Append(timeRemaining.Days);
                timeRemainingSB.Append(" day");
            }
            else if (timeRemaining.Hours > 0)
            {
                timeRemainingSB.Append(timeRemaining.Hours);
                timeRemainingSB.Append(" hour");
            }
            else if (timeRemaining.Minutes > 0)
            {
                timeRemainingSB.Append(timeRemaining.Minutes);
                timeRemainingSB.Append(" minute");
            }
            return timeRemainingSB.ToString();
        }

        /// <summary>
        /// Whether a reminder may still be sent for the given time remaining.
        /// </summary>
        public static bool CanSendReminder(Session session, TimeSpan timeRemaining)
        {
            bool shouldSend = false;
            if (
               SecondReminder <= timeRemaining &&
               timeRemaining <= FirstReminder &&
               session.ExpirationReminderCount < 1
               )
            {
                shouldSend = true;
            }
            else if (
               LastReminder <= timeRemaining &&
               timeRemaining <= SecondReminder &&
               session.ExpirationReminderCount < 2
               )
            {
                shouldSend = true;
            }
            else if (
               TimeSpan.Zero < timeRemaining && // Zero is excluded because if you don't logout... other sessionMonitor worker takes care of the situation.
               session.ExpirationReminderCount < 3
               )
            {
                shouldSend = true;
            }

            return shouldSend;
        }

        // Session Expiration Configuration
        public static TimeSpan FirstReminder
        {
            get { return GlobalSettings.SessionExpirationSettings.FirstReminder; }
        }

        public static TimeSpan SecondReminder
        {
            get { return GlobalSettings.SessionExpirationSettings.SecondReminder; }
        }

        public static TimeSpan LastReminder
        {
            get { return GlobalSettings.SessionExpirationSettings.LastReminder; }
        }

        public static bool EmailSettingsConfigured
        {
            get
            {
                return GlobalSettings.EmailerSettings.Enabled;
            }
        }
    }
}
