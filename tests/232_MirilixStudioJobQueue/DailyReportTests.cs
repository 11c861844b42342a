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
    /// <summary>The daily combined report's choice of recipients: users with the daily rule who watch an active session
    /// (under the session property) or an active project (under the project property); over tables in memory.</summary>
    public class DailyReportTests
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

        private class RulesContext : StudioDbContext
        {
            public DbSet<UserNotificationRule> rules;
            public DbSet<UserNotificationSubscription> subscriptions;
            public override DbSet<UserNotificationRule> UserNotificationRules { get { return rules; } set { } }
            public override DbSet<UserNotificationSubscription> UserNotificationSubscriptions { get { return subscriptions; } set { } }
        }

        [Fact]
        public void OnlyDailyRuleHoldersWatchingAnActiveSessionOrProjectAreEmailed()
        {
            var users = Enumerable.Range(1, 5).Select(i => new User { UserID = i, Email = "u" + i + "@example.com" }).ToList();
            var sessions = new[] { new Session { SessionID = 10 } }.AsQueryable();
            var projects = new[] { new Project { ProjectID = 20 } }.AsQueryable();
            var context = new RulesContext
            {
                subscriptions = new ListSet<UserNotificationSubscription>(new[]
                {
                    new UserNotificationSubscription { UserID = 1, WatchProperty = UserNotificationSubscription.PROP_SESSION_ID, WatchValue = 10 },
                    new UserNotificationSubscription { UserID = 2, WatchProperty = "ProjectID", WatchValue = 20 },
                    // A project's id under the session property: another item.
                    new UserNotificationSubscription { UserID = 3, WatchProperty = UserNotificationSubscription.PROP_SESSION_ID, WatchValue = 20 },
                    // Watches the active session but has no daily rule.
                    new UserNotificationSubscription { UserID = 4, WatchProperty = UserNotificationSubscription.PROP_SESSION_ID, WatchValue = 10 },
                    new UserNotificationSubscription { UserID = 5, WatchProperty = UserNotificationSubscription.PROP_SESSION_ID, WatchValue = 10 },
                }),
                rules = new ListSet<UserNotificationRule>(new[]
                {
                    new UserNotificationRule { UserID = 1, Notification = "DailyCombinedReport", User = users[0] },
                    new UserNotificationRule { UserID = 2, Notification = "DailyCombinedReport", User = users[1] },
                    new UserNotificationRule { UserID = 3, Notification = "DailyCombinedReport", User = users[2] },
                    new UserNotificationRule { UserID = 4, Notification = "SessionChange", User = users[3] },
                    new UserNotificationRule { UserID = 5, Notification = "DailyCombinedReport", User = users[4] },
                    new UserNotificationRule { UserID = 5, Notification = "DailyCombinedReport", User = users[4] },
                })
            };

            var emailed = DailyReportScheduledOperation.GetUsersToEmail(context, sessions, projects);

            Assert.Equal(new[] { 1, 2, 5 }, emailed.Select(u => u.UserID).OrderBy(i => i).ToArray());
        }
    }
}
