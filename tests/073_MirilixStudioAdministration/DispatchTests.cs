using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;
using Mirilix.Studio.Administration.ControlPanel;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The settings window's apply step: QueueBuilder queues the IIS commands and Dispatch runs them, undoing
    /// what ran when one fails (over the IIS stand-in).</summary>
    public class DispatchTests
    {
        [Fact]
        public void AFailingCommandRollsBackTheCommandsBeforeItAndLeavesTheRestQueued()
        {
            var iis = new ServerManager();
            var pool = iis.ApplicationPools.Add("StudioPool-" + Guid.NewGuid().ToString("N"));
            pool.Stop();

            var dispatch = new Dispatch();
            var builder = new QueueBuilder(dispatch.Commands);
            builder.BuildStartAppPoolCommand(pool.Name);
            builder.BuildStartAppPoolCommand("NoSuchPool-" + Guid.NewGuid().ToString("N"));
            builder.BuildStopAppPoolCommand(pool.Name);

            var events = new List<string>();
            dispatch.RegisterOnStartEventHandler(() => events.Add("start " + dispatch.Commands.Count));
            dispatch.RegisterOnIncrementEventHandler(() => events.Add("done " + pool.State));
            dispatch.RegisterOnErrorEventHandler(m => events.Add("error"));
            dispatch.RegisterOnDecrementEventHandler(() => events.Add("undone " + pool.State));
            dispatch.RegisterOnFinishEventHandler(() => events.Add("finish"));
            dispatch.Execute();

            // The failing command's own undo is tried too, and fails the same way (no such pool).
            Assert.Equal(new[] { "start 3", "done Started", "error", "error", "undone Stopped", "finish" }, events);
            Assert.Equal(ObjectState.Stopped, pool.State);
            Assert.Single(dispatch.Commands);
        }

        [Fact]
        public void WithoutRollbackEveryCommandRunsAndCountsEvenAfterAFailure()
        {
            var iis = new ServerManager();
            var pool = iis.ApplicationPools.Add("StudioPool-" + Guid.NewGuid().ToString("N"));
            pool.Stop();

            var dispatch = new Dispatch();
            var builder = new QueueBuilder(dispatch.Commands);
            builder.BuildStartAppPoolCommand("NoSuchPool-" + Guid.NewGuid().ToString("N"));
            builder.BuildStartAppPoolCommand(pool.Name);
            int increments = 0, errors = 0;
            dispatch.RegisterOnIncrementEventHandler(() => increments++);
            dispatch.RegisterOnErrorEventHandler(m => errors++);
            dispatch.ExecuteNoRollback();

            Assert.Equal(2, increments);
            Assert.Equal(1, errors);
            Assert.Equal(ObjectState.Started, pool.State);

            // The queue is undone newest first: the start's undo (a stop) runs before the stop's undo (a start).
            builder.BuildStopAppPoolCommand(pool.Name);
            builder.BuildStartAppPoolCommand(pool.Name);
            dispatch.UnExecuteQueueAsStack();
            Assert.Equal(ObjectState.Started, pool.State);
        }
    }
}
