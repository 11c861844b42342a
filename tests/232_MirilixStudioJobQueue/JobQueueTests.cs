using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Mirilix.Studio.JobQueue;
using Mirilix.Studio.Notifications;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The job queue's scheduling: a schedule publishes its operation to the message queue on each tick, and
    /// the agent hands each queued message to its worker, in order.</summary>
    public class JobQueueTests
    {
        class RecordingWorker : IWorker
        {
            public readonly List<QueuedExecution> Seen = new List<QueuedExecution>();
            public bool Throw;
            public bool SyncMode { get; set; }

            public void ProcessWorkItem(IMessage message, CancellationToken token)
            {
                Seen.Add((QueuedExecution)message.Body);
                if (Throw)
                    throw new InvalidOperationException("worker failed");
            }
        }

        static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
        }

        [Fact]
        public void AScheduleQueuesItsOperationAndTheAgentHandsItToTheWorker()
        {
            var queue = new InMemoryQueue();
            var client = new MessageQueueClient(queue);
            var scheduler = new Scheduler();
            // Fires at once and then every 50 ms until the scheduler stops it.
            var schedule = new Schedule(client, new TestScheduledOperation(), TimeSpan.Zero, TimeSpan.FromMilliseconds(50));
            scheduler.Schedule(schedule);
            WaitFor(() => queue.Length >= 2);
            scheduler.WaitForFinish();
            int queued = queue.Length;
            Assert.True(queued >= 2);
            Thread.Sleep(150);
            Assert.Equal(queued, queue.Length);

            var worker = new RecordingWorker();
            var agent = new Agent(client, worker) { Timeout = TimeSpan.FromMilliseconds(10) };
            using (var stop = new CancellationTokenSource())
            {
                for (int i = 0; i < queued; i++)
                    agent.WorkInternal(stop.Token);
            }
            Assert.Equal(queued, worker.Seen.Count);
            Assert.All(worker.Seen, e =>
            {
                Assert.Equal("TestScheduledOperation", e.Name);
                Assert.Equal(typeof(TestScheduledOperation).ToString(), e.Type);
                Assert.Equal(string.Empty, e.Input);
            });
        }

        [Fact]
        public void TheAgentWaitsOnAnEmptyQueueAndOutlivesAFailingWorker()
        {
            var queue = new InMemoryQueue();
            var client = new MessageQueueClient(queue);
            var worker = new RecordingWorker { Throw = true };
            var agent = new Agent(client, worker) { Timeout = TimeSpan.FromMilliseconds(100) };
            using (var stop = new CancellationTokenSource())
            {
                var clock = Stopwatch.StartNew();
                agent.WorkInternal(stop.Token);
                Assert.True(clock.ElapsedMilliseconds >= 80);
                Assert.Empty(worker.Seen);

                client.Publish(new QueuedExecution { Name = "one" }).Wait();
                client.Publish(new QueuedExecution { Name = "two" }).Wait();
                agent.WorkInternal(stop.Token);
                agent.WorkInternal(stop.Token);
                Assert.Equal(new[] { "one", "two" }, worker.Seen.ConvertAll(e => e.Name));

                // A cancelled token ends the loop before it takes another message.
                client.Publish(new QueuedExecution { Name = "three" }).Wait();
                stop.Cancel();
                agent.Work(stop.Token);
                Assert.Equal(1, queue.Length);
            }
        }

        [Fact]
        public void AQueuedExecutionOfAnUnknownTypeIsRefusedNamingItsOperationAndType()
        {
            var message = new Message { Body = new QueuedExecution { Name = "Nightly", Type = "No.Such.Type" } };
            var error = Assert.Throws<TypeLoadException>(() => new ScheduledOperationWorker().ProcessWorkItem(message, CancellationToken.None));
            Assert.Equal("The 'Nightly' operation of type 'No.Such.Type' wasnt serialized properly.", error.Message);
        }
    }
}
