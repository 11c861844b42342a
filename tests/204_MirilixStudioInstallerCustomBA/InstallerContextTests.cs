using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Mirilix.Studio.Installer.CustomBA.Model;
using Xunit;

namespace Mirilix.Tests.StudioInstallerCustomBA
{
    /// <summary>A bootstrapper application with no burn engine behind it (the engine's variables are kept by TestContext).</summary>
    internal class HostlessBootstrapper : BootstrapperApplication
    {
        protected override void Run() { }
    }

    /// <summary>InstallerContext whose engine variables live in dictionaries, as burn would keep them.</summary>
    internal class TestContext : InstallerContext
    {
        public readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
        public readonly Dictionary<string, long> Numbers = new Dictionary<string, long>();

        public TestContext(DefaultSQLServerInfo sql, DefaultServiceInfo service, string thumbprint, string hostname)
            : base(new HostlessBootstrapper(), null, sql, service, thumbprint, hostname) { }

        public override long GetNumericVariable(string key) { return Numbers[key]; }
        public override bool HasNumericVariable(string key) { return Numbers.ContainsKey(key); }
        public override void SetNumericVariable(string key, long value) { Numbers[key] = value; }
        public override string GetStringVariable(string key) { return Strings[key]; }
        public override bool HasStringVariable(string key) { return Strings.ContainsKey(key); }
        public override void SetStringVariable(string key, string value) { Strings[key] = value; }
    }

    public class InstallerContextTests
    {
        [Fact]
        public void BuildsStudioAndCacheConnectionStringsFromTheSqlSettings()
        {
            var ctx = new TestContext(new DefaultSQLServerInfo("db01", "sa", "old", false), new DefaultServiceInfo(), "AB12", "web01");
            // A new context asks burn to create both databases and not to migrate.
            Assert.Equal(1, ctx.Numbers["STUDIODATABASECREATE"]);
            Assert.Equal(0, ctx.Numbers["MIGRATESETTINGS"]);

            ctx.SqlUserName = "installer";
            ctx.SqlPassword = "p;w=1";
            var studio = new SqlConnectionStringBuilder(ctx.MirilixStudioConnectionString);
            var cache = new SqlConnectionStringBuilder(ctx.MirilixCacheConnectionString);
            Assert.Equal("db01", studio.DataSource);
            Assert.Equal("MirilixStudio", studio.InitialCatalog);
            Assert.Equal("MirilixCache", cache.InitialCatalog);
            Assert.False(studio.IntegratedSecurity);
            Assert.Equal("installer", studio.UserID);
            // The engine keeps ';' doubled; the getter gives the plain string back, password intact.
            Assert.Contains(";;", ctx.Strings["STUDIODATABASE"]);
            Assert.Equal("p;w=1", studio.Password);
            // Switching the same context to Windows authentication rebuilds both strings.
            ctx.IntegratedSecurity = true;
            studio = new SqlConnectionStringBuilder(ctx.MirilixStudioConnectionString);
            Assert.True(studio.IntegratedSecurity);
            Assert.Equal(string.Empty, studio.UserID);
            Assert.True(new SqlConnectionStringBuilder(ctx.MirilixCacheConnectionString).IntegratedSecurity);

            // Windows authentication from the installed settings: no SQL user in the string.
            var win = new TestContext(new DefaultSQLServerInfo("db02", null, null, true), new DefaultServiceInfo(), "AB12", "web01");
            Assert.Equal("db02", win.SqlHostname);
            var winConn = new SqlConnectionStringBuilder(win.MirilixStudioConnectionString);
            Assert.True(winConn.IntegratedSecurity);
            Assert.Equal(string.Empty, winConn.UserID);
        }

        [Fact]
        public void FieldChecksReportWhatIsMissingOrWrong()
        {
            var ctx = new TestContext(new DefaultSQLServerInfo(), new DefaultServiceInfo(), "", "");
            Assert.Equal("Please specify the SQL Server hostname", ctx.IsSqlHostnameValid().Message);
            Assert.Equal("Please specify an SSL certificate", ctx.IsValidThumbprint().Message);
            Assert.Equal("Enter a machine name.", ctx.IsHostnameValid().Message);

            foreach (var good in new[] { "web-01.corp.example", "10.0.0.15", "studio" })
            {
                ctx.Hostname = good;
                Assert.True(ctx.IsHostnameValid().Valid, good);
                Assert.Null(ctx.IsHostnameValid().Message);
            }
            foreach (var bad in new[] { "-web", "web.", "a..b", "web_01" })
            {
                ctx.Hostname = bad;
                Assert.Equal("Enter a valid machine name", ctx.IsHostnameValid().Message);
            }
            ctx.Hostname = new string('a', 256);
            Assert.Equal("Machine name is too long.", ctx.IsHostnameValid().Message);
        }

        [Fact]
        public void InstallPathMustNotBeAnExistingFile()
        {
            var ctx = new TestContext(new DefaultSQLServerInfo(), new DefaultServiceInfo(), "AB12", "web01");
            // Default: "Mirilix Software" under the 64-bit program files folder burn reports.
            ctx.Strings["ProgramFiles64Folder"] = Path.GetTempPath();
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Mirilix Software"), ctx.InstallPath);
            Assert.True(ctx.IsInstallPathValid().Valid);

            var file = Path.GetTempFileName();
            try
            {
                ctx.InstallPath = file;
                Assert.Equal("Please specify a valid install directory", ctx.IsInstallPathValid().Message);
                // A folder not yet created is accepted: the installer makes it.
                ctx.InstallPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Assert.True(ctx.IsInstallPathValid().Valid);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PackageIdsAreShownByTheirProductNames()
        {
            var printer = new PackagePrettyPrinter();
            Assert.Equal("Mirilix Studio Enterprise", printer.Print("Mirilix.Studio.ApplicationTier.Installer"));
            Assert.Equal("Microsoft .NET Framework 4.5", printer.Print("NetFx45Web"));
            Assert.Equal("someOtherPackage", printer.Print("someOtherPackage"));
        }
    }
}
