/*
 * Builds a report of one session's activity within a time window, grouped by user email, from the
 * Entity Framework context. It produces four lists: document uploads and deletions, markup status
 * changes, attendee status updates, and markup activity counts. BuildDailyReport first loads the
 * session and the shared markup sources. The four builders then read those fields.
 * BuildMarkupStatusChanges also fills dbMarkups, which BuildMarkupActivity reads, so the builders
 * must run in the order BuildDailyReport calls them. Times come out as strings, and counts are
 * merged into sentence-like text per document.
 */
using log4net;
using System;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Mirilix.Studio.Data.Parsing;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Each instance serves one session and one window. Its fields are filled during
    /// BuildDailyReport, so the private builders only work after it has set them.
    /// </summary>
    public class SessionDailyReportBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private int SessionID;
        private DateTime Start, End;
        private StudioDbContext dbContext;
        /// <summary>
        /// The reply rows are fetched once into a list, but the Select projection on top stays
        /// deferred. Each enumeration therefore builds new SqlReportMarkup objects from that list
        /// without going back to the database.
        /// </summary>
        private IEnumerable<IReportMarkup> queryMarkups;
        /// <summary>
        /// Assigned only in BuildMarkupStatusChanges and read afterwards by BuildMarkupActivity.
        /// </summary>
        private List<IReportMarkup> dbMarkups;
        /// <summary>
        /// A deferred query over every markup in the session, with no time filter. Each query
        /// composed on it makes its own database round-trip.
        /// </summary>
        private IQueryable<Markup> periodMarkups;
        private Session session;
        public SessionDailyReportBuilder (StudioDbContext DbContext, int sessionID, DateTime start, DateTime end)
        {
            Start = start;
            End = end;
            SessionID = sessionID;
            dbContext = DbContext;
        }
        public static SessionDailyReportEntry GetDailySessionReport(StudioDbContext dbContext, int sessionID, DateTime start, DateTime end)
        {
            // Builds with a new instance, so no field state is carried over from an earlier
            // report.
            return new SessionDailyReportBuilder(dbContext, sessionID, start, end).BuildDailyReport();
        }
        /// <summary>
        /// As much as possible, this method has been written to mix LINQ-to-Entity with IQueryable/IEnumerable syntax in a way as to
        /// minimize database traffic if at all possible, while not build and send one super-huge, ugly SQL query.  This supports reporting
        /// on a customer session that has hundreds of thousands of markups, for example.
        /// </summary>
        public SessionDailyReportEntry BuildDailyReport()
        {
            //Let's prefetch ALL of the markups and statuses for the selected time period.
            //Fetching this all at once avoids repeated database access.
            session = dbContext.Sessions.AsNoTracking().First(s => s.SessionID == SessionID);
            periodMarkups = dbContext.Markups.AsNoTracking().Where(m => m.SessionID == SessionID);
            // Only replies whose markup was created strictly inside the window count here. Both
            // bounds are exclusive, unlike the Start-inclusive checks in the builders.
            queryMarkups = (from r in dbContext.MarkupReplies
                            where r.ReplyMarkup.SessionID == SessionID && Start < r.ReplyMarkup.Created && r.ReplyMarkup.Created < End
                            select r).ToList()
                            .Select(r => new SqlReportMarkup(r.IsReply, r.Status != null, r.Status, r.ReplyMarkup));
            // Object initializer assignments run in written order, so BuildMarkupStatusChanges
            // sets dbMarkups before BuildMarkupActivity reads it. If these lines were reordered,
            // dbMarkups would still be null when Union uses it, and Union would throw.
            return new SessionDailyReportEntry()
            {
                SessionName = session.Name,
                SessionPublicID = session.PublicID,
                dar = BuildDocumentAddRemoves(),
                msc = BuildMarkupStatusChanges(),
                usc = BuildUserStatusChanges(),
                ma = BuildMarkupActivity()
            };
        }
        private List<DocumentsAddedRemoved> BuildDocumentAddRemoves()
        {
            // Counts uploads with Start inclusive and End exclusive. Documents uploaded without a
            // user are left out.
            var doc_adds = from d in session.Documents
                         where d.Uploaded >= Start && d.Uploaded < End && d.User != null
                         select new { Doc = d, Action = "add", Email = d.User.Email };
            // Deletions in the same window count only when the deleting user is recorded. A
            // document uploaded and deleted inside the window appears twice, once as add and once
            // as remove.
            var doc_removes = from d in session.Documents
                           where d.Deleted.HasValue && d.DeletedUserID.HasValue && Start <= d.Deleted && d.Deleted < End
                           select new { Doc = d, Action = "remove", Email = d.DeletedUser.Email };
            // Union drops entries equal in document, action and email. The rest are grouped per
            // email, and each entry's time comes from Uploaded for adds and Deleted for removes.
            var data = from d in doc_adds.Union(doc_removes)
                       group d by d.Email into grouping
                       select new
                       {
                           Email = grouping.Key,
                           Docs = (from g in grouping
                                   select new { Filename = g.Doc.Name, Action = g.Action, Time = (g.Action == "add" ? g.Doc.Uploaded : g.Doc.Deleted) }).ToList()
                       };
            List<DocumentsAddedRemoved> ret = new List<DocumentsAddedRemoved>();
            foreach (var d in data.ToList())
            {
                DocumentsAddedRemoved dsClass = default(DocumentsAddedRemoved);
                dsClass.UserEmail = d.Email;
                // Sorts each user's entries chronologically, so an add at 09:00 and a remove at
                // 08:30 list the remove first. Time.Value cannot fail here, because a null date
                // fails the range comparisons in both filters above.
                d.Docs.Sort((x, y) => x.Time.Value.CompareTo(y.Time.Value));
                dsClass.Documents = new List<DocumentsAddedRemoved.DocumentAddedRemovedItem>();
                foreach (var doc in d.Docs)
                {
                    dsClass.Documents.Add(new DocumentsAddedRemoved.DocumentAddedRemovedItem()
                    {
                        DocumentName = doc.Filename,
                        Action = doc.Action,
                        Time = doc.Time.ToString()
                    });
                }
                ret.Add(dsClass);
            }
            return ret;
        }
        private List<MarkupStatusChange> BuildMarkupStatusChanges()
        {
            //We have to do this to make the status service not overwrite our current database state
            var tempMarkups = periodMarkups.Where(m => Start <= m.Created && m.Created < End && m.Type != "Text Markup" && m.Type != "Snapshot" && m.Blob != null);
            var queryIDs = queryMarkups.Select(m => m.MarkupID);
            // queryIDs is an in-memory sequence, so Contains turns into a list of IDs in the SQL.
            // Markups already represented by a reply are therefore not processed a second time.
            var dbMarkupsActual = tempMarkups.Where(m => !queryIDs.Contains(m.MarkupID));
            dbMarkups = new List<IReportMarkup>();

            //optimization: if there are no db markups, let's not even instantiate a sql markup service
            IStatusStorage markupService = null;
            // Any and the following loop each send their own query to the database.
            if (dbMarkupsActual.Any())
            {
                markupService = new SqlStatusStorage();
                foreach (Markup m in dbMarkupsActual)
                {
                    // A markup that fails to process is logged and skipped, so the rest of the
                    // report still gets built.
                    try
                    {
                        dbMarkups.Add(markupService.ProcessMarkup(m));
                    }
                    catch (Exception e)
                    {
                        log.Error("Unable to process status markup: (suspected error in Blob)", e);
                    }
                }
            }
            var queryAndDbMarkups = queryMarkups.Union(dbMarkups)
                                        .Where(c => c.IsStatus == "No");
            // Groups by user, then by document, then by state, and runs when the loop below
            // enumerates it. The user email and document name are each fetched with Single, one
            // query per user and one per document group. Single throws if an ID matches no row.
            var statuschanges = from s in queryAndDbMarkups
                                group s by s.UserID into g
                                select new
                                {
                                    Email = dbContext.Users.Where(u => u.UserID == g.Key).Single().Email,
                                    documents = from p in g
                                                group p by p.DocumentID into pair
                                                select new
                                                {
                                                    Document = dbContext.Documents.Where(d => d.DocumentID == pair.Key).Single().Name,
                                                    StatusCounts = from s in pair
                                                                   group s by s.State into statuses
                                                                   select new
                                                                   {
                                                                       Status = statuses.Key,
                                                                       Count = statuses.Count()
                                                                   }
                                                }
                                };
            List<MarkupStatusChange> msc = new List<MarkupStatusChange>();
            foreach (var user in statuschanges)
            {
                MarkupStatusChange userChangeClass = default(MarkupStatusChange);
                userChangeClass.UserEmail = user.Email;
                userChangeClass.dmsa = new List<MarkupStatusChange.DocumentStatusAction>();
                foreach (var document in user.documents)
                {
                    var sb = new StringBuilder();
                    // Groups produced by GroupBy are never empty, so First always finds an
                    // element. Example: two changes to state A and one to state B give "status
                    // changed to A 2 time(s) and to B 1 time(s)". The format places the state
                    // ({1}) before the count ({0}).
                    var first = document.StatusCounts.First();
                    sb.Append(string.Format("status changed to {1} {0} time(s)", first.Count, first.Status));
                    if (document.StatusCounts.Count() > 1)
                    {
                        foreach (var next in document.StatusCounts.Skip(1))
                        {
                            sb.Append(string.Format(" and to {1} {0} time(s)", next.Count, next.Status));
                        }
                    }
                    userChangeClass.dmsa.Add(new MarkupStatusChange.DocumentStatusAction()
                    {
                        DocumentName = document.Document,
                        Action = sb.ToString()
                    });
                }
                msc.Add(userChangeClass);
            }
            // The storage exists only when there were markups to process, so disposal is
            // conditional.
            if (markupService != null)
            {
                markupService.Dispose();
            }
            return msc;
        }
        private List<UserStatusChange> BuildUserStatusChanges()
        {
            // Takes each attendee's updates that fall inside the window. An attendee whose updates
            // all lie outside the window yields an empty inner sequence, which adds nothing when
            // flattened below.
            var json = (from a in session.Attendees
                        where a.StatusUpdates.Count != 0
                        select (from s in a.StatusUpdates
                                where Start <= s.Timestamp && s.Timestamp < End
                                select s)).ToList();
            List<AttendeeStatusUpdate> all_status_updates = new List<AttendeeStatusUpdate>();
            foreach (var attendee_status_updates in json)
            {
                foreach (var status_update in attendee_status_updates)
                {
                    all_status_updates.Add(status_update);
                }
            }
            // Sorting before grouping matters. GroupBy keeps source order inside each group and
            // orders groups by first appearance, so each user's updates are chronological and
            // users appear in order of their earliest update.
            all_status_updates.Sort((x, y) => x.Timestamp.CompareTo(y.Timestamp));
            List<UserStatusChange> usc = new List<UserStatusChange>();
            var data = all_status_updates;

            foreach (var user in data.GroupBy(r => r.Attendee.User.Email))
            {
                UserStatusChange userChangeClass = default(UserStatusChange);
                userChangeClass.UserEmail = user.Key;

                userChangeClass.sc = new List<UserStatusChange.StatusChange>();
                foreach (var status_update in user)
                {
                    userChangeClass.sc.Add(new UserStatusChange.StatusChange()
                    {
                        Action = status_update.StatusMessage,
                        Time = status_update.Timestamp.ToString()
                    });
                }
                usc.Add(userChangeClass);
            }
            return usc;
        }
        private List<MarkupActivity> BuildMarkupActivity()
        {
            //really similar to the status changes
            //first up, get all markups CREATED in that time period
            //second, get all markups MODIFIED in that time period
            //third, get all markups replied to
            //fourth, get all markups that are COMPLETED in that time period
            var replies_and_statuses = queryMarkups.Union(dbMarkups).Where(
                                                                m => m.IsNonStatusReply == "No" || m.IsStatus == "No");
            var markupsCreated = (from m in periodMarkups
                                  where Start <= m.Created && m.Created < End
                                  select new
                                  {
                                      markupID = m.MarkupID,
                                      Action = "created",
                                      Document = m.Document.Name,
                                      User = m.User.Email
                                  }).ToList();
            // Markups whose Modified equals Created are skipped, so creating a markup is not also
            // counted as modifying it.
            var markupsModified = (from m in periodMarkups
                                   where m.Modified != m.Created && Start <= m.Modified && m.Modified < End
                                   select new
                                   {
                                       markupID = m.MarkupID,
                                       Action = "modified",
                                       Document = m.Document.Name,
                                       User = m.User.Email
                                   }).ToList();
            // Requires status value 4 together with a deletion inside the window by a recorded
            // user. The entry is credited to the deleting user, not the creator.
            var markupsComplete = (from m in periodMarkups
                                   where (int)m.Status == 4 && m.Deleted != null && m.DeletedUser != null
                                    && Start <= m.Deleted && m.Deleted < End
                                   select new
                                   {
                                       markupID = m.MarkupID,
                                       Action = "marked complete",
                                       Document = m.Document.Name,
                                       User = m.DeletedUser.Email
                                   }).ToList();
            // Each reply costs two database lookups, one for the document name and one for the
            // user email. First throws if either ID has no row.
            var replies = (from m in replies_and_statuses
                            where m.IsNonStatusReply == "No"
                            select new
                            {
                                markupID = m.MarkupID,
                                Action = "markup replied to",
                                Document = dbContext.Documents.Where(d => d.DocumentID == m.DocumentID).First().Name,
                                User = dbContext.Users.Where(u => u.UserID == m.UserID).First().Email
                            }).ToList();
            //removing extra complete stuff
            markupsCreated.RemoveAll(m => replies_and_statuses.Any(p => p.MarkupID == m.markupID));
            // The four lists share one anonymous type, so Union drops entries equal in markup ID,
            // action, document and user. Created markups whose ID appears in replies_and_statuses
            // were removed just above, so they are not also counted as created.
            var total = markupsCreated.Union(markupsModified).Union(replies).Union(markupsComplete);
            // Groups per user, then per document, then per action, and counts each action.
            var data = from m in total
                       group m by m.User into mGroup
                       select new
                       {
                           Email = mGroup.Key,
                           DocData = from m in mGroup
                                     group m by m.Document into doc
                                     select new
                                     {
                                         DocumentName = doc.Key,
                                         ActionCount = from ac in doc
                                                       group ac by ac.Action into action
                                                       select new
                                                       {
                                                           Action = action.Key,
                                                           Count = action.Count()
                                                       }
                                     }
                       };
            List<MarkupActivity> msa = new List<MarkupActivity>();
            foreach (var user in data)
            {
                MarkupActivity currClass = default(MarkupActivity);
                currClass.UserEmail = user.Email;
                currClass.dma = new List<MarkupActivity.DocumentMarkupActivity>();
                foreach (var state in user.DocData)
                {
                    var sb = new StringBuilder();
                    var first = state.ActionCount.First();
                    // Pluralizes each count. Example: a document created 3 times and modified once
                    // gives "created 3 times and modified 1 time".
                    sb.Append(first.Action + " " + first.Count + " time" + (first.Count == 1 ? "" : "s"));
                    if (state.ActionCount.Count() > 1)
                    {
                        foreach (var next in state.ActionCount.Skip(1))
                        {
                            sb.Append(" and " + next.Action + " " + next.Count + " time" + (next.Count == 1 ? "" : "s"));
                        }
                    }
                    currClass.dma.Add(new MarkupActivity.DocumentMarkupActivity()
                    {
                        Action = sb.ToString(),
                        DocumentName = state.DocumentName
                    });
                }
                msa.Add(currClass);
            }
            return msa;
        }
    }
}
