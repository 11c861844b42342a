using System;
using System.Linq;
using Microsoft.Web.Administration;
using Mirilix.Studio.Management;
using Mirilix.Studio.Management.Utilities;
using Xunit;

namespace Mirilix.Tests.StudioManagement
{
    public class StudioManagementTests
    {
        // A local port that accepts and drops each connection: not a database server.
        private static readonly System.Net.Sockets.TcpListener NotSql = StartNotSql();
        private static readonly string NotSqlServer = "Data Source=127.0.0.1," + ((System.Net.IPEndPoint)NotSql.LocalEndpoint).Port + ";Initial Catalog=Studio;User ID=sa;Password=x;Connect Timeout=2";

        private static System.Net.Sockets.TcpListener StartNotSql()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            new System.Threading.Thread(() => { while (true) listener.AcceptTcpClient().Close(); }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void DatabaseChecksAnswerNoWhenNoSqlServerAnswers()
        {
            IDatabaseConnectivity db = new DatabaseConnectivity(NotSqlServer);
            Assert.False(db.CanEstablishConnection().Result);
            Assert.False(db.DoesDatabaseExist("Studio").Result);
            Assert.False(db.IsEnterprise("Studio").Result);
            Assert.False(db.HasCorrectPermissions("Studio").Result);
            Assert.Equal(new Version(0, 0), db.GetDatabaseVersion("Studio").Result);

            Assert.Throws<ArgumentNullException>(() => new DatabaseConnectivity(""));
            Assert.Throws<ArgumentNullException>(() => new DatabaseConnectivity(NotSqlServer, null));
        }

        [Fact]
        public void ImpersonatedChecksAnswerNoWhenTheSignInFails()
        {
            // Here LogonUser (advapi32) cannot be reached, so the sign-in fails before the wrapped check.
            var db = new WindowsImpersonatedDatabaseConnectivity(new DatabaseConnectivity(NotSqlServer), "svc", "DOMAIN", "pw");
            Assert.False(db.CanEstablishConnection().Result);
            Assert.Equal(new Version(0, 0, 0), db.GetDatabaseVersion("Studio").Result);
            Assert.Throws<ArgumentNullException>(() => new WindowsImpersonatedDatabaseConnectivity(new DatabaseConnectivity(NotSqlServer), "svc", "DOMAIN", ""));
        }

        [Fact]
        public void UserAgentIsSplitIntoProductTokens()
        {
            var tokens = new UserAgentParser().Parse("Studio.Enterprise/2019.1b2 (x64; build) Revu/20 Plain").ToList();
            Assert.Equal(new[] { "Studio.Enterprise", "Revu", "Plain" }, tokens.Select(t => t.Name));
            Assert.Equal("x64; build", tokens[0].Comment);
            Assert.Equal(new Version(2019, 12), tokens[0].GetStrippedVersion());
            Assert.Null(tokens[2].Version);
            Assert.Null(tokens[2].Comment);
            Assert.Throws<ArgumentException>(() => tokens[1].GetStrippedVersion());

            Assert.Throws<FormatException>(() => new UserAgentParser().Parse("   "));
            Assert.Throws<ArgumentNullException>(() => new UserAgentParser().Parse(null));
        }

        [Fact]
        public void ValidationResultsFormatTheirMessages()
        {
            var fail = ValidationResult.Fail("Server {0} unreachable", "db1");
            Assert.Equal(ValidationResultType.Fail, fail.Type);
            Assert.Equal("Server db1 unreachable", fail.Message);
            Assert.Equal(ValidationResultType.Pass, ValidationResult.Pass("ok").Type);
        }

        [Fact]
        public void WebsiteRunsAsAUserAndBackAsThePoolIdentity()
        {
            using (var iis = new ServerManager())
            {
                var site = iis.Sites.Add("StudioTestSite", "/srv/studio", 8088);
                site.Applications.First().ApplicationPoolName = "StudioTestPool";
                site.Applications.Add("/api", "/srv/studio/api").ApplicationPoolName = "StudioTestPool";
                iis.ApplicationPools.Add("StudioTestPool");
            }

            var web = new WebsiteController("StudioTestSite");
            Assert.True(web.IsRunningAsApplicationPoolIdentity().Result);
            Assert.Equal("ApplicationPoolIdentity", web.GetLogonUser().Result);

            web.RunAsUser(@"CORP\studio", "pw").Wait();
            Assert.True(web.IsRunningAsUser(@"corp\STUDIO").Result);
            Assert.False(web.IsRunningAsUser(@"CORP\other").Result);
            Assert.Equal(@"CORP\studio", web.GetLogonUser().Result);

            web.ResetApplicationPoolIdentity().Wait();
            Assert.False(web.IsRunningAsUser(@"CORP\studio").Result);
            Assert.True(web.IsRunningAsApplicationPoolIdentity().Result);

            web.Stop().Wait();
            Assert.False(web.IsRunning().Result);
            web.Start().Wait();
            Assert.True(web.IsRunning().Result);

            Assert.Throws<ArgumentNullException>(() => new WebsiteController(""));
        }
    }
}
