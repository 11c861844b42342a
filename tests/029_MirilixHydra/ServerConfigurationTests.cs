using System.IO;
using Mirilix.Hydra;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    public class ServerConfigurationTests
    {
        /// <summary>
        /// The server reads the module assemblies, each sequencer's items by kind (with the item's own
        /// settings), the archive directory and the conversion timeout from its .config file.
        /// </summary>
        [Fact]
        public void TheServerReadsItsModulesAndSequencerFromItsConfigFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<configuration><archive directory='C:\\archive'/><timeout maxTime='600000'/>" +
                "<modules><notification><dllimport name='test' classname='TestNotifierFactory' file='Mirilix.Hydra.dll'/></notification>" +
                "<joblistener><dllimport name='mutex' classname='FilterListenerMutexFactory' file='Mirilix.Hydra.dll'/></joblistener></modules>" +
                "<sequencer><notifiers><item name='test' directory='C:\\out'/></notifiers><listeners><item name='mutex'/></listeners></sequencer>" +
                "</configuration>");
            try
            {
                var config = new ServerConfiguration();
                config.Load(file);

                Assert.Equal("C:\\archive", config.ArchiveDirectory);
                Assert.Equal(600000, config.ConversionTimeout);
                ServerConfiguration.ModuleConfig notifier = Assert.Single(config.ModuleImports.Modules(3));
                Assert.Equal("TestNotifierFactory", notifier.classname);
                Assert.Equal("Mirilix.Hydra.dll", notifier.filename);
                Assert.Equal("mutex", Assert.Single(config.ModuleImports.Modules(4)).name);
                Assert.Empty(config.ModuleImports.Modules(0));

                ServerConfiguration.ModuleBundle<ServerConfiguration.ModuleItem> sequencer = Assert.Single(config.Sequencers);
                ServerConfiguration.ModuleItem item = Assert.Single(sequencer.Modules(3));
                Assert.Equal("test", item.name);
                Assert.Equal("C:\\out", item.self.GetString("directory"));
                Assert.Equal("mutex", Assert.Single(sequencer.Modules(4)).name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
