extern alias revu100;
using System;
using System.Threading;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StudioCancellableTaskTests
    {
        private sealed class CountingTask : AbstractCancellableTask
        {
            public int Runs;

            public override string CancelTitle => "Cancel";

            public override string CancelQuestion => "Stop?";

            protected override void Task(CancellationToken cancelToken)
            {
                Runs++;
                cancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// A studio task run to its end reports success; run with a cancelled token it reports
        /// cancellation (not failure), keeps the cancellation for ThrowIfFailed, and releases its
        /// waiters either way.
        /// </summary>
        [Fact]
        public void ExecuteReportsExactlyOneOutcome()
        {
            var task = new CountingTask();
            int successful = 0, cancelled = 0, failed = 0;
            task.SuccessfulEvent += (s, e) => successful++;
            task.CancelledEvent += (s, e) => cancelled++;
            task.FailedEvent += (s, e) => failed++;

            task.Execute(CancellationToken.None);
            Assert.Equal(1, successful);
            Assert.True(task.Signal.WaitOne(0));
            task.ThrowIfFailed();

            using (var source = new CancellationTokenSource())
            {
                source.Cancel();
                task.Execute(source.Token);
            }

            Assert.Equal(2, task.Runs);
            Assert.Equal(1, successful);
            Assert.Equal(1, cancelled);
            Assert.Equal(0, failed);
            Assert.True(task.Signal.WaitOne(0));
            Assert.ThrowsAny<OperationCanceledException>(() => task.ThrowIfFailed());
        }

        /// <summary>
        /// A run that succeeds after a cancelled one leaves nothing for ThrowIfFailed to throw.
        /// </summary>
        [Fact]
        public void ASuccessfulRunClearsTheEarlierRunsFailure()
        {
            var task = new CountingTask();
            using (var source = new CancellationTokenSource())
            {
                source.Cancel();
                task.Execute(source.Token);
            }

            task.Execute(CancellationToken.None);

            task.ThrowIfFailed();
        }
    }
}
