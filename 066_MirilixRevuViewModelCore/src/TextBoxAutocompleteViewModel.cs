/*
 * Drives an autocomplete text box. Typing asks the source for matching strings and fills a
 * drop-down, and the arrow commands move the highlighted entry, wrapping at both ends. Confirming
 * typed text or a picked entry closes the drop-down, records the text in the source's history and
 * raises OnTextEntered. The drop-down opens only while autocomplete is enabled, and clearing the
 * text closes it. With a null source, suggestions and history are skipped, but entry still raises
 * the event.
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
	public class TextBoxAutocompleteViewModel : ViewModel, ITextBoxAutocomplete, IAutoCompleteDropdownViewModel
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

		private readonly IAutoCompleteSource _source;

		public event EventHandler<TextBoxAutocompleteEventArgs> OnTextEntered;

		/// <summary>
		/// The enabled flag is written to the field directly, so no change notification fires
		/// during construction.
		/// </summary>
		public TextBoxAutocompleteViewModel(IAutoCompleteSource autoCompleteSource, bool autoCompleteEnabled)
		{
			_source = autoCompleteSource;
			_isAutocompleteEnabled = autoCompleteEnabled;
			DropdownCollection = new RangeObservableCollection<IAutoCompleteDropdownItem>();
		}

		public RangeObservableCollection<IAutoCompleteDropdownItem> DropdownCollection { get; }

		/// <summary>
		/// Each command is created on first access and cached, and each can always execute.
		/// </summary>
		public IBBCommand OnTextEnteredCommand
		{
			get
			{
				IBBCommand result;
				if ((result = _onTextEnteredCommand) == null)
				{
					result = (_onTextEnteredCommand = new RelayCommand<object>(OnTextEnteredCommandExecute, (object arg) => true));
				}
				return result;
			}
		}

		public IBBCommand SelectItemCommand
		{
			get
			{
				IBBCommand result;
				if ((result = _selectItemCommand) == null)
				{
					result = (_selectItemCommand = new RelayCommand<object>(SelectItemCommandExecute, (object arg) => true));
				}
				return result;
			}
		}

		public IBBCommand OnTextChangedCommand
		{
			get
			{
				IBBCommand result;
				if ((result = _onTextChangedCommand) == null)
				{
					result = (_onTextChangedCommand = new RelayCommand<object>(OnTextChangedCommandExecute, (object arg) => true));
				}
				return result;
			}
		}

		public IBBCommand SelectPreviousItemCommand
		{
			get
			{
				IBBCommand result;
				if ((result = _selectPreviousItemCommand) == null)
				{
					result = (_selectPreviousItemCommand = new RelayCommand<object>(SelectPreviousItemCommandExecute, (object arg) => true));
				}
				return result;
			}
		}

		public IBBCommand SelectNextItemCommand
		{
			get
			{
				IBBCommand result;
				if ((result = _selectNextItemCommand) == null)
				{
					result = (_selectNextItemCommand = new RelayCommand<object>(SelectNextItemCommandExecute, (object arg) => true));
				}
				return result;
			}
		}

		public string TextBoxDisplayValue
		{
			get
			{
				return _textBoxDisplayValue;
			}
			set
			{
				if (_textBoxDisplayValue != value)
				{
					// Clearing the text closes the drop-down before the new value is stored.
					// Non-empty text leaves the drop-down as it is until the text-changed command
					// runs.
					if (string.IsNullOrEmpty(value))
					{
						IsDropdownOpen = false;
					}
					_textBoxDisplayValue = value;
					RaisePropertyChanged("TextBoxDisplayValue");
				}
			}
		}

		public bool IsAutocompleteEnabled
		{
			get
			{
				return _isAutocompleteEnabled;
			}
			set
			{
				if (_isAutocompleteEnabled != value)
				{
					_isAutocompleteEnabled = value;
					RaisePropertyChanged("IsAutocompleteEnabled");
				}
			}
		}

		public bool IsDropdownOpen
		{
			get
			{
				return _isDropdownOpen;
			}
			set
			{
				// Open and close requests are ignored while autocomplete is disabled. A drop-down
				// that was open when autocomplete was turned off therefore stays open.
				if (IsAutocompleteEnabled && _isDropdownOpen != value)
				{
					_isDropdownOpen = value;
					RaisePropertyChanged("IsDropdownOpen");
				}
			}
		}

		public IAutoCompleteDropdownItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				if (_selectedItem != value)
				{
					_selectedItem = value;
					RaisePropertyChanged("SelectedItem");
				}
			}
		}

		protected virtual void OnTextEnteredCommandExecute(object arg)
		{
			// Arguments that are not strings, including null, are ignored.
			if (arg is string text)
			{
				TextBoxDisplayValue = text;
				IsDropdownOpen = false;
				_source?.AddHistory(text);
				this.OnTextEntered?.Invoke(this, new TextBoxAutocompleteEventArgs
				{
					EnteredText = text
				});
			}
		}

		protected virtual void SelectItemCommandExecute(object args)
		{
			// Copies the highlighted item's text into the box, then repeats the close, history and
			// event steps of typed entry.
			TextBoxDisplayValue = SelectedItem.DisplayValue;
			IsDropdownOpen = false;
			_source?.AddHistory(TextBoxDisplayValue);
			this.OnTextEntered?.Invoke(this, new TextBoxAutocompleteEventArgs
			{
				EnteredText = TextBoxDisplayValue
			});
		}

		protected virtual void OnTextChangedCommandExecute(object args)
		{
			if (_source != null)
			{
				// Queries with the stored text, not the command argument. Duplicates are dropped
				// before each string becomes a drop-down item.
				IEnumerable<string> dynamicStrings = _source.GetDynamicStrings(_textBoxDisplayValue);
				DropdownCollection.Clear();
				DropdownCollection.AddRange(from item in dynamicStrings.Distinct()
					select new AutoCompleteDropdownItem<object>(null, item, null));
				// Opens only when there is text and at least one suggestion. While autocomplete is
				// off, this assignment has no effect.
				IsDropdownOpen = !string.IsNullOrEmpty(TextBoxDisplayValue) && DropdownCollection.Count != 0;
			}
		}

		private void SelectPreviousItemCommandExecute(object args)
		{
			IAutoCompleteDropdownItem selectedItem = null;
			if (SelectedItem != null)
			{
				int index = DropdownCollection.IndexOf(SelectedItem);
				// With three items, index 0 wraps to 2 and index 2 moves to 1. An item no longer
				// in the list gives IndexOf -1, which also wraps to the last item.
				index = ((index - 1 >= 0) ? (index - 1) : (DropdownCollection.Count - 1));
				selectedItem = DropdownCollection.ElementAtOrDefault(index);
			}
			SelectNewItem(selectedItem);
		}

		private void SelectNextItemCommandExecute(object args)
		{
			IAutoCompleteDropdownItem selectedItem = null;
			if (SelectedItem != null)
			{
				int index = DropdownCollection.IndexOf(SelectedItem);
				// Past the last item, ElementAtOrDefault returns null and SelectNewItem wraps to
				// the first. A missing item (IndexOf -1) lands on index 0.
				selectedItem = DropdownCollection.ElementAtOrDefault(index + 1);
			}
			SelectNewItem(selectedItem);
		}

		private void SelectNewItem(IAutoCompleteDropdownItem newItem)
		{
			// Falls back to the first non-null entry, so with nothing highlighted both directions
			// start at the top. An empty list leaves the selection null.
			if (newItem == null)
			{
				newItem = DropdownCollection.FirstOrDefault((IAutoCompleteDropdownItem x) => x != null);
			}
			SelectedItem = ((newItem != null) ? newItem : null);
		}
	}
}
