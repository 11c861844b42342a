/*
 * Base for a named group of explorer filters that presents its child filters as one filter.
 * Setting IsSelected or FilterToggle on the group pushes the value to every child inside the
 * _update transaction. OnSubFilterUpdated drops child FilterUpdated notifications whenever
 * _update.IsRunning, and the group raises a single FilterUpdated itself after the loop. Subclasses
 * supply the predicate and rebuild the children from data in UpdateFilters, then hand the new list
 * to SubscribeAndInvokeFilterUpdated.
 */
using System;
using System.Collections.Generic;


using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public abstract class AIssuesFilterCollection<T> : ViewModel, IExplorerFilterCollectionViewModel<T>
    {
        protected AIssuesFilterCollection(string pName)
        {
            Name = pName;
            _update = new Transaction();
            _filters = new List<IExplorerFilterViewModel>();
        }

        public abstract Func<IStudioItemViewModel, bool> GetFilter();

        public abstract void UpdateFilters(IEnumerable<T> pEnumerable);

        public IEnumerable<IExplorerFilterViewModel> Filters => _filters;

        public string Name { get; }

        public int Rank => 0;

        public bool IsSelected
        {
            // The group never reports itself selected; the setter only fans out to the children.
            // Example: with three children of which two are selected, setting true changes one
            // child, so one notification follows. If all three were already true, nothing is
            // raised.
            get => false;
            set
            {
                var changed = false;
                using (_update.Start())
                {
                    foreach (IExplorerFilterViewModel c in _filters)
                    {
                        if (c.IsSelected != value)
                        {
                            changed = true;
                        }
                        c.IsSelected = value;
                    }
                }

                if (changed)
                {
                    RaisePropertyChanged(nameof(IsSelected));
                    FilterUpdated?.Invoke();
                }
            }
        }

        public bool FilterToggle
        {
            get => _isToggled;
            set
            {
                if (_isToggled != value)
                {
                    using (_update.Start())
                    {
                        foreach (IExplorerFilterViewModel c in _filters)
                        {
                            c.FilterToggle = value;
                        }
                    }

                    _isToggled = value;
                    RaisePropertyChanged(nameof(FilterToggle));
               FilterUpdated?.Invoke();
                }
            }
        }

        protected void SubscribeAndInvokeFilterUpdated(IEnumerable<IExplorerFilterViewModel> pFilters)
        {
            // Handlers are detached from the previous children first, so replaced filters stop
            // reaching this group and a reused child is not subscribed twice.
            if (_filters != null)
            {
                foreach (IExplorerFilterViewModel c in _filters)
                {
                    c.FilterUpdated -= OnSubFilterUpdated;
                }
            }

            _filters = pFilters;
            foreach (IExplorerFilterViewModel c in _filters)
            {
                c.FilterUpdated += OnSubFilterUpdated;
            }

            FilterUpdated?.Invoke();
        }

        private void OnSubFilterUpdated()
        {
            if (_update.IsRunning)
            {
                return;
            }
            FilterUpdated?.Invoke();
        }

        public event Action FilterUpdated;

        /// <summary>
        /// Protected so subclasses can batch their own child changes in the same way.
        /// </summary>
        protected readonly Transaction _update;
        private   IEnumerable<IExplorerFilterViewModel> _filters;
        private   bool _isToggled;
    }
}
