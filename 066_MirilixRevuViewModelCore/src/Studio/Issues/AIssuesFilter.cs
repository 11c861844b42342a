/*
 * Base for a single explorer filter whose subclass supplies the predicate through GetFilter.
 * Setting IsSelected or FilterToggle stores the flag, raises a property change and then
 * FilterUpdated, so listeners can fetch a fresh predicate. Setting either flag to the value it
 * already has raises nothing.
 */
using System;

using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public abstract class AIssuesFilter : ViewModel, IExplorerFilterViewModel
    {
        protected AIssuesFilter(string pName, int pRank)
        {
            Name = pName;
            Rank = pRank;
        }

        protected AIssuesFilter()
        {
        }

        public abstract Func<IStudioItemViewModel, bool> GetFilter();

        public string Name { get; protected set; }

        public int Rank { get; protected set; }

        public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
               FilterUpdated?.Invoke();
                }
            }
        }

        public virtual bool FilterToggle
        {
            get => _isToggled;
            set
            {
                if (_isToggled != value)
                {
                    _isToggled = value;
                    RaisePropertyChanged(nameof(FilterToggle));
               FilterUpdated?.Invoke();
                }
            }
        }

        public event Action FilterUpdated;

        /// <summary>
        /// Lets subclasses announce a changed filter rule that does not come from IsSelected or
        /// FilterToggle.
        /// </summary>
        protected void InvokeFilterUpdated() => FilterUpdated?.Invoke();

        private bool _isSelected;
        private bool _isToggled;
    }
}
