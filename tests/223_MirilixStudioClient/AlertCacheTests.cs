using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.StudioServiceReference;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The notifications an account last read, kept in its account cache for when the client is offline.
    /// </summary>
    public class AlertCacheTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "mirilix-alerts-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        private sealed class TempPaths : PathFactory
        {
            private readonly string root;
            public TempPaths(string root) { this.root = root; }
            public override string CreateAccountMetadataPath(int userCode) => Path.Combine(root, userCode.ToString("00"), "AccountInfo.json");
        }

        private sealed class Codes : IUserCodeProvider
        {
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail) => pUserEmail == "ann@x.com" ? 7 : 8;
        }

        [Fact]
        public void The_alerts_saved_for_an_account_are_loaded_for_it_and_not_for_another()
        {
            var paths = new AccountInfoPathProvider(new Codes()) { PathFactory = new TempPaths(root) };
            IAccountCacheService cache = new AccountCacheService(new StudioHost(), null, new JsonDotNetRepository<AccountKey, AccountInfoMetadata>(paths), null, null, null);

            cache.SaveAlerts("ann@x.com", new[]
            {
                new AlertResponse { AlertID = 41, SenderName = "Bob", SessionPublicID = "123-456-789", Subjects = new List<AAlertValue> { new AAlertValue { Subject = "Check page 2" } } },
            });

            var alerts = cache.LoadAlerts("ann@x.com");
            Assert.Equal(41, alerts[0].AlertID);
            Assert.Equal("Bob", alerts[0].SenderName);
            Assert.Equal("Check page 2", alerts[0].Subjects[0].Subject);
            Assert.Null(cache.LoadAlerts("cy@x.com"));
        }
    }
}
