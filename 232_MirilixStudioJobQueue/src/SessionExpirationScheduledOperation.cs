/*
 * Scheduled operation that walks every session with an end date set and not yet flagged expired.
 * For each one it decides whether to expire it, renew it or send a reminder, and queues the
 * matching email. Each session is handled in its own transaction scope, so an exception part-way
 * through leaves the earlier sessions committed and skips the rest.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using log4net;
using System.Linq;

namespace Mirilix.Studio.JobQueue
{
    public class SessionExpirationScheduledOperation : IScheduledOperation
    {
        private readonly ILog log = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SessionExpirationScheduledOperation()
        {
        }

        public string Name
        {
            get { return "SessionExpirationScheduledOperation"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void Execute()
        {
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                var sessions = dbContext.Sessions.Where(s => s.SessionEndDate != null && s.Expired == false);
                // The query runs once, so the loop walks a fixed list even as sessions in it are
                // changed and saved.
                foreach (var session in sessions.ToList())
                {
                    ExpireSessionIfNeeded(dbContext, session);
                }
            }
        }

        private void ExpireSessionIfNeeded(StudioDbContext dbContext, Session session)
        {
            // Reloading refreshes the session from the database before the checks, so any changes
            // made since the list was read are used.
            dbContext.Entry(session).Reload();
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                // The checks are tried in order and only the first match acts: expiry beats
                // renewal, and renewal beats a reminder. When none applies, SaveChanges and
                // Complete still run.
                if (SessionExpirationUtilities.SessionShouldExpire(session))
                {
                    SessionExpirationUtilities.ExpireSession(dbContext, session);
                    SessionExpirationUtilities.QueueEmail(session, ExpirationEmailType.Ended);
                }
                else if (SessionExpirationUtilities.SessionShouldRenew(session))
                {
                    SessionExpirationUtilities.RenewSession(dbContext, session);
                    SessionExpirationUtilities.QueueEmail(session, ExpirationEmailType.Renewed);
                }
                else if (SessionExpirationUtilities.SessionShouldSendExpirationEmail(session))
                {
                    // Counts each reminder sent for this session.
                    session.ExpirationReminderCount += 1;
                    SessionExpirationUtilities.QueueEmail(session, ExpirationEmailType.Reminder);
                }

                dbContext.SaveChanges();
                scope.Complete();
            }
        }

    }
}
