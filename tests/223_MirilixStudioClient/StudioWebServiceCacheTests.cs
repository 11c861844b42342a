using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The client's web service over the server and the local cache: online the server answers, offline
    /// the cache, and each side is told of the switch.
    /// </summary>
    public class StudioWebServiceCacheTests
    {
        [Fact]
        public void A_projects_sessions_come_from_the_server_until_the_client_goes_offline_and_from_the_cache_after()
        {
            var fromServer = new MirilixCollaborationResponse();
            var fromCache = new MirilixCollaborationResponse();
            var calls = new List<object[]>();
            var server = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectSessions", args => fromServer },
            });
            var cache = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectSessions", args => fromCache },
            });
            var service = new StudioWebServiceCache(cache, server);

            Assert.Same(fromServer, service.GetProjectSessions("123-456-789"));
            service.GoOffline();
            Assert.Same(fromCache, service.GetProjectSessions("123-456-789"));
            service.GoOnline();
            Assert.Same(fromServer, service.GetProjectSessions("123-456-789"));

            Assert.Equal(new[] { "GetProjectSessions", "GoOffline", "GoOffline", "GetProjectSessions", "GoOnline", "GoOnline", "GetProjectSessions" },
                calls.Select(c => (string)c[c.Length - 1]).ToArray());
            Assert.Equal("123-456-789", calls[3][0]);
        }
    }
}
