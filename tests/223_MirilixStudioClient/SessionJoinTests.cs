using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
using ServerLoginToSessionResponse = Mirilix.Studio.SignalR.LoginToSessionResponse;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The session client joins a session through the server's realtime hub (a loopback hub of the test's own,
    /// speaking the hub protocol over long polling and answering with the server's LoginToSessionResponse), the
    /// host's container played by the test; the joined session's uploader then queues a markup, kept in the
    /// session cache until it is uploaded.
    /// </summary>
    public class SessionJoinTests
    {
        private sealed class Hub : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly List<JObject> Calls = new List<JObject>();

            public Hub()
            {
                Url = "http://127.0.0.1:" + Loopback.FreePort();
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
                    }
                }) { IsBackground = true }.Start();
            }

            private void Answer(HttpListenerContext ctx)
            {
                try
                {
                    var path = ctx.Request.Url.AbsolutePath;
                    var query = ctx.Request.QueryString;
                    var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    object reply = null;
                    int status = 200;
                    switch (path)
                    {
                        case "/signalr/negotiate":
                            reply = new
                            {
                                Url = "/signalr", ConnectionToken = "token-1", ConnectionId = "connection-1", KeepAliveTimeout = (double?)null,
                                DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false,
                                ProtocolVersion = query["clientProtocol"], TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                            };
                            break;
                        case "/signalr/connect":
                        case "/signalr/reconnect":
                            if (query["transport"] != "longPolling")
                                status = 400;
                            else
                                reply = new { C = "m-1", S = 1, M = new object[0] };
                            break;
                        case "/signalr/start":
                            reply = new { Response = "started" };
                            break;
                        case "/signalr/poll":
                            Thread.Sleep(200);
                            reply = new { C = "m-1", M = new object[0] };
                            break;
                        case "/signalr/send":
                            var call = JObject.Parse(System.Web.HttpUtility.ParseQueryString(body)["data"]);
                            lock (Calls) Calls.Add(call);
                            object result = null;
                            if ((string)call["M"] == "LoginToSession")
                            {
                                result = new ServerLoginToSessionResponse
                                {
                                    SessionPublicID = "444-555-666", SessionName = "Tower review", SessionContentHost = "s3", SessionVersion = 1, SessionV1Permissions = -1,
                                    SessionCreated = new DateTime(2026, 1, 2), AttendeeName = "Ann", AttendeeIsHost = true,
                                    UserID = 4, UserToken = 99, DefaultName = "Ann"
                                };
                            }
                            reply = new { I = (string)call["I"], R = result };
                            break;
                    }
                    var bytes = reply == null ? new byte[0] : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch
                {
                    ctx.Response.Abort();
                }
            }

            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public void A_session_joined_through_the_hub_queues_a_markup_for_upload_in_its_cache()
        {
            var host = "join-test-" + Guid.NewGuid().ToString("N");
            var calls = new List<object[]>();
            using (var hub = new Hub())
            {
                var hostname = ServiceFake<IHostnameProvider>.Make(calls, new Dictionary<string, Func<object[], object>>
                {
                    { "get_SignalRHostname", args => hub.Url },
                    { "get_DisplayHostname", args => host },
                });
                var credentials = new DefaultCredentialsProvider("ann@example.com", "secret");
                var webService = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
                {
                    { "get_AuthenticationHeader", args => "Bearer t-1" },
                });
                var userAgent = ServiceFake<IUserAgentProvider>.Make(calls, new Dictionary<string, Func<object[], object>>
                {
                    { "GetUserAgent", args => "Revu/21" },
                });
                var accountCache = ServiceFake<IStudioCacheService>.Make(calls, new Dictionary<string, Func<object[], object>>());
                // The host's main thread is the calling one: what is posted to it runs at once.
                Func<object[], object> run = args => ((Delegate)args[0]).DynamicInvoke(args.Length > 2 ? (object[])args[1] : null);
                var invoker = ServiceFake<IMainThreadInvoker>.Make(calls, new Dictionary<string, Func<object[], object>>
                {
                    { "BeginInvoke", run },
                    { "Invoke", run },
                });
                StudioClient client = null;
                var container = ServiceFake<IStudioContainer>.Make(calls, new Dictionary<string, Func<object[], object>>
                {
                    { "ResolveHostnameProvider", args => hostname },
                    { "ResolveCredentialsProvider", args => credentials },
                    { "ResolveStudioCacheService", args => accountCache },
                    { "ResolveStudioClient", args => client },
                    { "ResolveMarkupAlertManager", args => ServiceFake<ISessionMarkupAlertManager>.Make(calls, new Dictionary<string, Func<object[], object>>()) },
                    { "GetInvoker", args => invoker },
                    { "BuildMarkupOrderManager", args => ServiceFake<IStudioSessionMarkupOrderManager>.Make(calls, new Dictionary<string, Func<object[], object>>()) },
                });
                var previous = StudioContainer.Instance;
                StudioContainer.SetInstance(container);
                try
                {
                    client = new StudioClient(credentials, webService, userAgent);

                    Assert.Equal(0, client.JoinSession("444-555-666", "Ann").Result);

                    var login = hub.Calls.Single(c => (string)c["M"] == "LoginToSession");
                    Assert.Equal("StudioServerHub", (string)login["H"], StringComparer.OrdinalIgnoreCase);
                    Assert.Equal(new[] { "", "Revu/21", "444-555-666", "Ann" }, login["A"].Select(a => (string)a).ToArray());
                    var session = client.ActiveSession;
                    Assert.Equal("444-555-666", session.SessionID);
                    Assert.Equal("Tower review", session.SessionName);
                    object[][] seen;
                    lock (calls) seen = calls.ToArray();
                    Assert.Contains(seen, c => (string)c[c.Length - 1] == "SaveUserID" && (string)c[0] == "ann@example.com" && (int)c[1] == 4);

                    var uploader = session.SessionUploader;
                    var markup = new Markup { MarkupID = uploader.GetNewPendingID(), UserID = 4, PageNumber = 0, Type = "Square", Blob = "AAAA", SortKey = 1.0 };
                    uploader.EnqueueForUpload(new PendingMarkup(uploader, markup, 7, null));

                    Assert.Equal(markup.MarkupID, uploader.GetPendingMarkups(7).Single().MarkupID);
                    ISessionCacheService reopened = new SessionCacheService(hostname);
                    var queued = reopened.LoadPendingItems("ann@example.com", "444-555-666").Single();
                    var fromCache = (PendingMarkup)PendingItem.FromString(queued.serialized, uploader);
                    Assert.Equal(markup.MarkupID, fromCache.Markup.MarkupID);
                    Assert.Equal(7, fromCache.DocumentID);

                    Assert.True(client.LeaveSession(true, false));
                    Assert.Null(client.ActiveSession);
                }
                finally
                {
                    StudioContainer.SetInstance(previous);
                    var path = Path.Combine(SessionCacheService.SessionCacheRoot, host);
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                }
            }
        }
    }
}
