/*
 * Holds the item sequence a menu binds to. Assigning a different sequence instance raises a change
 * notification. Reassigning the same instance raises nothing, even if its contents have changed.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using ViewModel = ViewModel;
    public class ActionMenuViewModel : ViewModel
    {
        private IEnumerable<IMenuItemViewModel> _items;

        /// <summary>
        /// Items
        /// </summary>
        public IEnumerable<IMenuItemViewModel> Items
        {
            get
            {
                return this._items;
            }
            set
            {
                if (!ReferenceEquals(this._items, value))
                {
                    this._items = value;
                    this.RaisePropertyChanged(nameof(this.Items));
                }
            }
        }
    }
}
