using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Xunit;

namespace Mirilix.Tests.StudioNotifications
{
    public class NotificationFilterTests
    {
        // An in-memory set in place of a table: the context's sets are virtual for this.
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> items;
            public ListSet(IEnumerable<T> items) { this.items = items.ToList().AsQueryable(); }
            Expression IQueryable.Expression { get { return items.Expression; } }
            System.Type IQueryable.ElementType { get { return items.ElementType; } }
            IQueryProvider IQueryable.Provider { get { return items.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        }

        private class RulesContext : StudioDbContext
        {
            private DbSet<UserNotificationRule> rules;
            private DbSet<UserNotificationSubscription> subscriptions;
            public override DbSet<UserNotificationRule> UserNotificationRules { get { return rules; } set { } }
            public override DbSet<UserNotificationSubscription> UserNotificationSubscriptions { get { return subscriptions; } set { } }

            public RulesContext()
            {
                // Users 1 and 2 watch session 5; user 3 watches session 6. Each has an e-mail rule for both notifications.
                subscriptions = new ListSet<UserNotificationSubscription>(new[]
                {
                    new UserNotificationSubscription { UserID = 1, WatchProperty = "SessionID", WatchValue = 5 },
                    new UserNotificationSubscription { UserID = 2, WatchProperty = "SessionID", WatchValue = 5 },
                    new UserNotificationSubscription { UserID = 3, WatchProperty = "SessionID", WatchValue = 6 },
                });
                rules = new ListSet<UserNotificationRule>(new[] { 1, 2, 3 }.SelectMany(u => new[]
                {
                    new UserNotificationRule { UserID = u, NotificatorType = "Email", Notification = "SessionMarkupAlertNotification" },
                    new UserNotificationRule { UserID = u, NotificatorType = "Email", Notification = "SessionMarkupAddNotification" },
                }));
            }
        }

        [Fact]
        public void MarkupAddedReachesEverySubscriberOfTheSession()
        {
            var filter = new NotificationFilter(new RulesContext());
            var rules = filter.MatchRules(new SessionMarkupAddNotification { SessionID = 5, MarkupID = 9 });
            Assert.Equal(new[] { 1, 2 }, rules.Select(r => r.UserID).OrderBy(u => u));
            Assert.All(rules, r => Assert.Equal("SessionMarkupAddNotification", r.Notification));
        }

        [Fact]
        public void MarkupAlertReachesOnlyItsSubscribedRecipient()
        {
            var filter = new NotificationFilter(new RulesContext());
            Assert.Equal(new[] { 2 }, filter.MatchRules(new SessionMarkupAlertNotification { SessionID = 5, RecepientID = 2 }).Select(r => r.UserID));
            Assert.Empty(filter.MatchRules(new SessionMarkupAlertNotification { SessionID = 5, RecepientID = 3 }));
        }
    }
}
