/*
 * Provides a "Sort" menu whose entries are built each time the submenu opens. SubmenuCommand
 * receives the open event and, when it is MenuOpenedEventArgs, replaces its Items with one
 * SortMenuItemViewModel per column, all sharing one click callback. Because the list is rebuilt on
 * every open, each item's icon reflects the column's sort state at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class SortMenuViewModel : AMenuItemViewModel
    {
        readonly Action<object> _onColumnClicked;
        readonly IList<IExplorerColumnViewModel> _columns;

        public SortMenuViewModel(IList<IExplorerColumnViewModel> pColumns, Action<object> pOnColumnClicked)
        {
            // Both arguments are required. Unlike SortMenuItemViewModel, this constructor also
            // rejects a null callback.
            _columns = pColumns ?? throw new System.ArgumentNullException(nameof(pColumns));
            _onColumnClicked = pOnColumnClicked ?? throw new System.ArgumentNullException(nameof(pOnColumnClicked));
            // The submenu is filled through this command instead of through a fixed item list.
            SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
        }

        public override string Text => CoreLoc.Translated.StrSort;
        public override string Icon => CoreLoc.Const.StrSortAlphaImage;
        public override string ToolTip => CoreLoc.Translated.StrSort;
        public override bool IsVisibleWhenDisabled => false;
        public override IBBCommand SubmenuCommand { get; }

        protected override bool OnCanExecute(object obj)
        {
            return true;
        }

        void OnSubmenuExecute(object obj)
        {
            // Any other argument type leaves the menu unchanged.
            if (obj is MenuOpenedEventArgs eventArgs)
            {
                var menuItemViewModels = CreateMenuItems();
                // The new list replaces any items the event already carried.
                eventArgs.Items = menuItemViewModels.Trim();
            }
        }

        IList<IMenuItemViewModel> CreateMenuItems()
        {
            var menuItemViewModels = new List<IMenuItemViewModel>();
            menuItemViewModels.AddRange(_columns.Select(x =>
            {
                // There is one item per column, in the order of _columns. An empty column list
                // yields an empty submenu.
                return new SortMenuItemViewModel(x, _onColumnClicked);
            }));
            return menuItemViewModels;
        }
    }
}
