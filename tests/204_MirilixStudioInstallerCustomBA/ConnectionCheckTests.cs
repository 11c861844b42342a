using System;
using System.Data.SqlClient;
using System.Linq;
using Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities;
using Xunit;

namespace Mirilix.Tests.StudioInstallerCustomBA
{
    public class ConnectionCheckTests
    {
        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private static SqlConnectionStringBuilder Unreachable()
        {
            return new SqlConnectionStringBuilder("Data Source=127.0.0.1,1;Initial Catalog=MirilixStudio;User ID=sa;Password=x;Connect Timeout=2");
        }

        [Fact]
        public void TestConnectionToAnUnreachableServerStopsWithOneUnclearResult()
        {
            IConnectionCheck check = new SqlAuthConnectionCheck(Unreachable(), new Version(1, 0), new Version(2, 0));
            var results = check.VerifyConnection().ToList();

            var only = Assert.Single(results);
            Assert.True(only.Unclear());
            Assert.StartsWith("Unable to connect to '127.0.0.1,1'.", only.Message);
            // What the install step asks before it shows the dialog.
            Assert.True(results.SomeAreUnclear());
            Assert.False(results.SomeFail());
            Assert.False(results.AllPass());
            Assert.Equal(results, results.OnlyNegativeResults());
        }

        [Fact]
        public void DatabaseChecksOnAnUnreachableServerAreUnclearNotFailed()
        {
            // An unclear existence check must cancel the install, never be read as "no database".
            var validator = new AdoDatabaseVersionValidator(Unreachable().ToString());
            Assert.True(validator.MirilixStudioDatabaseExists().Unclear());
        }

        [Fact]
        public void CheckResultsKeepTheirKindAndMessage()
        {
            Assert.Throws<ArgumentNullException>(() => CheckResult.Pass(""));
            var unclear = CheckResult.Unclear(new InvalidOperationException("boom"), "Checking {0}", "db01");
            Assert.Equal("Checking db01" + Environment.NewLine + "boom", unclear.Message);
            // Braces in the exception's message are kept as they are.
            Assert.Equal("Checking db01" + Environment.NewLine + "bad {x}", CheckResult.Unclear(new InvalidOperationException("bad {x}"), "Checking {0}", "db01").Message);

            var mixed = new[] { CheckResult.Pass("ok"), CheckResult.Fail("no {0}", "access"), unclear };
            Assert.True(mixed.SomeFail());
            Assert.Equal(new[] { "no access", unclear.Message }, mixed.OnlyNegativeResults().Select(r => r.Message));
            Assert.True(new[] { CheckResult.Pass("ok") }.AllPass());
        }
    }
}
