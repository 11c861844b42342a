/*
 * Drives a text box with a suggestion dropdown. The text-changed command asks the autocomplete
 * source for strings matching the current text and fills the dropdown, and the previous and next
 * commands move the selection through it with wraparound. Entering text or picking an item commits
 * the value, closes the dropdown, records it in the source's history and raises OnTextEntered. The
 * dropdown can only open or close while autocomplete is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;

namespace Mirilix.Revu.ViewModel.Core
{
	public class TextBoxAutocompleteViewModel : ViewModel, ITextBoxAutocomplete
	{
		private IBBCommand _selectItemCommand;
		private IBBCommand _onTextEnteredCommand;
		private IBBCommand _onTextChangedCommand;
		private IBBCommand _selectPreviousItemCommand;
		private IBBCommand _selectNextItemCommand;

		private string _textBoxDisplayValue;
		private bool _isAutocompleteEnabled;
		private bool _isDropdownOpen;
		private IAutoCompleteDropdownItem _selectedItem;

		public event EventHandler<TextBoxAutocompleteEventArgs> OnTextEntered;

		/// <summary>
		/// May be null; then no suggestions are loaded and no history is recorded.
		/// </summary>
		private readonly IAutoCompleteSource _source;

		public TextBoxAutocompleteViewModel(IAutoCompleteSource autoCompleteSource, bool autoCompleteEnabled)
		{
			_source = autoCompleteSource;
			_isAutocompleteEnabled = autoCompleteEnabled;
			DropdownCollection = new RangeObservableCollection<IAutoCompleteDropdownItem>();
		}

		public RangeObservableCollection<IAutoCompleteDropdownItem> DropdownCollection { get; }

		public IBBCommand OnTextEnteredCommand =>
			_onTextEnteredCommand ?? (_onTextEnteredCommand = new RelayCommand<object>(OnTextEnteredCommandExecute, arg => true));

		public IBBCommand SelectItemCommand =>
			_selectItemCommand ?? (_selectItemCommand = new RelayCommand<object>(SelectItemCommandExecute, arg => true));

		public IBBCommand OnTextChangedCommand =>
			_onTextChangedCommand ?? (_onTextChangedCommand = new RelayCommand<object>(OnTextChangedCommandExecute, arg => true));

		public IBBCommand SelectPreviousItemCommand =>
			_selectPreviousItemCommand ?? (_selectPreviousItemCommand = new RelayCommand<object>(SelectPreviousItemCommandExecute, arg => true));

		public IBBCommand SelectNextItemCommand =>
			_selectNextItemCommand ?? (_selectNextItemCommand = new RelayCommand<object>(SelectNextItemCommandExecute, arg => true));

		public string TextBoxDisplayValue
		{
			get { return _textBoxDisplayValue; }
			set
			{
				if (_textBoxDisplayValue == value)
					return;

				// Clearing the text also requests the dropdown to close.
				if (string.IsNullOrEmpty(value))
					IsDropdownOpen = false;

				_textBoxDisplayValue = value;
				RaisePropertyChanged(nameof(TextBoxDisplayValue));
			}
		}

		public bool IsAutocompleteEnabled
		{
			get { return _isAutocompleteEnabled; }
			set
			{
				if (_isAutocompleteEnabled == value)
					return;

				_isAutocompleteEnabled = value;
				RaisePropertyChanged(nameof(IsAutocompleteEnabled));
			}
		}

		public bool IsDropdownOpen
		{
			get { return _isDropdownOpen; }

			set
			{
				// While autocomplete is disabled every change is ignored, so the dropdown keeps
				// whatever state it had when autocomplete was turned off.
				if (IsAutocompleteEnabled == false)
					return;

				if (_isDropdownOpen == value)
					return;

				_isDropdownOpen = value;
				RaisePropertyChanged(nameof(IsDropdownOpen));
			}
		}

		public IAutoCompleteDropdownItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (_selectedItem == value)
					return;

				_selectedItem = value;
				RaisePropertyChanged(nameof(SelectedItem));
			}
		}


		protected virtual void OnTextEnteredCommandExecute(object arg)
		{
			// Only a string argument is accepted; anything else, including null, does nothing.
			if (!(arg is string enteredText)) return;

			TextBoxDisplayValue = enteredText;
			IsDropdownOpen = false;
			_source?.AddHistory(enteredText);

			OnTextEntered?.Invoke(
				this,
				new TextBoxAutocompleteEventArgs
				{
					EnteredText = enteredText
				});
		}

		protected virtual void SelectItemCommandExecute(object args)
		{
			TextBoxDisplayValue = SelectedItem.DisplayValue;
			IsDropdownOpen = false;
			_source?.AddHistory(TextBoxDisplayValue);

			OnTextEntered?.Invoke(
				this,
				new TextBoxAutocompleteEventArgs
				{
					EnteredText = TextBoxDisplayValue
				});
		}

		protected virtual void OnTextChangedCommandExecute(object args)
		{
			if (_source == null)
				return;

			// Reads the stored text, so the suggestions match whatever TextBoxDisplayValue held
			// when the command ran.
			var dynamicStrings = _source.GetDynamicStrings(_textBoxDisplayValue);
			DropdownCollection.Clear();

			// Duplicates are dropped and each string is wrapped in an item with a null payload.
			var dropDownItems =
				dynamicStrings.Distinct().Select(item => new AutoCompleteDropdownItem<object>(null, item));

			DropdownCollection.AddRange(dropDownItems);

			// Example: text "ab" with two suggestions opens the dropdown, while empty text or no
			// suggestions closes it.
			IsDropdownOpen = !string.IsNullOrEmpty(TextBoxDisplayValue) && DropdownCollection.Count > 0;
		}

		private void SelectPreviousItemCommandExecute(object args)
		{
			IAutoCompleteDropdownItem newItem = null;

			if (SelectedItem != null)
			{
				var index = DropdownCollection.IndexOf(SelectedItem);
				// Wraps backwards: from index 0 it moves to the last item, and if the selection is
				// not in the list, IndexOf gives -1 and it also lands on the last item.
				index = index - 1 < 0 ? DropdownCollection.Count - 1 : index - 1;
				newItem = DropdownCollection.ElementAtOrDefault(index);
			}

			SelectNewItem(newItem);
		}

		private void SelectNextItemCommandExecute(object args)
		{
			IAutoCompleteDropdownItem newItem = null;

			if (SelectedItem != null)
			{
				var index = DropdownCollection.IndexOf(SelectedItem);
				// Past the last item ElementAtOrDefault returns null, so SelectNewItem wraps to
				// the first item; with three items, index 2 becomes index 3, then null, then item
				// 0.
				newItem = DropdownCollection.ElementAtOrDefault(index + 1);
			}

			SelectNewItem(newItem);
		}

		private void SelectNewItem(IAutoCompleteDropdownItem newItem)
		{
			// Falls back to the first non-null item, or to null when the list is empty.
			if (newItem == null)
				newItem = DropdownCollection.FirstOrDefault(x => x != null);

			SelectedItem = newItem;
		}
	}
}
