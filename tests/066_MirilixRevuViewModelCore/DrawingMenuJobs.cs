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
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The drawings tab's menu items over a project's permissions as the permissions service of a loopback server gave
    // them (087's ProjectModulePermissionsProvider through the project's services): Edit Properties needs an online
    // project, a selected sheet and the update permission, and opens the one-sheet editor; Add Drawings shows to users
    // who may upload and, once the drawings service refuses the user's limits, is disabled with the contact-your-admin
    // tooltip; Files Ready for Review counts the upload batches the drawings service holds (the project's filing cabinet
    // provider, refreshed by the project's services updater) and opens the web app's review page; Download Settings lists
    // "latest" and "all" versions checked by the project's setting and stores the pick.
    [Collection("Default dialog service")]   // ViewModel's default dialog service is process-wide: each class here sets it
    public class DrawingMenuJobs : IDisposable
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

        private readonly string dir = Path.Combine(Path.GetTempPath(), "drawing-menus-" + Guid.NewGuid().ToString("N"));
        private readonly List<object> shown = new List<object>();

        public DrawingMenuJobs()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            ViewModel.SetDefaultDialogService(Fake<IDialogService>.Of(("ShowModal", args => { shown.Add(args[0]); return Mirilix.Core.Utilities.GUI.BBDialogResult.OK; })));
        }

        public void Dispose()
        {
            ViewModel.SetDefaultDialogService(null);
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>Discovery and the user's permissions in the project; the limits request is refused (403).</summary>
        private static HttpListener Serve(out string url)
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
                        body = "[{\"Action\":\"viewSheetVersion\",\"Effect\":false},{\"Action\":\"updateSheetVersion\",\"Effect\":false},{\"Action\":\"uploadSheetVersion\",\"Effect\":false},{\"Action\":\"auditSheetVersion\",\"Effect\":false}]";
                    body = body ?? Mirilix.Tests.StudioClientSDK.LoopbackProjectServices.Answer(path, 3);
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
            return new StudioProject(new StudioUserId(endpoint, "ann@x"), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors,
                new ServicesClientFactory(new HttpClientFactory(), new User(hostnames)));
        }

        /// <summary>The project as the project view model hands it on, online while <paramref name="online"/> says so.</summary>
        private IStudioProjectViewModel ProjectViewModel(StudioProject project, Func<bool> online, List<string> tracked = null, List<string> opened = null) =>
            Fake<IStudioProjectViewModel>.Of(
                ("OpenWebPageInExternalBrowser", args => { opened?.Add((string)args[0]); return null; }),
                ("get_Project", x => Fake<IStudioProject>.Of(
                    ("Online", _ => online()),
                    ("get_Info", _ => project.Info),
                    ("get_Connection", z => Fake<IStudioProjectConnection>.Of(("get_HostnameProvider", _ => hostnames))),
                    ("get_ProjectModulePermissionsProvider", _ => project.ProjectModulePermissionsProvider),
                    ("get_FilingCabinetProvider", y => cabinet ?? Fake<IFilingCabinetProvider>.Of(("GetDisciplines", _ => new DrawingDisciplineInfo[0]))),
                    ("get_ServicesUpdater", _ => project.ServicesUpdater),
                    ("get_Settings", _ => project.Settings))),
                ("get_Analytics", _ => Fake<IAnalytics>.Of(("EventTrack", args => { tracked?.Add((string)args[1]); return null; }))));

        private IFilingCabinetProvider cabinet;

        private static IStudioItemSelectionContext Selection(List<IStudioItemViewModel> selected) =>
            Fake<IStudioItemSelectionContext>.Of(("GetSelectedItems", _ => (IReadOnlyList<IStudioItemViewModel>)selected.ToArray()));

        private static void Update(StudioProject project) =>
            project.ProjectModulePermissionsProvider.Update(new UpdateOrigin(UpdateOriginType.Request, new object[0])).Wait();

        [Fact]
        public void Edit_properties_needs_an_online_project_a_selected_sheet_and_the_update_permission_and_opens_the_sheet_editor()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                var online = true;
                var selected = new List<IStudioItemViewModel>();
                var item = new EditPropertiesMenuItemViewModel(ProjectViewModel(project, () => online), Selection(selected));
                var sheet = new DrawingItemViewModel(new DrawingSheetVersionInfo(id: "v-1", sheetId: "s-1", drawingNumber: "A-101", title: "Plan A-101",
                    revision: "B", disciplineId: 101, created: "2026-01-05T09:00:00Z"), new DrawingDisciplineInfo(101, "Site works"), Fake<IDrawingProvider>.Of());
                selected.Add(sheet);

                Assert.False(item.Command.CanExecute(null));
                Update(project);
                Assert.True(item.Command.CanExecute(null));
                online = false;
                Assert.False(item.Command.CanExecute(null));
                online = true;
                selected.Clear();
                Assert.False(item.Command.CanExecute(null));

                selected.Add(sheet);
                item.Command.Execute(null);
                Assert.IsType<DialogEditSingleSheetViewModel>(Assert.Single(shown));
            }
        }

        [Fact]
        public void Add_drawings_shows_to_uploaders_and_is_refused_with_a_tooltip_once_the_limits_are_refused()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                var item = new AddDrawingsMenuItemViewModel(Fake<IDrawingsMenuItemFactory>.Of(), ProjectViewModel(project, () => true), Selection(new List<IStudioItemViewModel>()));
                ((ITestableViewModel)item).MainThreadInvoker = new MainThreadInvokerDefault();

                Assert.False(item.IsVisible);
                Assert.True(item.Command.CanExecute(null));
                Assert.Null(item.ToolTip);

                Update(project);

                Assert.True(item.IsVisible);
                Assert.False(item.Command.CanExecute(null));
                Assert.Equal(CoreLoc.Translated.StrContactAdminForAccess, item.ToolTip);
            }
        }

        [Fact]
        public void Files_ready_for_review_counts_the_batches_the_drawings_service_holds_and_opens_the_review_page()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                cabinet = project.FilingCabinetProvider;
                var opened = new List<string>();
                var item = new AuditDrawingsMenuItemViewModel(ProjectViewModel(project, () => true, null, opened));
                ((ITestableViewModel)item).MainThreadInvoker = new MainThreadInvokerDefault();

                Assert.False(item.IsVisible);
                Assert.Equal(UpdateResult.Ok, project.ServicesUpdater.RequestUpdateAsync(this).Result);

                Assert.Equal(CoreLoc.Translated.StrFilesReadyForReview + " (3)", item.Text);
                Assert.True(item.IsVisible);
                item.Command.Execute(null);
                Assert.Equal(new[] { "http://localhost:8090/uwa/projects/Tw7Kq/sheets/audit/publishlog" }, opened);
            }
        }

        [Fact]
        public void Download_settings_lists_the_version_choices_checked_by_the_project_setting_and_stores_the_pick()
        {
            using (Serve(out string url))
            {
                var project = Project(url);
                var tracked = new List<string>();
                var item = new DownloadSettingsMenuItemViewModel(ProjectViewModel(project, () => true, tracked), Selection(new List<IStudioItemViewModel>()));

                var opened = new MenuOpenedEventArgs();
                item.SubmenuCommand.Execute(opened);
                var choices = opened.Items.ToArray();
                Assert.Equal(new[] { CoreLoc.Translated.StrLatestVersions, CoreLoc.Translated.StrAllVersions }, choices.Select(c => c.Text));
                Assert.Equal(new bool?[] { true, false }, choices.Select(c => c.IsChecked));

                choices[1].Command.Execute(null);
                Assert.Equal(DownloadVersionsOptions.All, project.Settings.DownloadVersionsOption);
                Assert.Equal(new[] { "DownloadAll" }, tracked);

                opened = new MenuOpenedEventArgs();
                item.SubmenuCommand.Execute(opened);
                Assert.Equal(new bool?[] { false, true }, opened.Items.Select(c => c.IsChecked));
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
