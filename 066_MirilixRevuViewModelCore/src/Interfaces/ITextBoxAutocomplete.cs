using Mirilix.Core.Utilities;
using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Text box with a suggestion dropdown, driven by commands from the view.
    /// </summary>
    public interface ITextBoxAutocomplete
    {
        /// <summary>
        /// Fired when a text value is entered or an item is selected from the dropdown
        /// </summary>
        event EventHandler<TextBoxAutocompleteEventArgs> OnTextEntered;

        /// <summary>
        /// Command for when the text or selection changes.
        /// </summary>
        IBBCommand OnTextChangedCommand { get; }

        /// <summary>
        /// Command for when an item is selected from the dropdown.
        /// </summary>
        IBBCommand OnTextEnteredCommand { get; }

        /// <summary>
        /// Command for when the popup should select the current SelectedItem.
        /// </summary>
        IBBCommand SelectItemCommand { get; }

        /// <summary>
        /// Command for when the UI wants to move selection towards the beginning.
        /// </summary>
        IBBCommand SelectPreviousItemCommand { get; }

        /// <summary>
        /// Command for when the UI wants to move selection towards the end.
        /// </summary>
        IBBCommand SelectNextItemCommand { get; }

        /// <summary>
        /// The text to display in the entry display area (typically a custom tag for SearchViewModels)
        /// </summary>
        string TextBoxDisplayValue { get; set; }

        /// <summary>
        /// If this view model allows SearchItems to be looked up on text entry
        /// </summary>
        bool IsAutocompleteEnabled { get; set; }

        /// <summary>
        /// If the dropdown list is shown or hidden
        /// </summary>
        bool IsDropdownOpen { get; set; }

        /// <summary>
        /// The currently selected item to display in the visual dropdown.
        /// </summary>
        IAutoCompleteDropdownItem SelectedItem { get; set; }
    }
}
