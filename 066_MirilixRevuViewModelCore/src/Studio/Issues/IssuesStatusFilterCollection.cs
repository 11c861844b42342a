/*
 * Status counterpart of the priority collection. Children are rebuilt per status and sorted by
 * Rank. An item passes when nothing is selected or when any selected status matches. A selection
 * survives a refresh if its StatusId is still present.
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
    public class IssuesStatusFilterCollection : AIssuesFilterCollection<IStatus>
    {
        public IssuesStatusFilterCollection() : base(CoreLoc.Translated.StrStatus)
        { }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            // Snapshot taken at call time. For example, with Open and Pending selected a Closed
            // item is rejected, and with nothing selected every item passes.
            var selectedCount = Filters.Count(priorityFilter => priorityFilter.IsSelected);
            var selectedFilters = Filters.Where(priorityFilter => priorityFilter.IsSelected).ToList();

            return item => { return selectedCount == 0 || selectedFilters.Any(statusFilter => statusFilter.GetFilter()(item)); };
        }

        public override void UpdateFilters(IEnumerable<IStatus> pNewStatuses)
        {
            List<IIssuesStatusFilter> filters;
            using (_update.Start())
            {
                // Read lazily when the HashSet below is built, before the new children are handed
                // to SubscribeAndInvokeFilterUpdated.
                var selectedFilters = Filters.Where(statusFilter => statusFilter.IsSelected);
                var tempFilters = new List<IIssuesStatusFilter>();
                foreach (var newStatus in pNewStatuses)
                {
                    // Each new child copies the collection's current FilterToggle, so a refresh
                    // does not change whether the children are active.
                    tempFilters.Add(new IssuesStatusFilter(newStatus.Id, newStatus.Name, newStatus.Rank)
                    {
                        FilterToggle = FilterToggle
                    });
                }
                filters = tempFilters.OrderBy(x => x.Rank).ToList();
                var selectedStatuses = new HashSet<int>(selectedFilters.Select(statusFilter => ((IssuesStatusFilter) statusFilter).StatusId));
                foreach (var statusFilter in filters
                    .Where(statusFilter => selectedStatuses.Contains(((IssuesStatusFilter) statusFilter).StatusId)))
                {
                    statusFilter.IsSelected = true;
                }
            }

            SubscribeAndInvokeFilterUpdated(filters);
        }
    }
}
