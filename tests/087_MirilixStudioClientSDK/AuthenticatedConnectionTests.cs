using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Discovery.Models;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The client's jobs against a loopback server of the test's own: the server's address is the one
    /// setting the client is given; the discovery list, the API's answers and errors are the server's
    /// own model classes, serialised.
    /// </summary>
    public class AuthenticatedConnectionTests
    {
        private sealed class Request
        {
            public string Method, Path, Authorization, ContentType;
            public byte[] Body;
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string Reason;
            public byte[] Body;

            public static Reply Json(object value) => new Reply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
        }

        /// <summary>The Studio server at a loopback address: discovery names its REST API under /api.</summary>
        private sealed class StudioServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly List<Request> Seen = new List<Request>();

            public StudioServer(Func<Request, Reply> api)
            {
                Url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        var body = new MemoryStream();
                        ctx.Request.InputStream.CopyTo(body);
                        var request = new Request
                        {
                            Method = ctx.Request.HttpMethod, Path = ctx.Request.Url.PathAndQuery,
                            Authorization = ctx.Request.Headers["Authorization"], ContentType = ctx.Request.ContentType, Body = body.ToArray()
                        };
                        Reply reply = request.Path.StartsWith("/discovery/api")
                            ? Reply.Json(new List<Api> { new Api { Id = "rest", Name = "RestService1", FullUrl = Url + "api", Protocol = "http" } })
                            : Track(request, api);
                        ctx.Response.StatusCode = reply.Status;
                        if (reply.Reason != null) ctx.Response.StatusDescription = reply.Reason;
                        ctx.Response.ContentType = "application/json";
                        ctx.Response.OutputStream.Write(reply.Body ?? new byte[0], 0, (reply.Body ?? new byte[0]).Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            private Reply Track(Request request, Func<Request, Reply> api)
            {
                lock (Seen) Seen.Add(request);
                return api(request);
            }

            public AuthenticatedStudioConnection Connect()
            {
                if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
                var endpoint = new StudioEndpoint(Url);
                return new AuthenticatedStudioConnection(endpoint, new DiscoveryHostnameProvider(endpoint.Value, null), "Revu/21", "en");
            }

            public void Dispose() { listener.Close(); }
        }

        private static object Token() => new { token_type = "Bearer", access_token = "t-1", userName = "ann@x", expires_in = 3600 };

        [Fact]
        public void Signing_in_posts_the_password_grant_and_later_requests_carry_the_token()
        {
            using (var server = new StudioServer(r => r.Path == "/api/token" ? Reply.Json(Token()) : Reply.Json(new List<AlertDto>())))
            {
                var connection = server.Connect();
                var token = connection.Authenticate("ann@x", "pw 1").Result;

                Assert.Equal("t-1", token.AccessToken);
                Assert.Equal("grant_type=password&username=ann%40x&password=pw+1", Encoding.UTF8.GetString(server.Seen[0].Body));
                connection.GetAlerts().Wait();
                Assert.Equal("Bearer t-1", server.Seen[1].Authorization);
            }
        }

        [Fact]
        public void Joined_projects_are_read_with_their_sessions()
        {
            var project = new ProjectResponseDto
            {
                PublicID = "111-222-333", Name = "Tower", OwnerEmail = "ann@x", Created = new DateTime(2026, 1, 2),
                Guid = Guid.NewGuid(), AccessControlMode = UserAccessControlModeEnum.ClosedAccess, ContentHost = "s3",
                Sessions = new List<ProjectSessionsResponseDto> { new ProjectSessionsResponseDto { PublicID = "444-555-666" } }
            };
            using (var server = new StudioServer(r => Reply.Json(new List<ProjectResponseDto> { project })))
            {
                var connection = server.Connect();
                var projects = connection.GetProjectsJoined().Result.ToList();

                Assert.Equal("GET /api/projects", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal("Tower", projects.Single().Name);
                Assert.Equal(new StudioEndpoint(server.Url), projects[0].Id.Endpoint);
                Assert.Equal("444-555-666", projects[0].Sessions.Single().PublicID);
            }
        }

        [Fact]
        public void A_server_error_code_in_the_status_comes_back_as_its_typed_exception()
        {
            using (var server = new StudioServer(r => new Reply { Status = 404, Reason = "22000 - Project does not exist" }))
            {
                var connection = server.Connect();
                var e = Assert.Throws<AggregateException>(() => connection.GetProjectInfo(new Mirilix.Studio.Client.SDK.Projects.StudioProjectId(new StudioEndpoint(server.Url), "111-222-333")).Wait());

                Assert.IsType<ProjectDoesNotExistException>(e.InnerException);
                Assert.Equal(22000, ((StudioException)e.InnerException).ErrorCode);
                Assert.Equal("/api/projects/111-222-333", server.Seen.Single().Path);
            }
        }

        [Fact]
        public void A_document_is_uploaded_to_a_session_as_its_data_and_file_in_one_request()
        {
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 upload");
            using (var server = new StudioServer(r => Reply.Json(new SessionDocumentDto { DocumentID = 7, Name = "a.pdf", Size = pdf.Length })))
            {
                var connection = server.Connect();
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var create = new SessionDocumentCreateDto { FileName = "a.pdf", Size = pdf.Length, CRC = "1A2B", Source = "a.pdf" };
                var upload = connection.GetSessionDocumentUploadOperation(session, create, CancellationToken.None).Result;
                var result = upload.Upload(new MemoryStream(pdf)).Result;

                Assert.True(result.Success);
                Assert.Equal(7, result.Data.DocumentID);
                var request = server.Seen.Single();
                Assert.Equal("POST /api/sessions/444-555-666/documents", request.Method + " " + request.Path);
                Assert.StartsWith("multipart/related", request.ContentType);
                string body = Encoding.ASCII.GetString(request.Body);
                Assert.Contains("\"FileName\":\"a.pdf\"", body);
                Assert.Contains("%PDF-1.4 upload", body);
            }
        }

        [Fact]
        public void The_crc_of_a_document_to_upload_is_the_ieee_crc32_of_its_bytes_and_leaves_the_stream_at_its_start()
        {
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("123456789"));
            stream.Position = 4;
            var crc = new Mirilix.Studio.Client.SDK.Projects.CrcCalculator().Calculate(stream).Result;

            Assert.Equal("cbf43926", crc.AsString);
            Assert.Equal(0, stream.Position);
        }

        [Fact]
        public void A_session_document_is_downloaded_from_its_content()
        {
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 download");
            using (var server = new StudioServer(r => r.Path.Contains("/content")
                ? new Reply { Body = pdf }
                : Reply.Json(new SessionDocumentDto { DocumentID = 7, Name = "a.pdf", Size = pdf.Length })))
            {
                var connection = server.Connect();
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var download = connection.GetSessionDocumentDownloadOperation(new StudioSessionDocumentId(session, 7, "a.pdf"), CancellationToken.None).Result;
                var output = new MemoryStream();
                long last = 0;
                download.DownloadProgressEvent += (s, e) => last = e.Transferred;

                Assert.True(download.Download(output).Result);
                Assert.Equal(pdf, output.ToArray());
                Assert.Equal(pdf.Length, last);
                Assert.Equal(new[] { "/api/sessions/444-555-666/documents/7", "/api/sessions/444-555-666/documents/7/content?stream=true" }, server.Seen.Select(r => r.Path));
            }
        }

        [Fact]
        public void Notifications_are_read_as_the_users_alerts()
        {
            var alert = new AlertDto { AlertID = 3, SessionPublicID = "444-555-666", Read = false };
            using (var server = new StudioServer(r => Reply.Json(new List<AlertDto> { alert })))
            {
                var alerts = server.Connect().GetAlerts().Result.ToList();

                Assert.Equal("GET /api/alerts", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal(3, alerts.Single().AlertID);
                Assert.Equal("444-555-666", alerts[0].SessionPublicID);
            }
        }

        [Fact]
        public void A_chat_is_posted_to_the_sessions_history_and_read_back_a_page_at_a_time()
        {
            var chat = new ChatDto { HistoryID = 12, ChatText = "see sheet 3", UserName = "ann@x", UserID = 4 };
            using (var server = new StudioServer(r => r.Method == "POST"
                ? Reply.Json(new ChatCreateResponseDto { ChatID = 12, TimeStamp = new DateTime(2026, 1, 2) })
                : Reply.Json(new List<ChatDto> { chat })))
            {
                var connection = server.Connect();
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                connection.SendChat(session, new ChatCreateDto { ChatType = "0", ChatMessage = "see sheet 3", MarkupIDs = new[] { 9 } }).Wait();
                var read = connection.GetChats(session, 5, 10, true).Result.ToList();

                Assert.Equal("POST /api/sessions/444-555-666/history", server.Seen[0].Method + " " + server.Seen[0].Path);
                var sent = JsonConvert.DeserializeObject<ChatCreateDto>(Encoding.UTF8.GetString(server.Seen[0].Body));
                Assert.Equal("see sheet 3", sent.ChatMessage);
                Assert.Equal(new[] { 9 }, sent.MarkupIDs);
                Assert.Equal("/api/sessions/444-555-666/history?fromID=5&count=10&desc=True", server.Seen[1].Path);
                Assert.Equal(12, read.Single().HistoryID);
                Assert.Equal("ann@x", read[0].UserName);
            }
        }

        [Fact]
        public void The_markups_of_a_session_document_are_read_with_their_resources()
        {
            var markup = new SessionMarkupDto
            {
                MarkupID = 31, PageNumber = 2, Type = "Cloud", CRC = "1a2b", SortKey = 1.5,
                MarkupResources = new List<SessionMarkupResourceDto> { new SessionMarkupResourceDto { MarkupResourceID = 8 } }
            };
            using (var server = new StudioServer(r => Reply.Json(new List<SessionMarkupDto> { markup })))
            {
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var markups = server.Connect().GetMarkups(new StudioSessionDocumentId(session, 7, "a.pdf")).Result.ToList();

                Assert.Equal("GET /api/documents/7/markups", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal(31, markups.Single().MarkupID);
                Assert.Equal(2, markups[0].PageNumber);
                Assert.Equal(8, markups[0].MarkupResources.Single().MarkupResourceID);
            }
        }

        [Fact]
        public void A_markups_popup_is_updated_and_a_markup_deleted_at_its_documents_route()
        {
            using (var server = new StudioServer(r => new Reply()))
            {
                var connection = server.Connect();
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var markup = new SessionMarkupId(new StudioSessionDocumentId(session, 7, "a.pdf"), 31);
                connection.UpdateMarkupPopup(markup, "checked").Wait();
                connection.DeleteMarkup(markup).Wait();

                Assert.Equal(new[] { "PUT /api/documents/7/markups/31", "DELETE /api/documents/7/markups/31" }, server.Seen.Select(r => r.Method + " " + r.Path));
                var sent = JsonConvert.DeserializeObject<SessionMarkupUpdateDto>(Encoding.UTF8.GetString(server.Seen[0].Body));
                Assert.Equal("checked", sent.Popup);
                Assert.Null(sent.AfterMarkupID);
            }
        }

        [Fact]
        public void The_attendees_of_a_joined_session_are_read_with_their_host_and_status()
        {
            var attendees = new List<SessionAttendeeDto>
            {
                new SessionAttendeeDto { Email = "ann@x", UserID = 4, Host = 1, Self = 1, Status = 1, SessionName = "Tower review" },
                new SessionAttendeeDto { Email = "bob@x", UserID = 5, Status = 0, StatusMessage = "away" }
            };
            using (var server = new StudioServer(r => Reply.Json(attendees)))
            {
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var read = server.Connect().GetAttendees(session).Result.ToList();

                Assert.Equal("GET /api/sessions/444-555-666/attendees", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal(new[] { "ann@x", "bob@x" }, read.Select(a => a.Email));
                Assert.Equal(1, read[0].Host);
                Assert.Equal("away", read[1].StatusMessage);
            }
        }
        private static List<ConfigurationDto> Settings(string version) => new List<ConfigurationDto>
        {
            new ConfigurationDto { Name = "MaxFileSize", Value = "2048" },
            new ConfigurationDto { Name = "AuthenticationMode", Value = "MixedModeCredentials" },
            new ConfigurationDto { Name = "ServerType", Value = "Studio" },
            new ConfigurationDto { Name = "ServerVersion", Value = version },
            new ConfigurationDto { Name = "StudioProvider", Value = "Studio Enterprise" }
        };

        [Fact]
        public void The_servers_settings_are_read_and_an_enterprise_server_older_than_3_is_refused()
        {
            string version = "3.1";
            using (var server = new StudioServer(r => Reply.Json(Settings(version))))
            {
                var connection = server.Connect();
                var configuration = new ServerConfiguration(new StudioLogger(m => { }));
                configuration.Update(connection).Wait();

                Assert.Equal("GET /api/configuration", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal(2048, configuration.MaxFileSize);
                Assert.Equal(AuthenticationMode.MixedModeCredentials, configuration.AuthenticationMode);
                Assert.True(configuration.IsEnterprise);
                Assert.Equal(32, configuration.SessionAttendeeLimit);

                version = "2.5";
                var e = Assert.Throws<AggregateException>(() => configuration.Update(connection).Wait());
                Assert.Equal(Exceptions.IncompatibleServer, ((StudioException)e.InnerException).ErrorCode);
            }
        }

        [Fact]
        public void A_server_that_stops_reporting_its_version_is_checked_by_its_provider_and_refused_when_older_than_3()
        {
            var settings = Settings("3.1");
            using (var server = new StudioServer(r => Reply.Json(settings)))
            {
                var connection = server.Connect();
                var configuration = new ServerConfiguration(new StudioLogger(m => { }));
                configuration.Update(connection).Wait();

                settings.RemoveAt(3);
                settings[3].Value = "Mirilix-Studio-Enterprise/2.5";
                var e = Assert.Throws<AggregateException>(() => configuration.Update(connection).Wait());
                Assert.Equal(Exceptions.IncompatibleServer, ((StudioException)e.InnerException).ErrorCode);
            }
        }

        [Fact]
        public void The_sdk_wide_settings_are_read_and_a_server_naming_no_provider_is_refused_after_they_apply()
        {
            var settings = new List<ConfigurationDto>
            {
                new ConfigurationDto { Name = "MaxFileSize", Value = "4096" },
                new ConfigurationDto { Name = "RevisioningEnabled", Value = "True" },
                new ConfigurationDto { Name = "StudioProvider", Value = "Mirilix-Studio-Enterprise/3.2" }
            };
            using (var server = new StudioServer(r => Reply.Json(settings)))
            {
                if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
                var client = new Mirilix.Studio.API.Client.RestAPIClient(server.Url + "api/", server.Url + "api/", "Revu/21", "en");
                ServerConfigurationManager.Instance.Initialize(client).Wait();

                Assert.Equal("GET /api/configuration", server.Seen.Single().Method + " " + server.Seen.Single().Path);
                Assert.Equal(4096, ServerConfigurationManager.FILE_SIZE_LIMIT);
                Assert.True(ServerConfigurationManager.RevisioningEnabled);
                Assert.Equal("Mirilix-Studio-Enterprise/3.2", ServerConfigurationManager.StudioProvider);

                settings.RemoveAt(2);
                var e = Assert.Throws<AggregateException>(() => ServerConfigurationManager.Instance.Initialize(client).Wait());
                Assert.Equal(Exceptions.IncompatibleServer, ((StudioException)e.InnerException).ErrorCode);
                Assert.Null(ServerConfigurationManager.StudioProvider);
            }
        }

        [Fact]
        public void A_sessions_groups_are_read_with_their_members_and_a_member_is_added_under_the_encoded_group_name()
        {
            var groups = new List<GroupDto>
            {
                new GroupDto { Name = "Site team", GroupMembers = new List<GroupUserDto> { new GroupUserDto { Email = "ann@x", DefaultName = "Ann" }, new GroupUserDto { Email = "bob@x" } } },
                new GroupDto { Name = "Empty" }
            };
            using (var server = new StudioServer(r => r.Method == "GET" ? Reply.Json(groups) : new Reply()))
            {
                var connection = server.Connect();
                var session = new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666");
                var read = connection.GetSessionGroups(session).Result.ToList();
                connection.AddGroupMember("Site team", new StudioGroupMember("cy@x")).Wait();

                Assert.Equal("GET /api/sessions/444-555-666/groups", server.Seen[0].Method + " " + server.Seen[0].Path);
                Assert.Equal(new[] { 2, 0 }, read.Select(g => g.Count));
                Assert.Equal("Ann", read[0].GroupMembers[0].DefaultName);
                Assert.Equal("POST /api/groups/" + RestStringEncoding.RestStringEncode("Site team") + "/members", server.Seen[1].Method + " " + server.Seen[1].Path);
                Assert.Equal("cy@x", JsonConvert.DeserializeObject<GroupUserDto>(Encoding.UTF8.GetString(server.Seen[1].Body)).Email);
            }
        }

        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        [Fact]
        public void A_project_is_joined_online_with_its_info_privileges_and_folder_tree_read_from_the_server()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-join-" + Guid.NewGuid().ToString("N"));
            var projectDto = new ProjectResponseDto
            {
                PublicID = "111-222-333", Name = "Tower B", OwnerEmail = "bob@x", Created = new DateTime(2026, 1, 2),
                Guid = Guid.NewGuid(), AccessControlMode = UserAccessControlModeEnum.OpenAccess, ContentHost = "db", PermissionVersion = 2
            };
            var privileges = new UserPermissionDto
            {
                Email = "ann@x",
                Permissions = new List<PermissionDto> { new PermissionDto { Type = (int)RESTProjectPermissionType.ShareItems, Allow = true } }
            };
            var tree = new ProjectFolderResponseDto
            {
                ID = 0, Name = "Tower B", Path = "/Tower B",
                ProjectFolders = new List<ProjectFolderResponseDto>
                {
                    new ProjectFolderResponseDto
                    {
                        ID = 5, ParentFolderID = 0, Name = "Drawings", Path = "/Tower B/Drawings", Permission = 3,
                        ProjectFiles = new List<ProjectItemResponseDto>
                        {
                            new ProjectItemResponseDto { ID = 9, ParentFolderID = 5, Name = "A-101.pdf", Path = "/Tower B/Drawings/A-101.pdf", CRC = 77, Size = 2048, ContentLocation = "db", IsLocked = true, LockOwnerEmail = "ann@x" }
                        }
                    }
                }
            };
            using (var server = new StudioServer(r =>
                r.Path.EndsWith("/join") ? new Reply() :
                r.Path.EndsWith("/permissions/privileges") ? Reply.Json(privileges) :
                r.Path.Contains("/folder-contents") ? Reply.Json(tree) :
                Reply.Json(projectDto)))
            {
                try
                {
                    var connection = server.Connect();
                    var endpoint = new StudioEndpoint(server.Url);
                    var user = new StudioUserId(endpoint, "ann@x");
                    connection.UserInfo = new StudioUserInfo(user, 7, "Ann");
                    var behaviors = new DefaultStudioBehaviors { ProjectCacheRootPathProvider = new CacheRoot(cacheDir) };
                    var project = new StudioProject(user, new StudioProjectInfo(endpoint, new ProjectResponseDto { PublicID = "111-222-333", Name = "Tower", ContentHost = "db" }),
                        connection, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors);

                    project.JoinOnline().Wait();

                    Assert.Equal(new[]
                    {
                        "POST /api/projects/111-222-333/join", "GET /api/projects/111-222-333", "GET /api/projects/111-222-333/permissions/privileges",
                        "GET /api/projects/111-222-333/items/0/folder-contents?recursive=true"
                    }, server.Seen.Select(r => r.Method + " " + r.Path));
                    Assert.True(project.Online());
                    Assert.Equal("Tower B", project.Info.Name);
                    Assert.True(project.Permissions.CanShareItems());
                    Assert.False(project.Permissions.CanDeleteItems());
                    var folder = Assert.Single(project.GetRootFolder().Result.GetFolders());
                    Assert.Equal("/Tower B/Drawings", folder.Info.Path);
                    var file = Assert.Single(folder.GetFiles());
                    Assert.Equal(ProjectFileState.CheckedOutByMe, file.Info.Status);
                    Assert.True(project.Permissions.CanWrite(folder));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch { }
                }
            }
        }

        [Fact]
        public void A_file_added_to_a_project_kept_in_the_servers_database_goes_up_in_one_request_and_joins_its_folder()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-add-" + Guid.NewGuid().ToString("N"));
            var added = new ProjectItemResponseDto { ID = 12, ParentFolderID = 0, Name = "A-102.pdf", Path = "/Tower/A-102.pdf", CRC = 5, Size = 6, ContentLocation = "db" };
            using (var server = new StudioServer(r =>
                r.Path.EndsWith("/items/upload") ? Reply.Json(new UploadProjectFileResponseDto { ProjectItemID = 12 }) :
                Reply.Json(new GetProjectItemInfoResponseDto { Item = added })))
            {
                try
                {
                    var connection = server.Connect();
                    var endpoint = new StudioEndpoint(server.Url);
                    var user = new StudioUserId(endpoint, "ann@x");
                    connection.UserInfo = new StudioUserInfo(user, 7, "Ann");
                    var project = new StudioProject(user, new StudioProjectInfo(endpoint, new ProjectResponseDto { PublicID = "111-222-333", Name = "Tower", ContentHost = "db" }),
                        connection, new StudioLogger(m => { }), new StudioProjectItemFactory(), new DefaultStudioBehaviors { ProjectCacheRootPathProvider = new CacheRoot(cacheDir) });
                    var root = project.GetRootFolder().Result;

                    var file = root.AddFile("A-102.pdf", new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1")), new CommentDto(), CancellationToken.None, TimeSpan.FromMinutes(1), null).Result;

                    var upload = server.Seen[0];
                    Assert.Equal("POST /api/projects/111-222-333/items/upload", upload.Method + " " + upload.Path);
                    Assert.StartsWith("multipart/related", upload.ContentType);
                    var body = Encoding.UTF8.GetString(upload.Body);
                    Assert.Contains("\"FileName\":\"A-102.pdf\"", body);
                    Assert.Contains("\"DestinationFolderID\":0", body);
                    Assert.Contains("%PDF-1", body);
                    Assert.Equal("GET /api/projects/111-222-333/items/12", server.Seen[1].Method + " " + server.Seen[1].Path);
                    Assert.Equal(12, file.Info.Id.Value);
                    Assert.Same(file, Assert.Single(root.GetFiles()));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch { }
                }
            }
        }

        [Fact]
        public void A_project_file_checked_in_goes_up_as_its_data_then_its_bytes_and_a_cancelled_check_in_sends_nothing()
        {
            using (var server = new StudioServer(r => new Reply { Status = 204 }))
            {
                var connection = server.Connect();
                var project = new Mirilix.Studio.Client.SDK.Projects.StudioProjectId(new StudioEndpoint(server.Url), "111-222-333");

                Assert.True(connection.CheckInStudioDBProjectItem(project, 9, 0x1a2b, "sheet 2 revised", true, new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.7 rev")), null, CancellationToken.None).Result);

                var checkin = server.Seen.Single();
                Assert.Equal("POST /api/projects/111-222-333/items/9/checkin", checkin.Method + " " + checkin.Path);
                Assert.StartsWith("multipart/related", checkin.ContentType);
                var body = Encoding.UTF8.GetString(checkin.Body);
                Assert.Contains("\"CRC\":\"00001a2b\"", body);
                Assert.True(body.IndexOf("sheet 2 revised") < body.IndexOf("%PDF-1.7 rev"));

                var cancelled = connection.CheckInStudioDBProjectItem(project, 9, 0x1a2b, "again", null, new MemoryStream(new byte[] { 1 }), null, new CancellationToken(true));
                Assert.IsAssignableFrom<OperationCanceledException>(Assert.Throws<AggregateException>(() => cancelled.Wait()).InnerException);
                Assert.Single(server.Seen);
            }
        }

        [Fact]
        public void A_project_file_kept_in_the_servers_database_is_downloaded_from_its_content()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-get-" + Guid.NewGuid().ToString("N"));
            var bytes = Encoding.ASCII.GetBytes("%PDF-1.7 sheet");
            using (var server = new StudioServer(r =>
                r.Path.EndsWith("/content?stream=true") ? new Reply { Body = bytes } :
                r.Path.EndsWith("/permissions/privileges") ? Reply.Json(new UserPermissionDto { Email = "ann@x", Permissions = new List<PermissionDto>() }) :
                r.Path.Contains("/folder-contents") ? Reply.Json(new ProjectFolderResponseDto { ID = 0, Name = "Tower", Path = "/Tower" }) :
                r.Path.EndsWith("/join") ? new Reply() :
                Reply.Json(new ProjectResponseDto { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "bob@x", ContentHost = "db" })))
            {
                try
                {
                    var connection = server.Connect();
                    var endpoint = new StudioEndpoint(server.Url);
                    var user = new StudioUserId(endpoint, "ann@x");
                    connection.UserInfo = new StudioUserInfo(user, 7, "Ann");
                    var project = new StudioProject(user, new StudioProjectInfo(endpoint, new ProjectResponseDto { PublicID = "111-222-333", Name = "Tower", ContentHost = "db" }),
                        connection, new StudioLogger(m => { }), new StudioProjectItemFactory(), new DefaultStudioBehaviors { ProjectCacheRootPathProvider = new CacheRoot(cacheDir) });
                    project.JoinOnline().Wait();
                    var file = project.GetProjectCopy(new StudioProjectFileInfo
                    {
                        Id = new StudioProjectItemId(project.Id, 9), Name = "A-101.pdf", Path = "/Tower/A-101.pdf", Size = bytes.Length,
                        CRC = new StudioCRC(Mirilix.Core.Utilities.IO.CRC32.CalculateCRC(bytes)), StorageLocation = "db"
                    }).Result;
                    var output = new MemoryStream();

                    Assert.True(file.Download(output, CancellationToken.None, TimeSpan.FromMinutes(1)).Result);
                    Assert.Equal("GET /api/projects/111-222-333/items/9/content?stream=true", server.Seen.Last().Method + " " + server.Seen.Last().Path);
                    Assert.Equal(bytes, output.ToArray());
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch { }
                }
            }
        }
    }
}
