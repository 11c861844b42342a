using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.Tests.ServerReporting
{
    /// <summary>The reporting site's database connection: read from the conversion server's basicconfig.xml (its
    /// FLSQL listener), found through the server's registry key; a custom string in the registry wins.</summary>
    [Collection("Server registry key")]   // 264's window tests own the same key
    public class DataLayerTests
    {
        private const string Key = @"SOFTWARE\Mirilix Software\Server";

        [Fact]
        public void BuildsTheConnectionFromTheServerConfiguration()
        {
            string config = Path.Combine(Path.GetTempPath(), "basicconfig-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(config,
                "<configuration><sequencer><listeners>" +
                "<item name=\"LOG\" Server=\"nohost\"/>" +
                "<item name=\"FLSQL\" Server=\"dbhost\" UserID=\"reporter\" Password=\"pw1\" Database=\"Jobs.fdb\"/>" +
                "</listeners></sequencer></configuration>");
            bool existed = Registry.LocalMachine.OpenSubKey(Key) != null;
            Assert.False(existed);   // the test owns the key
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(Key)) key.SetValue("config", config);
                string cs = global::ServerReporting.DataLayer.BuildConnectionString();
                Assert.Contains("dbhost", cs);
                Assert.Contains("reporter", cs);
                Assert.Contains("Jobs.fdb", cs);
                Assert.DoesNotContain("nohost", cs);

                using (var key = Registry.LocalMachine.CreateSubKey(Key)) key.SetValue("CustomConnectString", "DataSource=own;Database=own.fdb");
                Assert.Equal("DataSource=own;Database=own.fdb", global::ServerReporting.DataLayer.BuildConnectionString());

                // no config file where the key points: the defaults
                using (var key = Registry.LocalMachine.CreateSubKey(Key)) { key.DeleteValue("CustomConnectString"); key.SetValue("config", config + ".missing"); }
                string def = global::ServerReporting.DataLayer.BuildConnectionString();
                Assert.Contains("localhost", def);
                Assert.Contains("BBConversionServer.fdb", def);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Key, false);
                File.Delete(config);
            }
        }
    }
}
