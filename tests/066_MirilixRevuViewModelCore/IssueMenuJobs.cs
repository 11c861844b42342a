using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services.Issues.IssuesCache;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The project dashboard's issue menus (IssuesMenuItemFactory and the explorer's context menu): "Create New Issue"
    // opens the web app's create-issue page of the project and "Open" each selected issue's page (the project's
    // UwaFactory), only while the project is online; "Download" writes the selected issues to the CSV file the user
    // picks, header first, and leaves the disk alone when the save dialog is cancelled.
    public class IssueMenuJobs
    {
        private const string WebApp = "http://localhost:8090/uwa";

        private static IStudioProject Project(Func<bool> online) => Fake<IStudioProject>.Of(
            ("Online", _ => online()),
            ("get_Info", _ => new StudioProjectInfo(new StudioProjectId(new StudioEndpoint("http://localhost/"), "123-456-789"), "Tower", "bob@x",
                new DateTime(2026, 1, 5), Guid.NewGuid(), "Tw7Kq", null, UserAccessControlModeEnum.OpenAccess)),
            ("GetUwaFactory", _ => new UwaFactory(WebApp)),
            ("get_Logger", _ => new StudioLogger(m => { })));

        private static IIssueItemViewModel Issue(string id, string number, string title, string tags = null) =>
            new IssueItemViewModel(new MutableIssue
            {
                Id = id, Number = number, Title = title, Location = "Level 2",
                Assignee = new MutableAssignee { Email = "ann@x" },
                Status = new MutableStatus { Id = 1, Name = StatusName.Open },
                Priority = new MutablePriority { Id = 7, Name = "High" },
                Tags = tags?.Split(';')
            });

        [Fact]
        public void New_issue_and_open_go_to_the_web_apps_pages_of_the_project_only_while_it_is_online()
        {
            var online = true;
            var opened = new List<string>();
            var projectViewModel = Fake<IStudioProjectViewModel>.Of(
                ("get_Project", _ => Project(() => online)),
                ("OpenWebPage", args => { lock (opened) opened.Add((string)args[0]); return null; }));
            var selected = new List<IStudioItemViewModel> { Issue("iss-41", "41", "Door swing"), Issue("iss-42", "42", "Fire rating") };
            var selection = Fake<IStudioItemSelectionContext>.Of(("GetSelectedItems", _ => selected));
            var factory = new IssuesMenuItemFactory(projectViewModel, Fake<IIssuesActivityViewModel>.Of(), new RelayCommand<object>(_ => { }));

            var newIssue = factory.CreateNewIssue(selection);
            var open = new OpenIssueMenuItemViewModel(projectViewModel, selection);

            Assert.Equal(CoreLoc.Translated.StrCreateNewIssue, newIssue.Text);
            Assert.True(newIssue.Command.CanExecute(null));
            newIssue.Command.Execute(null);
            Assert.Equal(new[] { WebApp + "/projects/Tw7Kq/issues/createissue" }, opened);

            opened.Clear();
            Assert.True(open.Command.CanExecute(null));
            open.Command.Execute(null);
            for (var i = 0; i < 200 && opened.Count < 2; i++)
            {
                Thread.Sleep(10);
            }
            Assert.Equal(new[] { WebApp + "/projects/Tw7Kq/issues/iss-41", WebApp + "/projects/Tw7Kq/issues/iss-42" }, opened.OrderBy(u => u).ToArray());

            online = false;
            Assert.False(newIssue.Command.CanExecute(null));
            Assert.False(newIssue.IsVisibleWhenDisabled);
            Assert.False(open.Command.CanExecute(null));
        }

        [Fact]
        public void Download_writes_the_selected_issues_to_the_chosen_csv_file_and_nothing_when_cancelled()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var path = Path.Combine(Path.GetTempPath(), "issues-" + Guid.NewGuid().ToString("N") + ".csv");
            var answer = Mirilix.Core.Utilities.GUI.BBDialogResult.OK;
            var dialogs = Fake<IDialogService>.Of(("ShowSaveFile", _ => new SaveFileClosedEventArgs(answer, path)));
            var selected = new List<IStudioItemViewModel> { Issue("iss-41", "41", "Door swing", "site;fire"), Issue("iss-42", "42", "Fire \"A\" rating") };
            var selection = Fake<IStudioItemSelectionContext>.Of(("GetSelectedItems", _ => selected));
            var projectViewModel = Fake<IStudioProjectViewModel>.Of(("get_Project", _ => Project(() => true)));
            var factory = new IssuesMenuItemFactory(projectViewModel, Fake<IIssuesActivityViewModel>.Of(), new RelayCommand<object>(_ => { }));
            var download = factory.CreateDownload(selection);
            ((ITestableViewModel)download).DialogService = dialogs;

            try
            {
                Assert.Equal(CoreLoc.Translated.StrDownload, download.Text);
                answer = Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel;
                download.Command.Execute(null);
                Assert.False(File.Exists(path));

                answer = Mirilix.Core.Utilities.GUI.BBDialogResult.OK;
                download.Command.Execute(null);

                var lines = File.ReadAllLines(path);
                Assert.Equal(3, lines.Length);
                Assert.StartsWith(CoreLoc.Translated.StrIssueId + "," + CoreLoc.Translated.StrTitle3 + ",", lines[0]);
                Assert.Equal("41,Door swing,ann@x,Open,High,,Level 2,,\"site, fire\"", lines[1]);
                Assert.Equal("42,\"Fire \"\"A\"\" rating\",ann@x,Open,High,,Level 2,,", lines[2]);
            }
            finally
            {
                File.Delete(path);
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
