using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.JobQueue;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The deferred delete's choice of the sessions it purges, over sessions held in memory.</summary>
    public class DeferredDeleteTests
    {
        // An in-memory set in place of a table: the context's sets are virtual for this.
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> items;
            public ListSet(IEnumerable<T> items) { this.items = items.ToList().AsQueryable(); }
            Expression IQueryable.Expression { get { return items.Expression; } }
            Type IQueryable.ElementType { get { return items.ElementType; } }
            IQueryProvider IQueryable.Provider { get { return items.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        }

        private class SessionsContext : StudioDbContext
        {
            public DbSet<Session> sessions;
            public override DbSet<Session> Sessions { get { return sessions; } set { } }
        }

        [Fact]
        public void OnlySessionsDeletedBeforeTheExpirationAreTakenAndPurgedOnesNotAgain()
        {
            var expiration = DeferredDeleteScheduledOperation.CalculateExpirationDate(TimeSpan.FromDays(30));
            var context = new SessionsContext
            {
                sessions = new ListSet<Session>(new[]
                {
                    new Session { SessionID = 1, Status = SessionStatus.Deleted, Deleted = expiration.AddDays(-1) },
                    new Session { SessionID = 2, Status = SessionStatus.Deleted, Deleted = expiration.AddDays(1) },
                    new Session { SessionID = 3, Status = SessionStatus.Purged, Deleted = expiration.AddDays(-9) },
                    new Session { SessionID = 4, Status = SessionStatus.Active },
                })
            };
            // The constructor reads the retention days from the database's settings, which are not reached here.
            var operation = (DeferredDeleteScheduledOperation)FormatterServices.GetUninitializedObject(typeof(DeferredDeleteScheduledOperation));
            var due = operation.GetSessionsToDelete(context, expiration);
            Assert.Equal(new[] { 1 }, due.Select(s => s.SessionID));
        }
    }
}
