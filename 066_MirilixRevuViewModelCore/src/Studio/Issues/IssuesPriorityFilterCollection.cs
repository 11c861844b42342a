/*
 * Groups the per-priority filters into one predicate: an item passes if no child is selected or if
 * any selected child accepts it. UpdateFilters rebuilds the children from a new set of priorities,
 * sorted by Rank, and re-selects those whose Id was selected before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesPriorityFilterCollection : AIssuesFilterCollection<IPriority>
    {
        public IssuesPriorityFilterCollection() : base(CoreLoc.Translated.StrPriority)
        { }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            // Selection is captured now, and the returned predicate keeps using this snapshot. For
            // example, with High and Low selected, a Medium item fails both children and is
            // rejected.
            var selectedCount = Filters.Count(priorityFilter => priorityFilter.IsSelected);
            var selectedFilters = Filters.Where(priorityFilter => priorityFilter.IsSelected).ToList();

            return item => { return selectedCount == 0 || selectedFilters.Any(priorityFilter => priorityFilter.GetFilter()(item)); };
        }

        public override void UpdateFilters(IEnumerable<IPriority> pNewPriorities)
        {
            List<IIssuesPriorityFilter> filters;
            using (_update.Start())
            {
                // This deferred query reads Filters when the HashSet below is built, which happens
                // before SubscribeAndInvokeFilterUpdated is called.
                var selectedFilters = Filters.Where(priorityFilter => priorityFilter.IsSelected);
                var tempFilters = new List<IIssuesPriorityFilter>();
                foreach (var newPriority in pNewPriorities)
                {
                    tempFilters.Add(new IssuesPriorityFilter(newPriority.Id, newPriority.Name, newPriority.Rank)
                    {
                        FilterToggle = FilterToggle
                    });
                }
                filters = tempFilters.OrderBy(x => x.Rank).ToList();
                // Matching is by Id, so a priority stays selected across refreshes even though its
                // filter is a new object, and a selected Id that no longer exists is dropped. The
                // cast expects each existing child to be an IssuesPriorityFilter, which holds for
                // children built here.
                var selectedPriorities = new HashSet<int>(selectedFilters.Select(priorityFilter => ((IssuesPriorityFilter) priorityFilter).PriorityId));
                foreach (var priorityFilter in filters
                    .Where(priorityFilter => selectedPriorities.Contains(((IssuesPriorityFilter) priorityFilter).PriorityId)))
                {
                    priorityFilter.IsSelected = true;
                }
            }

            SubscribeAndInvokeFilterUpdated(filters);
        }
    }
}
