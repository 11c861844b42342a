using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
	/// <summary>
	/// Drop-down entry for auto-complete lists; it sorts by display text, and IsHeader is false so
	/// the UI can tell it apart from group headers.
	/// </summary>
	public class AutoCompleteDropdownItem<T> : DropDownItem<T>, IAutoCompleteDropdownItem
	{
		/// <summary>
		/// This is added so that we can have header items with the same header value, and the sort won't care. 
		/// Currently: for columns all values are listed as "Name" with a sub header.  For headers and the values there they don't display the header each time, so this value isn't needed
		/// </summary>
		public string HeaderValue { get; }
		public AutoCompleteDropdownItem(T pValue, string pDisplayValue, string pHeaderValue = null) : base(pValue, pDisplayValue) 
		{
			HeaderValue = pHeaderValue;
		}

		public bool IsHeader => false;

		public object Val => Value;

		public int CompareTo(object obj)
		{
			// Compares with AutoCompleteDropdownItem or AutoCompleteHeaderItem of the same T.
			return DisplayValue.CompareTo((obj as AutoCompleteDropdownItem<T>)?.DisplayValue ?? (obj as AutoCompleteHeaderItem<T>)?.DisplayValue);
		}
	}
}
