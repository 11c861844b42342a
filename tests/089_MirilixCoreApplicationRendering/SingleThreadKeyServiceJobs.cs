using System.Threading;
using Mirilix.Core.Application.Rendering.RenderServices;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The keyed single-thread service runs the latest action queued under a key, one action at a
    // time on its own task.
    public class SingleThreadKeyServiceJobs
    {
        [Fact]
        public void AKeyQueuedAgainAfterItsActionRanRunsItsNewAction()
        {
            var service = new SingleThreadKeyService();
            var first = new ManualResetEventSlim();
            var second = new ManualResetEventSlim();

            service.QueueTask("page 1", () => first.Set());
            Assert.True(first.Wait(5000));

            service.QueueTask("page 1", () => second.Set());
            Assert.True(second.Wait(5000));
        }
    }
}
