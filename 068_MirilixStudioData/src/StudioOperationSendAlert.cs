/*
 * Handles a request to send markup alerts inside a session. After a client compatibility check, it
 * resolves the sender and the session, requires alert or full-control permission and at least one
 * subject, and then gathers recipients. Recipients come from explicit user IDs and from named
 * groups the sender owns, narrowed to session attendees who are not restricted and are not the
 * sender. For each recipient it builds subject rows from the request's markup subjects, saves a
 * new alert, and publishes a notification plus a realtime "Studio.SendAlert" event carrying the
 * same payload. A plain request type holding a user token and a public session ID is also
 * declared.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Mirilix.Studio.Data
{
    public class StudioOperationSendAlert : AStudioOperation<SendAlertRequest>
    {
        #region Protected

        public StudioOperationSendAlert(StudioOperationParams<SendAlertRequest> opParams)
            : base(opParams)
        {
        }

        #endregion Protected

        #region Public

        /// <summary>
        /// Returns null on success. Every rejection surfaces as a StudioException with a numeric
        /// code instead of a response.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            SendAlert();

            return null;
        }

        #endregion Public

        #region Private

        private void SendAlert()
        {
            var sender = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // Either the MarkupAlert or the FullControl permission on the session is enough to
            // send.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(
                DbContext,
                sender,
                session,
                SessionPermissionType.MarkupAlert,
                SessionPermissionType.FullControl))
            {
                throw new StudioException(16000);
            }

            if (Request.Subjects.Count == 0)
            {
                throw new StudioException(99996);
            }

            // The explicit recipients are materialized here. The group query stays deferred until
            // the Union below enumerates it, and Union drops duplicates by default equality, so a
            // user named directly and via a group is counted once.
            var alertRecipients = GetAlertRecipients(Request.Recipients)
                .ToList();

            var alertRecipientsFromGroup = GetAlertRecipientsFromGroups(sender, Request.RecipientGroups);

            var alertRecipientsFromSession = GetAlertRecipientsFromSession(sender, session, alertRecipients.Union(alertRecipientsFromGroup).AsQueryable());

            // Recipients are materialized before the loop, which calls SaveChanges once per
            // recipient.
            var recipients = alertRecipientsFromSession.ToList();

            foreach (var recipient in recipients)
            {
                // The subject list is rebuilt on every iteration so each Alert gets its own
                // AlertSubject entities rather than sharing one set across alerts.
                var alertSubjects = GetMarkupAlertSubjectsList();

                var newAlert = InsertAlert(sender, recipient, alertSubjects, session);

                // Only the first subject feeds the notification fields. Any further subjects are
                // stored on the alert but do not appear in this payload.
                var subject = newAlert.AlertSubjects.First();
                var markup = DbContext.Markups.Find(subject.Value);

                var sendSessionAlertNotification = new SessionMarkupAlertNotification();
                {
                    sendSessionAlertNotification.SessionID = session.SessionID;
                    sendSessionAlertNotification.AlertID = newAlert.AlertID;
                    sendSessionAlertNotification.AlertSubjectID = subject.AlertSubjectID;
                    sendSessionAlertNotification.RecepientID = recipient.UserID;
                    sendSessionAlertNotification.DocumentID = markup.DocumentID;
                    sendSessionAlertNotification.MarkupID = markup.MarkupID;

                    sendSessionAlertNotification.SessionName = session.Name;
                    sendSessionAlertNotification.SessionPublicID = session.PublicID;
                    sendSessionAlertNotification.Sender = sender.DefaultName;

                    sendSessionAlertNotification.DisplayName = newAlert.DisplayValue;
                    sendSessionAlertNotification.AlertSubject = subject.Subject;
                    // PagePosition is converted to a one-based page string, e.g. "3|..." becomes
                    // "4".
                    sendSessionAlertNotification.AlertPage = ProtocolPageNumber(newAlert.PagePosition);
                    sendSessionAlertNotification.AlertSpace = "";
                    sendSessionAlertNotification.MarkupAuthor = markup.User.DefaultName;
                    sendSessionAlertNotification.MarkupDateAdded = markup.Created.ToString();
                    sendSessionAlertNotification.Comments = "";
                }

                // The same notification object goes both to the notification publisher and to the
                // realtime channel.
                NotificationPublisher.Publish(sendSessionAlertNotification);
                RealtimeEventPublisher.Publish(
                    "Studio.SendAlert",
                    sendSessionAlertNotification);
            }
        }

        /// <summary>
        /// Fetch users, based on userId parameter list (userIDs for searching users)
        /// </summary>
        private IQueryable<User> GetAlertRecipients(List<int> recipients)
        {
            // A null ID list yields no users. IDs with no matching user are simply absent from the
            // result.
            return recipients == null
                ? Enumerable.Empty<User>().AsQueryable()
                : DbContext.Users.Where(u => recipients.Contains(u.UserID));
        }

        /// <summary>
        /// Get Users from the named groups owned by the user
        /// </summary>
        /// <param name="user">alert sender USER</param>
        private IQueryable<User> GetAlertRecipientsFromGroups(User user, IEnumerable<string> groupNames)
        {
            if (groupNames == null)
            {
                return Enumerable.Empty<User>().AsQueryable();
            }

            // Pairs every group with each of its members, keeps only groups whose name was
            // requested and whose owner is the sender, and de-duplicates users belonging to
            // several such groups.
            return DbContext.Groups.SelectMany(g => g.Members, (g, u) => new { g, u })
                .Where(m => groupNames.Contains(m.g.Name) &&
                            m.g.Owner.UserID == user.UserID)
                .Select(m => m.u)
                .Distinct();
        }

        /// <summary>
        /// Get users from session who is not restricted
        /// </summary>
        private IEnumerable<User> GetAlertRecipientsFromSession(User user,
                                                               Session session,
                                                               IQueryable<User> usersFromRecipients)
        {
            // Only attendees not marked Forgotten and not in Restricted status qualify, and only
            // if they were also requested, so requested users who are not attending are dropped.
            var usersFromAttendee = session.Attendees.Where(a => !a.Forgotten && a.Status != AttendeeStatus.Restricted)
                .Select(a => a.User)
                .Intersect(usersFromRecipients);
            // Emails on restricted-user rows with Status 2 are excluded from the final set.
            var restrictedEmails = session.SessionRestrictedUsers.Where(u => u.Status == 2)
                .Select(u => u.Email);

            // The sender is removed even if they listed themselves or belong to one of their own
            // groups.
            var recipients = usersFromAttendee.Where(u => !restrictedEmails.Contains(u.Email) &&
                                                          u.UserID != user.UserID);
            return recipients;
        }

        private List<EntityModel.AlertSubject> GetMarkupAlertSubjectsList()
        {
            // GetMarkup throws for any non-markup subject or missing markup. Because this runs
            // before the first InsertAlert, a bad subject aborts the request before any alert is
            // saved.
            var alertList = Request.Subjects
                .Select(s => new { subject = s, markup = GetMarkup(s) })
                .Select(a => new EntityModel.AlertSubject
                {
                    Subject = a.subject.Type,
                    Value = a.markup.MarkupID,
                    NotifyAttempts = 0,
                    Notified = false,
                    DocumentName = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectDocumentName),
                    MarkupComment = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectMarkupComment),
                    MarkupStatus = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectMarkupStatus),
                    MarkupSpace = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectMarkupSpace),
                    MarkupLayer = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectMarkupLayer),
                    PageLabel = GetSubjectValueByKey(a.subject, AlertSubjectDataType.AlertSubjectPageLabel)
                })
                .ToList();
            return alertList;
        }

        private string GetSubjectValueByKey(AlertSubject subject, string keyName)
        {
            // Keys match case-insensitively and the first match wins. A null subject, null Data or
            // a missing key all yield an empty string.
            var keyVal = subject?.Data?.FirstOrDefault(p => p.Key.Equals(keyName, StringComparison.OrdinalIgnoreCase));
            if (keyVal != null)
            {
                return keyVal.Value;
            }
            return String.Empty;
        }

        private Alert InsertAlert(User sender, User recipient, List<EntityModel.AlertSubject> subjects, Session session)
        {
            // Display text is capped at 64 characters, e.g. a 70-character value becomes its first
            // 61 characters plus "...".
            var displayValue = TruncateString(Request.DisplayValue, 64);

            var newAlert = new Alert
            {
                Sender = sender,
                Session = session,
                DisplayValue = displayValue,
                PagePosition = Request.PagePosition,
                AlertSubjects = subjects
            };

            // The alert is attached through the recipient's ReceivedAlerts collection. SaveChanges
            // then persists it so AlertID is available when the notification is built.
            recipient.ReceivedAlerts.Add(newAlert);

            DbContext.SaveChanges();
            return newAlert;
        }

        /// <summary>
        /// Validates one request subject. It must be of type MARKUP, otherwise 99996 is raised, and
        /// its Value must find a markup, otherwise 15001 is raised.
        /// </summary>
        private Markup GetMarkup(AlertSubject subject)
        {
            if (subject.Type != ASubjectType.MARKUP)
            {
                throw new StudioException(99996);
            }

            var markupId = subject.Value;
            var markup = DbContext.Markups.Find(markupId);

            if (markup == null)
            {
                throw new StudioException(15001);
            }

            return markup;
        }

        private string ProtocolPageNumber(string str)
        {
            // Takes the text before the first '|' as a zero-based page index, e.g. "0|12" gives
            // "1". A value without '|' is parsed whole.
            var pageIdxStr = str.Split('|')[0];
            var pageNum = int.Parse(pageIdxStr) + 1;
            return pageNum.ToString();
        }

        private string TruncateString(string str, int len)
        {
            if (str != null)
            {
                // Strings within the limit pass unchanged, and null becomes an empty string.
                return str.Length <= len ? str : str.Substring(0, len - 3) + "...";
            }

            return "";
        }

        #endregion Private

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Compatibility is delegated to the gateway that accepts version 1 and 2 clients.
            // Execute rejects the call with 99995 when this returns false.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }

    /// <summary>
    /// A plain holder for a user token and public session ID, with no validation in either setter.
    /// </summary>
    public class SessionExistsRequest
    {
        private string _userToken;
        private string _publicSessionID;

        public String UserToken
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

        public String PublicSessionID
        {
            get
            {
                return _publicSessionID;
            }
            set
            {
                _publicSessionID = value;
            }
        }
    }
}
