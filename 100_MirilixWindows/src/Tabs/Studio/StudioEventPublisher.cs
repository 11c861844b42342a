/*
 * Provides one shared publisher through which group, alert and flash events are raised. Each
 * Publish method raises its matching event synchronously on the caller's thread, with the
 * publisher itself as sender. Every event starts with an empty delegate, so publishing works
 * without a null check even when nobody has subscribed. An exception thrown by a handler passes
 * back to the caller of the Publish method and stops any handlers after it.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    using System;
    using Mirilix.Studio.Client;

    public class StudioEventPublisher : IStudioEventPublisher
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds exactly one instance on first access, even when
        /// several threads ask at once.
        /// </summary>
        private static readonly Lazy<StudioEventPublisher> Singleton
            = new Lazy<StudioEventPublisher>(() => new StudioEventPublisher());

        #region Events
        /// <summary>
        /// The empty delegate stays in the invocation list, so invoking the event never meets a
        /// null delegate.
        /// </summary>
        public event EventHandler<DeletedGroupEventArgs> DeletedGroupEvent = delegate { };
        public event EventHandler<RenamedGroupEventArgs> RenamedGroupEvent = delegate { };

        public event EventHandler<NotificationAlertsEventArgs> CreatedAlertsEvent = delegate { };
        public event EventHandler<NotificationAlertsEventArgs> RemovedAlertsEvent = delegate { };
        public event EventHandler<NotificationAlertsEventArgs> UpdatedAlertsEvent = delegate { };
        public event EventHandler<NotificationAlertsEventArgs> ActivatedEvent = delegate { };
        public event EventHandler<NotificationAlertsEventArgs> MarkedReadEvent = delegate { };
        public event EventHandler<NotificationAlertsEventArgs> MarkedUnreadEvent = delegate { };

        /// <summary>
        /// The four flash events carry no data; their Publish methods pass EventArgs.Empty.
        /// </summary>
        public event EventHandler<EventArgs> DocumentFlashEvent = delegate { };
        public event EventHandler<EventArgs> AttendeeFlashEvent = delegate { };
        public event EventHandler<EventArgs> RecordFlashEvent = delegate { };
        public event EventHandler<EventArgs> NotificationFlashEvent = delegate { };
        #endregion

        /// <summary>
        /// Provides a self initialized singleton instance of a StudioEventPublisher.
        /// </summary>
        public static StudioEventPublisher Instance
        {
            // The first read of Instance creates the publisher, and every later read returns that
            // same object.
            get { return StudioEventPublisher.Singleton.Value; }
        }

        /// <summary>
        /// Subscribers receive the args object unchanged, so a handler that alters it affects the
        /// handlers after it.
        /// </summary>
        public void PublishDeletedGroupEvent(DeletedGroupEventArgs args)
        {
            this.DeletedGroupEvent(this, args);
        }

        public void PublishRenamedGroupEvent(RenamedGroupEventArgs args)
        {
            this.RenamedGroupEvent(this, args);
        }

        #region IStudioEventPublisher Members

        /// <summary>
        /// The alert events all share NotificationAlertsEventArgs; only the event raised tells
        /// subscribers what happened.
        /// </summary>
        public void PublishCreatedAlertsEvent(NotificationAlertsEventArgs args)
        {
            this.CreatedAlertsEvent(this, args);
        }

        public void PublishRemovedAlertsEvent(NotificationAlertsEventArgs args)
        {
            this.RemovedAlertsEvent(this, args);
        }

        public void PublishUpdatedAlertsEvent(NotificationAlertsEventArgs args)
        {
            this.UpdatedAlertsEvent(this, args);
        }

        public void PublishActivatedEvent(NotificationAlertsEventArgs args)
        {
            this.ActivatedEvent(this, args);
        }

        public void PublishMarkedReadEvent(NotificationAlertsEventArgs args)
        {
            this.MarkedReadEvent(this, args);
        }

        public void PublishMarkedUnreadEvent(NotificationAlertsEventArgs args)
        {
            this.MarkedUnreadEvent(this, args);
        }

        /// <summary>
        /// Takes no arguments because the document flash event carries no payload.
        /// </summary>
        public void PublishDocumentFlashEvent()
        {
            this.DocumentFlashEvent(this, EventArgs.Empty);
        }
        #endregion

        #region IStudioEventPublisher Members


        /// <summary>
        /// Works the same way as the other flash events, with no payload.
        /// </summary>
        public void PublishAttendeeFlashEvent()
        {
            this.AttendeeFlashEvent(this, EventArgs.Empty);
        }
        #endregion

        #region IStudioEventPublisher Members


        public void PublishRecordFlashEvent()
        {
            this.RecordFlashEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Like the other flash publishers, it returns only after every subscriber has run.
        /// </summary>
        public void PublishNotificationFlashEvent()
        {
            this.NotificationFlashEvent(this, EventArgs.Empty);
        }

        #endregion
    }
}
