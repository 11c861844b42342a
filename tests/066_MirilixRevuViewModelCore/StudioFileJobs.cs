using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // Project files in the Studio documents explorer: a file's history asks the project connection for the item's
    // history and shows who checked it in last and when it last changed; the check-out menu item checks out the
    // files selected in the explorer through the project.
    public class StudioFileJobs
    {
        [Fact]
        public async Task A_project_file_shows_who_checked_it_in_last_and_when_it_last_changed()
        {
            var itemId = new StudioProjectItemId();
            var changed = new DateTime(2026, 3, 4, 10, 0, 0, DateTimeKind.Utc);
            var history = new List<GetProjectItemHistoryResponseDto>
            {
                new GetProjectItemHistoryResponseDto { OperationType = RESTProjectItemOperationType.Add, UserName = "ann", Timestamp = changed.AddDays(-2) },
                new GetProjectItemHistoryResponseDto { OperationType = RESTProjectItemOperationType.CheckIn, UserName = "bob", Timestamp = changed.AddDays(-1) },
                new GetProjectItemHistoryResponseDto { OperationType = RESTProjectItemOperationType.Move, UserName = "cid", Timestamp = changed },
            };
            object asked = null;
            var connection = Fake<IStudioProjectConnection>.Of(("GetProjectItemHistory", args => { asked = args[0]; return Task.FromResult(history); }));
            var info = new StudioProjectFileInfo { Name = "plan.pdf", Id = itemId };
            var file = Fake<IStudioProjectFile>.Of(("get_Info", _ => info), ("get_Connection", _ => connection));
            var node = Fake<IProjectFileNode>.Of(("get_ProjectFile", _ => file));

            var viewModel = new FileViewModel(node);
            var shown = await viewModel.History.Task;

            Assert.Same(itemId, asked);
            Assert.Equal("bob", shown.LastCheckedInBy);
            Assert.Equal(changed.ToLocalTime(), shown.LastModified);
        }

        [Fact]
        public void The_check_out_menu_item_checks_out_the_files_selected_in_the_explorer()
        {
            var plan = Fake<IProjectFileNode>.Of();
            var section = Fake<IProjectFileNode>.Of();
            var selection = new List<IStudioItemViewModel> { new FileViewModel(plan), new FileViewModel(section) };
            var context = Fake<IDocumentItemSelectionContext>.Of(("GetSelectedItems", _ => (IReadOnlyList<IStudioItemViewModel>)selection));
            IList<IProjectItemNode> checkedOut = null;
            var project = Fake<IStudioProjectViewModel>.Of(
                ("CanCheckout", args => ((IList<IProjectItemNode>)args[0]).Count == 2),
                ("Checkout", args => { checkedOut = (IList<IProjectItemNode>)args[0]; return Task.CompletedTask; }));
            var item = new CheckOutMenuItemViewModel(project, context);

            Assert.True(item.Command.CanExecute(null));
            item.Command.Execute(null);

            Assert.Equal(new object[] { plan, section }, checkedOut.Cast<object>().ToArray());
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
