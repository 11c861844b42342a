using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Studio.Services.IssuesCache;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The priority filter of the Studio issues explorer: it offers the project's priorities by rank, and with the
    // filter switched on and one priority ticked only the issues of that priority pass; the ticked priority stays
    // ticked when the project's priorities are read again.
    public class IssueFilterJobs
    {
        [Fact]
        public void Ticking_a_priority_keeps_only_the_issues_of_that_priority()
        {
            var high = new MutablePriority { Id = 7, Name = "High", Rank = 0 };
            var low = new MutablePriority { Id = 9, Name = "Low", Rank = 1 };
            var urgent = Issue(high);
            var later = Issue(low);
            var filters = new IssuesPriorityFilterCollection();
            var updates = 0;
            filters.FilterUpdated += () => updates++;

            filters.UpdateFilters(new[] { low, high });
            filters.FilterToggle = true;
            filters.Filters.First().IsSelected = true;

            Assert.Equal(new[] { "High", "Low" }, filters.Filters.Select(f => f.Name).ToArray());
            Func<IStudioItemViewModel, bool> passes = filters.GetFilter();
            Assert.True(passes(urgent));
            Assert.False(passes(later));
            Assert.Equal(3, updates);

            filters.UpdateFilters(new[] { high, low });

            Assert.True(filters.Filters.First().IsSelected);
            Assert.False(filters.GetFilter()(later));
        }

        [Fact]
        public void A_ticked_tag_leaves_out_an_issue_without_tags()
        {
            var filter = new IssuesTagFilter("Electrical") { FilterToggle = true, IsSelected = true };

            Assert.False(filter.GetFilter()(Issue(null)));
        }

        private static IIssueItemViewModel Issue(IPriority pPriority)
        {
            return (IIssueItemViewModel)new IssueFake(pPriority).GetTransparentProxy();
        }

        private class IssueFake : RealProxy
        {
            private readonly IPriority _priority;

            public IssueFake(IPriority pPriority) : base(typeof(IIssueItemViewModel))
            {
                _priority = pPriority;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "get_Priority" ? _priority : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
