/*
 * Scheduled job that purges data tied to deleted collaboration sessions once they are older than a
 * configured retention period. Execute computes a UTC cutoff from Expiration, first purges the
 * documents returned for expired sessions, then purges each session still marked Deleted whose
 * deletion time is before the cutoff. Both phases share one database context and send document
 * cleanup through PurgeSessionDocument, which PurgeSession also calls for the session's own
 * documents. Most rows are soft-deleted by changing a status and clearing payload fields;
 * sequences, markup resources, restricted-user links and cached permissions are removed outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using log4net;

// ReSharper disable AssignNullToNotNullAttribute

namespace Mirilix.Studio.JobQueue
{
    public class DeferredDeleteScheduledOperation : IScheduledOperation
    {
        private TimeSpan _expiration;
        /// <summary>
        /// Retention span subtracted from the current UTC time to get the purge cutoff; only the
        /// constructor sets it.
        /// </summary>
        public TimeSpan Expiration
        {
            get
            {
                return _expiration;
            }
            private set
            {
                _expiration = value;
            }
        }

        public string Name => "PurgeSessionsAndDocuments";
        public bool Enabled => true;
        private readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DeferredDeleteScheduledOperation()
        {
            // Reads the retention days from settings once per instance, so a settings change
            // applies only to a newly constructed operation; for example, a setting of 30 becomes
            // a 30-day span.
            var maxAge = TimeSpan.FromDays(GlobalSettings.JobQueueSettings.DaysToRetainDeletedSession);
            Log.InfoFormat("Expiration time of documents determined to be from: {0} days ago", maxAge);
            Expiration = maxAge;
        }

        /// <summary>
        /// Purges the documents corresponding to sessions which are no longer live, along with the associated
        /// sequences and the markups in those sequences.  Then purges the deleted live sessions and the markups.
        /// </summary>
        public void Execute()
        {
            // One context serves both phases and is disposed when both finish; the purge helpers
            // save after each stage, so work finished before a failure stays committed.
            using (var databaseService = StudioUtilities.CreateStudioDbContext())
            {
                var expirationDate = CalculateExpirationDate(Expiration);
                Log.InfoFormat("Expiration date determined to be: {0}", expirationDate);
                Log.Info("Entering PURGE phase 1");
                var documentsToDelete = GetDocumentsToDelete(databaseService, expirationDate);
                foreach (var document in documentsToDelete)
                {
                    PurgeSessionDocument(databaseService, document);
                }
                Log.Info("Entering PURGE phase 2");
                var sessionsToDelete = GetSessionsToDelete(databaseService, expirationDate);
                foreach (var session in sessionsToDelete)
                {
                    PurgeSession(databaseService, session);
                }
            }
        }

        public List<Document> GetDocumentsToDelete(StudioDbContext dbContext, DateTime expirationDate)
        {
            var documents = StudioUtilities.GetExpiredSessionDocumentsToPurge(dbContext, expirationDate);
            return documents;
        }

        public List<Session> GetSessionsToDelete(StudioDbContext dbContext, DateTime expirationDate)
        {
            // Only sessions still in Deleted status qualify; PurgeSession moves them to Purged, so
            // a session is not selected again on later runs.
            var sessions = dbContext.Sessions.Where(s => s.Status == SessionStatus.Deleted
                                                         && s.Deleted < expirationDate).ToList();
            return sessions;
        }

        public static DateTime CalculateExpirationDate(TimeSpan expiration)
        {
            // Subtracts the span from now in UTC: with a 30-day span, a session deleted 31 days
            // ago falls before the cutoff and is purged, while one deleted 29 days ago is kept.
            return DateTime.UtcNow.Add(expiration.Negate());
        }
        public static void PurgeSessionDocument(StudioDbContext dbContext, Document document)
        {
            // Removes the document's sequences and saves before touching markup data, so each
            // stage is committed separately.
            var sq = dbContext.Sequences.Where(s => s.DocumentID == document.DocumentID).ToList();
            dbContext.Sequences.RemoveRange(sq);
            dbContext.SaveChanges();

            var mra = dbContext.MarkupResources.Where(s => s.DocumentID == document.DocumentID).ToList();
            dbContext.MarkupResources.RemoveRange(mra);
            dbContext.SaveChanges();

            // Markups are kept as rows but marked Deleted, with their Blob and Popup content
            // cleared.
            var markups = dbContext.Markups.Where(m => m.DocumentID == document.DocumentID).ToList();
            foreach (var markup in markups)
            {
                markup.Status = MarkupStatus.Deleted;
                markup.Blob = null;
                markup.Popup = null;
            }
            dbContext.SaveChanges();

            // Marks the document deleted and drops its blob; this is saved before the document is
            // unlinked from its project.
            PurgeDocument(document);
            dbContext.SaveChanges();
            StudioUtilities.UnlinkSessionDocumentFromProject(dbContext, document);
        }
        /// <summary>
        /// Purges one session with dependents first: attendees and chat history are soft-deleted,
        /// restricted-user links are removed, the session's documents are purged, and then the
        /// session is marked Purged and its notification subscriptions and cached permissions are
        /// cleared.
        /// </summary>
        public static void PurgeSession(StudioDbContext dbContext, Session session)
        {
            //HACK: Fully deleting the a db object from code with related entities doesn't work well, so we delete the related objects first so cascade delete works.
            foreach (var attendee in session.Attendees)
            {
                attendee.Status = AttendeeStatus.Deleted;
            }
            dbContext.SaveChanges();

            foreach (var hc in session.HistoryChats)
            {
                hc.Status = ChatHistoryItemStatus.Deleted;
                hc.PagePosition = null;
                hc.ChatText = string.Empty;
                hc.MarkupIDs = null;
            }
            dbContext.SaveChanges();

            // Copies the related restricted-user rows into a list before handing them to
            // RemoveRange.
            var sessionRestrictedUsers = session.SessionRestrictedUsers.ToList();
            dbContext.SessionRestrictedUsers.RemoveRange(sessionRestrictedUsers);
            dbContext.SaveChanges();

            // Each document goes through the same path as phase 1, including that path's own
            // saves.
            var documents = StudioUtilities.GetSessionDocumentsToPurge(dbContext, session);
            foreach (var document in documents)
            {
                PurgeSessionDocument(dbContext, document);
            }

            // Resolves to the private single-argument overload, which only sets Purged status; the
            // session row itself is not removed.
            PurgeSession(session);
            dbContext.SaveChanges();

            var controller = new Notifications.NotificationSubscriptionController(dbContext);
            controller.Remove(UserNotificationSubscription.PROP_SESSION_ID, session.SessionID);

            // These removals are only staged here and are committed by the final SaveChanges
            // below.
            dbContext.CachedSessionPermissions.RemoveRange(session.CachedSessionPermissions);

            //This must be called last!
            dbContext.SaveChanges();
        }

        private static void PurgeDocument(Document document)
        {
            // The document status is stored as an int, so the shared DocumentStatus value is cast.
            document.Status = (int)Mirilix.Core.Utilities.Collaboration.DocumentStatus.Deleted;
            document.Blob = null;
        }
        private static void PurgeSession(Session session)
        {
            session.Status = SessionStatus.Purged;
        }
    }
}
