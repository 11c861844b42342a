using System;
using System.Threading;
using Mirilix.Studio.JobQueue;
using Mirilix.Studio.Notifications;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The notification worker: a queued notification is processed, an empty message is refused.</summary>
    public class NotificationWorkerTests
    {
        class CountingNotification : ANotification
        {
            public int Processed;
            public override void ProcessNotification() { Processed++; }
        }

        [Fact]
        public void QueuedNotificationsAreProcessedAndEmptyMessagesRefused()
        {
            var worker = new NotificationWorker();
            var note = new CountingNotification();
            worker.ProcessWorkItem(new Message { Body = note, Created = DateTime.UtcNow }, CancellationToken.None);
            Assert.Equal(1, note.Processed);
            Assert.Throws<NullReferenceException>(() => worker.ProcessWorkItem(new Message(), CancellationToken.None));
        }
    }
}
