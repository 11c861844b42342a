using System;
using System.IO;
using System.Linq;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// A user's sessions, session permissions and alerts, kept by the SDK's cache and read back
    /// by a cache opened again over the same folder (the next start of the program).
    /// </summary>
    public class StudioUserCacheTests
    {
        private sealed class Root : ICacheRootPathProvider
        {
            public string Path;

            public string GetBasePath()
            {
                return Path;
            }
        }

        [Fact]
        public void A_users_sessions_permissions_and_alerts_are_read_back_after_the_cache_is_reopened()
        {
            var root = new Root { Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "knot-cache-" + Guid.NewGuid().ToString("N")) };
            var server = new StudioEndpoint("studio.example");
            var user = new StudioUserId(server, "ann@example.com");
            var sessionId = new StudioSessionId(server, "123-456-789");
            var session = new StudioSessionInfo(sessionId, "Review", false, true, 0, true,
                new DateTime(2024, 1, 2), new DateTime(2024, 1, 3), new DateTime(2025, 1, 1), null, 2, "Ann");
            try
            {
                var cache = new StudioUserCache(user, new StudioCache(root));
                cache.SetSessions(new[] { session });
                cache.PutSessionPermissions(sessionId, new V2SessionPrivileges(true, sessionId)).Wait();
                cache.PutAlerts(new[] { new AlertDto { AlertID = 5, SenderName = "Bob" } }).Wait();

                var reopened = new StudioUserCache(user, new StudioCache(root));

                Assert.Equal("Review", reopened.GetSession(sessionId).Name);
                Assert.Equal("Review", Assert.Single(reopened.GetSessions()).Name);
                Assert.True(((V2SessionPrivileges)reopened.GetSessionPermissions(sessionId).Result).Host);
                Assert.Equal("Bob", Assert.Single(reopened.GetAlerts().Result).SenderName);
                Assert.Empty(new StudioUserCache(new StudioUserId(server, "bob@example.com"), new StudioCache(root)).GetSessions());
            }
            finally
            {
                Directory.Delete(root.Path, true);
            }
        }
    }
}
