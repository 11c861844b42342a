using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The issues list of the project dashboard (IssuesExplorerViewModel over ExplorerViewModel): its ID column is
    // always shown and saved among the visible columns; a click on the column header sorts by it and a second click
    // turns the order, saved in the preferences; the search text keeps the matching issues, and changes made inside
    // DeferRefresh show once it ends.
    public class ExplorerJobs
    {
        [Fact]
        public async Task The_issue_list_sorts_by_a_clicked_column_and_keeps_the_issues_the_search_matches()
        {
            var preferences = new IssuesExplorerPreferences();
            var explorer = new IssuesExplorerViewModel(preferences, null);
            explorer.Source = NotifyTask.Create(Task.FromResult<IEnumerable<IStudioItemViewModel>>(new[] { Item("I-3"), Item("I-1"), Item("I-2") }));
            await explorer.RefreshItems();

            Assert.Equal(ColumnKeys.IssueId, preferences.VisibleColumns.First());
            Assert.True(explorer.IdColumn.IsVisible);
            Assert.Equal(new[] { "I-3", "I-1", "I-2" }, Names(explorer.Items));

            explorer.ColumnClickCommand.Execute(explorer.IdColumn);
            await explorer.RefreshItems();
            Assert.Equal(new[] { "I-1", "I-2", "I-3" }, Names(explorer.Items));
            Assert.Equal(ColumnKeys.IssueId, preferences.SortedColumn);

            explorer.ColumnClickCommand.Execute(explorer.IdColumn);
            await explorer.RefreshItems();
            Assert.Equal(new[] { "I-3", "I-2", "I-1" }, Names(explorer.Items));
            Assert.Equal(SortDirections.Descending, preferences.SortDirection);

            explorer.SearchText = "i-2 ";
            await explorer.RefreshItems();
            Assert.Equal(new[] { "I-2" }, Names(explorer.Items));
            Assert.Equal(3, explorer.UnfilteredItems.Count);

            using (explorer.DeferRefresh())
            {
                explorer.SearchText = "3";
                await Task.Delay(20);
                Assert.Equal(new[] { "I-2" }, Names(explorer.Items));
            }
            await explorer.RefreshItems();
            Assert.Equal(new[] { "I-3" }, Names(explorer.Items));
        }

        private static string[] Names(IEnumerable<IStudioItemViewModel> pItems) => pItems.Select(i => i.Name).ToArray();

        private static IStudioItemViewModel Item(string pName) => (IStudioItemViewModel)new ItemFake(pName).GetTransparentProxy();

        private class ItemFake : RealProxy
        {
            private readonly string _name;

            public ItemFake(string pName) : base(typeof(IStudioItemViewModel))
            {
                _name = pName;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "get_Name" ? _name : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
