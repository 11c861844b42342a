using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Xunit;
using IDocumentTabViewModel = Mirilix.Revu.ViewModel.Core.Interfaces.IDocumentTabViewModel;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The Studio project dashboard tab (ProjectDashboardViewModel with its NavigationViewModel) over the SDK's project and
    // its settings: its header is the project's name and its tooltip the project id; it switches the unfinished
    // drawings/issues/markups tabs off in the project's settings, opens on the documents tab, marks it selected, keeps
    // it as the starting tab in the settings and reports it; its invite button and its opening reach the project.
    public class ProjectDashboardJobs : IDisposable
    {
        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "dashboard-" + Guid.NewGuid().ToString("N"));

        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        [Fact]
        public void The_dashboard_opens_on_the_documents_tab_keeps_it_in_the_project_settings_and_turns_the_other_tabs_off()
        {
            var endpoint = new StudioEndpoint("http://localhost/");
            var behaviors = new DefaultStudioBehaviors
            {
                ProjectCacheRootPathProvider = new CacheRoot(Path.Combine(dir, "projects")),
                CacheRootPathProvider = new CacheRoot(Path.Combine(dir, "files")),
            };
            var info = new StudioProjectInfo(new StudioProjectId(endpoint, "123-456-789"), "Tower", "bob@x", new DateTime(2026, 1, 5), Guid.NewGuid(), null, null,
                UserAccessControlModeEnum.OpenAccess);
            var project = new StudioProject(new StudioUserId(endpoint, "ann@x"), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors);
            var settings = project.Settings;
            settings.IsDrawingsEnabled = true;
            settings.IsIssuesEnabled = true;
            settings.StartingTabKey = TabItemKeys.Issues;

            var invited = 0;
            var activated = 0;
            var reported = new List<TabItemKeys>();
            var projectViewModel = Fake<IStudioProjectViewModel>.Of(
                ("get_Project", _ => project),
                ("get_InviteAttendeesCommand", _ => new RelayCommand<object>(x => invited++)),
                ("get_RefreshProjectCommand", _ => new RelayCommand<object>(x => { })),
                ("get_SyncProjectFilesCommand", _ => new RelayCommand<object>(x => { })),
                ("get_AnalyticsData", _ => Fake<IProjectAnalyticsData>.Of(("DashboardTabActivated", args => { reported.Add((TabItemKeys)args[0]); return null; }))),
                ("SetDashboardActivated", _ => { activated++; return null; }));

            var dashboard = new ProjectDashboardViewModel(projectViewModel, settings);
            IDocumentTabViewModel tab = dashboard;

            Assert.Equal("Tower", tab.Header);
            Assert.Equal(CoreLoc.Translated.StrProjectIdColon + " 123-456-789", tab.ToolTip);
            Assert.False(settings.IsDrawingsEnabled);
            Assert.False(settings.IsIssuesEnabled);
            Assert.False(settings.IsMarkupsEnabled);

            var navigation = dashboard.Navigation;
            Assert.Same(dashboard.Documents, navigation.SelectedItem);
            Assert.True(dashboard.Documents.IsSelected);
            Assert.Equal(new IDashboardChildTabViewModel[] { dashboard.Documents }, navigation.Items);
            Assert.Equal(dashboard.Documents.Key, settings.StartingTabKey);
            Assert.Equal(dashboard.Documents.Key, Assert.Single(reported));

            dashboard.InviteCommand.Execute(null);
            tab.OnTabOpened();
            Assert.Equal(1, invited);
            Assert.Equal(1, activated);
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
