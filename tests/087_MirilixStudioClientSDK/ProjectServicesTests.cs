using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.FeatureFlags.Core;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// A project opened with the Studio web services (the SDK's ServicesClientFactory over a loopback server found
    /// through discovery): its services updater asks the permissions service for the user's permissions in the project,
    /// then the drawings service for the user's limits and the issues and markups services for the project's issues and
    /// markups, which the issue and markup caches keep on disk.
    /// </summary>
    public class ProjectServicesTests : IDisposable
    {
        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        /// <summary>The signed-in user the services act for, with a fixed token.</summary>
        private sealed class User : IServicesUser
        {
            public User(IHostnameProvider hostnames) { HostnameProvider = hostnames; }
            public string UserId => "ann@x";
            public string UserAgent => "Revu/21";
            public IHostnameProvider HostnameProvider { get; }
            public IStudioLogger Logger { get; } = new StudioLogger(m => { });
            public Task<string> GetAuthenticationToken() => Task.FromResult("token-1");
            public int LostConnections;
            public void OnLostConnection() { LostConnections++; }
        }

        private const string Issues =
            "{\"items\":[" +
            "{\"id\":\"I-1\",\"number\":\"1\",\"numberInt\":1,\"title\":\"Crack in slab\",\"assignedTo\":\"ann@x\",\"status\":{\"id\":1,\"name\":\"Open\"},\"priority\":{\"id\":7,\"name\":\"High\"}," +
            "\"tags\":[{\"name\":\"Level 2\"}],\"issueSheets\":[{\"id\":\"S-1\",\"issueId\":\"I-1\",\"sheetId\":\"SV-101\"}]}," +
            "{\"id\":\"I-2\",\"number\":\"2\",\"numberInt\":2,\"title\":\"Door swing\",\"status\":{\"id\":2,\"name\":\"Closed\"},\"priority\":{\"id\":8,\"name\":\"Low\"}}]}";

        private const string Markups =
            "[{\"id\":\"M-1\",\"type\":\"Polygon\",\"status\":\"active\",\"created\":\"2026-01-05T09:00:00Z\",\"createdBy\":\"ann@x\"," +
            "\"modified\":\"2026-01-05T09:00:00Z\",\"projectId\":\"Tw7Kq\",\"sheetVersionId\":\"SV-101\",\"bBox\":[10,20,50,80],\"checkpoint\":\"2026-01-05T09:30:00Z\",\"links\":[]}]";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "sdk-services-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> requests = new List<string>();
        private volatile string permissions = "[{\"Action\":\"viewSheetVersion\",\"Effect\":false},{\"Action\":\"viewIssues\",\"Effect\":false},{\"Action\":\"createIssue\",\"Effect\":true}]";

        public ProjectServicesTests()
        {
            NativeSqliteLoad();
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            FeatureFlagsCollection.SetFeatureFlags(new Mirilix.FeatureFlags.Core.FeatureFlags(null, null,
                new Dictionary<FeatureFlagDefinition, FeatureFlagData> { { FeatureFlagDefinition.CacheIssues, new FeatureFlagData(true) } }));
        }

        private static void NativeSqliteLoad() { Mirilix.Tests.StudioServices.NativeSqlite.Preload(); }

        public void Dispose()
        {
            FeatureFlagsCollection.SetFeatureFlags(null);
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>Discovery, permissions, limits and issues of one project; limits answer 403 when asked to.</summary>
        private HttpListener Serve(out string url, bool limitsForbidden)
        {
            var root = url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    var path = ctx.Request.Url.AbsolutePath;
                    lock (requests) requests.Add(path + " " + ctx.Request.Headers["Authorization"]);
                    string body = null;
                    if (path == "/discovery/api")
                        body = Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Discovery(root);
                    else if (path == "/permissions/projects/Tw7Kq/user/permissions")
                        body = permissions;
                    else if (path == "/drawings/licenseLimits" && !limitsForbidden)
                        body = "{\"MaxSheets\":100,\"SheetsUsed\":90,\"SheetLimitStatus\":1}";
                    else if (path == "/issues/projects/Tw7Kq/issues")
                        body = Issues;
                    body = body ?? LoopbackProjectServices.Answer(path, 0, Markups);
                    if (body == null)
                        ctx.Response.StatusCode = path == "/drawings/licenseLimits" ? 403 : 404;
                    else
                    {
                        var bytes = Encoding.UTF8.GetBytes(body);
                        ctx.Response.ContentType = "application/json";
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private StudioProject Project(string url)
        {
            var endpoint = new StudioEndpoint(url);
            var hostnames = new DiscoveryHostnameProvider(endpoint.Value, null);
            Assert.True(hostnames.Initialized.WaitOne(TimeSpan.FromSeconds(20)));
            var behaviors = new DefaultStudioBehaviors
            {
                ProjectCacheRootPathProvider = new CacheRoot(Path.Combine(dir, "projects")),
                CacheRootPathProvider = new CacheRoot(Path.Combine(dir, "files")),
            };
            var info = new StudioProjectInfo(new StudioProjectId(endpoint, "123-456-789"), "Tower", "bob@x", new DateTime(2026, 1, 5), Guid.NewGuid(), "Tw7Kq", null,
                UserAccessControlModeEnum.OpenAccess);
            var services = new ServicesClientFactory(new HttpClientFactory(), new User(hostnames));
            return new StudioProject(new StudioUserId(endpoint, "ann@x"), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors, services);
        }

        [Fact]
        public void An_update_takes_the_users_permissions_limits_and_the_projects_issues_and_markups_from_the_services()
        {
            using (Serve(out string url, false))
            {
                var project = Project(url);
                var changed = 0;
                project.ProjectModulePermissionsProvider.PermissionsChanged += (s, e) => changed++;

                Assert.False(project.ProjectModulePermissionsProvider.DrawingPermissions.ViewDrawings);
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);

                var permissions = project.ProjectModulePermissionsProvider;
                Assert.True(permissions.DrawingPermissions.ViewDrawings);
                Assert.True(permissions.IssuePermissions.ViewIssues);
                Assert.False(permissions.IssuePermissions.CreateIssue);
                Assert.False(permissions.DrawingPermissions.Upload);
                Assert.Equal(1, changed);
                Assert.Equal(UploadLimitStatusEnum.Approaching, permissions.DrawingLimits.UploadStatus);

                var issues = project.IssueCache.GetIssues().OrderBy(i => i.NumberInt).ToList();
                Assert.Equal(new[] { "Crack in slab", "Door swing" }, issues.Select(i => i.Title));
                Assert.Equal("High", issues[0].Priority.Name);
                Assert.Equal(new[] { "Level 2" }, issues[0].Tags);
                Assert.Equal("I-1", Assert.Single(project.IssueCache.GetIssues("SV-101")).Id);
                Assert.Empty(project.IssueCache.GetIssues("SV-999"));
                Assert.Equal("M-1", Assert.Single(project.MarkupCache.GetMarkups("SV-101")).Id);
                Assert.All(requests.Where(r => !r.StartsWith("/discovery")), r => Assert.EndsWith(" bearer token-1", r));
            }
        }

        // The drawings service refuses the request (403): the project's lost-permission handler reads the user's
        // permissions in the project again.
        [Fact]
        public void A_drawings_request_the_server_refuses_has_the_project_read_its_permissions_again()
        {
            using (Serve(out string url, true))
            {
                var project = Project(url);
                Assert.False(project.ProjectModulePermissionsProvider.DrawingPermissions.ViewDrawings);

                var drawings = Assert.IsType<FilingCabinetService>(project.ServicesClientFactory.CreateDrawings());
                Assert.ThrowsAny<Exception>(() => drawings.GetUserLimits().Wait());

                Assert.True(SpinWait.SpinUntil(() => project.ProjectModulePermissionsProvider.DrawingPermissions.ViewDrawings, TimeSpan.FromSeconds(10)));
                lock (requests) Assert.Contains("/permissions/projects/Tw7Kq/user/permissions bearer token-1", requests);
            }
        }

        [Fact]
        public void A_refused_limits_request_marks_the_limit_reached_and_a_reopened_project_starts_from_the_cached_permissions()
        {
            string url;
            using (Serve(out url, true))
            {
                var project = Project(url);
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);
                Assert.Equal(UploadLimitStatusEnum.Reached, project.ProjectModulePermissionsProvider.DrawingLimits.UploadStatus);
            }

            Thread.Sleep(500);
            var reopened = Project(url);
            Assert.True(reopened.ProjectModulePermissionsProvider.DrawingPermissions.ViewDrawings);
            Assert.False(reopened.ProjectModulePermissionsProvider.IssuePermissions.CreateIssue);
        }

        // Issue rights granted while the project is open reach it with the next update, though its drawing rights stay.
        [Fact]
        public void An_update_that_changes_only_issue_rights_reaches_the_project()
        {
            permissions = "[{\"Action\":\"viewSheetVersion\",\"Effect\":false}]";
            using (Serve(out string url, false))
            {
                var project = Project(url);
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);
                Assert.True(project.ProjectModulePermissionsProvider.DrawingPermissions.ViewDrawings);
                Assert.False(project.ProjectModulePermissionsProvider.IssuePermissions.ViewIssues);

                permissions = "[{\"Action\":\"viewSheetVersion\",\"Effect\":false},{\"Action\":\"viewIssues\",\"Effect\":false}]";
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);
                Assert.True(project.ProjectModulePermissionsProvider.IssuePermissions.ViewIssues);
            }
        }
    }
}
