/*
 * Edits the list of choice items for a choice-type custom column and turns the result into a
 * CustomColumnChoice. Items come from a modal add/modify dialog, from deleting or sorting, or from
 * importing a CSV file whose lines TokenizeLine splits into name, description and an optional
 * numeric value. The numeric settings in NumericViewModel are shared with the dialogs and passed
 * to ChoiceItems.UpdatePrecision whenever the decimal places change. SelectedChoiceItem decides
 * whether Modify and Delete are enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.IO;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class CreateCustomColumnChoiceViewModel : ViewModel, ICustomColumnViewModel
    {
        #region Member Variables

        /// <summary>
        /// Longest CSV line the import keeps; characters past this count are cut off before
        /// tokenizing, so any field that starts beyond it is lost.
        /// </summary>
        private const int MaxLineLength = 512;

        private readonly IAutoCompleteManager _autoCompleteManager;
        private ChoiceItem _selectedChoiceItem;

        /// <summary>
        /// Each command is created on first access through its property and reused after that.
        /// </summary>
        private IBBCommand _addCommand;
        private IBBCommand _deleteCommand;
        private IBBCommand _modifyCommand;
        private IBBCommand _importCommand;
        private IBBCommand _sortCommand;

        #endregion Member Variables
        #region Properties

        public ChoiceItemCollection ChoiceItems { get; }

        /// <summary>
        /// Assigning a different item raises the change and re-queries Modify and Delete, whose
        /// CanExecute depends on a selection being present; assigning the same item again does
        /// nothing.
        /// </summary>
        public ChoiceItem SelectedChoiceItem
        {
            get => _selectedChoiceItem;
            set
            {
                if (_selectedChoiceItem != value)
                {
                    _selectedChoiceItem = value;
                    RaisePropertyChanged(nameof(SelectedChoiceItem));
                    ModifyCommand.RaiseCanExecuteChanged();
                    DeleteCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Passed straight through to the created column; false for a new column, taken from the
        /// existing column when editing.
        /// </summary>
        public bool AllowCustomText { get; set; }

        public NumericPropertiesViewModel NumericViewModel { get; }

        #endregion Properties

        /// <summary>
        /// Starts a new column with no items and custom text turned off.
        /// </summary>
        public CreateCustomColumnChoiceViewModel( IAutoCompleteManager pAutoCompleteManager )
        {
            _autoCompleteManager = pAutoCompleteManager;
            AllowCustomText = false;
            NumericViewModel = new NumericPropertiesViewModel(false);
            ChoiceItems = new ChoiceItemCollection();
            // Keeps the items' precision in step with the decimal-places setting; the editing
            // constructor subscribes the same way.
            NumericViewModel.DecimalPlacesChanged += NumericViewModelOnDecimalPlacesChanged;
        }

        /// <summary>
        /// Loads an existing column: format, precision and currency go into NumericViewModel, and
        /// the items come from the Clone of its ChoiceItems.
        /// </summary>
        public CreateCustomColumnChoiceViewModel( IAutoCompleteManager pAutoCompleteManager, CustomColumnChoice pColumn )
        {
            _autoCompleteManager = pAutoCompleteManager;

            AllowCustomText = pColumn.AllowCustomText;

            NumericViewModel = new NumericPropertiesViewModel(false)
            {
                Format = pColumn.Format,
                DecimalPlaces = pColumn.Precision,
                CurrencySymbol = pColumn.SelectedCurrency
            };

            ChoiceItems = pColumn.ChoiceItems.Clone();
            NumericViewModel.DecimalPlacesChanged += NumericViewModelOnDecimalPlacesChanged;
        }


        #region Public Methods

        /// <summary>
        /// Builds the column from the current numeric settings and the ChoiceItems collection
        /// instance this view model holds.
        /// </summary>
        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = ColumnLoadStatus.LockedIn, int pOriginalIndex = -1)
        {
            return new CustomColumnChoice(pName, pDisplayOrder, pLoadStatus, pOriginalIndex,
                                          NumericViewModel.Format, NumericViewModel.DecimalPlaces, NumericViewModel.CurrencySymbol,
                                          ChoiceItems, AllowCustomText);
        }

        /// <summary>
        /// Always reports valid; choice columns run no check here.
        /// </summary>
        public bool IsValidData()
        {
            return true;
        }

        public override string ToString()
        {
            return CoreLoc.Translated.StrAcroformRadioButtonChoiceName;
        }

        #endregion 

        /// <summary>
        /// Handler for DecimalPlacesChanged, subscribed in both constructors.
        /// </summary>
        private void NumericViewModelOnDecimalPlacesChanged(object sender, System.EventArgs eventArgs)
        {
            ChoiceItems.UpdatePrecision(NumericViewModel.DecimalPlaces);
        }


        #region Commands

        /// <summary>
        /// Always enabled; opens the add dialog.
        /// </summary>
        public IBBCommand AddCommand => _addCommand ?? (_addCommand = new RelayCommand<object>(OnAddExecute, arg => true));

        private void OnAddExecute( object arg )
        {
            // The dialog receives the collection, the shared numeric settings and the autocomplete
            // manager, but no selected item, unlike Modify.
            var addModifyVM = new AddModifyChoiceItemViewModel(ChoiceItems, NumericViewModel, _autoCompleteManager);
            addModifyVM.DialogService.ShowModal(addModifyVM);
        }

        /// <summary>
        /// Enabled only while an item is selected.
        /// </summary>
        public IBBCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new RelayCommand<object>(OnDeleteExecute, arg => SelectedChoiceItem != null));

        private void OnDeleteExecute( object arg )
        {
            ChoiceItems.Remove(SelectedChoiceItem);
        }

        public IBBCommand ModifyCommand => _modifyCommand ?? (_modifyCommand = new RelayCommand<object>(OnModifyExecute, arg => SelectedChoiceItem != null));

        private void OnModifyExecute( object arg )
        {
            // Same dialog type as Add, this time also given the selected item.
            var addModifyVM = new AddModifyChoiceItemViewModel(ChoiceItems, NumericViewModel, _autoCompleteManager, SelectedChoiceItem);
            addModifyVM.DialogService.ShowModal(addModifyVM);
        }

        public IBBCommand ImportCommand => _importCommand ?? ( _importCommand = new RelayCommand<object>(OnImportExecute, arg => true));

        /// <summary>
        /// Picks one CSV file and replaces all items with its rows; each row is name, description
        /// and value in that order, and the last two are optional.
        /// </summary>
        private void OnImportExecute(object arg)
        {
            var dialogResult = DialogService.ShowOpenFile(null, null, FileDialogFilter.Create(CoreLoc.Translated.StrFilterCSV1), false);
            // Cancelling the file dialog leaves the items untouched.
            if (dialogResult.Result != BBDialogResult.OK)
                return;

            var path = dialogResult.Paths.First();

            try
            {
                // Read CSV
                using ( var tsStream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(path).OpenFile(BBFileMode.OpenOrCreate) )
                using ( var reader = new StreamReader(tsStream) )
                {
                    var newList = new List<ChoiceItem>();
                    var dupList = new HashSet<string>();

                    // Each line gives at most one item; the new list is built separately and
                    // swapped in only after every line has passed.
                    while ( !reader.EndOfStream )
                    {
                        var line = reader.ReadLine();
                        if ( line.Length > MaxLineLength )
                            line = line.Substring(0, MaxLineLength);

                        // TokenizeLine always returns at least one token, so tokens[0] exists even
                        // for an empty line, which yields an item with an empty name.
                        var tokens = TokenizeLine(line);
                        var name = tokens[0];
                        var description = ( tokens.Count > 1 ? tokens[1] : string.Empty );
                        var value = ( tokens.Count > 2 ? tokens[2] : string.Empty );

                        var valueFloat = 0f;
                        // One unparsable value aborts the whole import: the alert is shown and the
                        // method returns before Repopulate, so the existing items stay as they
                        // were. float.TryParse parses with the current culture.
                        if ( !string.IsNullOrEmpty(value) && !float.TryParse(value, out valueFloat) )
                        {
                            DialogService.ShowAlert(CoreLoc.Translated.strError,
                                                    string.Format(CoreLoc.Translated.ErrStrInvalidNumber, value),
                                                    AlertButtons.Ok, AlertIcons.Error);
                            return;
                        }

                        // A repeated name keeps its first occurrence and only warns, then the
                        // import goes on with the next line; the HashSet compares names with the
                        // default case-sensitive string comparer.
                        if ( dupList.Contains(name) )
                            DialogService.ShowAlert(CoreLoc.Translated.strWarning,
                                                    string.Format(CoreLoc.Translated.WarnStrChoiceItemDuplicateImport, name),
                                                    AlertButtons.Ok, AlertIcons.Warning);
                        else
                        {
                            dupList.Add(name);
                            // An item is flagged as default exactly when its trimmed value field
                            // is non-empty; with an empty field valueFloat stays 0.
                            var isDefault = (value != string.Empty);
                            newList.Add(new ChoiceItem(name, description, isDefault, valueFloat, NumericViewModel.DecimalPlaces));
                        }
                    }

                    // Update view
                    SelectedChoiceItem = null;
                    // The selection is cleared just above so that Modify and Delete are disabled
                    // before the old items are replaced.
                    ChoiceItems.Repopulate(newList);
                    UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.CustomColumns, "ImportChoiceOptions");
                }
            }
            catch ( Exception )
            {
                // Any exception while opening or reading the file, or from Repopulate or the
                // analytics call, ends in a single error alert naming the file.
                DialogService.ShowAlert(CoreLoc.Translated.strError,
                                        string.Format(CoreLoc.Translated.ErrStrImportError,
                                                      Path.GetFileName(path)), AlertButtons.Ok, AlertIcons.Error);
            }
        }

        /// <summary>
        /// Splits a single line of a CSV file into tokens. Unescapes quotes.
        /// </summary>
        /// <param name="pLine"> The string to tokenize. </param>
        /// <returns> The tokens from the string. </returns>
        private static List<string> TokenizeLine(string pLine)
        {
            // Tokens collect in result; str builds the current token and is reset after each
            // unquoted comma.
            var result = new List<string>();
            var str = new StringBuilder();

            // True between an opening and a closing quote; commas in that span are kept as text.
            var insideQuotes = false;
            for ( var i = 0; i < pLine.Length; i++ )
            {
                var c = pLine[i];
                switch ( c )
                {
                    case '"':
                        // Inside quotes a doubled quote yields one literal quote and skips the
                        // second, but only when the second is not the line's last character; for
                        // example the field "a""b" gives a"b.
                        if ( insideQuotes && i < pLine.Length - 2 && pLine[i + 1] == c )
                        {
                            str.Append(pLine[i]);
                            ++i;
                        }
                        else
                        {
                            // Any other quote only toggles the state and is not appended, so quote
                            // marks do not appear in the token.
                            insideQuotes = !insideQuotes;
                        }
                        break;
                    case ',':
                        if ( insideQuotes )
                            str.Append(pLine[i]);
                        else
                        {
                            // An unquoted comma ends the token, and each token is trimmed: the
                            // line Red, "Bright, red", 2.5 gives the three tokens [Red] [Bright,
                            // red] [2.5].
                            result.Add(str.ToString().Trim());
                            str.Length = 0;
                        }
                        break;
                    default:
                        str.Append(pLine[i]);
                        break;
                }
            }
            // The text after the last comma is always added, so n unquoted commas give n + 1
            // tokens and an empty line gives one empty token.
            result.Add(str.ToString().Trim());
            return result;
        }
        
        public IBBCommand SortCommand => _sortCommand ?? (_sortCommand = new RelayCommand<object>(OnSortExecute, arg => true));

        private void OnSortExecute(object arg)
        {
            // The command parameter is used as the sort argument; a parameter that is not a string
            // arrives as null.
            ChoiceItems.Sort(arg as string);
        }

        #endregion Commands
    }
} 
