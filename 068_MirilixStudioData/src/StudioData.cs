/*
 * Gives callers data-access operations for email templates, user accounts and session archiving or
 * deletion, backed by one DBConnector per instance. Failures are reported through errorCode and
 * errorMessage out parameters, which the connector or operation calls fill in, rather than through
 * exceptions. The constructors parse the user agent into a version before any other call.
 * GetSessions builds the candidate lists for archiving and deletion. It merges a global list,
 * driven by a configured day count, with per-user lists driven by each user's own day count.
 * Localised error text comes from ErrorManager, and the caller's fallback text is kept when none
 * is found.
 */
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.DB;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Mirilix.Core.Utilities.Collaboration;
using System.Globalization;
using System.ServiceProcess;
using Mirilix.Utilities;
using Demeanor;


namespace Mirilix.Studio.Data
{
    public class StudioData
    {
        /// <summary>
        /// Set by the two-argument constructor, or else created lazily by GetDBConnector, and then
        /// shared by every call made on this instance.
        /// </summary>
        protected DBConnector dbConnector;

        private StudioServerVersions UserAgent { get; set; }

        #region Constructors

        /// <summary>
        /// The single-argument constructor leaves the connector null, so the first data call
        /// creates a default DBConnector here.
        /// </summary>
        protected DBConnector GetDBConnector()
        {
            if (this.dbConnector == null)
            {
                this.dbConnector = new DBConnector();
            }
            return this.dbConnector;
        }


        public StudioData(string userAgent)
        {
            // A null user agent is replaced with UNKNOWN_USER_AGENT here, but the two-argument
            // constructor passes its agent through unchanged.
            this.SetAgentUpdated(userAgent ?? StringEncryptor.UNKNOWN_USER_AGENT);
            return;
        }

        public StudioData(string pConnectionString, string userAgent)
        {
            this.dbConnector = new DBConnector(pConnectionString);
            this.SetAgentUpdated(userAgent);
        }

        private void SetAgentUpdated(string agent)
        {
            // Because version is passed as an out argument, ParseVersionFromUserAgent must assign
            // it before it returns, so the stored value is whatever that method sets.
            Mirilix.Core.Utilities.Collaboration.StudioServerVersions version = StudioServerVersions.Version1_0;
            StudioUtilities.ParseVersionFromUserAgent(agent, out version);
            this.UserAgent = version;
        }
        #endregion

        #region Email Templates
        public EmailTemplateData CreateEmailTemplate(string name, string text, string subject, int contentType, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            EmailTemplateData emailTemplateData = null;
            DBConnector dbConnector = GetDBConnector();
            // The id returned by the insert is the key used to read the new row back.
            int id = -1;

            // Create the entry
            id = dbConnector.InsertEmailTemplate(name, text, subject, contentType, out errorCode, out errorMessage);
            // When the insert fails, the method returns null without a read-back, and the insert's
            // error code and message reach the caller.
            if (errorCode != (int)SessionReturnCodes.Success)
            {
                return null;
            }

            // Get the entry
            emailTemplateData = dbConnector.GetEmailTemplateByID(id, out errorCode, out errorMessage);

            // errorCode and errorMessage now hold the outcome of the lookup, which replaced the
            // outcome of the insert.
            return emailTemplateData;
        }
        public EmailTemplateData GetEmailTemplateByID(int emailTemplateID, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            EmailTemplateData emailTemplateData = null;
            DBConnector dbConnector = GetDBConnector();

            emailTemplateData = dbConnector.GetEmailTemplateByID(emailTemplateID, out errorCode, out errorMessage);

            return emailTemplateData;
        }
        public void UpdateEmailTemplate(EmailTemplateData emailTemplate, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            DBConnector dbConnector = GetDBConnector();

            dbConnector.UpdateEmailTemplate(emailTemplate, out errorCode, out errorMessage);

            return;
        }
        #endregion
        #region Accounts

        /// <summary>
        /// An account is recovered only if it exists and its UserStatus is 2. The two refusals are
        /// reported in different languages: the current culture's when the user is missing, and the
        /// user's own Language when the user is found.
        /// </summary>
        public void RecoverAccount(string email, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            UserData user = null;

            user = this.GetUserByEmail(email, out errorCode, out errorMessage);
            if (user == null)
            {
                errorCode = (int)UserReturnCodes.AccountDoesNotExist;
                errorMessage = "The account %s does not exist.";

                string language = GetLanguageFromCurrentCluture();
                // GetErrorMessage keeps the English text above if ErrorManager has no message for
                // this code and language.
                errorMessage = this.GetErrorMessage(errorCode, errorMessage, language);

                return;
            }

            // only a disabled account can be recovered
            if (user.UserStatus != 2)
            {
                errorCode = (int)UserReturnCodes.AccountIsNotDisabled;
                errorMessage = "The account %s is not disabled.  The user should just reset their password.";

                errorMessage = this.GetErrorMessage(errorCode, errorMessage, user.Language);
                return;
            }

            // Clearing the status and marking the email as validated only changes the object in
            // memory; UpdateUser writes it, and its error code becomes the method's result.
            user.EmailValidated = 1;
            user.UserStatus = 0;

            this.UpdateUser(user, out errorCode, out errorMessage);

            return;
        }
        public void AddUserRole(string email, string roleName)
        {
            DBConnector dbConnector = GetDBConnector();
            dbConnector.AddUserRole(email, roleName);

            return;
        }

        /// <summary>
        /// Account creation is delegated to StudioOperationCreateAccount. A non-zero showEmail
        /// becomes true, and UNKNOWN_USER_AGENT is sent instead of this instance's parsed agent.
        /// </summary>
        public void CreateUser(string email, string password, string defaultName, int showEmail, string language, out int errorCode, out string errorMessage)
        {
            errorMessage = string.Empty;

            var param = new StudioOperationParams<CreateAccountRequest>
            {
                Request = new CreateAccountRequest
                {
                    Email = email,
                    Password = password,
                    DefaultName = defaultName,
                    ShowEmail = showEmail != 0,
                    Language = language,
                },
                UserAgent = StringEncryptor.UNKNOWN_USER_AGENT,
            };

            StudioUtilities.ExecuteOperationWithParams<StudioOperationCreateAccount, StudioOperationParams<CreateAccountRequest>>(param, out errorCode);


            if (errorCode != (int)UserReturnCodes.Success)
            {
                // The lookup uses StudioUtilities.GetErrorMessage with an empty fallback, so the
                // message stays empty when no localised text exists.
                errorMessage = StudioUtilities.GetErrorMessage(errorCode, errorMessage, GetLanguageFromCurrentCluture());
            }

        }

        /// <summary>
        /// The user and both error outputs come straight from the connector, with no translation.
        /// </summary>
        public UserData GetUserByEmail(string email, out int errorCode, out string errorMessage)
        {
            UserData user = null;
            errorMessage = string.Empty;
            DBConnector dbConnector = GetDBConnector();
            user = dbConnector.GetUserByEmail(email, out errorCode, out errorMessage);
            return user;
        }

        public void UpdateUser(UserData user, out int errorCode, out string errorMessage)
        {
            DBConnector dbConnector = GetDBConnector();
            dbConnector.UpdateUser(user, out errorCode, out errorMessage);
            return;
        }

        #endregion Accounts

        #region Session Archiving / Deletion

        /// <summary>
        /// These four wrappers differ only in the GetSessionsType value they pass to GetSessions.
        /// </summary>
        public List<int> GetSessionsToNotify_Archive()
        {
            return GetSessions((int)GetSessionsType.NOTIFY_ARCHIVE);
        }

        public List<int> GetSessionsToArchive()
        {
            return GetSessions((int)GetSessionsType.ARCHIVE);
        }

        public List<int> GetSessionsToNotify_Delete()
        {
            return GetSessions((int)GetSessionsType.NOTIFY_DELETE);
        }

        public List<int> GetSessionsToDelete()
        {
            return GetSessions((int)GetSessionsType.DELETE);
        }

        /// <summary>
        /// The connector's lists are flat: each session takes two entries, a session ID followed by
        /// its owner's user ID. Global results use -1 as the user argument. Each user with a custom
        /// setting then has their pairs replaced by the pairs from their own query.
        /// </summary>
        public List<int> GetSessions(int type)
        {
            List<int> SessionIDs = new List<int>();
            DBConnector dbConnector = GetDBConnector();
            int errorCode = 0;
            string errorMessage = string.Empty;

            int deleteSessionDays = 0;
            // Archive types read ArchiveSessionAfterDays, and both delete types read
            // DeleteSessionAfterDays.
            if (type == (int)GetSessionsType.NOTIFY_ARCHIVE || type == (int)GetSessionsType.ARCHIVE)
            {
                deleteSessionDays = GlobalSettings.SessionManagerSettings.ArchiveSessionAfterDays;
            }
            else
            {
                deleteSessionDays = GlobalSettings.SessionManagerSettings.DeleteSessionAfterDays;
            }

            // A configured value of 0 or less is replaced with 7 days.
            if (deleteSessionDays < 1)
            {
                deleteSessionDays = 7;
            }

            // An unknown type matches no case, so the global list stays empty, but the per-user
            // pass still runs.
            switch (type)
            {
                case (int)GetSessionsType.NOTIFY_ARCHIVE:
                    SessionIDs = dbConnector.GetSessionsToNotify_Archive(-1, deleteSessionDays);
                    break;
                case (int)GetSessionsType.ARCHIVE:
                    SessionIDs = dbConnector.GetSessionsToArchive(-1, deleteSessionDays);
                    break;
                case (int)GetSessionsType.NOTIFY_DELETE:
                    SessionIDs = dbConnector.GetSessionsToNotify_Delete(-1, deleteSessionDays);
                    break;
                case (int)GetSessionsType.DELETE:
                    SessionIDs = dbConnector.GetSessionsToDelete(-1, deleteSessionDays);
                    break;
            }

            // This is the length of the flat list, which is twice the number of sessions.
            int customSessionCount = SessionIDs.Count;

            List<int> userIDs = new List<int>();

            // set up custom session records
            if (type == (int)GetSessionsType.NOTIFY_ARCHIVE || type == (int)GetSessionsType.ARCHIVE)
            {
                userIDs = dbConnector.GetUsersCustomArchiveConfiguration(out errorCode, out errorMessage);
            }
            else
            {
                userIDs = dbConnector.GetUsersCustomDeleteConfiguration(out errorCode, out errorMessage);
            }

            // Get the custom data entries for each user
            int userCount = userIDs.Count;
            for (int n = 0; n < userCount; n++)
            {
                int userID = userIDs[n];

                string customSessionDeleteValue = string.Empty;

                if (type == (int)GetSessionsType.NOTIFY_ARCHIVE || type == (int)GetSessionsType.ARCHIVE)
                {
                    customSessionDeleteValue = dbConnector.GetUserCustomArchiveValue(userID, out errorCode, out errorMessage);
                }
                else
                {
                    customSessionDeleteValue = dbConnector.GetUserCustomDeleteValue(userID, out errorCode, out errorMessage);
                }

                int daysUntilDelete = 0;

                // Attempt to convert the custom data value to an integer
                try
                {
                    // A non-numeric or empty value throws FormatException and is swallowed, so
                    // daysUntilDelete stays 0. A value of 0 or less skips the user, and their
                    // pairs from the global list are kept.
                    daysUntilDelete = Convert.ToInt32(customSessionDeleteValue);
                }
                catch (Exception)
                {
                }

                if (daysUntilDelete > 0)
                {
                    List<int> customSessionIDs = new List<int>();

                    switch (type)
                    {
                        case (int)GetSessionsType.NOTIFY_ARCHIVE:
                            customSessionIDs = dbConnector.GetSessionsToNotify_Archive(userID, daysUntilDelete);
                            break;
                        case (int)GetSessionsType.ARCHIVE:
                            customSessionIDs = dbConnector.GetSessionsToArchive(userID, daysUntilDelete);
                            break;
                        case (int)GetSessionsType.NOTIFY_DELETE:
                            customSessionIDs = dbConnector.GetSessionsToNotify_Delete(userID, daysUntilDelete);
                            break;
                        case (int)GetSessionsType.DELETE:
                            customSessionIDs = dbConnector.GetSessionsToDelete(userID, daysUntilDelete);
                            break;
                    }


                    int customTypeSessionCount = customSessionIDs.Count;

                    // Loop the current list of record IDs
                    // Records of other users are kept; the user's records are kept only if the user's list has them
                    List<int> tempSessionIds = new List<int>();
                    // For example, with a global list of [10,5, 11,6] and user 5's list of [12,5],
                    // pair 10,5 is dropped because 10 is not in the user's list, and pair 11,6 is
                    // copied.
                    for (int j = 0; j < customSessionCount; j += 2)
                    {
                        if (SessionIDs[j + 1] != userID)   // spot 1 is belongs to user id
                        {
                            tempSessionIds.Add(SessionIDs[j]);
                            tempSessionIds.Add(SessionIDs[j + 1]);
                        }
                        else
                        {
                            // A matching pair is added once for each matching entry in the user's
                            // list, so a duplicate there produces a duplicate here.
                            for (int k = 0; k < customTypeSessionCount; k += 2)
                            {
                                if (SessionIDs[j] == customSessionIDs[k])   // spot 0 is session id
                                {
                                    tempSessionIds.Add(customSessionIDs[k]);
                                    tempSessionIds.Add(customSessionIDs[k + 1]);
                                }
                            }
                        }
                    }

                    // Loop the user's list of record IDs
                    // If the record not does not exist in the global list, add it
                    for (int j = 0; j < customTypeSessionCount; j += 2)
                    {
                        bool exists = false;
                        for (int k = 0; k < customSessionCount; k += 2)
                        {
                            if (SessionIDs[k] == customSessionIDs[j])   // spot 0 is session id
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            tempSessionIds.Add(customSessionIDs[j]);
                            tempSessionIds.Add(customSessionIDs[j + 1]);
                        }
                    }
                    // The merged list becomes the input for the next user, so each user's pass
                    // only replaces that user's own pairs.
                    SessionIDs = tempSessionIds;
                    customSessionCount = SessionIDs.Count;
                }
            }

            // Session IDs are an array of SessionID (1st value) and UserID (2nd value).
            // Only the session ids are returned.

            customSessionCount = SessionIDs.Count;
            List<int> sessionList = new List<int>();

            // Get the single id
            for (int i = 0; i < customSessionCount; i += 2)
            {
                // Only the even positions are taken; for the example above, the result is sessions
                // 11 and 12.
                sessionList.Add(SessionIDs[i]);
            }
            return sessionList;
        }

        /// <summary>
        /// If no session is found, the method returns with the lookup's error outputs. Otherwise
        /// the status change is written by UpdateSession, whose outputs replace them.
        /// </summary>
        public void ArchiveSession(int sessionID, out int errorCode, out string errorMessage)
        {
            DBConnector dbConnector = GetDBConnector();

            // Get the session
            SessionData session = dbConnector.GetSessionByID(sessionID, out errorCode, out errorMessage);
            if (session == null)
            {
                return;
            }

            // Set it to archive
            session.Status = (int)SessionStatus.Archived;

            // Update it
            dbConnector.UpdateSession(session, out errorCode, out errorMessage);

            return;
        }

        /// <summary>
        /// The integer ID is used only to load the session; the delete itself is keyed on the
        /// session's PublicID.
        /// </summary>
        public void DeleteSession(int sessionID, out int errorCode, out string errorMessage)
        {
            DBConnector dbConnector = GetDBConnector();

            // Get the session
            SessionData session = dbConnector.GetSessionByID(sessionID, out errorCode, out errorMessage);
            if (session == null)
            {
                return;
            }

            // Set it to archive
            session.Status = (int)SessionStatus.Archived;

            // Update it
            dbConnector.DeleteSession(session.PublicID, out errorCode, out errorMessage);

            return;
        }

        #endregion Session Archiving / Deletion

        #region Language

        /// <summary>
        /// Takes the first two letters of the culture name and upper-cases them, so "en-US" gives
        /// "EN". A culture whose name is shorter than two characters, such as the invariant
        /// culture, makes Substring throw.
        /// </summary>
        protected string GetLanguageFromCurrentCluture()
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            string language = cultureInfo.Name.Substring(0, 2);
            language = language.ToUpper();
            return language;
        }

        public string GetErrorMessage(int errorCode, string errorMessage, string language)
        {
            // A new ErrorManager is created on each call. The passed-in message is returned
            // unchanged when the lookup gives null or empty text.
            ErrorManager em = new ErrorManager();
            string errMsgRetrieved = em.GetErrorMessage(errorCode, language);
            if (!string.IsNullOrEmpty(errMsgRetrieved))
            {
                errorMessage = errMsgRetrieved;
            }
            return errorMessage;
        }

        #endregion Language
    }
}
