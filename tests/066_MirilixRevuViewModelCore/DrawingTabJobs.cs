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
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.StudioRemote.Drawings;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Xunit;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
using SelectionChangedEventArgs = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.SelectionChangedEventArgs;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The drawings tab (DrawingTabViewModel with its explorer of the latest sheets and its log of the published
    // versions) over a project opened with 087's services, whose drawings service is a loopback server answering with
    // the server's own DTOs (DrawingSheetVersionInfoListDto): the sheets and versions listed; a sheet opened from the
    // explorer's Open item through 065's StudioProjectViewModel, from the project's drawing cache into the documents as
    // a DrawingRemoteDocument; a version deleted through the Delete item, after which the tab asks the server again.
    [Collection("Default dialog service")]   // ViewModel's default dialog service is process-wide: each class here sets it
    public class DrawingTabJobs : IDisposable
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

        private readonly string dir = Path.Combine(Path.GetTempPath(), "drawing-tab-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> deleted = new List<string>();
        private int versionLists;

        // A-101 in two published versions; A-102's only version is still waiting to be published.
        private readonly List<DrawingSheetVersionInfoDto> versions = new List<DrawingSheetVersionInfoDto>
        {
            Version("v-1", "s-1", "A-101", 1, SheetStatus.Published),
            Version("v-2", "s-1", "A-101", 2, SheetStatus.Published),
            Version("v-3", "s-2", "A-102", 1, SheetStatus.PendingPublish)
        };

        public DrawingTabJobs()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
        }

        public void Dispose()
        {
            ViewModel.SetDefaultDialogService(null);
            try { Directory.Delete(dir, true); } catch { }
        }

        private static DrawingSheetVersionInfoDto Version(string id, string sheetId, string number, int version, SheetStatus status) =>
            new DrawingSheetVersionInfoDto
            {
                Id = id, SheetId = sheetId, DrawingNumber = number, Name = "Plan " + number, PublishVersion = version, Status = (int)status,
                Created = "2026-01-0" + version + "T09:00:00Z", Modified = "2026-01-0" + version + "T09:00:00Z", Issued = "2026-01-05T09:00:00Z",
                Discipline = new DisciplineDto { Id = 101, Title = "Architectural" }
            };

        /// <summary>Discovery, the user's permissions, the cabinet's versions; one version read and deleted.</summary>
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
                    var path = ctx.Request.Url.AbsolutePath.ToLowerInvariant();
                    string body = null;
                    lock (versions)
                    {
                        var one = versions.FirstOrDefault(v => path == "/drawings/filingcabinets/tw7kq/sheets/" + v.SheetId + "/versions/" + v.Id);
                        if (path == "/discovery/api")
                            body = Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Discovery(root);
                        else if (path == "/permissions/projects/tw7kq/user/permissions")
                            body = "[{\"Action\":\"viewSheetVersion\",\"Effect\":false},{\"Action\":\"deleteSheetVersion\",\"Effect\":false}]";
                        else if (path == "/drawings/filingcabinets/tw7kq/sheets/versions")
                        {
                            versionLists++;
                            body = JsonConvert.SerializeObject(new DrawingSheetVersionInfoListDto { Count = versions.Count, Items = versions.ToArray() });
                        }
                        else if (one != null)
                            body = JsonConvert.SerializeObject(one);
                        else if (ctx.Request.HttpMethod == "DELETE" && path.StartsWith("/drawings/filingcabinets/tw7kq/sheets/versions/"))
                        {
                            var id = path.Substring(path.LastIndexOf('/') + 1);
                            deleted.Add(id);
                            versions.RemoveAll(v => v.Id == id);
                            body = "";
                        }
                    }
                    body = body ?? Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Answer(ctx.Request.Url.AbsolutePath);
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

        private DiscoveryHostnameProvider hostnames;

        private StudioProject Project(string url)
        {
            var endpoint = new StudioEndpoint(url);
            hostnames = new DiscoveryHostnameProvider(endpoint.Value, null);
            Assert.True(hostnames.Initialized.WaitOne(TimeSpan.FromSeconds(20)));
            var behaviors = new DefaultStudioBehaviors
            {
                ProjectCacheRootPathProvider = new CacheRoot(Path.Combine(dir, "projects")),
                CacheRootPathProvider = new CacheRoot(Path.Combine(dir, "files")),
            };
            var info = new StudioProjectInfo(new StudioProjectId(endpoint, "123-456-789"), "Tower", "bob@x", new DateTime(2026, 1, 5), Guid.NewGuid(), "Tw7Kq", null,
                UserAccessControlModeEnum.OpenAccess);
            var project = new StudioProject(new StudioUserId(endpoint, "ann@x"), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors,
                new ServicesClientFactory(new HttpClientFactory(), new User(hostnames)));
            Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);
            return project;
        }

        /// <summary>The project as the project view model hands it on, online; its sheets are not opened here.</summary>
        private static IStudioProjectViewModel OnlineProjectViewModel(StudioProject project) =>
            Fake<IStudioProjectViewModel>.Of(
                ("get_Project", x => Fake<IStudioProject>.Over(project, ("Online", _ => true))),
                ("get_AnalyticsData", _ => Fake<IProjectAnalyticsData>.Of()),
                ("CanOpenSheets", _ => false));

        private static DrawingTabViewModel Tab(IStudioProjectViewModel projectViewModel, StudioProject project)
        {
            var tab = new DrawingTabViewModel(projectViewModel, project.Settings);
            ((ITestableViewModel)tab).MainThreadInvoker = new MainThreadInvokerDefault();
            tab.Explorer.RefreshItems().Wait();
            return tab;
        }

        private static IMenuItemViewModel MenuItem<T>(ExplorerViewModel explorer, IStudioItemViewModel selected)
        {
            explorer.SelectionChangedCommand.Execute(new SelectionChangedEventArgs(() => new object[] { selected }));
            var opened = new MenuOpenedEventArgs();
            explorer.ContextMenuCommand.Execute(opened);
            return opened.Items.OfType<T>().Cast<IMenuItemViewModel>().Single();
        }

        private static string[] Rows(ExplorerViewModel explorer) =>
            explorer.Items.OfType<IDrawingItemViewModel>().Select(d => d.VersionInfo.DrawingNumber + " v" + d.VersionInfo.PublishVersion).ToArray();

        [Fact]
        public void The_explorer_lists_each_sheets_latest_version_and_the_log_every_published_version()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                var tab = Tab(OnlineProjectViewModel(project), project);

                Assert.Equal(new[] { "A-101 v2", "A-102 v1" }, Rows(tab.Explorer).OrderBy(r => r));
                var log = tab.DrawingLog;
                log.RefreshItems().Wait();
                Assert.Equal(new[] { "A-101 v1", "A-101 v2" }, Rows(log));

                log.ShowLatestVersionOnly = true;
                log.RefreshItems().Wait();
                Assert.Equal(new[] { "A-101 v2" }, Rows(log));
            }
        }

        [Fact]
        public void Open_brings_a_cached_sheet_into_the_documents_through_the_project_view_model()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                var cached = project.PathsProvider.DrawingsPath.GetPath(new DrawingSheetVersionId("ann@x", "123-456-789", "Tw7Kq", "s-1", "v-2"));
                Directory.CreateDirectory(cached);
                SamplePdf.Write(Path.Combine(cached, "v-2.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
                });
                var documents = new Documents();
                var descriptor = Fake<IStudioDescriptor>.Of(("get_Documents", _ => documents), ("get_MainThreadInvoker", _ => new MainThreadInvokerDefault()));
                // the program keeps its studio view model; the project view model holds it only weakly
                var studio = new StudioViewModel(descriptor, null, new StudioLogger(m => { }));
                var projectViewModel = new StudioProjectViewModel(studio, project);
                var tab = Tab(projectViewModel, project);
                var sheet = tab.Explorer.Items.OfType<IDrawingItemViewModel>().Single(d => d.VersionInfo.Id == "v-2");

                var open = MenuItem<OpenDrawingMenuItemViewModel>(tab.Explorer, sheet);
                ViewModel.SetDefaultDialogService(Fake<IDialogService>.Of(("ShowModalAsync", _ => new TaskCompletionSource<BBDialogResult>().Task)));
                Assert.False(project.Online());
                Assert.True(open.Command.CanExecute(null));
                // The open continues on the thread that started it, as on the program's window thread.
                var windowThread = new WindowThreadContext();
                SynchronizationContext.SetSynchronizationContext(windowThread);
                try
                {
                    open.Command.Execute(null);
                    Assert.True(SpinWait.SpinUntil(() => { windowThread.RunPosted(); return documents.Count == 1; }, TimeSpan.FromSeconds(20)));
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                }
                var drawing = Assert.IsType<DrawingRemoteDocument>(documents[0].RemoteDocument);
                Assert.Equal("v-2", drawing.Sheet.Id);
                Assert.Equal("A-101 - Plan A-101", drawing.RemoteDisplayName);
                Assert.Same(tab, drawing.NavigationManager);
                Assert.Equal(1, documents[0].Pages.Count);
                GC.KeepAlive(studio);
            }
        }

        [Fact]
        public void Delete_removes_a_pending_version_on_the_server_and_the_tab_asks_for_the_sheets_again()
        {
            using (Serve(out string url))
            {
                var alerts = new List<string>();
                ViewModel.SetDefaultDialogService(Fake<IDialogService>.Of(("ShowAlertAsync", args => { alerts.Add((string)args[0]); return Task.FromResult(BBDialogResult.Yes); })));
                var project = Project(url);
                project.ProjectModulePermissionsProvider.Update(new UpdateOrigin(UpdateOriginType.Request, new object[0])).Wait();
                var tab = Tab(OnlineProjectViewModel(project), project);
                var pending = tab.Explorer.Items.OfType<IDrawingItemViewModel>().Single(d => d.VersionInfo.Id == "v-3");
                var lists = versionLists;

                var delete = MenuItem<DeleteDrawingVersionMenuItemViewModel>(tab.Explorer, pending);
                Assert.True(delete.Command.CanExecute(null));
                delete.Command.Execute(null);

                Assert.True(SpinWait.SpinUntil(() => versionLists > lists && !tab.IsUpdating, TimeSpan.FromSeconds(20)));
                Assert.Equal(new[] { Mirilix.Core.Localization.CoreLoc.Translated.StrDeleteDrawingVersion }, alerts);
                Assert.Equal(new[] { "v-3" }, deleted);
            }
        }

        private sealed class WindowThreadContext : SynchronizationContext
        {
            private readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback Work, object State)> _posted = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

            public void RunPosted()
            {
                while (_posted.TryDequeue(out var posted))
                {
                    posted.Work(posted.State);
                }
            }
        }

        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();
            private object _target;

            private Fake() : base(typeof(T)) { }

            public static T Of(params (string Name, Func<object[], object> Answer)[] answers) => Over(null, answers);

            /// <summary>Answers the named calls and hands every other call on to <paramref name="target"/>.</summary>
            public static T Over(object target, params (string Name, Func<object[], object> Answer)[] answers)
            {
                var fake = new Fake<T> { _target = target };
                foreach (var answer in answers)
                {
                    fake._answers[answer.Name] = answer.Answer;
                }
                return (T)fake.GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                var result = _answers.TryGetValue(call.MethodName, out var answer) ? answer(call.Args)
                    : _target != null ? call.MethodBase.Invoke(_target, call.Args) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
