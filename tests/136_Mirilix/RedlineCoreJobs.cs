using System;
using System.IO;
using Mirilix.Framework;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using Redline = Mirilix.Framework.Redline;

    // The framework's jobs as the program joins them: Redline.Initialize with the program's container,
    // then documents opened into contexts on the container's view.
    [Collection("Redline.Core")]
    public class RedlineCoreJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-redline-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public RedlineCoreJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_framework_is_created_with_its_managers_and_goes_the_unregistered_way()
        {
            Redline core = Redline.Core;
            Assert.NotNull(core);
            Assert.Same(m_oHost, core.Container);
            Assert.NotNull(core.AnnotationManager);
            Assert.NotNull(core.PageManager);
            Assert.NotNull(core.InputManager);
            // No key: the licence stays in force.
            Assert.False(core.IsRegistered());
            Assert.Null(core.GetSerialNumber());
            Assert.Throws<Exception>(() => Redline.Initialize(m_oHost));
        }
    }
}
