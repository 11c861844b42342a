using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Studio.Services.Issues.IssuesCache;
using Mirilix.Studio.Services.IssuesCache;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The issues explorer's filter menu (IssuesFiltersViewModel): it offers the priorities, statuses and tags of the
    // project's cached issues (each priority and status once, tags as written), its submenu ends with "Clear Filters",
    // and that item unticks every filter.
    public class IssuesFilterMenuJobs
    {
        [Fact]
        public void The_filter_menu_offers_the_issues_priorities_statuses_and_tags_and_clears_every_tick()
        {
            var high = new MutablePriority { Id = 7, Name = "High", Rank = 0 };
            var low = new MutablePriority { Id = 9, Name = "Low", Rank = 1 };
            var open = new MutableStatus { Id = 1, Name = StatusName.Open, Rank = 0 };
            var closed = new MutableStatus { Id = 4, Name = StatusName.Closed, Rank = 3 };
            var issues = new List<IIssue>
            {
                new MutableIssue { Priority = high, Status = open, Tags = new[] { "site", "Site" } },
                new MutableIssue { Priority = low, Status = open },
                new MutableIssue { Priority = new MutablePriority { Id = 7, Name = "High", Rank = 0 }, Status = closed, Tags = new[] { "site" } }
            };
            var cache = (IIssueCache)new CacheFake(issues).GetTransparentProxy();

            var menu = new IssuesFiltersViewModel("ann@x", cache);

            var priorities = ((IExplorerFilterCollectionViewModel)menu.PriorityFilters).Filters.ToList();
            var statuses = ((IExplorerFilterCollectionViewModel)menu.StatusFilters).Filters.ToList();
            var tags = ((IExplorerFilterCollectionViewModel)menu.TagFilters).Filters.ToList();
            Assert.Equal(new[] { "High", "Low" }, priorities.Select(f => f.Name).ToArray());
            Assert.Equal(2, statuses.Count);
            Assert.Equal(new[] { "Site", "site" }, tags.Select(f => f.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray());

            var opened = new MenuOpenedEventArgs();
            menu.SubmenuCommand.Execute(opened);
            var clear = opened.Items.Last();
            Assert.Equal(CoreLoc.Translated.StrClearFilters, clear.Text);

            menu.AssignedToMeFilter.IsSelected = true;
            priorities[1].IsSelected = true;
            tags[0].IsSelected = true;
            clear.Command.Execute(null);

            Assert.False(menu.AssignedToMeFilter.IsSelected);
            Assert.DoesNotContain(priorities.Concat(tags), f => f.IsSelected);
        }

        private class CacheFake : RealProxy
        {
            private readonly IReadOnlyList<IIssue> _issues;

            public CacheFake(IReadOnlyList<IIssue> pIssues) : base(typeof(IIssueCache))
            {
                _issues = pIssues;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "GetIssues" ? _issues : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
