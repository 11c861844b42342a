/*
 * Reads and edits a user's stored notification rules through the database context, where the
 * existence of a rule row means that notification is enabled. Get joins the fixed mapping of
 * notification type names to display keys with the user's rows, so each mapped notification shows
 * up as enabled or disabled. Add, Remove and Set look a row up by user, notification and
 * notificator type, and return the SaveChanges count or 0 when nothing needed changing.
 */
using Mirilix.Studio.Data.EntityModel;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Notifications
{
    public class NotificationRuleController
    {
        private readonly StudioDbContext context;

        /// <summary>
        /// Keys are type names compared against UserNotificationRule.Notification, and values are
        /// the display keys Get reports; notifications missing here never appear in Get.
        /// </summary>
        public static readonly Dictionary<string, string> DisplayNameMapping = new Dictionary<string, string> {
            { typeof(DailyCombinedReport).Name, "digest_daily_report" },
            { typeof(SessionMarkupAlertNotification).Name, "session_result_annotation_alert" },
            { typeof(SessionChangeNotification).Name, "changes_to_existing_sessions" },
            { typeof(ProjectChangeNotification).Name, "changes_to_existing_projects" },
            { typeof(SessionMarkupAddNotification).Name, "session_result_annotation_added" },
            { typeof(SessionMarkupEditNotification).Name, "session_result_annotation_edited" }
        };

        public NotificationRuleController(StudioDbContext context)
        {
            this.context = context;
        }

        public List<NotificationModel> Get(int userID)
        {
            // DefaultIfEmpty makes this a left outer join: a notification with no user row yields
            // a single null, which becomes IsEnabled false. For example, a user whose only row is
            // for SessionChangeNotification gets six models with only that one enabled.
            // NotificatorType is reported as email whatever the row holds.
            return DisplayNameMapping
                .GroupJoin(context.UserNotificationRules.Where(ur => ur.UserID == userID), d => d.Key, u => u.Notification, (d, ur) => new { d, userRules = ur.DefaultIfEmpty() })
                .SelectMany(u => u.userRules, (du, ur) => new NotificationModel
                {
                    UserID = userID,
                    NotificationName = du.d.Key,
                    NotificationDisplayName = du.d.Value,
                    NotificatorType = "email",
                    IsEnabled = ur != null
                })
                .ToList();
        }
        /// <summary>
        /// Inserts only when no matching row exists, so repeated calls add no duplicates; returns
        /// the SaveChanges count, or 0 when the rule is already present.
        /// </summary>
        public int Add(int userID, string notification, string notificatorType)
        {
            var selectedRule = context.UserNotificationRules
                .Where(ur => ur.UserID == userID && ur.Notification == notification && ur.NotificatorType == notificatorType)
                .FirstOrDefault();
            if (selectedRule == null)
            {
                selectedRule = new UserNotificationRule { UserID = userID, Notification = notification, NotificatorType = notificatorType };
                context.UserNotificationRules.Add(selectedRule);
                return context.SaveChanges();
            }
            return 0;
        }
        /// <summary>
        /// Deletes only the first matching row and returns 0 without saving when none exists.
        /// </summary>
        public int Remove(int userID, string notification, string notificatorType)
        {
            var selectedRule = context.UserNotificationRules
                .Where(ur => ur.UserID == userID && ur.Notification == notification && ur.NotificatorType == notificatorType)
                .FirstOrDefault();
            if (selectedRule != null)
            {
                context.UserNotificationRules.Remove(selectedRule);
                return context.SaveChanges();
            }
            return 0;
        }
        /// <summary>
        /// Maps the enabled flag onto whether the rule row exists, delegating to Add or Remove.
        /// </summary>
        public int Set(int userID, string notification, string notificatorType, bool isEnabled)
        {
            if (isEnabled)
            {
                return Add(userID, notification, notificatorType);
            }
            return Remove(userID, notification, notificatorType);
        }
        /// <summary>
        /// Deletes every rule row of the user, across all notifications and notificator types;
        /// SaveChanges runs even when no rows match.
        /// </summary>
        public int Remove(int userID)
        {
            var userRules = context.UserNotificationRules.Where(ur => ur.UserID == userID);
            context.UserNotificationRules.RemoveRange(userRules);
            return context.SaveChanges();
        }
    }
}
