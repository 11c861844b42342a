using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services.Extensions;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    public class StudioClientSdkTests
    {
        [Fact]
        public void Markups_service_asks_for_a_sheets_markups_and_reads_the_bare_array()
        {
            using (var server = new LocalHttpServer(r => r.Url.AbsolutePath.Contains("missing")
                ? Tuple.Create(404, "{\"message\":\"no such sheet\"}")
                : Tuple.Create(200, "[{\"id\":\"m1\",\"type\":\"cloud\",\"status\":\"open\",\"private\":true,\"fillOpacity\":0.5}]")))
            using (var http = new HttpClient { BaseAddress = new Uri(server.Url) })
            {
                var service = new MarkupsService(http);
                var markups = service.GetMarkupsForSheet("sv-1", pStatus: new[] { "open", "closed" }, pLimit: 5).Result.ToList();

                Assert.Single(markups);
                Assert.Equal("m1", markups[0].id);
                Assert.True(markups[0].@private);
                Assert.Equal(0.5, markups[0].fillOpacity);
                // each status is its own key; limit and offset always go
                Assert.Equal("GET /markups/sheet/sv-1?includeCheckpoint=True&status=open&status=closed&limit=5&offset=0", server.Seen[0]);

                // a non-2xx reply is not parsed: it throws with the status
                var e = Assert.Throws<AggregateException>(() => service.GetMarkupsForSheet("missing").Result);
                var http404 = Assert.IsType<HttpRequestResponseException>(e.InnerException);
                Assert.Equal(HttpStatusCode.NotFound, http404.StatusCode);
            }
        }

        [Fact]
        public void Studio_logger_hands_messages_to_its_delegate_with_dotted_subsystems()
        {
            var seen = new List<StudioLogger.LogMessage>();
            var root = new StudioLogger(m => seen.Add(m));
            Assert.NotNull(root.Analytics); // a null analytics argument becomes NullAnalytics

            root.Warn("retry");
            IStudioLogger http = root.GetSubsystemLogger("Net").GetSubsystemLogger("Http");
            http.Error("timeout");
            http.ErrorException("upload", new InvalidOperationException("boom"));
            Assert.Same(root.Analytics, http.Analytics);

            Assert.Equal(3, seen.Count);
            Assert.Equal("[Warn] retry", seen[0].ToStringNotimestamp());
            Assert.Equal(StudioLogLevels.Error, seen[1].Level);
            Assert.Equal("[Error][Net.Http] timeout", seen[1].ToStringNotimestamp());
            // the child logger joins context and exception with a single space
            Assert.StartsWith("[Error][Net.Http] upload System.InvalidOperationException: boom", seen[2].ToStringNotimestamp());

            // a named root prefixes its children; its own messages carry its name
            var named = new List<StudioLogger.LogMessage>();
            var sync = new StudioLogger(m => named.Add(m), null, "Sync");
            sync.GetSubsystemLogger("Db").Info("open");
            sync.ErrorException("commit", new IOException("disk"));
            Assert.Equal("[Info][Sync.Db] open", named[0].ToStringNotimestamp());
            Assert.StartsWith("[Error][Sync] commit : System.IO.IOException: disk", named[1].ToStringNotimestamp());
        }
    }
}
