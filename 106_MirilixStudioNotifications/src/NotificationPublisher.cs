/*
 * Forwards a notification to an assigned queue client and logs its runtime type name.
 * MessageQueueClient must be set before Publish is called.
 */
using Mirilix.Studio.Notifications;
using log4net;
using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Notifications
{
    public class NotificationPublisher : INotificationPublisher
    {
        private IMessageQueueClient _MessageQueueClient;

        public IMessageQueueClient MessageQueueClient
        {
            get { return _MessageQueueClient; }
            set { _MessageQueueClient = value; }
        }

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Task Publish<T>(T notification)
        {
            try
            {
                // Exceptions thrown synchronously here, including the one caused by an unset
                // client, are caught below. Failures inside the returned task reach only whoever
                // awaits it.
                Task result = MessageQueueClient.Publish(notification);
                // Runs after the publish has been handed off, so an exception here still leaves
                // the message published.
                _log.DebugFormat("NotificationPublisher Publish {0}", notification.GetType().Name);
                return result;
            }
            catch (Exception ex)
            {
                _log.Error("NotificationPublisher Publish get error ", ex);
                // Swallows the error into a completed task, so the caller cannot tell this failure
                // from a success.
                return Task.FromResult(default(T));
            }
        }
    }
}
