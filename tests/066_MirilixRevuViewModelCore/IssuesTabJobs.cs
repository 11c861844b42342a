using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.FeatureFlags.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The issues tab of a project (IssuesTabViewModel with its IssuesExplorerViewModel) over the SDK's project opened with
    // the Studio web services of a loopback server: it lists the issues the project's issue cache took from the issues
    // service; an update the timer ran only marks an update available (the list stays), and the refresh command applies it
    // to the list; the explorer's search matches number or title.
    public class IssuesTabJobs : IDisposable
    {
        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        private sealed class User : IServicesUser
        {
            public User(IHostnameProvider hostnames) { HostnameProvider = hostnames; }
            public string UserId => "ann@x";
            public string UserAgent => "Revu/21";
            public IHostnameProvider HostnameProvider { get; }
            public IStudioLogger Logger { get; } = new StudioLogger(m => { });
            public Task<string> GetAuthenticationToken() => Task.FromResult("token-1");
            public void OnLostConnection() { }
        }

        private static string Issue(int number, string title) =>
            "{\"id\":\"I-" + number + "\",\"number\":\"" + number + "\",\"numberInt\":" + number + ",\"title\":\"" + title + "\"," +
            "\"status\":{\"id\":1,\"name\":\"Open\"},\"priority\":{\"id\":7,\"name\":\"High\"}}";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "issues-tab-" + Guid.NewGuid().ToString("N"));
        private volatile string issues = "{\"items\":[" + Issue(1, "Crack in slab") + "," + Issue(2, "Door swing") + "]}";

        public IssuesTabJobs()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            FeatureFlagsCollection.SetFeatureFlags(new Mirilix.FeatureFlags.Core.FeatureFlags(null, null,
                new Dictionary<FeatureFlagDefinition, FeatureFlagData> { { FeatureFlagDefinition.CacheIssues, new FeatureFlagData(true) } }));
        }

        public void Dispose()
        {
            FeatureFlagsCollection.SetFeatureFlags(null);
            try { Directory.Delete(dir, true); } catch { }
        }

        private HttpListener Serve(out string url)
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
                    string body = null;
                    if (path == "/discovery/api")
                        body = Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Discovery(root);
                    else if (path == "/permissions/projects/Tw7Kq/user/permissions")
                        body = "[{\"Action\":\"viewIssues\",\"Effect\":false}]";
                    else if (path == "/drawings/licenseLimits")
                        body = "{\"SheetLimitStatus\":0}";
                    else if (path == "/issues/projects/Tw7Kq/issues")
                        body = issues;
                    body = body ?? Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Answer(path);
                    if (body == null)
                        ctx.Response.StatusCode = 404;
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
            return new StudioProject(new StudioUserId(endpoint, "ann@x"), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors,
                new ServicesClientFactory(new HttpClientFactory(), new User(hostnames)));
        }

        private static string[] Titles(IssuesTabViewModel tab) => tab.Issues.Items.OrderBy(i => i.Issue.NumberInt).Select(i => i.Title).ToArray();

        [Fact]
        public void The_tab_lists_the_cached_issues_and_applies_a_timer_update_only_on_refresh()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);

                var projectViewModel = Fake<IStudioProjectViewModel>.Of(("get_Project", _ => project));
                var tab = new IssuesTabViewModel(projectViewModel, project.Settings);
                ((ITestableViewModel)tab).MainThreadInvoker = new MainThreadInvokerDefault();

                Assert.Equal(new[] { "Crack in slab", "Door swing" }, Titles(tab));
                Assert.False(tab.IsOnline);
                Assert.StartsWith(CoreLoc.Translated.StrLastUpdatedColon, tab.Label);
                Assert.False(tab.RefreshCommand.CanExecute(null));

                issues = "{\"items\":[" + Issue(1, "Crack in slab") + "," + Issue(2, "Door swing") + "," + Issue(3, "Missing rebar") + "]}";
                var done = new ManualResetEventSlim();
                EventHandler<UpdateCompletedEventArgs> completed = (s, e) => { project.ServicesUpdater.TimerInterval = null; done.Set(); };
                project.ServicesUpdater.UpdateCompleted += completed;
                project.ServicesUpdater.TimerInterval = TimeSpan.FromMilliseconds(50);
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));

                Assert.True(tab.IsUpdateAvailable);
                Assert.Equal(CoreLoc.Translated.StrUpdateAvailable, tab.Label);
                Assert.Equal(2, tab.Issues.Items.Count);

                Assert.True(tab.RefreshCommand.CanExecute(null));
                tab.RefreshCommand.Execute(null);
                Assert.False(tab.IsUpdateAvailable);
                Assert.Equal(new[] { "Crack in slab", "Door swing", "Missing rebar" }, Titles(tab));

                var explorer = tab.Explorer;
                explorer.SearchText = "rebar";
                var filter = explorer.GetFilter();
                Assert.Equal(new[] { "Missing rebar" }, tab.Issues.Items.Where(i => filter(i)).Select(i => i.Title));
                explorer.SearchText = "2";
                filter = explorer.GetFilter();
                Assert.Equal(new[] { "Door swing" }, tab.Issues.Items.Where(i => filter(i)).Select(i => i.Title));
                GC.KeepAlive(completed);
            }
        }

        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

            private Fake() : base(typeof(T)) { }

            public static T Of(params (string Name, Func<object[], object> Answer)[] answers)
            {
                var fake = new Fake<T>();
                foreach (var answer in answers)
                {
                    fake._answers[answer.Name] = answer.Answer;
                }
                return (T)fake.GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                var result = _answers.TryGetValue(call.MethodName, out var answer) ? answer(call.Args) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
