using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
	/// <summary>
	/// This could technically be included in the regular DropDownItem class, for when IsHeader is true. 
	/// However, if we leave it as a separate class, we can typecheck against it in the UI and style it differently.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class AutoCompleteHeaderItem<T>: IAutoCompleteDropdownItem
	{
		/// <summary>
		/// Group title entry; it has no value, so Val is always null.
		/// </summary>
		public AutoCompleteHeaderItem(string pDisplayValue)
		{
			DisplayValue = pDisplayValue;
		}

		public string DisplayValue { get; }
		public bool IsHeader => true;
		/// <summary>
		/// We don't have a displayed value - we only need the display value for the group title
		/// </summary>
		public object Val => null;

		public int CompareTo(object obj)
		{
			// Compares with AutoCompleteDropdownItem or AutoCompleteHeaderItem of the same T.
			return DisplayValue.CompareTo((obj as AutoCompleteDropdownItem<T>)?.DisplayValue ?? (obj as AutoCompleteHeaderItem<T>)?.DisplayValue);
		}
	}
}
