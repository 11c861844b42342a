using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.JobQueue;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The session change e-mail's choice of the sessions it reports, over documents and attendee
    /// status changes held in memory.</summary>
    public class SessionChangeTests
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

        private class ChangesContext : StudioDbContext
        {
            public DbSet<Document> documents;
            public DbSet<AttendeeStatusUpdate> updates;
            public override DbSet<Document> Documents { get { return documents; } set { } }
            public override DbSet<AttendeeStatusUpdate> AttendeeStatusUpdate { get { return updates; } set { } }
        }

        [Fact]
        public void OpenSessionsWithAChangeInTheSpanAreReportedOnceEach()
        {
            var from = new DateTime(2026, 3, 1, 9, 45, 0, DateTimeKind.Utc);
            var to = from.AddMinutes(15);
            Func<int, SessionStatus, Session> session = (id, status) => new Session { SessionID = id, Status = status };
            var both = session(1, SessionStatus.Active);
            var deletedDoc = session(2, SessionStatus.Active);
            var attended = session(3, SessionStatus.Active);
            var suspended = session(4, SessionStatus.Suspended);
            var late = session(5, SessionStatus.Active);
            var context = new ChangesContext
            {
                documents = new ListSet<Document>(new[]
                {
                    new Document { Session = both, Uploaded = from },
                    new Document { Session = deletedDoc, Uploaded = from.AddDays(-3), Deleted = from.AddMinutes(5) },
                    new Document { Session = suspended, Uploaded = from.AddMinutes(1) },
                    new Document { Session = late, Uploaded = to },
                }),
                updates = new ListSet<AttendeeStatusUpdate>(new[]
                {
                    new AttendeeStatusUpdate { Timestamp = from.AddMinutes(2), Attendee = new Attendee { Session = both } },
                    new AttendeeStatusUpdate { Timestamp = to.AddSeconds(-1), Attendee = new Attendee { Session = attended } },
                })
            };

            var changed = SessionChangeScheduledOperation.GetSessionsWithChanges(context, from, to);
            Assert.Equal(new[] { 1, 2, 3 }, changed.Select(s => s.SessionID).OrderBy(id => id));
        }
    }
}
