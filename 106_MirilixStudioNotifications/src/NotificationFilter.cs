/*
 * Finds the stored notification rules that apply to one notification object. MatchRules takes the
 * watch property name and value from WatchProperty, then gets the IDs of users subscribed to that
 * exact property and value pair. It then loads the rules whose Notification equals the
 * notification's runtime type name and whose user is among those subscribers. Any matched rules
 * are logged at info level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirilix.Studio.Data.EntityModel;
using log4net;

namespace Mirilix.Studio.Notifications
{
    public class NotificationFilter : INotificationFilter
    {
        private readonly StudioDbContext db;
        readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public NotificationFilter(StudioDbContext context)
        {
            db = context;
        }

        public List<UserNotificationRule> MatchRules<T>(T notification)
        {
            // The runtime type name is used rather than T, so a notification passed as a base type
            // still matches rules stored under its concrete class name.
            var notificationName = notification.GetType().Name;
            var watchProperty = WatchProperty.GetWatchProperty(notification.GetType());
            var watchValue    = WatchProperty.GetWatchValue(notification);
            var subscribers   = getUserSubscriptionID(notification, watchProperty, watchValue);

            var results = new List<UserNotificationRule>();

            // With no subscribers the rule query is skipped and an empty list is returned.
            if (subscribers.Count > 0)
            {   
                results = db.UserNotificationRules
                    .Where(nr => nr.Notification == notificationName && subscribers.Contains(nr.UserID)).ToList();
            
                if (results.Count > 0)
                {
                    logExecutionRules(results, notificationName, watchProperty, watchValue);
                }
            }

            return results;
        }

        private List<int> getUserSubscriptionID<T>(T notification, string watchProperty, int watchValue)
        {
            var results = db.UserNotificationSubscriptions
                .Where(s => s.WatchProperty == watchProperty && s.WatchValue == watchValue)
                .Select(s => s.UserID).ToList();

            // A session markup alert narrows the result to its recipient. With subscribers [3, 7]
            // and recipient 7 the result is [7]. With recipient 5 it is empty, even though other
            // users subscribe.
            var sessionAlert = notification as SessionMarkupAlertNotification;
            if(sessionAlert != null)
            {
                int recepientId = sessionAlert.RecepientID;
                
                if( !results.Contains( recepientId ))
                {
                    return new List<int>();
                }
                else
                {
                    return new List<int> { recepientId };
                }
            }
            
            return results;
        }

        private void logExecutionRules(List<UserNotificationRule> rules, string notification, string watchProperty, int watchValue)
        {
            // Returns early so nothing is formatted or looped over when info logging is off.
            if (!log.IsInfoEnabled)
                return;

            log.InfoFormat("{0} rule(s) will run for notification [ {1} ]...", rules.Count, notification);
            foreach(var rule in rules)
            {
                log.InfoFormat("   user [ {0} ] has a [ {1}:{2} ] subscription for a [ {3} ] notification", rule.UserID, watchProperty, watchValue, rule.NotificatorType);
            }
        }
    }
}
