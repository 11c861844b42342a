/*
 * Runs as a scheduled job that archives and deletes sessions and queues notification emails about
 * upcoming archival and deletion. Execute runs archiving and then deletion unless the weekend
 * break applies, and always runs both notification passes afterwards. Each pass gets a list of
 * session IDs from StudioData, then handles each ID by reloading the session and its user through
 * DBConnector, filling a field dictionary and handing it to EmailDispatcher.QueueEmail. Each pass
 * has its own try/catch, so a failing pass is logged and the passes after it still run. The only
 * state shared between methods is the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using Mirilix.Studio.Data;
using log4net.Config;
using Mirilix.Studio.Data.DB;
using log4net;

namespace Mirilix.Studio.JobQueue
{
    public class SessionManagerScheduledOperation : IScheduledOperation
    {
        /// <summary>
        /// The logger is named after the declaring type and receives both the error entries and the
        /// archived and deleted counts.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region IScheduledOperation Members

        public SessionManagerScheduledOperation()
        {
        }

        public string Name
        {
            get { return "SessionManagerScheduledOperation"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void Execute()
        {
            // Archiving and deletion are skipped only when WeekendBreak is true and the UTC day is
            // Saturday, Sunday or Monday. With WeekendBreak true on a Monday, neither runs. With
            // WeekendBreak false, both run every day.
            bool weekendBreak = GlobalSettings.SessionManagerSettings.WeekendBreak;
            DayOfWeek dayOfWeek = DateTime.UtcNow.DayOfWeek;

            if (!weekendBreak
                || (dayOfWeek != DayOfWeek.Saturday && dayOfWeek != DayOfWeek.Sunday && dayOfWeek != DayOfWeek.Monday))
            {
                // Both calls sit under the same condition, so on a skipped day neither archiving
                // nor deletion happens.
                ArchiveSessions();
                DeleteSessions();
            }

            //...perform ALL notifications for this iteration
            Notifications_Archive();
            // The notification passes sit outside the weekend check, so they run on every
            // iteration.
            Notifications_Delete();
        }

        #region Session Archiing & Deletion Notifications

        public void Notifications_Archive()
        {
            // The try covers the whole loop. An exception from one session ends this pass for the
            // sessions left in the list, and control returns to Execute so Notifications_Delete
            // still runs.
            try
            {
                List<int> sessionIDList = GetSessionsToNotify_Archive();

                foreach (int sessionID in sessionIDList)
                {
                    Notification_Archive(sessionID);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Unhandled exception in SessionManagerScheduledOperation::Notifications_Archive.", ex);
            }
        }

        protected List<int> GetSessionsToNotify_Archive()
        {
            List<int> retList = new List<int>();

            // A new StudioData is built on each call, from the cached connection string and this
            // operation's Name.
            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            retList = data.GetSessionsToNotify_Archive();

            return retList;
        }

        /// <summary>
        /// The session is reloaded by ID, and the email is sent only if it still has Job status.
        /// The retCode and retMsg values are overwritten by each call and are not read here, so
        /// lookup failures show up only as null results.
        /// </summary>
        protected void Notification_Archive(int sessionID)
        {
            int retCode = 0;
            string retMsg = string.Empty;

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            DBConnector dbConnector = new DBConnector();

            SessionData sData = dbConnector.GetSessionByID(sessionID, out retCode, out retMsg);

            //...check if session should still be archived
            if (sData != null && sData.Status == (int)SessionStatusType.Job)
            {
                //...queue a notification email of upcoming session archival
                UserData uData = dbConnector.GetUserByID(sData.UserID, out retCode, out retMsg);

                // If the session or user is missing, nothing is queued and the archive notify flag
                // is not changed.
                if (uData != null)
                {
                    string email = uData.Email;

                    Dictionary<string, string> fieldValues = new Dictionary<string, string>();
                    fieldValues["email"] = email;

                    // The token carries the user's ID and email with the ChangeNotifications
                    // action and expires one day after creation in UTC. For example, a run at
                    // 09:00 UTC gives a token that expires at 09:00 UTC the next day.
                    Token<EmailTokenContent> token = new Token<EmailTokenContent>(new EmailTokenContent()
                    {
                        Action = EmailAction.ChangeNotifications,
                        Email = uData.Email,
                        Expires = DateTime.UtcNow + TimeSpan.FromDays(1),
                        UserID = uData.UserID
                    });

                    fieldValues["emailToken"] = token.Serialize();
                    fieldValues["sname"] = sData.Name;
                    fieldValues["sguid"] = sData.PublicID;

                    // The days field is the configured count as a decimal string, so a setting of
                    // 7 becomes "7".
                    int archivingNotificationDays = GlobalSettings.SessionManagerSettings.ArchivingNotificationDays;
                    fieldValues["days"] = archivingNotificationDays.ToString();

                    // The email is queued before the notify flag is set to 1, so an exception
                    // while queuing leaves the flag unchanged and the session unmarked.
                    EmailDispatcher.QueueEmail("SessionArchivalNotification", email, sData.SessionID, sData.UserID, fieldValues);

                    //...change notification status
                    dbConnector.UpdateSessionNotifyArchive(sData, 1, out retCode, out retMsg);
                }
            }
        }

        /// <summary>
        /// This pass mirrors Notifications_Archive but targets sessions with Project status and
        /// uses the deletion template and setting.
        /// </summary>
        public void Notifications_Delete()
        {
            try
            {
                List<int> sessionIDList = GetSessionsToNotify_Delete();

                foreach (int sessionID in sessionIDList)
                {
                    Notification_Delete(sessionID);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Unhandled exception in SessionManagerScheduledOperation::Notifications_Delete.", ex);
            }

        }

        protected List<int> GetSessionsToNotify_Delete()
        {
            List<int> retList = new List<int>();

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            retList = data.GetSessionsToNotify_Delete();

            return retList;
        }

        /// <summary>
        /// Unlike its archive counterpart this method is public, but it follows the same steps:
        /// reload, check status, look up the user, queue the email, then set the delete notify flag
        /// to 1.
        /// </summary>
        public void Notification_Delete(int sessionID)
        {
            int retCode = 0;
            string retMsg = string.Empty;

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            DBConnector dbConnector = new DBConnector();

            SessionData sData = dbConnector.GetSessionByID(sessionID, out retCode, out retMsg);

            //...check that session should still be deleted
            if (sData != null && sData.Status == (int)SessionStatusType.Project)
            {
                //...queue a notification email of upcoming session deletion
                UserData uData = dbConnector.GetUserByID(sData.UserID, out retCode, out retMsg);

                if (uData != null)
                {
                    string email = uData.Email;

                    Dictionary<string, string> fieldValues = new Dictionary<string, string>();
                    fieldValues["email"] = email;

                    Token<EmailTokenContent> token = new Token<EmailTokenContent>(new EmailTokenContent()
                    {
                        Action = EmailAction.ChangeNotifications,
                        Email = uData.Email,
                        Expires = DateTime.UtcNow + TimeSpan.FromDays(1),
                        UserID = uData.UserID

                    });
                    fieldValues["emailToken"] = token.Serialize();
                    fieldValues["sname"] = sData.Name;
                    fieldValues["sguid"] = sData.PublicID;

                    // The number of days comes from DeletingNotificationDays, not from the
                    // archiving setting used by the archive notification.
                    int deletingNotificationDays = GlobalSettings.SessionManagerSettings.DeletingNotificationDays;
                    fieldValues["days"] = deletingNotificationDays.ToString();

                    EmailDispatcher.QueueEmail("SessionDeletionNotification", email, sData.SessionID, sData.UserID, fieldValues);

                    //...change notification status
                    dbConnector.UpdateSessionNotifyDelete(sData, 1, out retCode, out retMsg);
                }
            }
        }
        #endregion

        #region Session Archiving
        /// <summary>
        /// The logged count is the number of IDs returned by the query, whatever each
        /// ArchiveSession call reports. An exception skips the count log and writes only the error
        /// entry.
        /// </summary>
        public void ArchiveSessions()
        {
            try
            {
                List<int> sessionIDList = GetSessionsToArchive();

                foreach (int sessionID in sessionIDList)
                {
                    ArchiveSession(sessionID);
                }

                _log.InfoFormat(Resources.MsgSessionsArchived, sessionIDList.Count);
            }
            catch (Exception ex)
            {
                _log.Error(Resources.MsgErrorArchivingSessions, ex);
            }
        }

        protected List<int> GetSessionsToArchive()
        {
            List<int> retList = new List<int>();

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            retList = data.GetSessionsToArchive();

            return retList;
        }

        /// <summary>
        /// The session is archived first and then reloaded, so the Project status check applies to
        /// the session's state after archiving. The email goes out only when the reloaded session
        /// has that status and its user is found.
        /// </summary>
        protected void ArchiveSession(int meetingID)
        {
            int retCode = 0;
            string retMsg = string.Empty;

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            DBConnector dbConnector = new DBConnector();

            data.ArchiveSession(meetingID, out retCode, out retMsg);
            SessionData sData = dbConnector.GetSessionByID(meetingID, out retCode, out retMsg);

            if (sData != null && sData.Status == (int)SessionStatusType.Project)
            {
                //...queue a notification email of upcoming session deletion
                UserData uData = dbConnector.GetUserByID(sData.UserID, out retCode, out retMsg);

                if (uData != null)
                {
                    string email = uData.Email;

                    Dictionary<string, string> fieldValues = new Dictionary<string, string>();
                    fieldValues["email"] = email;

                    Token<EmailTokenContent> token = new Token<EmailTokenContent>(new EmailTokenContent()
                    {
                        Action = EmailAction.ChangeNotifications,
                        Email = uData.Email,
                        Expires = DateTime.UtcNow + TimeSpan.FromDays(1),
                        UserID = uData.UserID

                    });

                    fieldValues["emailToken"] = token.Serialize();
                    fieldValues["sname"] = sData.Name;
                    fieldValues["sguid"] = sData.PublicID;
                    // Here days is filled from DeleteSessionAfterDays rather than from a
                    // notification-day setting, and no notify flag is updated afterwards.
                    fieldValues["days"] = GlobalSettings.SessionManagerSettings.DeleteSessionAfterDays.ToString();

                    EmailDispatcher.QueueEmail("SessionArchived", email, sData.SessionID, sData.UserID, fieldValues);
                }
            }

        }
        #endregion

        #region Session Deletion
        public void DeleteSessions()
        {
            try
            {
                List<int> sessionIDList = GetSessionsToDelete();

                foreach (int sessionID in sessionIDList)
                {
                    DeleteSession(sessionID);
                }

                _log.InfoFormat(Resources.MsgSessionsDeleted, sessionIDList.Count);
            }
            catch (Exception ex)
            {
                _log.Error(Resources.MsgErrorDeletingSessions, ex);
            }
        }

        protected List<int> GetSessionsToDelete()
        {
            List<int> retList = new List<int>();

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            retList = data.GetSessionsToDelete();

            return retList;
        }

        /// <summary>
        /// The session is loaded before it is deleted, so its name, public ID and user ID are still
        /// available for the email afterwards. The status check therefore applies to this
        /// pre-deletion copy.
        /// </summary>
        protected void DeleteSession(int meetingID)
        {
            int retCode = 0;
            string retMsg = string.Empty;

            StudioData data = new StudioData(Settings.GetFromCache().ConnectionString, this.Name);
            DBConnector dbConnector = new DBConnector();

            SessionData sData = dbConnector.GetSessionByID(meetingID, out retCode, out retMsg);
            data.DeleteSession(meetingID, out retCode, out retMsg);

            if (sData != null && sData.Status == (int)SessionStatusType.Project)
            {
                //...queue a notification email of session deletion
                UserData uData = dbConnector.GetUserByID(sData.UserID, out retCode, out retMsg);

                if (uData != null)
                {
                    string email = uData.Email;

                    // Only the session name and public ID are sent; this template receives no
                    // email or token fields, unlike the others.
                    Dictionary<string, string> fieldValues = new Dictionary<string, string>();

                    fieldValues["sname"] = sData.Name;
                    fieldValues["sguid"] = sData.PublicID;

                    EmailDispatcher.QueueEmail("SessionDeleted", email, sData.SessionID, sData.UserID, fieldValues);
                }
            }
        }
        #endregion
        #endregion
    }
}
