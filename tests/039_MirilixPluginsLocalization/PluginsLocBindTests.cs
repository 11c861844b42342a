using Mirilix.Plugins.Localization;
using Xunit;

namespace Mirilix.Tests.PluginsLocalization
{
    public class PluginsLocBindTests
    {
        [Fact]
        public void SharedBindingObjectReadsTextsFromTheEmbeddedResources()
        {
            Assert.Same(PluginsLocBind.Strings, PluginsLocBind.Strings);
            Assert.Equal("Copy to:", PluginsLocBind.Strings.StrCopyToColon);
            Assert.Equal("Page size files (*.xml)|*.xml", PluginsLocBind.Strings.StrPageSizeFilter);
        }
    }
}
