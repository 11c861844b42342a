using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Notifications
{
    /// <summary>
    /// The users' subscriptions: a user watches one property (SessionID, ProjectID) for one
    /// value, and the notifications carrying that value reach the user.
    /// </summary>
    public class NotificationSubscriptionController
    {
        private readonly StudioDbContext context;

        public NotificationSubscriptionController(StudioDbContext context)
        {
            this.context = context;
        }

        public bool IsSubscribed(int userID, string watchProperty, int watchValue)
        {
            return context.UserNotificationSubscriptions
                .Any(s => s.UserID == userID && s.WatchProperty == watchProperty && s.WatchValue == watchValue);
        }

        public int Add(int userID, string watchProperty, int watchValue)
        {
            if (IsSubscribed(userID, watchProperty, watchValue))
            {
                return 0;
            }
            context.UserNotificationSubscriptions.Add(new UserNotificationSubscription { UserID = userID, WatchProperty = watchProperty, WatchValue = watchValue });
            return context.SaveChanges();
        }

        public int Remove(int userID, string watchProperty, int watchValue)
        {
            var subscriptions = context.UserNotificationSubscriptions
                .Where(s => s.UserID == userID && s.WatchProperty == watchProperty && s.WatchValue == watchValue);
            context.UserNotificationSubscriptions.RemoveRange(subscriptions);
            return context.SaveChanges();
        }

        /// <summary>
        /// Drops every subscription of the user; 0 when there were none.
        /// </summary>
        public int Remove(int userID)
        {
            var subscriptions = context.UserNotificationSubscriptions.Where(s => s.UserID == userID);
            context.UserNotificationSubscriptions.RemoveRange(subscriptions);
            return context.SaveChanges();
        }

        public int Set(int userID, string watchProperty, int watchValue, bool isSubscribed)
        {
            if (isSubscribed)
            {
                return Add(userID, watchProperty, watchValue);
            }
            return Remove(userID, watchProperty, watchValue);
        }

        /// <summary>
        /// Drops every user's subscription to the value, e.g. when its session or project goes.
        /// </summary>
        public int Remove(string watchProperty, int watchValue)
        {
            var subscriptions = context.UserNotificationSubscriptions
                .Where(s => s.WatchProperty == watchProperty && s.WatchValue == watchValue);
            context.UserNotificationSubscriptions.RemoveRange(subscriptions);
            return context.SaveChanges();
        }
    }
}
