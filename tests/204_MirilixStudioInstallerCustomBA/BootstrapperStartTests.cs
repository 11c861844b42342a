using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Mirilix.Studio.Installer.CustomBA;
using Xunit;

namespace Mirilix.Tests.StudioInstallerCustomBA
{
    public class BootstrapperStartTests
    {
        [Fact]
        public void BurnHostFindsAndCreatesTheCustomBootstrapperApplication()
        {
            // What BootstrapperCore's host does: read the assembly attribute, create that type.
            var assembly = typeof(CustomBootstrapperApplication).Assembly;
            var attribute = assembly.GetCustomAttribute<BootstrapperApplicationAttribute>();
            Assert.NotNull(attribute);
            Assert.Equal(typeof(CustomBootstrapperApplication), attribute.BootstrapperApplicationType);
            var ba = System.Activator.CreateInstance(attribute.BootstrapperApplicationType);
            Assert.IsAssignableFrom<BootstrapperApplication>(ba);
        }
    }
}
