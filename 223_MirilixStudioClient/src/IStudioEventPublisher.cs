/*
 * Declares a hub that raises twelve events, each with a Publish method of the same name, so
 * senders and listeners need only share this interface. The six alert events share
 * NotificationAlertsEventArgs, and the two group events each have their own argument type. The
 * four flash events carry plain EventArgs.
 */
using System;

namespace Mirilix.Studio.Client
{
    public interface IStudioEventPublisher
    {
        event EventHandler<DeletedGroupEventArgs> DeletedGroupEvent;
        event EventHandler<RenamedGroupEventArgs> RenamedGroupEvent;
        event EventHandler<NotificationAlertsEventArgs> CreatedAlertsEvent;
        event EventHandler<NotificationAlertsEventArgs> RemovedAlertsEvent;
        event EventHandler<NotificationAlertsEventArgs> UpdatedAlertsEvent;
        event EventHandler<NotificationAlertsEventArgs> ActivatedEvent;
        event EventHandler<NotificationAlertsEventArgs> MarkedReadEvent;
        event EventHandler<NotificationAlertsEventArgs> MarkedUnreadEvent;
        /// <summary>
        /// Their Publish methods take no argument, so a handler learns only that the flash was
        /// raised.
        /// </summary>
        event EventHandler<EventArgs> DocumentFlashEvent;
        event EventHandler<EventArgs> AttendeeFlashEvent;
        event EventHandler<EventArgs> RecordFlashEvent;
        event EventHandler<EventArgs> NotificationFlashEvent;

        void PublishDeletedGroupEvent(DeletedGroupEventArgs args);
        void PublishRenamedGroupEvent(RenamedGroupEventArgs args);
        void PublishCreatedAlertsEvent(NotificationAlertsEventArgs args);
        void PublishRemovedAlertsEvent(NotificationAlertsEventArgs args);
        void PublishUpdatedAlertsEvent(NotificationAlertsEventArgs args);
        void PublishActivatedEvent(NotificationAlertsEventArgs args);
        void PublishMarkedReadEvent(NotificationAlertsEventArgs args);
        void PublishMarkedUnreadEvent(NotificationAlertsEventArgs args);
        void PublishDocumentFlashEvent();
        void PublishAttendeeFlashEvent();
        void PublishRecordFlashEvent();
        void PublishNotificationFlashEvent();
    }
}
