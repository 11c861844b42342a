using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// This is the View Model for the AddModifyChoiceItemWindow
    /// </summary>
    /// <remarks>
    /// This View Model handles the adding or modifying of a
    /// ChoiceItem in a CustomColumnChoiceList.
    /// </remarks>
    public class AddModifyChoiceItemViewModel : WindowViewModel
    {
        private readonly ChoiceItemCollection _choiceItems;
        private readonly AddOrModify _mode;
        private readonly ChoiceItem _choiceItemToModify;
        private readonly HashSet<string> _duplicateHash;
        private readonly IAutoCompleteManager _autoCompleteManager;

        private bool _isDropdownOpen;
        private bool _hasNumericValue;
        private IBBCommand _hideAutoCompleteDropdownCommand;

        /// <summary>
        /// Gets the subject dropdown view model
        /// </summary>
        public AutoCompleteDropdownViewModel SubjectDropdownVM { get; }

        /// <summary>
        /// Gets or sets whether the dropdown is open
        /// </summary>
        public bool IsPopupOpen
        {
            get { return _isDropdownOpen; }
            set
            {
                if (_isDropdownOpen != value)
                {
                    if (!value)
                    {
                        // Clearing the selection on close means reopening never starts with a
                        // leftover highlighted suggestion.
                        SubjectDropdownVM.SelectedItem = null;
                    }

                    _isDropdownOpen = value;
                    RaisePropertyChanged(nameof(IsPopupOpen));
                }
            }
        }

        /// <summary>
        /// Gets or sets Item
        /// </summary>
        public string Item { get; set; }

        /// <summary>
        /// Gets or sets whether this choice item has a numeric value
        /// </summary>
        public bool HasNumericValue 
        {
            get { return _hasNumericValue; }
            set 
            {
                if (_hasNumericValue != value)
                {
                    _hasNumericValue = value;
                    RaisePropertyChanged(nameof(HasNumericValue));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the numeric value text field view model
        /// </summary>
        public TextFieldViewModel<float> NumericFieldVM { get; }

        /// <summary>
        /// Gets the numeric terms minimum value
        /// </summary>
        public decimal NumberPickerMinValue => -99999999999m;

        /// <summary>
        /// Gets the numeric terms maxiumum value
        /// </summary>
        public decimal NumberPickerMaxValue => 99999999999m;

        /// <summary>
        /// Gets the view model for editing numeric values
        /// </summary>
        public NumericPropertiesViewModel NumericViewModel { get; }

        /// <summary>
        /// Gets or sets whether this item is default
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddModifyChoiceItemViewModel"/> class.
        /// </summary>
        /// <param name="pCollection">The collection being modified.</param>
        /// <param name="pNumericViewModel">Numeric options</param>
        /// <param name="pAutoCompleteManager">Document/application-level subject autocomplete values</param>
        public AddModifyChoiceItemViewModel(
            ChoiceItemCollection pCollection,
            NumericPropertiesViewModel pNumericViewModel,
            IAutoCompleteManager pAutoCompleteManager)
        {
            _choiceItems = pCollection;
            _autoCompleteManager = pAutoCompleteManager;

            //this is an add
            _mode = AddOrModify.Add;
            // In add mode every existing item counts as a duplicate; null matches no item text.
            _duplicateHash = GetDuplicateHash(null);
            Item = string.Empty;
            SubjectDropdownVM = new AutoCompleteDropdownViewModel();
            // "Subject" is the autocomplete key shared with the Add call in OnOkExecute, so
            // confirmed subjects become future suggestions.
            _autoCompleteManager.PopulateAutoCompleteDropdown(SubjectDropdownVM, "Subject");
            BindIsVisibleToSelectedTerm();
            HasNumericValue = false;
            NumericViewModel = pNumericViewModel;
            // Values are limited to plus or minus 99999999999, cast to float, which holds about
            // seven significant digits, so large entries round.
            NumericFieldVM = new TextFieldViewModel<float>(
                new CustomColumnFloatFormatter(0f, NumericViewModel.DecimalPlaces, "F" + NumericViewModel.DecimalPlaces),
                new FloatValidator((float) NumberPickerMinValue, (float) NumberPickerMaxValue),
                0f);
            
            IsDefault = false;
            IsPopupOpen = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddModifyChoiceItemViewModel"/> class.
        /// </summary>
        /// <param name="pCollection">The collection being modified.</param>
        /// <param name="pNumericViewModel">Numeric options</param>
        /// <param name="pAutoCompleteManager">Document/application-level subject autocomplete values</param>
        /// <param name="pChoiceItemToModify">The choice item to modify.</param>
        public AddModifyChoiceItemViewModel(
            ChoiceItemCollection pCollection, 
            NumericPropertiesViewModel pNumericViewModel,
            IAutoCompleteManager pAutoCompleteManager,
            ChoiceItem pChoiceItemToModify)
        {
            _choiceItems = pCollection;
            _autoCompleteManager = pAutoCompleteManager;

            //this is a modify
            _mode = AddOrModify.Modify;
            _choiceItemToModify = pChoiceItemToModify;
            // The item being edited is left out of the duplicate set so keeping its own text is
            // not rejected; other items with the same text are still excluded.
            _duplicateHash = GetDuplicateHash(_choiceItemToModify.Item);
            
            Item = pChoiceItemToModify.Item;
            SubjectDropdownVM = new AutoCompleteDropdownViewModel { StringValue = pChoiceItemToModify.Subject };
            _autoCompleteManager.PopulateAutoCompleteDropdown(SubjectDropdownVM, "Subject");
            // Opened and then closed at the end of the constructor so the setter's close path
            // clears any dropdown selection made while populating it.
            IsPopupOpen = true;
            BindIsVisibleToSelectedTerm();
            HasNumericValue = pChoiceItemToModify.HasNumericValue;
            NumericViewModel = pNumericViewModel;
            NumericFieldVM = new TextFieldViewModel<float>(
                new CustomColumnFloatFormatter(0f, NumericViewModel.DecimalPlaces, "F" + NumericViewModel.DecimalPlaces),
                new FloatValidator((float) NumberPickerMinValue, (float) NumberPickerMaxValue),
                0f) { Value = pChoiceItemToModify.NumericValue };
            IsDefault = pChoiceItemToModify.Default;
            IsPopupOpen = false;
        }

        private HashSet<string> GetDuplicateHash(string pFilteredItem)
        {
            var duplicateHash = new HashSet<string>();

            foreach (var item in _choiceItems)
            {
                if (item.Item != pFilteredItem)
                {
                    duplicateHash.Add(item.Item);   
                }
            }

            return duplicateHash;
        }

        private void BindIsVisibleToSelectedTerm()
        {
            SubjectDropdownVM.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(SubjectDropdownVM.SelectedItem))
                {
                    // Picking a suggestion keeps the popup open; clearing the selection closes it.
                    IsPopupOpen = SubjectDropdownVM.SelectedItem != null;
                }
            };
        }

        /// <summary>
        /// Called when OK button executed.
        /// </summary>
        /// <param name="pArg">Argument.</param>
        /// <remarks>
        /// This method checks to see if the item is present in
        /// the _duplicateHash and if it is throws an error alert
        /// and does not close the window.  It then checks to see
        /// if the _mode is Add or Modify, and performs the respective
        /// actions.  Finally, it closes the window.
        /// </remarks>
        protected override void OnOkExecute(object pArg)
        {
            // The comparison is exact and case-sensitive; on a duplicate the window stays open so
            // the user can change the text.
            if (_duplicateHash.Contains(Item))
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, 
                    CoreLoc.Translated.ErrStrChoiceItemMustBeUnique, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            if (_mode == AddOrModify.Add)
            {
                _choiceItems.AddAndUpdate(new ChoiceItem(Item, SubjectDropdownVM.StringValue, HasNumericValue, NumericFieldVM.Value, NumericViewModel.DecimalPlaces, IsDefault));
            }
            else if (_mode == AddOrModify.Modify)
            {
                // Found by reference to the item passed in; the replacement keeps that position in
                // the list.
                var index = _choiceItems.IndexOf(_choiceItemToModify);
                _choiceItems.ReplaceAndUpdateAt(index, new ChoiceItem(Item, SubjectDropdownVM.StringValue, HasNumericValue, NumericFieldVM.Value, NumericViewModel.DecimalPlaces, IsDefault));
            }

            // Runs in both modes, including for an empty subject.
            _autoCompleteManager.Add("Subject", SubjectDropdownVM.StringValue);
            base.OnOkExecute(pArg);
        }

        /// <summary>
        /// Gets the command to hide the Subject autocomplete dropdown
        /// </summary>
        public IBBCommand HideAutoCompleteDropdownCommand =>
            _hideAutoCompleteDropdownCommand ?? (_hideAutoCompleteDropdownCommand = new RelayCommand<object>(
                HideAutoCompleteDropdown, arg => true));

        private void HideAutoCompleteDropdown(object arg)
        {
            IsPopupOpen = false;
        }

        private enum AddOrModify
        {
            Add, Modify
        }
    }
}
