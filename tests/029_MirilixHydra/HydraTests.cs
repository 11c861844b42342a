using System;
using System.IO;
using Mirilix.Hydra.Collections;
using Mirilix.Hydra.Configuration;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    /// <summary>The conversion server's configuration reader and its job queue.</summary>
    public class HydraTests
    {
        [Fact]
        public void ReadsTheServerConfigurationByPath()
        {
            string file = Path.Combine(Path.GetTempPath(), "hydra-config-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                "<hydra><converters><converter name=\"dwf\" priority=\"2\"/><converter name=\"ps\" priority=\"5\"/></converters>" +
                "<notifiers><notifier name=\"drop\"/></notifiers></hydra>");
            try
            {
                IConfiguration root = XmlConfiguration.CreateFromFile(file);
                var converters = root.SubConfigurations("hydra/converters/converter");
                Assert.Equal(2, converters.Count);
                var ps = (IConfiguration)converters[1];
                Assert.Equal("ps", ps.GetString("name"));
                Assert.Equal(5, ps.GetInteger("priority"));
                // missing attributes: "" for strings, Int32.MaxValue for integers
                Assert.Equal("", ps.GetString("path"));
                Assert.Equal(int.MaxValue, ps.GetInteger("timeout"));
                Assert.Equal("drop", root.SubConfiguration("hydra/notifiers/notifier").GetString("name"));
                Assert.Null(root.SubConfiguration("hydra/acquirers"));
                // SetString only changes attributes that are there
                ps.SetInteger("priority", 7);
                Assert.Equal(7, ps.GetInteger("priority"));
                Assert.Throws<NullReferenceException>(() => ps.SetString("path", "x"));
            }
            finally { File.Delete(file); }
        }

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
