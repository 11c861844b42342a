/*
 * Tag collection. Unlike the priority and status collections, an item must satisfy every selected
 * tag, and children are sorted by Name rather than by a rank. A selected tag stays selected after
 * a refresh if the same tag text is still present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesTagFilterCollection : AIssuesFilterCollection<string>
    {
        public IssuesTagFilterCollection() : base(CoreLoc.Translated.StrTag)
        {
        }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            // Example: with tags a and b selected, an item tagged only a fails, and an item tagged
            // a, b and c passes. With nothing selected, every item passes.
            var selectedCount = Filters.Count(priorityFilter => priorityFilter.IsSelected);
            var selectedFilters = Filters.Where(priorityFilter => priorityFilter.IsSelected).ToList();

            return item => { return selectedCount == 0 || selectedFilters.All(priorityFilter => priorityFilter.GetFilter()(item)); };
        }

        public override void UpdateFilters(IEnumerable<string> pNewTags)
        {
            List<IIssuesTagFilter> filters;
            using (_update.Start())
            {
                var selectedFilters = Filters.Where(tagFilter => tagFilter.IsSelected);
                var tempFilters = new List<IIssuesTagFilter>();
                foreach (var newTag in pNewTags)
                {
                    tempFilters.Add(new IssuesTagFilter(newTag)
                    {
                        FilterToggle = FilterToggle
                    });
                }
                filters = tempFilters.OrderBy(x => x.Name).ToList();
                // Matching uses the HashSet's default ordinal string comparison, so a tag that
                // differs only in letter case counts as a different tag and loses its selection.
                var selectedTags = new HashSet<string>(selectedFilters.Select(tagFilter => ((IssuesTagFilter)tagFilter).Name));
                foreach (var tagFilter in filters
                    .Where(tagFilter => selectedTags.Contains(((IssuesTagFilter) tagFilter).Name)))
                {
                    tagFilter.IsSelected = true;
                }
            }

            SubscribeAndInvokeFilterUpdated(filters);
        }
    }
}
