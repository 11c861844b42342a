using System;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The update check as InAppUpdateProcess makes it: the update client factory finds the updates service
    // by discovery, and its client posts the version, serial, bitness and language to ProductUpdates and
    // reads the offered update and upgrade back. Served here by a loopback server.
    public class UpdateClientTests
    {
        private sealed class Discovery : IDiscoveryService
        {
            private readonly ImmutableDictionary<string, Api> _apis;

            public Discovery(string pUrl)
            {
                _apis = pUrl == null
                    ? ImmutableDictionary<string, Api>.Empty
                    : ImmutableDictionary<string, Api>.Empty.Add("UpdatesService1", new Api("UpdatesService1", "Updates", "1", pUrl, pUrl, "https"));
            }

            public Task<ImmutableDictionary<string, Api>> GetApis(bool fallbackToDefault = true) => Task.FromResult(_apis);

            public Task<Api> GetApi(string id, bool fallbackToDefault = true) => Task.FromResult(_apis.TryGetValue(id, out var api) ? api : null);
        }

        // Answers one request with the given status and body; hands back what it was sent.
        private static HttpListener Serve(HttpStatusCode pStatus, string pBody, out string pUrl, Action<HttpListenerRequest, string> pSeen)
        {
            pUrl = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(pUrl);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        pSeen(ctx.Request, reader.ReadToEnd());
                    }
                    ctx.Response.StatusCode = (int)pStatus;
                    ctx.Response.ContentType = "application/json";
                    byte[] body = Encoding.UTF8.GetBytes(pBody);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public async Task The_update_service_found_by_discovery_answers_a_posted_request_with_the_offered_update()
        {
            string path = null, agent = null, locale = null, sent = null;
            const string offered = "{\"Update\":{\"Version\":\"21.0.40\",\"Url\":\"http://127.0.0.1/Revu_21.0.40.exe\",\"FileSize\":1024,\"Hash\":\"abc\",\"ProductName\":\"Revu\",\"ReleaseNote\":\"notes\"},\"Upgrade\":null}";
            using (Serve(HttpStatusCode.OK, offered, out string url, (r, b) => { path = r.Url.AbsolutePath; agent = r.UserAgent; locale = r.Headers["bb-os-locale"]; sent = b; }))
            {
                var factory = new UpdateClientFactory(new Mirilix.Core.Utilities.Client.HttpClientFactory(), new Discovery(url), "Revu/21.0.30");
                UpdateResponse response;
                using (IUpdateClient client = await factory.CreateClient())
                {
                    response = await client.PostRequest(new UpdateRequest("21.0.30", 1234, false, "en"), CancellationToken.None);
                }

                Assert.Equal("/ProductUpdates", path);
                Assert.Equal("Revu/21.0.30", agent);
                Assert.Equal(CultureInfo.InstalledUICulture.Name, locale ?? "");
                JObject request = JObject.Parse(sent);
                Assert.Equal("21.0.30", (string)request["Version"]);
                Assert.Equal(1234, (int)request["Serial"]);
                Assert.False((bool)request["Is32Bit"]);
                Assert.Equal("en", (string)request["Language"]);

                Assert.Equal("21.0.40", response.Update.Version);
                Assert.Equal(1024, response.Update.FileSize);
                Assert.Null(response.Upgrade);
            }
        }

        [Fact]
        public async Task Without_a_discovered_update_service_no_client_is_made()
        {
            var factory = new UpdateClientFactory(new Mirilix.Core.Utilities.Client.HttpClientFactory(), new Discovery(null), "Revu/21.0.30");
            var e = await Assert.ThrowsAsync<InvalidOperationException>(() => factory.CreateClient());
            Assert.Equal("Update Service URL was not discovered.", e.Message);
        }

        [Fact]
        public async Task A_refused_request_fails_the_check_without_a_retry()
        {
            int requests = 0;
            using (Serve(HttpStatusCode.BadRequest, "{}", out string url, (r, b) => Interlocked.Increment(ref requests)))
            {
                var factory = new UpdateClientFactory(new Mirilix.Core.Utilities.Client.HttpClientFactory(), new Discovery(url), "Revu/21.0.30");
                using (IUpdateClient client = await factory.CreateClient())
                {
                    await Assert.ThrowsAsync<HttpRequestException>(() => client.PostRequest(new UpdateRequest("21.0.30"), CancellationToken.None));
                }
            }
            Assert.Equal(1, requests);
        }
    }
}
