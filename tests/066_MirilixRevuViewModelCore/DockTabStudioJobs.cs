using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.API.Model;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The docked Studio panel: its project list follows the projects the Studio view model reports, and a session
    // entry's icon follows how close the session is to its end date.
    public class DockTabStudioJobs
    {
        [Fact]
        public void The_docked_panel_lists_the_projects_the_Studio_view_model_reports()
        {
            EventHandler<List<StudioProjectInfo>> reported = null;
            var studio = Fake<IStudioViewModel>.Of(("add_ProjectListUpdated", args => { reported = (EventHandler<List<StudioProjectInfo>>)args[0]; return null; }));
            var endpoint = new StudioEndpoint("https://studio.local");
            var tower = new StudioProjectInfo(new StudioProjectId(endpoint, "111-222-333"), "Tower", "ann@local", DateTime.UtcNow, null, null, null, UserAccessControlModeEnum.OpenAccess);
            var bridge = new StudioProjectInfo(new StudioProjectId(endpoint, "444-555-666"), "Bridge", "bob@local", DateTime.UtcNow, null, null, null, UserAccessControlModeEnum.OpenAccess);

            var dockTab = new DockTabStudioViewModel(studio);
            reported(studio, new List<StudioProjectInfo> { tower, bridge });

            Assert.Equal(new[] { "Tower", "Bridge" }, dockTab.ProjectList.Select(p => p.Name));
            Assert.Equal(new[] { tower, bridge }, dockTab.ProjectList.Select(p => p.ProjectInfo));
            Assert.All(dockTab.ProjectList, p => Assert.Same(dockTab, p.DockTab));
        }

        [Fact]
        public void A_session_ending_within_a_week_shows_red_and_within_two_weeks_orange()
        {
            var dockTab = new DockTabStudioViewModel(Fake<IStudioViewModel>.Of());
            var endpoint = new StudioEndpoint("https://studio.local");
            var soon = new DockTabStudioItemSessionViewModel(Session(endpoint, DateTime.UtcNow.AddDays(3)), dockTab);
            var later = new DockTabStudioItemSessionViewModel(Session(endpoint, DateTime.UtcNow.AddDays(10)), dockTab);

            Assert.Equal("StudioSessionRedImage", soon.Icon);
            Assert.Equal("StudioSessionOrangeImage", later.Icon);
        }

        private static StudioSessionInfo Session(StudioEndpoint pEndpoint, DateTime pEnd)
        {
            return new StudioSessionInfo(new StudioSessionId(pEndpoint, "123-456-789"), "Review", false, true, 1, true,
                DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow.AddDays(90), pEnd, 2, "ann");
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
