/*
 * Handles notification messages from the job queue. The message body is logged by its type name
 * and, when it is an ANotification, asked to process itself. Helpers turn a notification's public
 * properties into lower-cased placeholder values. They then queue a templated email for each rule
 * whose notificator type is "Email", with the template named after the notification's runtime
 * type.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Newtonsoft.Json;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Mirilix.Studio.JobQueue
{
    public class NotificationWorker : IWorker
    {
        private readonly ILog log = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool syncMode;
        public bool SyncMode
        {
            get { return syncMode; }
            set { syncMode = value; }
        }

        /// <summary>
        /// Throws when the body is null. A body that is not an ANotification is only logged. The
        /// cancellation token and SyncMode are not read here.
        /// </summary>
        public void ProcessWorkItem(IMessage message, CancellationToken token)
        {
            object obj = message.Body;
            if (obj == null)
            {
                throw new NullReferenceException("CancellableStudioMachine was null.  Please check your Mirilix License, or contact.");
            }

            ProcessNotification(obj);

            if (obj is ANotification)
            {
                ANotification notificationValue = obj as ANotification;
                notificationValue.ProcessNotification();
            }
        }

        /// <summary>
        /// Logs the argument's runtime type rather than T, so a value passed as object still logs
        /// its concrete type name.
        /// </summary>
        public void ProcessNotification<T>(T notification)
        {
            log.DebugFormat("Processing {0} notifications", (object)notification.GetType().Name);
        }

        private void ProcessEmailNotification<T>(StudioDbContext dbContext, IEnumerable<UserNotificationRule> notificationRules, T notification)
        {
            foreach (UserNotificationRule rule in notificationRules) {
                // The comparison is exact and case-sensitive, so a rule whose type is "email" is
                // skipped.
                if (rule.NotificatorType == "Email") { ProcessEmailNotificationRule<T>(dbContext, notification, rule); }
            }
        }

        private void ProcessEmailNotificationRule<T>(StudioDbContext dbContext, T notification, UserNotificationRule notificationRule)
        {
            string templateName = notification.GetType().Name;
            // Find returns null for an unknown UserID, and reading Email then throws.
            string receiverEmail = dbContext.Users.Find(notificationRule.UserID).Email;
            Dictionary<string,string> replaceValues = ReplacementValuesForNotificator<T>(notification);
            EmailDispatcher.QueueEmail(templateName, receiverEmail, -1, -1, replaceValues, null);
        }

        private Dictionary<string, string> ReplacementValuesForNotificator<T>(T notification)
        {
            PropertyInfo[] properties = notification.GetType().GetProperties();
            // Keys are lower-cased property names. A property named Title becomes the key "title".
            // Every value is converted to a string, and a null property value becomes an empty string. Two
            // properties whose names differ only by case produce a duplicate key, and ToDictionary throws.
            Dictionary<string,string> replaceValues = properties.ToDictionary(k => k.Name.ToLower(), v => Convert.ToString(v.GetValue(notification)));
            return replaceValues;
        }
    }
}
