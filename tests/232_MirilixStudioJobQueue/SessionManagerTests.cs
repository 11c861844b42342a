using System;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Mirilix.Studio.JobQueue;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The session manager's passes: with no database each pass stops at its first read and only logs,
    /// so one failing pass does not keep the others of the same run from trying.</summary>
    public class SessionManagerTests
    {
        [Fact]
        public void EachPassLogsItsOwnFailureAndTheNextStillRuns()
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(SessionManagerScheduledOperation).Assembly);
            var logger = (Logger)hierarchy.GetLogger(typeof(SessionManagerScheduledOperation).FullName);
            var memory = new MemoryAppender();
            memory.ActivateOptions();
            logger.AddAppender(memory);
            logger.Level = Level.All;
            hierarchy.Configured = true;
            try
            {
                var operation = new SessionManagerScheduledOperation();
                operation.ArchiveSessions();
                operation.DeleteSessions();
                operation.Notifications_Archive();
                operation.Notifications_Delete();

                var errors = memory.GetEvents().Where(e => e.Level == Level.Error).ToList();
                Assert.Equal(new[]
                {
                    "Error archiving sessions.",
                    "Error deleting sessions.",
                    "Unhandled exception in SessionManagerScheduledOperation::Notifications_Archive.",
                    "Unhandled exception in SessionManagerScheduledOperation::Notifications_Delete."
                }, errors.Select(e => e.RenderedMessage).ToArray());
                Assert.All(errors, e => Assert.NotNull(e.ExceptionObject));
                Assert.DoesNotContain(memory.GetEvents(), e => e.Level == Level.Info);
            }
            finally
            {
                logger.RemoveAppender(memory);
            }
        }
    }
}
