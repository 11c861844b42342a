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
using Mirilix.Studio.Client.SDK.Search;
using Mirilix.Studio.Client.SDK.Search.Interfaces;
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
        public void Markups_service_sends_a_checkpoint_and_statuses_holding_reserved_characters_as_they_are()
        {
            System.Collections.Specialized.NameValueCollection query = null;
            using (var server = new LocalHttpServer(r => { query = r.QueryString; return Tuple.Create(200, "[]"); }))
            using (var http = new HttpClient { BaseAddress = new Uri(server.Url) })
            {
                new MarkupsService(http).GetMarkupsForSheet("sv-1", "2026-01-05T09:30:00+01:00", new[] { "open&closed" }).Wait();

                Assert.Equal("2026-01-05T09:30:00+01:00", query["checkpoint"]);
                Assert.Equal(new[] { "open&closed" }, query.GetValues("status"));
            }
        }

        private sealed class Matcher : IMatcher<string>
        {
            private readonly Func<string, bool> test;
            public Matcher(Func<string, bool> test) { this.test = test; }
            public bool IsMatch(string item) => test(item);
        }

        [Fact]
        public void A_search_gives_once_each_item_that_every_matcher_accepts()
        {
            var matchers = new[] { new Matcher(s => s.StartsWith("A")), new Matcher(s => s.EndsWith("1")) };

            Assert.Equal(new[] { "A-101" }, new Searcher<string>().Search(new[] { "A-101", "A-102", "S-201" }, matchers));
        }

        [Fact]
        public void A_pair_leaves_a_binding_dictionary_only_when_its_value_is_the_stored_one()
        {
            var sheets = new BindingDictionary<string, string> { { "A-101", "rev 2" } };

            Assert.False(sheets.Remove(new KeyValuePair<string, string>("A-101", "rev 1")));
            Assert.Equal("rev 2", sheets["A-101"]);
            Assert.True(sheets.Remove(new KeyValuePair<string, string>("A-101", "rev 2")));
            Assert.Empty(sheets);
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
