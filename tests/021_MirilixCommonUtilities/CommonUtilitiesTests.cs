using System;
using System.Threading;
using Mirilix.Common.Utilities;
using Mirilix.Common.Utilities.Text;
using Mirilix.Common.Utilities.Threading;
using Mirilix.Core.Utilities.Threading;
using Xunit;

namespace Mirilix.Tests.CommonUtilities
{
    public class CommonUtilitiesTests
    {
        // Internationalised host names, as the web links and server addresses use them.
        [Fact]
        public void IdnMappingConvertsHostNamesBothWaysAndRefusesInvalidOnes()
        {
            var helper = new EncodingHelper();
            Assert.Equal("xn--bcher-kva.example", helper.GetIdnMappingAscii("bücher.example"));
            Assert.Equal("bücher.example", helper.GetIdnMappingUnicode("xn--bcher-kva.example"));
            Assert.Equal("plain.example", helper.GetIdnMappingAscii("plain.example"));
            Assert.Throws<ArgumentException>(() => helper.GetIdnMappingAscii("bad..example"));

            var xml = new XmlHelper();
            Assert.True(xml.IsXmlChar('a'));
            Assert.False(xml.IsXmlChar('\u0001'));
            Assert.False(xml.IsXmlChar('\uD800'));
        }

        // The timer raises Elapsed with itself as sender; without AutoReset it fires once.
        [Fact]
        public void SystemTimerRaisesElapsedOnceWithoutAutoReset()
        {
            using (var timer = new BBSystemTimer(20) { AutoReset = false })
            using (var fired = new ManualResetEventSlim())
            {
                int count = 0;
                object sender = null;
                timer.Elapsed += (s, e) => { sender = s; Interlocked.Increment(ref count); fired.Set(); };
                timer.Start();
                Assert.True(fired.Wait(5000));
                Thread.Sleep(150);
                Assert.Equal(1, count);
                Assert.Same(timer, sender);
                Assert.False(timer.Enabled);
            }
        }

        // Work started through BBThread runs on a new named thread with the asked settings.
        [Fact]
        public void BBThreadRunsTheTargetOnItsOwnThread()
        {
            string name = null;
            bool background = false;
            int id = 0;
            using (var done = new ManualResetEventSlim())
            {
                var thread = new BBThread(() =>
                {
                    name = Thread.CurrentThread.Name;
                    background = Thread.CurrentThread.IsBackground;
                    id = new ThreadHelper().GetCurrentManagedThreadID();
                    done.Set();
                }) { Name = "recents-writer", IsBackground = true, Priority = BBThreadPriority.BelowNormal };
                Assert.Equal(BBThreadPriority.BelowNormal, thread.Priority);
                thread.Start();
                Assert.True(done.Wait(5000));
            }
            Assert.Equal("recents-writer", name);
            Assert.True(background);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, id);
        }

        // What the about/support information reports of the machine.
        [Fact]
        public void EnvironmentHelperReportsArchitectureAndFrameworkVersion()
        {
            var env = new EnvironmentHelper();
            Assert.EndsWith(IntPtr.Size == 8 ? " App=64-bit" : " App=32-bit", env.GetArchitecture());
            Assert.Equal(Environment.MachineName, env.GetComputerUniqueID());

            // Without the framework's registry keys (as here) the runtime version is given.
            var shortVersion = env.GetDotNetVersionWin(true);
            var longVersion = env.GetDotNetVersionWin(false);
            Assert.False(string.IsNullOrEmpty(shortVersion));
            if (shortVersion == Environment.Version.ToString())
                Assert.Equal("Registry key not found, possible version " + Environment.Version, longVersion);
        }
    }
}
