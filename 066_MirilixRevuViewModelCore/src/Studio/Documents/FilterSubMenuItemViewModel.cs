/*
 * Submenu entry named after a filter collection, whose children are built when the menu opens. On
 * each MenuOpenedEventArgs it creates a new FilterMenuItemViewModel for every filter in the
 * collection, passes the list through Trim and stores it on the args. Each check mark therefore
 * reflects its filter's IsSelected at opening time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	public class FilterSubMenuItemViewModel : AMenuItemViewModel
	{
		private readonly IExplorerFilterCollectionViewModel _filters;

		public FilterSubMenuItemViewModel(IExplorerFilterCollectionViewModel pFilters)
		{
			SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
			Text = pFilters.Name;
			_filters = pFilters;
		}

		public override string Text { get; }
		public override string ToolTip => Text;

		public override bool IsVisibleWhenDisabled => false;
		public override IBBCommand SubmenuCommand { get; }

		private void OnSubmenuExecute(object obj)
		{
			if(obj is MenuOpenedEventArgs args)
			{
				var items = CreateMenuItems();
				args.Items = items.Trim();
			}
		}

		private IEnumerable<IMenuItemViewModel> CreateMenuItems()
		{
			var items = new List<IMenuItemViewModel>();

			items.AddRange(_filters.Filters.Select(x => new FilterMenuItemViewModel(x)));

			return items;
		}
	}
}
