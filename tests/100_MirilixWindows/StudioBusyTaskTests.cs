extern alias revu100;
using System;
using revu100::Mirilix.Windows.Tabs.Studio.UIModels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StudioBusyTaskTests
    {
        /// <summary>
        /// The tabs' small busy job: Execute runs the callback, raises SuccessfulEvent and sets Signal.
        /// </summary>
        [Fact]
        public void GenericBusyTaskRunsItsCallbackAndReportsSuccess()
        {
            var ran = 0;
            var succeeded = false;
            var task = new GenericBusyTask("Refreshing", () => ran++);
            task.SuccessfulEvent += () => succeeded = true;

            task.Execute();

            Assert.Equal(1, ran);
            Assert.True(succeeded);
            Assert.True(task.Signal.WaitOne(0));
            task.ThrowIfFailed();
        }

        /// <summary>
        /// A callback that throws is reported through FailedEvent, not SuccessfulEvent, and
        /// ThrowIfFailed rethrows it afterwards.
        /// </summary>
        [Fact]
        public void GenericBusyTaskKeepsTheFailureForThrowIfFailed()
        {
            var boom = new InvalidOperationException("server gone");
            Exception reported = null;
            var succeeded = false;
            var task = new GenericBusyTask("Refreshing", () => { throw boom; });
            task.SuccessfulEvent += () => succeeded = true;
            task.FailedEvent += e => reported = e;

            task.Execute();

            Assert.False(succeeded);
            Assert.Same(boom, reported);
            Assert.Same(boom, Assert.Throws<InvalidOperationException>(() => task.ThrowIfFailed()));
        }
    }
}
