/*
 * Checkable menu entry bound to one explorer filter: selecting it flips the filter's IsSelected
 * and copies the new value into IsChecked. The check state is read only at construction and after
 * each toggle, so changes made to the filter elsewhere do not show until then.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	public class FilterMenuItemViewModel : AMenuItemViewModel
	{
		private readonly IExplorerFilterViewModel _filter;

		public FilterMenuItemViewModel(IExplorerFilterViewModel pFilter)
		{
			_filter = pFilter ?? throw new ArgumentNullException(nameof(pFilter));
			IsChecked = _filter.IsSelected;
		}

		public override string Text => _filter.Name;
		public override string ToolTip => _filter.Name;
		public override bool IsVisibleWhenDisabled => false;
		public override bool IsCheckable => true;

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override void OnExecute(object obj)
		{
			_filter.IsSelected = !_filter.IsSelected;
			IsChecked = _filter.IsSelected;
		}
	}
}
