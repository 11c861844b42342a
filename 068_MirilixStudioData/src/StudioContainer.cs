/*
 * Holds one shared container that supplies a credential provider and three message queues:
 * scheduled operations, notifications and realtime events. Each queue is created on the first
 * Resolve call, under its own lock, and is then reused. The client and publisher resolvers build a
 * new wrapper object on every call, but all of them sit on that one shared queue. The Release
 * methods dispose whatever queue has been created.
 */
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Notifications;
using System;
using System.Reflection;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.MSMQ;
using Demeanor;
using log4net;
using System.Threading;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The class is sealed and its constructor is private, so the only instance is the one reached
    /// through Instance.
    /// </summary>
    public sealed class StudioContainer
    {
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the factory at most once, even
        /// when several threads read Instance at the same time on first use.
        /// </summary>
        private static readonly Lazy<StudioContainer> _instance = new Lazy<StudioContainer>(() => new StudioContainer());
        /// <summary>
        /// Each queue has its own lock object, so creating one queue never blocks a thread that is
        /// resolving another.
        /// </summary>
        private readonly object _notificationQueueLocker = new object();
        private readonly object _scheduledOperationQueueLocker = new object();
        /// <summary>
        /// ResolveRealtimeEventQueue fills this public field, but callers can also assign it, and
        /// any non-null value is returned as it is.
        /// </summary>
        public IStudioQueue WebAPIEventQueue;
        private readonly object _realtimeEventQueueLocker = new object();
        private StudioContainer()
        {
            // BCrypt is only the default; the public setter can swap in another provider, and
            // ResolveCredentialProvider returns whichever one is current.
            this.CredentialProvider = new BCryptCredentialProvider();
        }

        public static StudioContainer Instance
        {
            get { return _instance.Value; }
        }

        public ICredentialProvider CredentialProvider { get; set; }

        /// <summary>
        /// If a queue is assigned here before the first ResolveNotificationQueue call, that queue
        /// is used and no MSMQ queue is created.
        /// </summary>
        public IQueue NotificationQueue
        {
            get; set;
        }

        public IQueue ScheduledOperationQueue
        {
            get; set;
        }

        public ICredentialProvider ResolveCredentialProvider()
        {
            return this.CredentialProvider;
        }
        public IRepositoryFactory ResolveCacheFactory()
        {
            return new CacheFactory();
        }

        public IQueue ResolveScheduledOperationQueue()
        {
            // The outer check skips the lock once the queue exists. The inner check stops a thread
            // that waited on the lock from building a second queue after another thread has
            // already built one.
            if (this.ScheduledOperationQueue == null)
            {
                lock (this._scheduledOperationQueueLocker)
                {
                    if (this.ScheduledOperationQueue == null)
                    {
                        logger.Info("Creating scheduled operations MSMQ queue.");
                        this.ScheduledOperationQueue = new MSMQ.MSMQ(StringEncryptor.SCHEDULED_OPERATIONS_QUEUE_PATH);
                    }
                }
            }
            return this.ScheduledOperationQueue;
        }

        public Mirilix.Studio.IStudioQueue ResolveRealtimeEventQueue()
        {
            if (this.WebAPIEventQueue == null)
            {
                lock (this._realtimeEventQueueLocker)
                {
                    if (this.WebAPIEventQueue == null)
                    {
                        logger.Info("Creating Realtime Event queue.");
                        // The field is assigned only after Initialize succeeds, so a thread skipping
                        // the outer check never sees a queue that is not yet initialized.
                        IStudioQueue queue = new MSMQStudioQueue();
                        // If Initialize throws, the field stays null and the exception reaches the
                        // caller, so the next call tries again to create the queue.
                        queue.Initialize(Mirilix.Studio.Settings.GetFromCache().QueueConnectionString, CancellationToken.None);
                        this.WebAPIEventQueue = queue;
                    }
                }
            }
            return this.WebAPIEventQueue;
        }

        public IQueue ResolveNotificationQueue()
        {
            if (this.NotificationQueue == null)
            {
                lock (_notificationQueueLocker)
                {
                    if (this.NotificationQueue == null)
                    {
                        logger.Info("Creating notification MSMQ queue.");
                        this.NotificationQueue = new MSMQ.MSMQ(StringEncryptor.NOTIFICATION_QUEUE_PATH);
                    }
                }
            }
            return this.NotificationQueue;
        }

        /// <summary>
        /// Every call returns a new MessageQueueClient, but all of these clients wrap the same
        /// notification queue.
        /// </summary>
        public IMessageQueueClient ResolveNotificationClient()
        {
            var queue = this.ResolveNotificationQueue();
            var client = new MessageQueueClient(queue);
            return client;
        }

        public IMessageQueueClient ResolveScheduledOperationClient()
        {
            var queue = this.ResolveScheduledOperationQueue();
            var client = new MessageQueueClient(queue);
            return client;
        }

        /// <summary>
        /// The publisher receives its client through a property rather than its constructor, so the
        /// client is set before the publisher is returned.
        /// </summary>
        public INotificationPublisher ResolveNotificationPublisher()
        {
            var messageQueueClient = this.ResolveNotificationClient();
            var notificationPublisher = new NotificationPublisher();
            notificationPublisher.MessageQueueClient = messageQueueClient;
            return notificationPublisher;
        }
        public INotificationPublisher ResolveScheduledOperationPublisher()
        {
            var messageQueueClient = this.ResolveScheduledOperationClient();
            var notificationPublisher = new NotificationPublisher();
            notificationPublisher.MessageQueueClient = messageQueueClient;
            return notificationPublisher;
        }
        /// <summary>
        /// Dispose is called only when a notification queue has been created or assigned; otherwise
        /// the method only logs.
        /// </summary>
        public void ReleaseNotificationQueue()
        {
            logger.Debug("---Releasing NotificationQueue...");
            if (NotificationQueue != null)
            {
                NotificationQueue.Dispose();
            }
            logger.Debug("---Released NotificationQueue...");
        }
        public void ReleaseScheduleOperationQueue()
        {
            logger.Debug("---Releasing NotificationQueue...");
            if (ScheduledOperationQueue != null)
            {
                ScheduledOperationQueue.Dispose();
            }
            logger.Debug("---Released ScheduledOperationQueue...");
        }

    }
}
