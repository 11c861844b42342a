using System;
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// The project dashboard's tab list: it holds the child tabs, marks the selected one and
    /// reports each change of selection.
    /// </summary>
    public class NavigationViewModel : ViewModel
    {
        private IEnumerable<IDashboardChildTabViewModel> _items;
        private IDashboardChildTabViewModel _selectedItem;
        private ICommand _launchSettingsCommand;

        public NavigationViewModel(INavigationPreferences pPreferences)
        {
            Preferences = pPreferences;
        }

        public event EventHandler SelectionChanged;

        public INavigationPreferences Preferences { get; }

        public IEnumerable<IDashboardChildTabViewModel> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }

        /// <summary>
        /// Setting another tab unmarks the previous one, marks the new one and raises
        /// SelectionChanged; setting the same tab again does nothing.
        /// </summary>
        public IDashboardChildTabViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = false;
                    }

                    _selectedItem = value;

                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = true;
                    }

                    RaisePropertyChanged(nameof(SelectedItem));
                    SelectionChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        public ICommand LaunchSettingsCommand
        {
            get { return _launchSettingsCommand; }
            set
            {
                if (_launchSettingsCommand != value)
                {
                    _launchSettingsCommand = value;
                    RaisePropertyChanged(nameof(LaunchSettingsCommand));
                }
            }
        }
    }
}
