using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.JobQueue;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The markup alert e-mail's choice of the alerts it still has to send: unread, not dismissed, with a subject
    /// not yet notified, each alert once; over tables in memory.</summary>
    public class MarkupAlertEmailTests
    {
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

        private class AlertsContext : StudioDbContext
        {
            public DbSet<Alert> alerts;
            public DbSet<AlertSubject> subjects;
            public override DbSet<Alert> Alerts { get { return alerts; } set { } }
            public override DbSet<AlertSubject> AlertSubjects { get { return subjects; } set { } }
        }

        [Fact]
        public void UnsentAlertsAreTheUnreadUndismissedOnesWithAnUnnotifiedSubject()
        {
            var context = new AlertsContext
            {
                alerts = new ListSet<Alert>(new[]
                {
                    new Alert { AlertID = 1 },
                    new Alert { AlertID = 2, Read = true },
                    new Alert { AlertID = 3, Dismissed = true },
                    new Alert { AlertID = 4 },
                    new Alert { AlertID = 5 }
                }),
                subjects = new ListSet<AlertSubject>(new[]
                {
                    new AlertSubject { AlertSubjectID = 10, AlertID = 1 },
                    new AlertSubject { AlertSubjectID = 11, AlertID = 1 },
                    new AlertSubject { AlertSubjectID = 12, AlertID = 2 },
                    new AlertSubject { AlertSubjectID = 13, AlertID = 3 },
                    new AlertSubject { AlertSubjectID = 14, AlertID = 4, Notified = true }
                })
            };

            var unsent = MarkupAlertEmailScheduledOperation.GetUnsentAlerts(context).Select(a => a.AlertID).ToList();

            Assert.Equal(new[] { 1 }, unsent);
        }
    }
}
