using System;
using Mirilix.Hydra.Collections;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    /// <summary>The conversion server's job queue (its configuration reader is 181's now: tests/181_Mirilix).</summary>
    public class HydraTests
    {
        [Fact]
        public void JobQueueIsFirstInFirstOutWithinItsCapacity()
        {
            var queue = new CircularQueue(2);
            queue.Push("a");
            queue.Push("b");
            Assert.Equal(2, queue.Count);
            // full: a timed push gives up and adds nothing
            Assert.False(queue.PushWait("c", 50));
            Assert.Equal("a", queue.Pop());
            Assert.True(queue.PushWait("c", 50));   // wraps around the ring
            Assert.Equal("b", queue.Pop());
            Assert.Equal("c", queue.Pop());
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void JobQueueRefusesNullItemsAndNoCapacity()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new CircularQueue(0));
            var queue = new CircularQueue(1);
            Assert.Throws<ArgumentNullException>(() => queue.Push(null));
            Assert.Throws<ArgumentNullException>(() => queue.PushWait(null, 10));
        }
    }
}
