using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// ViewModel for the Add\Modify Custom Column dialog
    /// </summary>
    public class AddModifyCustomColumnViewModel : WindowViewModel
    {
        /// <summary>
        /// The ColumnListModel object that the new column will be added to
        /// </summary>
        private readonly ColumnListModel _columnList;

        /// <summary>
        /// The columns that can be referenced in formula terms
        /// </summary>
        private readonly IEnumerable<ColumnFormulaTermData> _defaultColumnsFormulaTerms;

        /// <summary>
        /// The IAutoCompleteManager to use for the AutoCompleteDropdown in the CreateCustomColumnChoice tab
        /// </summary>
        private readonly IAutoCompleteManager _autoCompleteManager;

        /// <summary>
        /// Whether the new data is being added a new column or modify an existing one
        /// </summary>
        private readonly AddOrModify _updateType;

        /// <summary>
        /// The column being modified
        /// </summary>
        private readonly ICustomColumn _columnToModify;

        /// <summary>
        /// The ICustomColumnViewModel being used in the current tab
        /// </summary>
        private ICustomColumnViewModel _selectedViewModel;

        /// <summary>
        /// The ICustomColumnViewModel for each tab
        /// </summary>
        private List<ICustomColumnViewModel> _typeViewModels;

        /// <summary>
        /// The set of invalid characters that were used in the name of the column
        /// If the name was invalid, these will get displayed in a dialog
        /// </summary>
        private readonly HashSet<char> _invalidCharsInName;

        /// <summary>
        /// The name of the new column
        /// </summary>
        public string Name { get; set; }
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddModifyCustomColumnViewModel"/> class.
        /// This constructor is used for creating a new column
        /// </summary>
        /// <param name="pColumnListModel">The ColumnListModel object that the new column will be added to</param>
        /// <param name="pAutoCompleteManager">The IAutoCompleteManager to use for the AutoCompleteDropdown in the CreateCustomColumnChoice tab</param>
        /// <param name="pDefaultColumnsFormulaTerms">The columns that can be referenced in formula terms</param>
        public AddModifyCustomColumnViewModel(ColumnListModel pColumnListModel, IAutoCompleteManager pAutoCompleteManager, IEnumerable<ColumnFormulaTermData> pDefaultColumnsFormulaTerms)
        {
            _columnList = pColumnListModel;
            _autoCompleteManager = pAutoCompleteManager;
            _defaultColumnsFormulaTerms = pDefaultColumnsFormulaTerms;
            _updateType = AddOrModify.Add;
            _invalidCharsInName = new HashSet<char>();

            Name = string.Empty;

            // Initialize with the Text column
            SelectedTypeViewModel = TypeViewModels.FirstOrDefault(vm => vm is CreateCustomColumnTextViewModel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddModifyCustomColumnViewModel"/> class.
        /// This constructor is used for modifying an existing column
        /// </summary>
        /// <param name="pColumnListModel">The ColumnListModel object that the new column will be added to</param>
        /// <param name="pAutoCompleteManager">The IAutoCompleteManager to use for the AutoCompleteDropdown in the CreateCustomColumnChoice tab</param>
        /// <param name="pDefaultColumnsFormulaTerms">The columns that can be referenced in formula terms</param>
        /// <param name="pColumnToModify">The column being modified</param>
        public AddModifyCustomColumnViewModel(ColumnListModel pColumnListModel, IAutoCompleteManager pAutoCompleteManager, IEnumerable<ColumnFormulaTermData> pDefaultColumnsFormulaTerms, ICustomColumn pColumnToModify)
        {
            _columnList = pColumnListModel;
            _autoCompleteManager = pAutoCompleteManager;
            _defaultColumnsFormulaTerms = pDefaultColumnsFormulaTerms;
            _columnToModify = pColumnToModify;
            _updateType = AddOrModify.Modify;
            _invalidCharsInName = new HashSet<char>();

            Name = pColumnToModify.Name;

            // Set initially to the type of the column being modified so that the dialog will immediately open to the correct tab
            switch (pColumnToModify.Type)
            {
                case ColumnType.Checkmark:
                    SelectedTypeViewModel = new CreateCustomColumnCheckmarkViewModel(pColumnToModify as Model.Core.CustomColumns.CustomColumnCheckmark);
                    break;
                case ColumnType.Text:
                    SelectedTypeViewModel = new CreateCustomColumnTextViewModel(pColumnToModify as Model.Core.CustomColumns.CustomColumnText);
                    break;
                case ColumnType.Number:
                    SelectedTypeViewModel = new CreateCustomColumnNumberViewModel(pColumnToModify as Model.Core.CustomColumns.CustomColumnNumber);
                    break;
                case ColumnType.Date:
                    SelectedTypeViewModel = new CreateCustomColumnDateViewModel(pColumnToModify as Model.Core.CustomColumns.CustomColumnDate);
                    break;
                case ColumnType.Choice:
                    SelectedTypeViewModel = new CreateCustomColumnChoiceViewModel(_autoCompleteManager, pColumnToModify as Model.Core.CustomColumns.CustomColumnChoice);
                    break;
                case ColumnType.Formula:
                    SelectedTypeViewModel = new CreateCustomColumnFormulaViewModel(_columnList, _defaultColumnsFormulaTerms, pColumnToModify as Model.Core.CustomColumns.CustomColumnFormula);
                    break;
            }

            // Swaps the prefilled view model into the tab list in place of the blank default of
            // the same type, so the shown tab holds the column's data. Matching is by exact
            // runtime type, and FindIndex returns -1 if no tab matches, which would make the
            // assignment throw.
            int index = TypeViewModels.FindIndex(model => model.GetType() == SelectedTypeViewModel.GetType());
            TypeViewModels[index] = SelectedTypeViewModel;
        }
        #endregion

        /// <summary>
        /// Gets or sets the ICustomColumnViewModel being used in the current tab
        /// </summary>
        public ICustomColumnViewModel SelectedTypeViewModel
        {
            get => _selectedViewModel;
            set
            {
                // Reference comparison avoids raising PropertyChanged when the same instance is
                // set again.
                if (!ReferenceEquals(value, _selectedViewModel))
                {
                    _selectedViewModel = value;
                    RaisePropertyChanged(nameof(SelectedTypeViewModel));
                }
            }
        }

        /// <summary>
        /// Gets a List of the Tab ViewModels
        /// </summary>
        public List<ICustomColumnViewModel> TypeViewModels
        {
            get
            {
                if (_typeViewModels == null)
                {
                    // Built once and cached; the modify constructor later replaces one entry in
                    // this same list.
                    _typeViewModels = new List<ICustomColumnViewModel>() { new CreateCustomColumnCheckmarkViewModel(), new CreateCustomColumnChoiceViewModel(_autoCompleteManager), new CreateCustomColumnDateViewModel(), new CreateCustomColumnFormulaViewModel(_columnList, _defaultColumnsFormulaTerms), new CreateCustomColumnNumberViewModel(), new CreateCustomColumnTextViewModel() };
                }

                return _typeViewModels;
            }
        }

        /// <summary>
        /// Checks if the name of the column is valid.
        /// </summary>
        /// <returns><c>true</c> if the name is valid, <c>false</c> otherwise</returns>
        private bool IsNameValid()
        {
            // Letters and digits pass in any script, since char.IsLetterOrDigit accepts Unicode
            // letters. Each other character must be in the allowed list. An empty name counts as
            // valid here; OkExecute rejects it separately.
            bool isValid = true;

            // Cleared on every check so the error message lists only characters from the current
            // name. The set also drops duplicates, so "a@b@" reports "@" once.
            _invalidCharsInName.Clear();

            foreach (char chr in Name)
            {
                // Check if the character is not a letter or number.
                // If it isn't, it could be punctuation that is not allowed in Column names.
                if (!char.IsLetterOrDigit(chr))
                {
                    switch (chr)
                    {
                        // Allowed characters
                        case ' ':
                        case '#':
                        case '\'':
                        case '(':
                        case ')':
                        case '*':
                        case '+':
                        case ',':
                        case '-':
                        case '.':
                        case ':':
                        case ';':
                        case '[':
                        case ']':
                        case '{':
                        case '|':
                        case '}':
                            break;
                        // Default:
                        // If the punctuation character isn't found in the above list, it is invalid.
                        default:
                            _invalidCharsInName.Add(chr);
                            isValid = false;
                            break;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Occurs when the OkCommand is executed. Closes the window and adds or modfies a column
        /// </summary>
        /// <param name="arg">Not used</param>
        protected override void OnOkExecute(object arg)
        {
            // Character validity is checked before emptiness, so an empty name passes the
            // character check and then gets the non-empty error.
            if (IsNameValid())
            {
                if (Name == string.Empty)
                {
                    DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Regional.strNameNonEmpty, AlertButtons.Ok, AlertIcons.Error);
                    return;
                }
            }
            // Name is not valid, show an error dialog
            else
            {
                // Formats the invalid characters as a parenthesized list, e.g. "@" and "!" give
                // "(@, !)". HashSet enumeration order is not guaranteed.
                string invalidCharsStr = "(";
                foreach (char chr in _invalidCharsInName)
                {
                    if (invalidCharsStr == "(")
                    {
                        invalidCharsStr += chr.ToString();
                    }
                    else
                    {
                        invalidCharsStr += ", " + chr.ToString();
                    }
                }
                invalidCharsStr += ")";

                DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Translated.ErrStrTheChosenNameContainsInvalidCharacters + "\n" + invalidCharsStr, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            // The selected tab's own data check runs only after the name passes; it is expected to
            // report its own errors, and the dialog stays open on failure.
            if (!SelectedTypeViewModel.IsValidData())
            {
                return;
            }

            switch (_updateType)
            {
                case AddOrModify.Add:
                    // A new column's display index is the current count, so it goes at the end; -1
                    // marks it as having no original index, and Added has the document's column
                    // update create it in the catalog.
                    var newColumn = _selectedViewModel.CreateCustomColumn(Name, _columnList.CustomColumns.Count, ColumnLoadStatus.Added, -1);
                    _columnList.CustomColumns.Add(newColumn);

                    break;
                case AddOrModify.Modify:
                    // Modify keeps the old display index, load status and original index, so only
                    // the name and type data change position-neutrally.
                    var modifiedColumn = _selectedViewModel.CreateCustomColumn(Name, _columnToModify.DisplayIndex, _columnToModify.LoadStatus, _columnToModify.OriginalIndex);
                    _columnList.CustomColumns.Replace(_columnToModify, modifiedColumn);
                    break;
            }

            // The base handler closes the window, so it is reached only after a column was added
            // or replaced.
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Flag to specify whether the new data is adding a new column, or modifying an existing one
        /// </summary>
        private enum AddOrModify
        {
            Add,
            Modify
        }
    }

    public class AutoCompleteDropdownViewModel : AutoCompleteDropdownViewModel<int>
    {
        public AutoCompleteDropdownViewModel()
        {
        }
    }
}
