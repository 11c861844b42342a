/*
 * Builds a change report for one session over the half-open window from start up to but not
 * including end. It lists documents uploaded or deleted, grouped by user, and attendee status
 * updates, grouped by user email. The static helper creates a builder and calls BuildChangeReport,
 * which fills the entry from two private builders. Both builders read only the session's Documents
 * and Attendees collections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;
using System.Reflection;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
    public class SessionChangeNotificationBuilder
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private int _SessionID;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private StudioDbContext _DbContext;
        private Session _Session;

        public SessionChangeNotificationBuilder(StudioDbContext DbContext, Session pSession, DateTime start, DateTime end)
        {
            _StartDate = start;
            _EndDate = end;
            _Session = pSession;

            _SessionID = pSession.SessionID;
            _DbContext = DbContext;
        }

        public static SessionChangeNotificationEntry GetSessionChangeNotificationEntry(StudioDbContext dbContext, Session session,
            DateTime start, DateTime end)
        {
            return new SessionChangeNotificationBuilder(dbContext, session, start, end).BuildChangeReport();
        }

        public SessionChangeNotificationEntry BuildChangeReport()
        {
            SessionChangeNotificationEntry entry = new SessionChangeNotificationEntry()
            {
                SessionName = _Session.Name,
                SessionPublicID = _Session.PublicID,
                dar = BuildDocsRemovedAdded(),
                usc = BuildStatusChanges()
            };

            return entry;
        }

        private List<DocumentsAddedRemoved> BuildDocsRemovedAdded()
        {
            // An upload at exactly start is included, and one at exactly end falls into the next
            // window. Uploads with no user are skipped.
            var uploaded = _Session.Documents.Where(d => _StartDate <= d.Uploaded && d.Uploaded < _EndDate && d.User != null)
                .Select(d => new Tuple<Document, string, string, string>(d, "Uploaded", d.User.Email, d.User.DefaultName));
            // A deletion counts only when it has both a timestamp and a deleting user ID.
            var deleted = _Session.Documents.Where(d => d.Deleted != null && d.DeletedUserID != null && _StartDate <= d.Deleted && d.Deleted < _EndDate)
                .Select(d => new Tuple<Document, string, string, string>(d, "Deleted", d.DeletedUser.Email, d.DeletedUser.DefaultName));
            // Union drops tuples equal in every component, but one document uploaded and deleted
            // in the same window stays as two items because Action differs. Grouping uses the
            // email and name together, so one email with two names gives two groups. Time takes
            // Uploaded or Deleted to match Action.
            var results = uploaded.Union(deleted).GroupBy(d => new { User = d.Item3, Name = d.Item4 })
                .Select(g => new { Email = g.Key.User, Name = g.Key.Name, Docs = g.Select(d => new { Filename = d.Item1.Name, Action = d.Item2, Time = (d.Item2 == "Uploaded" ? (DateTime?)d.Item1.Uploaded : d.Item1.Deleted) }).ToList() }).ToList();

            List<DocumentsAddedRemoved> report = new List<DocumentsAddedRemoved>();

            foreach (var user in results)
            {
                DocumentsAddedRemoved userDocs = new DocumentsAddedRemoved();
                userDocs.UserEmail = user.Email;
                userDocs.UserName = user.Name;

                // Both filters guarantee a timestamp inside the window, so Value is present, and
                // each user's documents run oldest first.
                user.Docs.Sort((a, b) => a.Time.Value.CompareTo(b.Time.Value));

                userDocs.Documents = new List<DocumentsAddedRemoved.DocumentAddedRemovedItem>();
                foreach (var item in user.Docs)
                {
                    // Time is formatted with the current culture's default DateTime format.
                    userDocs.Documents.Add(new DocumentsAddedRemoved.DocumentAddedRemovedItem()
                    {
                        DocumentName = item.Filename,
                        Action = item.Action,
                        Time = item.Time.ToString()
                    });
                }

                report.Add(userDocs);
            }

            return report;
        }

        private List<UserStatusChange> BuildStatusChanges()
        {
            // Attendees with updates but none in the window yield empty sequences, which add
            // nothing when flattened. The per-attendee descending order is replaced by the sort
            // below.
            var statuses = _Session.Attendees.Where(a => a.StatusUpdates.Count > 0).Select(a =>
                a.StatusUpdates.Where(s => _StartDate <= s.Timestamp && s.Timestamp < _EndDate).OrderByDescending(s => s.Timestamp)).ToList();

            List<AttendeeStatusUpdate> all = new List<AttendeeStatusUpdate>();
            foreach (var att in statuses)
            {
                foreach (var att2 in att)
                {
                    all.Add(att2);
                }
            }

            // GroupBy keeps source order within each group, so sorting first leaves every user's
            // changes oldest first. Groups appear in the order of each user's earliest change.
            all.Sort((a, b) => a.Timestamp.CompareTo(b.Timestamp));
            List<UserStatusChange> res = new List<UserStatusChange>();

            // Attendee records sharing an email merge into one group.
            var byUser = all.GroupBy(a => a.Attendee.User.Email);

            foreach (var user in byUser)
            {
                // Each group becomes one entry whose sc list holds the status messages with their
                // timestamps.
                UserStatusChange statusChanges = new UserStatusChange { UserEmail = user.Key, sc = new List<UserStatusChange.StatusChange>() };

                foreach (var att in user)
                {
                    statusChanges.sc.Add(new UserStatusChange.StatusChange() {
                        Action = att.StatusMessage,
                        Time = att.Timestamp.ToString()
                    });
                }

                res.Add(statusChanges);
            }

            return res;
        }
    }
}
