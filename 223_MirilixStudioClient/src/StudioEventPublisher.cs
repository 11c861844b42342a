using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The session layer's events, raised by the session, its documents, markups, attendees and
    /// the client, and heard by the host's panels. Each event starts with an empty handler, so
    /// raising one with no subscribers does nothing; handlers run on the raising thread.
    /// </summary>
    public class StudioEventPublisher
    {
        private static readonly Lazy<StudioEventPublisher> Singleton
            = new Lazy<StudioEventPublisher>(() => new StudioEventPublisher());

        public static StudioEventPublisher Instance
        {
            get { return Singleton.Value; }
        }

        #region Events

        public event EventHandler<ProjectFileCacheItemDeletedEventArgs> ProjectFileCacheItemDeletedEvent = delegate { };
        public event EventHandler<SessionProcessBatchMarkupsCompletedEventArgs> SessionProcessBatchMarkupsCompletedEvent = delegate { };
        public event EventHandler<SessionUpdated2DContextIn3DViewEventArgs> SessionUpdated2DContextIn3DViewEvent = delegate { };
        public event EventHandler<SessionSequencesDownloadedEventArgs> SessionSequencesDownloadedEvent = delegate { };
        public event EventHandler<SessionMarkupUpdatedEventArgs> SessionMarkupUpdatedEvent = delegate { };
        public event EventHandler<SessionPagePositionUpdatedEventArgs> SessionPagePositionUpdatedEvent = delegate { };
        public event EventHandler<SessionDownloadMarkupResourceStartedEventArgs> SessionDownloadMarkupResourceStartedEvent = delegate { };
        public event EventHandler<SessionDownloadMarkupResourceFinishedEventArgs> SessionDownloadMarkupResourceFinishedEvent = delegate { };
        public event EventHandler<SessionDownloadResourceProgressUpdatedEventArgs> SessionDownloadResourceProgressUpdatedEvent = delegate { };
        public event EventHandler<EventArgs> SessionFollowingStoppedEvent = delegate { };
        public event EventHandler<SessionDocumentActivationRequiredEventArgs> SessionDocumentActivationRequiredEvent = delegate { };
        public event EventHandler<SessionFollowCursorUpdatedEventArgs> SessionFollowCursorUpdatedEvent = delegate { };
        public event EventHandler<SessionAttendeeStatusUpdatedEventArgs> SessionAttendeeStatusUpdatedEvent = delegate { };
        public event EventHandler<EventArgs> SessionAttendeeEnabledUpdatedEvent = delegate { };
        public event EventHandler<EventArgs> SessionSettingsUpdatedEvent = delegate { };
        public event EventHandler<SessionDownloadDynamicContentCompletedEventArgs> SessionDownloadDynamicContentCompletedEvent = delegate { };
        public event EventHandler<SessionDocumentProgressEventArgs> SessionDocumentProgressEvent = delegate { };
        public event EventHandler<EventArgs> SessionDocumentStateChangedEvent = delegate { };
        public event EventHandler<EventArgs> SessionAttendeeStateChangedEvent = delegate { };
        public event EventHandler<EventArgs> SessionFolloweeUpdatedEvent = delegate { };
        public event EventHandler<EventArgs> SessionAttendeesRefreshCompletedEvent = delegate { };
        public event EventHandler<EventArgs> SessionAttendeeViewChangeEvent = delegate { };
        public event EventHandler<EventArgs> SessionStateChangedEvent = delegate { };
        public event EventHandler<EventArgs> ReconnectedEvent = delegate { };
        public event EventHandler<EventArgs> AttendeeAccessChangedEvent = delegate { };
        public event EventHandler<EventArgs> DocumentFlashEvent = delegate { };
        public event EventHandler<EventArgs> AttendeeFlashEvent = delegate { };

        #endregion

        public void PublishProjectFileCacheItemDeletedEvent(ProjectFileCacheItemDeletedEventArgs args)
        {
            this.ProjectFileCacheItemDeletedEvent(this, args);
        }

        public void HandleSessionProcessBatchMarkupsCompleted(SessionProcessBatchMarkupsCompletedEventArgs args)
        {
            this.SessionProcessBatchMarkupsCompletedEvent(this, args);
        }

        public void RaiseSessionUpdated2DContextIn3DViewUpdatedEvent(SessionUpdated2DContextIn3DViewEventArgs args)
        {
            this.SessionUpdated2DContextIn3DViewEvent(this, args);
        }

        public void SessionSequencesDownloaded(SessionSequencesDownloadedEventArgs args)
        {
            this.SessionSequencesDownloadedEvent(this, args);
        }

        public void RaiseSessionMarkupUpdatedEvent(SessionMarkupUpdatedEventArgs args)
        {
            this.SessionMarkupUpdatedEvent(this, args);
        }

        public void RaiseSessionPagePositionUpdated(SessionPagePositionUpdatedEventArgs args)
        {
            this.SessionPagePositionUpdatedEvent(this, args);
        }

        public void Publish(SessionDownloadMarkupResourceStartedEventArgs args)
        {
            this.SessionDownloadMarkupResourceStartedEvent(this, args);
        }

        public void Publish(SessionDownloadMarkupResourceFinishedEventArgs args)
        {
            this.SessionDownloadMarkupResourceFinishedEvent(this, args);
        }

        public void Publish(SessionDownloadResourceProgressUpdatedEventArgs args)
        {
            this.SessionDownloadResourceProgressUpdatedEvent(this, args);
        }

        /// <summary>
        /// Following stopped (or is to stop): the host returns to its default interaction.
        /// </summary>
        public void OnFollowMode()
        {
            this.SessionFollowingStoppedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Who this user follows changed (or a follow request was answered).
        /// </summary>
        public void OnFollowingModeChanged()
        {
            this.SessionFolloweeUpdatedEvent(this, EventArgs.Empty);
        }

        public void PublishDocumentActivationRequiredEvent(SessionDocumentActivationRequiredEventArgs args)
        {
            this.SessionDocumentActivationRequiredEvent(this, args);
        }

        public void CursorUpdated(SessionFollowCursorUpdatedEventArgs args)
        {
            this.SessionFollowCursorUpdatedEvent(this, args);
        }

        public void PublishSelfAttendeeUpdate(SessionAttendeeStatusUpdatedEventArgs args)
        {
            this.SessionAttendeeStatusUpdatedEvent(this, args);
        }

        /// <summary>
        /// An attendee's restricted status changed: the attendees that are enabled or withheld.
        /// </summary>
        public void PublishRestrictedStatusChangedEvent()
        {
            this.SessionAttendeeEnabledUpdatedEvent(this, EventArgs.Empty);
        }

        public void RaiseSessionPropertiesChanged()
        {
            this.SessionSettingsUpdatedEvent(this, EventArgs.Empty);
        }

        public void RaiseSessionDownloadDynamicContentCompleted(SessionDownloadDynamicContentCompletedEventArgs args)
        {
            this.SessionDownloadDynamicContentCompletedEvent(this, args);
        }

        public void RaiseSessionDocumentProgress(SessionDocumentProgressEventArgs args)
        {
            this.SessionDocumentProgressEvent(this, args);
        }

        public void RaiseSessionDocumentUpdated()
        {
            this.SessionDocumentStateChangedEvent(this, EventArgs.Empty);
        }

        public void SessionAttendeesUpdated()
        {
            this.SessionAttendeeStateChangedEvent(this, EventArgs.Empty);
        }

        public void SessionAttendeesRefreshCompleted()
        {
            this.SessionAttendeesRefreshCompletedEvent(this, EventArgs.Empty);
        }

        public void PublishSessionAttendeeViewChangeEvent()
        {
            this.SessionAttendeeViewChangeEvent(this, EventArgs.Empty);
        }

        public void RaiseSessionStateChanged()
        {
            this.SessionStateChangedEvent(this, EventArgs.Empty);
        }

        public void RaiseReconnectedEvent()
        {
            this.ReconnectedEvent(this, EventArgs.Empty);
        }

        public void RaiseAttendeeAccessChangedEvent()
        {
            this.AttendeeAccessChangedEvent(this, EventArgs.Empty);
        }

        public void PublishDocumentFlashEvent()
        {
            this.DocumentFlashEvent(this, EventArgs.Empty);
        }

        public void RaiseDocumentFlashEvent()
        {
            this.DocumentFlashEvent(this, EventArgs.Empty);
        }

        public void PublishAttendeeFlashEvent()
        {
            this.AttendeeFlashEvent(this, EventArgs.Empty);
        }
    }
}
