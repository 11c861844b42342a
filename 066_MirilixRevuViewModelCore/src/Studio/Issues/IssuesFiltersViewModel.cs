/*
 * Builds the issue filter menu, where one view model owns six filters and keeps them in step:
 * assigned-to-me, overdue, closed, and the priority, status and tag collections. UpdateFilters
 * reads the issues from the cache and hands their distinct priorities, statuses and tags to the
 * three collections, which rebuild their child filters. FilterToggle and the clear command each
 * push one value out to all six filters. The submenu command builds fresh menu items each time the
 * menu opens. The constructor must create the filters before it calls UpdateFilters, because that
 * method writes into the collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Studio.Services.IssuesCache;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesFiltersViewModel : AMenuItemViewModel, IIssuesFiltersViewModel
    {
        /// <summary>
        /// Scope opened around multi-step changes: UpdateFilters and the clear command each wrap
        /// their work in one Start() block, which is disposed when the using ends.
        /// </summary>
        private readonly Transaction _update;
        private readonly IIssueCache _cache;
        private readonly IExplorerFilterCollectionViewModel<IPriority> _priorityFilters;
        private readonly IExplorerFilterCollectionViewModel<IStatus> _statusFilters;
        private readonly IExplorerFilterCollectionViewModel<string> _tagFilters;
        /// <summary>
        /// Last value set through FilterToggle. The setter compares against it, so setting an
        /// unchanged value does nothing to the child filters.
        /// </summary>
        private bool _toggled;

        public IssuesFiltersViewModel(string pUserId, IIssueCache pCache)
        {
            _update = new Transaction();
            _cache = pCache;
            AssignedToMeFilter = CreateAssignedToMeFilter(pUserId);
            OverdueReverseFilter = CreateOverdueFilter();
            ClosedReverseFilter = CreateClosedFilter();
            _priorityFilters = CreatePriorityFilters();
            _statusFilters = CreateStatusFilters();
            _tagFilters = CreateTagFilters();

            // Fills the collections from the current cache contents straight away, so they hold
            // entries from the start.
            UpdateFilters();

            // Clear can always execute, while the submenu command gets null as its can-execute
            // predicate.
            ClearAllFiltersCommand = new RelayCommand<object>(ClearAllFiltersCommandOnExecute, o => true);
            SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute, null);
        }

        #region Filters
        public IExplorerFilterViewModel AssignedToMeFilter { get; }

        public IExplorerFilterViewModel OverdueReverseFilter { get; }

        public IExplorerFilterViewModel PriorityFilters => _priorityFilters;

        public IExplorerFilterViewModel StatusFilters => _statusFilters;

        public IExplorerFilterViewModel TagFilters => _tagFilters;

        public IExplorerFilterViewModel ClosedReverseFilter { get; }


        private IBBCommand ClearAllFiltersCommand { get; }
        #endregion

        #region Methods
        public void UpdateFilters()
        {
            using (_update.Start())
            {
                // Distinct values are gathered by Id, and the first Priority or Status object seen
                // for an Id is the one kept. For example, issues with priority Ids 2, 5, 2 give
                // two entries: 2 and 5.
                var issues = _cache.GetIssues();
                var priorities = new Dictionary<int, IPriority>();
                var statuses = new Dictionary<int, IStatus>();
                var tags = new HashSet<string>();
                foreach (var issue in issues)
                {
                    if (!priorities.ContainsKey(issue.Priority.Id))
                        priorities.Add(issue.Priority.Id, issue.Priority);

                    if (!statuses.ContainsKey(issue.Status.Id))
                        statuses.Add(issue.Status.Id, issue.Status);

                    // An issue with null Tags adds no tags. The HashSet drops repeats, so a tag
                    // used on many issues becomes one entry.
                    if (issue.Tags != null)
                    {
                        foreach (var tag in issue.Tags)
                        {
                            if (!tags.Contains(tag))
                                tags.Add(tag);
                        }
                    }
                }
                // Each collection rebuilds its child filters from these values and keeps selected
                // the values that were selected before and still exist.
                _priorityFilters.UpdateFilters(priorities.Values);
                _statusFilters.UpdateFilters(statuses.Values);
                _tagFilters.UpdateFilters(tags);
            }
        }

        private IExplorerFilterViewModel CreateAssignedToMeFilter(string pUserId)
        {
            return new IssuesAssignedToMeFilter(pUserId);
        }

        private IExplorerFilterViewModel CreateOverdueFilter()
        {
            return new IssuesOverdueReverseFilter();
        }

        private IExplorerFilterCollectionViewModel<IPriority> CreatePriorityFilters()
        {
            return new IssuesPriorityFilterCollection();
        }

        private IExplorerFilterCollectionViewModel<IStatus> CreateStatusFilters()
        {
            return new IssuesStatusFilterCollection();
        }

        private IExplorerFilterCollectionViewModel<string> CreateTagFilters()
        {
            return new IssuesTagFilterCollection();
        }

        private IExplorerFilterViewModel CreateClosedFilter()
        {
            return new IssuesClosedReverseFilter();
        }

        /// <summary>
        /// Deselects all six filters inside one _update scope. FilterToggle is left as it is.
        /// </summary>
        private void ClearAllFiltersCommandOnExecute(object obj)
        {
            using (_update.Start())
            {
                AssignedToMeFilter.IsSelected = false;
                OverdueReverseFilter.IsSelected = false;
                ClosedReverseFilter.IsSelected = false;
                _priorityFilters.IsSelected = false;
                _statusFilters.IsSelected = false;
                _tagFilters.IsSelected = false;
            }
        }

        private void OnSubmenuExecute(object obj)
        {
            // Only MenuOpenedEventArgs are handled, and any other argument leaves the menu
            // untouched.
            var arg = obj as MenuOpenedEventArgs;
            if (arg != null)
            {
                // Items are rebuilt on every opening, so they always wrap the current filter
                // objects.
                var items = CreateMenuItems();
                arg.Items = items.Trim();
            }
        }

        private IEnumerable<IMenuItemViewModel> CreateMenuItems()
        {
            // Order: the two single filters, the three collections as submenus, then the closed
            // filter and the clear command. The two null entries stay in the list that is handed
            // to Trim.
            return new List<IMenuItemViewModel>
            {
                new FilterMenuItemViewModel(AssignedToMeFilter),
                new FilterMenuItemViewModel(OverdueReverseFilter),
                new FilterSubMenuItemViewModel(_priorityFilters),
                new FilterSubMenuItemViewModel(_statusFilters),
                new FilterSubMenuItemViewModel(_tagFilters),
                null,
                new FilterMenuItemViewModel(ClosedReverseFilter),
                null,
                new CommandMenuItemViewModel(CoreLoc.Translated.StrClearFilters, ClearAllFiltersCommand)
            };
        }
        #endregion

        #region Properties
        public bool FilterToggle
        {
            get
            {
                return _toggled;
            }
            set
            {
                // Pushes the new value into all six filters only when it changes. The collections
                // also copy it into any child filters they create later in UpdateFilters.
                if (_toggled != value)
                {
                    _toggled = value;
                    AssignedToMeFilter.FilterToggle = value;
                    OverdueReverseFilter.FilterToggle = value;
                    ClosedReverseFilter.FilterToggle = value;
                    _priorityFilters.FilterToggle = value;
                    _statusFilters.FilterToggle = value;
                    _tagFilters.FilterToggle = value;
                }
            }
        }

        public override string Text => CoreLoc.Translated.StrFilter;

        public override string Icon => "Resources/Misc/filter<theme>.svg";

        public override string ToolTip => CoreLoc.Translated.StrFilter;

        public override bool IsVisibleWhenDisabled => false;

        public override IBBCommand SubmenuCommand { get; }
        #endregion

        /// <summary>
        /// The filter menu itself can always execute.
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            return true;
        }
    }
}
