/*
 * Filters a list of autocomplete items as the user types and shows the matches in a dropdown,
 * sorted by display text. Typed text arrives in OnTextChangedCommandExecute, which rebuilds
 * DropdownCollection from AllItems. Choosing an item closes the dropdown and raises
 * OnSearchItemSelected.
 */
using System;
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core
{
	using PDF = DradeZa;

	/// <summary>
	///     Provides custom autocompletion for a text box, with the auto complete list being based off a object list, with the
	///     property being possibly valid.
	/// </summary>
	public class SearchBoxWithDropDownViewModel : TextBoxAutocompleteViewModel
	{
		#region Constructor

		public SearchBoxWithDropDownViewModel() : base(null, true)
		{
		}

		#endregion

		#region Event Listeners

		protected override void SelectItemCommandExecute(object args)
		{
			IsDropdownOpen = false;
			if (OnSearchItemSelected != null)
			{
				OnSearchItemSelected();
			}
		}

		protected override void OnTextChangedCommandExecute(object args)
		{
			var str = args as string;
			if (str != null)
			{
				// Non-string arguments leave the list and the dropdown untouched. AllItems must be
				// set before typing, because the LINQ query throws on a null source.
				DropdownCollection.Clear();
				// The space test runs once per change of text, not once per item.
				var filterContainsSpace = str.Contains(" ");
				var dropdownItem =
					AllItems.Where(x => ItemSatisfiesFilter(x, str, filterContainsSpace))
						.ToList();
				dropdownItem = dropdownItem.OrderBy(f => f.DisplayValue).ToList();

				DropdownCollection.AddRange(dropdownItem);
				IsDropdownOpen = !string.IsNullOrEmpty(str) && DropdownCollection.Count != 0;
			}
		}

		protected override void OnTextEnteredCommandExecute(object arg)
		{
			IsDropdownOpen = false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Text that contains a space must occur anywhere in the display value; text without a
		/// space must start one of its space-separated words. Case is ignored in both. E.g. "main"
		/// matches "Domain Main" through the word Main, "ain" does not, and "n M" matches as a
		/// substring.
		/// </summary>
		private bool ItemSatisfiesFilter(AutoCompleteDropdownItem<object> pAutoCompleteDropdownItem, string pSearchFilter,
			bool pFilterContainsSpace)
		{
			if (string.IsNullOrEmpty(pSearchFilter))
			{
				return false;
			}
			if (pFilterContainsSpace)
			{
				return pAutoCompleteDropdownItem.DisplayValue.IndexOf(pSearchFilter,
					StringComparison.OrdinalIgnoreCase) >= 0;
			}
			return
				pAutoCompleteDropdownItem.DisplayValue.Split(' ')
					.Any(s => s.StartsWith(pSearchFilter, StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region public Properties

		public List<AutoCompleteDropdownItem<object>> AllItems { get; set; }

		#endregion

		#region Public Events

		public event PDF.Handler OnSearchItemSelected;

		#endregion
	}
}
