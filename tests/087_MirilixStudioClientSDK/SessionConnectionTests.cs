using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using Mirilix.Studio.Discovery.Models;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using ClientSessionDto = Mirilix.Studio.API.Client.Model.Sessions.SessionDto;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// A session joined online the SDK's way (the signed-in user's connection, the session's server state
    /// connecting through its realtime channel) against a loopback server of the test's own: the REST API
    /// under /api answering with the server's own model classes, and a realtime hub under /signalr speaking
    /// the hub protocol over long polling.
    /// </summary>
    public partial class SessionConnectionTests
    {
        private sealed class Request
        {
            public string Method, Path, Body;
        }

        private sealed class StudioServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Func<Request, object> api;
            public readonly string Url;
            public readonly List<Request> Seen = new List<Request>();
            public readonly List<JObject> HubCalls = new List<JObject>();

            public StudioServer(Func<Request, object> api)
            {
                this.api = api;
                Url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
                listener.Prefixes.Add(Url);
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
                    var request = new Request
                    {
                        Method = ctx.Request.HttpMethod,
                        Path = ctx.Request.Url.PathAndQuery,
                        Body = new StreamReader(ctx.Request.InputStream).ReadToEnd()
                    };
                    int status = 200;
                    string reason = null;
                    object reply;
                    if (request.Path.StartsWith("/discovery/api"))
                    {
                        reply = new List<Api>
                        {
                            new Api { Id = "rest", Name = "RestService1", FullUrl = Url + "api", Protocol = "http" },
                            new Api { Id = "signalr", Name = "SignalRService", FullUrl = Url.TrimEnd('/'), Protocol = "http" },
                            new Api { Id = "sn", Name = "WebtabSessionNotifications", FullUrl = Url + "SessionNotifications.aspx", Protocol = "http" },
                            new Api { Id = "pn", Name = "WebtabProjectNotifications", FullUrl = Url + "ProjectNotifications.aspx", Protocol = "http" }
                        };
                    }
                    else if (request.Path.StartsWith("/signalr/"))
                    {
                        reply = Hub(request, ref status);
                    }
                    else
                    {
                        lock (Seen) Seen.Add(request);
                        reply = api(request);
                        if (reply is HttpStatusCode code)
                        {
                            status = (int)code;
                            reply = null;
                        }
                        else if (reply is Tuple<HttpStatusCode, string> error)
                        {
                            status = (int)error.Item1;
                            reason = error.Item2;
                            reply = null;
                        }
                    }

                    var body = reply == null ? new byte[0] : reply as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    ctx.Response.StatusCode = status;
                    if (reason != null) ctx.Response.StatusDescription = reason;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch
                {
                    ctx.Response.Abort();
                }
            }

            /// <summary>
            /// The hub's side of the realtime channel: negotiation without web sockets, no server-sent events
            /// (so the client falls back to long polling), and the hub's answers to LoginToSession and ExitSession.
            /// </summary>
            private object Hub(Request request, ref int status)
            {
                var query = System.Web.HttpUtility.ParseQueryString(new Uri(Url + request.Path.TrimStart('/')).Query);
                var action = request.Path.Substring("/signalr/".Length).Split('?')[0];
                switch (action)
                {
                    case "negotiate":
                        return new
                        {
                            Url = "/signalr", ConnectionToken = "token-1", ConnectionId = "connection-1", KeepAliveTimeout = (double?)null,
                            DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false,
                            ProtocolVersion = query["clientProtocol"], TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                        };
                    case "connect":
                    case "reconnect":
                        if (query["transport"] != "longPolling")
                        {
                            status = 400;
                            return null;
                        }
                        return new { C = "m-1", S = 1, M = new object[0] };
                    case "start":
                        return new { Response = "started" };
                    case "poll":
                        Thread.Sleep(200);
                        return new { C = "m-1", M = new object[0] };
                    case "send":
                        var call = JObject.Parse(System.Web.HttpUtility.ParseQueryString(request.Body)["data"]);
                        lock (HubCalls) HubCalls.Add(call);
                        object result = null;
                        if ((string)call["M"] == "LoginToSession")
                        {
                            result = new LoginToSessionResponse
                            {
                                SessionPublicID = "444-555-666", SessionName = "Tower review", AttendeeName = "Ann", AttendeeIsHost = true,
                                UserID = 4, UserToken = 99, SessionVersion = 1, SessionV1Permissions = -1, SessionCreated = new DateTime(2026, 1, 2)
                            };
                        }
                        return new { I = (string)call["I"], R = result };
                    default:
                        return null;
                }
            }

            public AuthenticatedStudioConnection Connect()
            {
                if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
                var endpoint = new StudioEndpoint(Url);
                var connection = new AuthenticatedStudioConnection(endpoint, new DiscoveryHostnameProvider(endpoint.Value, null), "Revu/21", "en");
                connection.SetAuthenticationHeader("Bearer", "t-1");
                connection.UserInfo = new StudioUserInfo(new StudioUserId(endpoint, "ann@x"), 4, "Ann");
                return connection;
            }

            public void Dispose() { listener.Close(); }
        }

        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        private static object Json(string text) => Encoding.UTF8.GetBytes(text);

        private static object Api(Request r)
        {
            var path = r.Path.Split('?')[0];
            if (r.Method == "GET" && path == "/api/sessions/444-555-666")
                return new ClientSessionDto { PublicID = "444-555-666", Name = "Tower review", Owner = 1, Version = 1, LastActivity = new DateTime(2026, 1, 3).Ticks, LastConnected = new DateTime(2026, 1, 3).Ticks };
            if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents")
                return new List<SessionDocumentDto> { new SessionDocumentDto { DocumentID = 7, Name = "A-101.pdf", Size = 4, CRC = "0", Location = "db", Created = new DateTime(2026, 1, 2), UploaderID = 5 } };
            if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents/7")
                return new SessionDocumentDto { DocumentID = 7, Name = "A-101.pdf", Size = 4, CRC = "0", Location = "db", Created = new DateTime(2026, 1, 2), UploaderID = 5 };
            if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents/7/content")
                return new byte[] { 1, 2, 3, 4 };
            if (r.Method == "GET" && path == "/api/sessions/444-555-666/attendees")
                return new List<SessionAttendeeDto>
                {
                    new SessionAttendeeDto { Email = "ann@x", UserID = 4, Host = 1, Self = 1, Status = 1, SessionName = "Ann" },
                    new SessionAttendeeDto { Email = "bob@x", UserID = 5, Status = 1, SessionName = "Bob", StatusMessage = "on site" }
                };
            if (r.Method == "GET" && path == "/api/sessions/444-555-666/history")
                return new List<ChatDto> { new ChatDto { HistoryID = 12, SequenceID = 1, ChatText = "see sheet 3", UserName = "bob@x", UserID = 5 } };
            if (r.Method == "PUT" && path == "/api/documents/7/markups")
                return Json("{\"Responses\":[{\"Markup\":{\"MarkupID\":31,\"SortKey\":1.0},\"Resources\":[]}]}");
            if (r.Method == "GET")
                return Json("[]");
            return null;
        }

        private static bool Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void A_session_is_joined_online_with_its_documents_attendees_and_chat_and_a_markup_posted_to_it()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            using (var server = new StudioServer(Api))
            {
                try
                {
                    var connection = server.Connect();
                    var logger = new StudioLogger(m => { });
                    var behaviors = new DefaultStudioBehaviors { SessionCacheRootPathProvider = new CacheRoot(cacheDir) };
                    var user = new StudioUser(connection.UserInfo, "ann@x", "Revu/21", behaviors, new ServerConfiguration(logger), logger);
                    user.GoOnline(connection);
                    var id = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                    var session = new StudioSession(user, id, null, new SessionPathsProvider(new CacheRoot(cacheDir)));

                    Assert.True(session.Data.Connect(user.AuthenticatedConnection).Wait(TimeSpan.FromSeconds(30)));

                    Assert.True(session.Online);
                    Assert.Equal("Tower review", session.Info.Name);
                    Assert.Equal(4, session.UserID);
                    var login = server.HubCalls.First();
                    Assert.Equal("LoginToSession", (string)login["M"]);
                    Assert.Equal("444-555-666", (string)login["A"][2]);
                    Assert.True(Eventually(() => session.Documents.Any()));
                    Assert.Equal("A-101.pdf", session.Documents.Single().Name);
                    var attendees = session.Attendees.GetAttendees().Result.ToList();
                    Assert.Equal(new[] { "ann@x", "bob@x" }, attendees.Select(a => a.Email).OrderBy(e => e));
                    lock (server.Seen) Assert.Contains(server.Seen, r => r.Method == "GET" && r.Path == "/api/sessions/444-555-666/history?count=100&desc=True");

                    var documentId = session.Documents.Single().Id;
                    var markup = new Mirilix.Studio.API.Client.Model.Sessions.MarkupRestDto { MarkupID = -1, PageNumber = 3, Type = "Cloud", CRC = "1a2b", Size = 3, MarkupResources = new List<Mirilix.Studio.API.Client.Model.Sessions.MarkupResourceRestDto>() };
                    var uploaded = user.AuthenticatedConnection.UploadMarkupBatch(new AuthenticatedStudioConnection.UploadMarkupBatchArgs
                    {
                        Chat = new AuthenticatedStudioConnection.ChatData { Message = "cloud on sheet 3" },
                        DocumentId = documentId,
                        Markups = new List<Mirilix.Studio.API.Client.Model.Sessions.UploadMarkupParams>
                        {
                            new Mirilix.Studio.API.Client.Model.Sessions.UploadMarkupParams(id.Value, documentId.value, markup, null, new byte[] { 7, 8, 9 }, null)
                        },
                        ErrorOnDocumentDeleted = true
                    }, null).Result;

                    Assert.Equal(31, uploaded.Single().Markup.MarkupID);
                    string batch;
                    lock (server.Seen) batch = server.Seen.Single(r => r.Method == "PUT" && r.Path == "/api/documents/7/markups").Body;
                    Assert.Contains("\"ChatMessage\":\"cloud on sheet 3\"", batch);
                    Assert.Contains("\"PageNumber\":3", batch);
                    Assert.Contains("\"Type\":\"Cloud\"", batch);

                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        /// <summary>A session joined online over the server's API and hub, its state cached below cacheDir.</summary>
        private static StudioSession Join(StudioServer server, string cacheDir)
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            var connection = server.Connect();
            var logger = new StudioLogger(m => { });
            var behaviors = new DefaultStudioBehaviors { SessionCacheRootPathProvider = new CacheRoot(cacheDir) };
            var user = new StudioUser(connection.UserInfo, "ann@x", "Revu/21", behaviors, new ServerConfiguration(logger), logger);
            user.GoOnline(connection);
            var id = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
            var session = new StudioSession(user, id, null, new SessionPathsProvider(new CacheRoot(cacheDir)));
            Assert.True(session.Data.Connect(user.AuthenticatedConnection).Wait(TimeSpan.FromSeconds(30)));
            return session;
        }

        [Fact]
        public void A_joined_sessions_history_holds_the_newest_page_and_reads_the_older_entries_when_all_are_asked_for()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            using (var server = new StudioServer(r =>
            {
                if (r.Path == "/api/sessions/444-555-666/history?count=100&desc=True")
                    return new List<ChatDto>
                    {
                        new ChatDto { HistoryID = 14, SequenceID = 3, ChatText = "sheet 3 done", UserID = 4 },
                        new ChatDto { HistoryID = 13, SequenceID = 2, ChatText = "see sheet 3", UserID = 5 }
                    };
                if (r.Path == "/api/sessions/444-555-666/history?fromID=2&desc=True")
                    return new List<ChatDto> { new ChatDto { HistoryID = 12, SequenceID = 1, ChatText = "welcome", UserID = 5 } };
                return Api(r);
            }))
            {
                try
                {
                    var session = Join(server, cacheDir);

                    var newest = session.History.ToList();
                    Assert.Equal(new[] { "see sheet 3", "sheet 3 done" }, newest.Select(c => c.Message));
                    Assert.True(newest[1].CreatedByMe);
                    Assert.True(session.History.MoreHistoryItemsAvailable);

                    Assert.True(session.History.LoadAllChats().Wait(TimeSpan.FromSeconds(10)));

                    Assert.Equal(new[] { "welcome", "see sheet 3", "sheet 3 done" }, session.History.Select(c => c.Message));
                    Assert.False(session.History.MoreHistoryItemsAvailable);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        [Fact]
        public void A_joined_session_without_any_history_reports_no_older_entries_to_load()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            using (var server = new StudioServer(r => r.Path.StartsWith("/api/sessions/444-555-666/history") ? new List<ChatDto>() : Api(r)))
            {
                try
                {
                    var session = Join(server, cacheDir);

                    Assert.Empty(session.History.ToList());
                    Assert.False(session.History.MoreHistoryItemsAvailable);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        [Fact]
        public void A_markup_edited_on_an_opened_document_is_queued_and_uploaded_with_its_chat_by_the_sessions_uploader()
        {
            UploadAnEditedCloud(new List<Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceWithContent>(), true, (batch, content, markupId) =>
            {
                Assert.Contains("\"ChatMessage\":\"cloud moved\"", batch);
                Assert.Contains("\"CRC\":\"9f9f\"", batch);
                Assert.Equal("9f9f", content.Markups[markupId].CRC);
            });
        }

        /// <summary>
        /// Joins the session whose document 7 holds cloud 31, queues an edit of the cloud (CRC 9f9f, its resource contents
        /// resourcesWithContent) with the chat "cloud moved" and, once the uploader has sent it, hands check the batch the
        /// server got, the document's markup state and the cloud's id. With readFirst the markup state is read before the
        /// edit is queued; else it is null and queuing the batch makes it.
        /// </summary>
        private static void UploadAnEditedCloud(List<Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceWithContent> resourcesWithContent,
            bool readFirst, Action<string, DocumentState.DynamicContent, SessionMarkupId> check)
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            using (var server = new StudioServer(r =>
            {
                if (r.Method == "GET" && r.Path == "/api/documents/7/markups")
                    return Json("[{\"MarkupID\":31,\"PageNumber\":3,\"Type\":\"Cloud\",\"CRC\":\"1a2b\",\"Size\":3,\"SortKey\":1.0,\"UserID\":4,\"MarkupResources\":[]}]");
                return Api(r);
            }))
            {
                try
                {
                    var session = Join(server, cacheDir);
                    Assert.True(Eventually(() => session.Documents.Any()));
                    var documentId = session.Documents.Single().Id;
                    DocumentState.DynamicContent content = null;
                    if (readFirst)
                    {
                        content = session.Documents.GetDynamicContentState(documentId);
                        Assert.True(content.Refresh().Wait(TimeSpan.FromSeconds(10)));
                    }

                    var markupId = new SessionMarkupId(documentId, 31);
                    var edited = new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupDto
                    {
                        MarkupID = 31, PageNumber = 3, Type = "Cloud", CRC = "9f9f", Size = 3, SortKey = 1.0, UserID = 4,
                        Blob = Convert.ToBase64String(new byte[] { 7, 8, 9 }),
                        MarkupResources = new List<Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto>(),
                        MarkupResourcesWithContent = resourcesWithContent
                    };
                    var item = session.PendingItemFactory.Instantiate(new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupsData
                    {
                        id = new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItemId { Guid = Guid.NewGuid(), SessionId = session.Id },
                        ChatMessage = "cloud moved", SessionDocumentId = documentId,
                        Markups = new Dictionary<SessionMarkupId, Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupDto> { { markupId, edited } }
                    });

                    Assert.True(session.Data.Uploader.EnqueueForUpload(item).Wait(TimeSpan.FromSeconds(10)));

                    Assert.True(Eventually(() => !session.Data.Uploader.UploadQueue.Any()));
                    string batch;
                    lock (server.Seen) batch = server.Seen.Single(r => r.Method == "PUT" && r.Path == "/api/documents/7/markups").Body;
                    check(batch, content, markupId);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        // The server refuses the batch while the session is joined, so it is still in the session's pending
        // cache when the session is left; the next join reads it back and the uploader sends it.
        [Fact]
        public void A_markup_batch_still_queued_when_the_session_is_left_is_uploaded_at_the_next_join()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            bool accepting = false;
            using (var server = new StudioServer(r =>
            {
                if (r.Method == "GET" && r.Path == "/api/documents/7/markups")
                    return Json("[{\"MarkupID\":31,\"PageNumber\":3,\"Type\":\"Cloud\",\"CRC\":\"1a2b\",\"Size\":3,\"SortKey\":1.0,\"UserID\":4,\"MarkupResources\":[]}]");
                if (r.Method == "PUT" && r.Path == "/api/documents/7/markups" && !accepting)
                    return HttpStatusCode.ServiceUnavailable;
                return Api(r);
            }))
            {
                try
                {
                    var session = Join(server, cacheDir);
                    Assert.True(Eventually(() => session.Documents.Any()));
                    var documentId = session.Documents.Single().Id;
                    // the document's markup state is not made first: queuing the batch makes it
                    var edited = new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupDto
                    {
                        MarkupID = 31, PageNumber = 3, Type = "Cloud", CRC = "9f9f", Size = 3, SortKey = 1.0, UserID = 4,
                        Blob = Convert.ToBase64String(new byte[] { 7, 8, 9 }),
                        MarkupResources = new List<Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto>(),
                        MarkupResourcesWithContent = new List<Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceWithContent>()
                    };
                    var item = session.PendingItemFactory.Instantiate(new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupsData
                    {
                        id = new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItemId { Guid = Guid.NewGuid(), SessionId = session.Id },
                        ChatMessage = "cloud moved", SessionDocumentId = documentId,
                        Markups = new Dictionary<SessionMarkupId, Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupDto> { { new SessionMarkupId(documentId, 31), edited } }
                    });
                    Assert.True(session.Data.Uploader.EnqueueForUpload(item).Wait(TimeSpan.FromSeconds(10)));
                    Assert.True(Eventually(() => { lock (server.Seen) return server.Seen.Any(r => r.Method == "PUT"); }));
                    session.Leave().Wait(TimeSpan.FromSeconds(10));

                    int refused;
                    lock (server.Seen) refused = server.Seen.Count(r => r.Method == "PUT");
                    accepting = true;
                    var rejoined = Join(server, cacheDir);

                    Assert.True(Eventually(() => { lock (server.Seen) return server.Seen.Count(r => r.Method == "PUT") > refused; }));
                    Assert.True(Eventually(() => !rejoined.Data.Uploader.UploadQueue.Any()));
                    string batch;
                    lock (server.Seen) batch = server.Seen.Last(r => r.Method == "PUT" && r.Path == "/api/documents/7/markups").Body;
                    Assert.Contains("\"ChatMessage\":\"cloud moved\"", batch);
                    Assert.Contains("\"CRC\":\"9f9f\"", batch);
                    rejoined.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        // A markup batch whose markup list carries no resource contents (null) is still queued and uploaded.
        [Fact]
        public void A_markup_batch_without_resource_contents_is_queued_and_uploaded()
        {
            UploadAnEditedCloud(null, false, (batch, content, markupId) => Assert.Contains("\"CRC\":\"9f9f\"", batch));
        }

        // A batch deletion of an uploaded markup and one made here that never reached the server deletes only the uploaded one there.
        [Fact]
        public void A_batch_deletion_deletes_on_the_server_only_the_markups_the_server_has()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            using (var server = new StudioServer(r =>
            {
                if (r.Method == "GET" && r.Path == "/api/documents/7/markups")
                    return Json("[{\"MarkupID\":31,\"PageNumber\":3,\"Type\":\"Cloud\",\"CRC\":\"1a2b\",\"Size\":3,\"SortKey\":1.0,\"UserID\":4,\"MarkupResources\":[]}]");
                return Api(r);
            }))
            {
                try
                {
                    var session = Join(server, cacheDir);
                    Assert.True(Eventually(() => session.Documents.Any()));
                    var documentId = session.Documents.Single().Id;
                    Assert.True(session.Documents.GetDynamicContentState(documentId).Refresh().Wait(TimeSpan.FromSeconds(10)));
                    var local = new SessionMarkupId(documentId, -1);
                    local.SetPending(Guid.NewGuid());
                    var item = session.PendingItemFactory.Instantiate(new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems.PendingMarkupBatchDeletionData
                    {
                        id = new Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItemId { Guid = Guid.NewGuid(), SessionId = session.Id },
                        Chat = new ChatCreateDto { ChatMessage = "two clouds removed" },
                        sessionMarkupIds = new List<SessionMarkupId> { new SessionMarkupId(documentId, 31), local }
                    });

                    Assert.True(session.Data.Uploader.EnqueueForUpload(item).Wait(TimeSpan.FromSeconds(10)));

                    Assert.True(Eventually(() => !session.Data.Uploader.UploadQueue.Any()));
                    List<string> deleted;
                    lock (server.Seen) deleted = server.Seen.Where(r => r.Method == "DELETE").Select(r => r.Path).ToList();
                    Assert.Equal(new[] { "/api/documents/7/markups/31" }, deleted);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        [Fact]
        public void The_notification_pages_of_a_session_and_of_a_project_are_the_ones_discovery_names_for_each()
        {
            using (var server = new StudioServer(Api))
            {
                var connection = server.Connect();
                var endpoint = new StudioEndpoint(server.Url);

                Assert.Equal(server.Url + "SessionNotifications.aspx", connection.GetManageNotificationsUrl(new StudioSessionId(endpoint, "444-555-666")).Result);
                Assert.Equal(server.Url + "ProjectNotifications.aspx", connection.GetManageNotificationsUrl(new Mirilix.Studio.Client.SDK.Projects.StudioProjectId(endpoint, "111-222-333")).Result);
            }
        }

        [Fact]
        public void A_session_the_server_no_longer_has_is_reported_and_raised_as_its_typed_exception()
        {
            using (var server = new StudioServer(r => (object)Tuple.Create(HttpStatusCode.NotFound, CErrorCodes.ERROR_C_NOSESSION + " - Session does not exist")))
            {
                var connection = server.Connect();
                var id = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                StudioSessionId reported = null;
                connection.SessionNoLongerExists += (s, e) => reported = e;

                var error = Assert.Throws<AggregateException>(() => connection.GetSessionInfo(id).Wait());

                Assert.IsType<SessionDoesNotExistException>(error.InnerException);
                Assert.Equal(id, reported);
            }
        }

        [Fact]
        public void An_account_the_server_answers_404_for_does_not_exist_and_a_refusal_is_raised()
        {
            using (var server = new StudioServer(r => r.Path == "/api/Account/" + RestStringEncoding.RestStringEncode("bob@x")
                ? HttpStatusCode.NotFound : HttpStatusCode.Unauthorized))
            {
                var connection = server.Connect();

                Assert.False(connection.AccountExists("bob@x").Result);
                var error = Assert.Throws<AggregateException>(() => connection.AccountExists("ann@x").Wait());
                Assert.IsAssignableFrom<StudioException>(error.InnerException);
                Assert.Equal(401, ((StudioException)error.InnerException).ErrorCode);
            }
        }

        [Fact]
        public void Several_attendees_access_is_set_one_by_one_and_a_refusal_ends_the_update_as_false()
        {
            using (var server = new StudioServer(r => r.Path.Contains(RestStringEncoding.RestStringEncode("cy@x")) ? (object)HttpStatusCode.Forbidden : null))
            {
                var connection = server.Connect();
                var id = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var update = new SessionAttendeesUpdateDto(new List<SessionAttendeesUpdateDto.SessionAttendee>
                {
                    new SessionAttendeesUpdateDto.SessionAttendee("bob@x", (int)SessionRestrictedStatus.Allow, null),
                    new SessionAttendeesUpdateDto.SessionAttendee("cy@x", (int)SessionRestrictedStatus.Deny, null),
                    new SessionAttendeesUpdateDto.SessionAttendee("dee@x", (int)SessionRestrictedStatus.Allow, null)
                });

                Assert.False(connection.UpdateAttendeesAccess(id, update).Result);

                Assert.Equal(2, server.Seen.Count);
                Assert.All(server.Seen, r => Assert.Equal("PUT", r.Method));
                Assert.Equal((int)SessionRestrictedStatus.Allow, JsonConvert.DeserializeObject<SessionAttendeeUpdateDto>(server.Seen[0].Body).AttendeeAccess);
            }
        }
    }
}
