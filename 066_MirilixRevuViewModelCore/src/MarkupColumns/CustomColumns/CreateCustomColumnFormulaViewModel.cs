/*
 * Edits a formula-type custom column. The terms a formula may use are the supplied default terms
 * plus every other Number, Currency or Formula custom column, and they feed an autocomplete
 * dropdown alongside fixed constants and functions. When editing, the stored expression is parsed
 * and shown with column keys turned into names. IsValidData checks the typed expression and
 * rewrites it with names turned back into keys, and CreateCustomColumn stores whatever the
 * dropdown text holds, so validation has to run first for keys to be saved. IsPopupOpen follows
 * the dropdown's selection and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using DradeZa.Util;
using ColumnType = Mirilix.Revu.Model.Core.Interfaces.DocumentModels.ColumnType;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class CreateCustomColumnFormulaViewModel : ViewModel, ICustomColumnViewModel
    {
        #region Member Variables

        /// <summary>
        /// Used both to gather variable terms and to check the variables an expression uses.
        /// </summary>
        private readonly ColumnListModel _columnListModel;
        private readonly IEnumerable<ColumnFormulaTermData> _defaultColumnsFormulaTerms;
        /// <summary>
        /// Terms offered as variables; built once in the constructor and reused for the name/key
        /// lookups.
        /// </summary>
        private readonly List<ColumnFormulaTermData> _formulaColumns;
        private bool _isPopupOpen;
        private IBBCommand _hideAutoCompleteDropdownCommand;

        #endregion Member Variables
        #region Properties

        public AutoCompleteDropdownViewModel<ColumnFormulaTermData> ExpressionDropdownVM { get; }

        public bool IsPopupOpen
        {
            get => _isPopupOpen;
            // Closing clears the dropdown selection, which raises a SelectedItem change with null;
            // the handler from BindIsVisibleToSelectedTerm ignores null, so closing never reopens
            // the popup.
            set
            {
                if (_isPopupOpen != value)
                {
                    _isPopupOpen = value;
                    if (!_isPopupOpen)
                    {
                        ExpressionDropdownVM.SelectedItem = null;
                    }
                    RaisePropertyChanged(nameof(IsPopupOpen));
                }
            }
        }

        public NumericPropertiesViewModel NumericViewModel { get; }

        #endregion Properties

        /// <summary>
        /// A new formula passes a null name, so no custom column is left out of the terms.
        /// </summary>
        public CreateCustomColumnFormulaViewModel( ColumnListModel pColumnListModel, IEnumerable<ColumnFormulaTermData> defaultColumnsFormulaTerms )
        {
            _columnListModel = pColumnListModel;
            _defaultColumnsFormulaTerms = defaultColumnsFormulaTerms;

            // Order matters: _formulaColumns must exist before BuildAutoCompleteDropdown reads it,
            // and the dropdown must exist before the binding subscribes to it.
            _formulaColumns = GetColumnFormulaTermData(null);
            NumericViewModel = new NumericPropertiesViewModel(true);
            ExpressionDropdownVM = BuildAutoCompleteDropdown();
            BindIsVisibleToSelectedTerm();
            IsPopupOpen = false;
        }

        public CreateCustomColumnFormulaViewModel( ColumnListModel pColumnListModel, IEnumerable<ColumnFormulaTermData> defaultColumnsFormulaTerms, CustomColumnFormula pColumn )
        {
            _columnListModel = pColumnListModel;
            _defaultColumnsFormulaTerms = defaultColumnsFormulaTerms;
            // Leaves out this column's own name so the formula is not offered itself as a
            // variable.
            _formulaColumns = GetColumnFormulaTermData(pColumn.Name);
            NumericViewModel = new NumericPropertiesViewModel(pColumn);
            ExpressionDropdownVM = BuildAutoCompleteDropdown();
            BindIsVisibleToSelectedTerm();

            try
            {
                var expressionEvaluator = new ExpressionEvaluator();
                // The stored expression is regenerated with keys mapped to names for display; a
                // parse error or a repeated key in ToDictionary lands in the empty catch, and this
                // constructor then sets no StringValue.
                expressionEvaluator.Parse(pColumn.Expression, false);  // No validation needed

                var lookupDict = _formulaColumns.ToDictionary(c => c.ColumnKey, c => c.Name);
                ExpressionDropdownVM.StringValue = expressionEvaluator.GenerateExpression(true, lookupDict);
            }
            catch
            {
            }
            IsPopupOpen = false;
        }

        private void BindIsVisibleToSelectedTerm()
        {
            // Selecting a non-null item opens the popup and emptying the text closes it; any other
            // property change leaves it as it is.
            ExpressionDropdownVM.PropertyChanged += ( sender, args ) =>
            {
                if (args.PropertyName == nameof(ExpressionDropdownVM.SelectedItem) && ExpressionDropdownVM.SelectedItem != null)
                {
                    IsPopupOpen = true;
                }
                else if (args.PropertyName == nameof(ExpressionDropdownVM.StringValue) && ExpressionDropdownVM.StringValue == string.Empty)
                {
                    IsPopupOpen = false;
                }
            };
        }

        private List<ColumnFormulaTermData> GetColumnFormulaTermData(string pCurrentColumnName)
        {
            // Starts from a copy of the default terms; each qualifying custom column is added with
            // its name used as both name and key.
            var variables = new List<ColumnFormulaTermData>(_defaultColumnsFormulaTerms);

            // Check the columns
            foreach (var item in _columnListModel.CustomColumns)
            {
                var type = item.CustomColumn.Type;
                // Numbers and formulas, except the current column
                if ((type == ColumnType.Number || type == ColumnType.Currency || type == ColumnType.Formula) &&
                    item.CustomColumn.Name != pCurrentColumnName)
                {
                    variables.Add(new ColumnFormulaTermData(item.CustomColumn.Name, item.CustomColumn.Name));
                }
            }

            return variables;
        }
        
        private AutoCompleteDropdownViewModel<ColumnFormulaTermData> BuildAutoCompleteDropdown()
        {
            // Constants and functions carry no term data; only variables carry a
            // ColumnFormulaTermData.
            var autoComplete = new AutoCompleteDropdownViewModel<ColumnFormulaTermData>();

            // Constants
            autoComplete.AddDropdownItem(null, "pi", CoreLoc.Translated.StrConstants);
            autoComplete.AddDropdownItem(null, "e", CoreLoc.Translated.StrConstants);

            // Functions
            autoComplete.AddDropdownItem(null, "sin", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "cos", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "tan", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "asin", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "acos", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "atan", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "sqrt", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "log", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "ln", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "round", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "floor", CoreLoc.Translated.StrFunctions);
            autoComplete.AddDropdownItem(null, "ceiling", CoreLoc.Translated.StrFunctions);

            // Variables
            foreach (var formulaItem in _formulaColumns.OrderBy(o => o.Name).ToList())
            {
                autoComplete.AddDropdownItem(formulaItem, formulaItem.Name, CoreLoc.Translated.StrVariables);
            }

            // Headers come out as Variables, Constants, Functions, following GetHeaderOrder.
            autoComplete.SortAndCreateHeaders(GetHeaderOrder());
            autoComplete.AllowMultipleTerms = true;
            autoComplete.AllowParenthesisAndBrackets = true;
            autoComplete.AllowSubstringMatch = true;
            autoComplete.IsMatchDisabledOnDeletion = true;
            autoComplete.ShouldShowNonMatchingItems = true;

            return autoComplete;
        }

        private IEnumerable<string> GetHeaderOrder()
        {
            return new List<string> {CoreLoc.Translated.StrVariables, CoreLoc.Translated.StrConstants, CoreLoc.Translated.StrFunctions};
        }

        #region Public Methods

        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = ColumnLoadStatus.LockedIn, int pOriginalIndex = -1)
        {
            return new CustomColumnFormula(pName, pDisplayOrder, pLoadStatus, pOriginalIndex, NumericViewModel.Format,
                                                   NumericViewModel.DecimalPlaces, NumericViewModel.CurrencySymbol, NumericViewModel.IncludeInTotals, ExpressionDropdownVM.StringValue);
        }

        public bool IsValidData()
        {
            // An empty expression fails first, with its own message.
            if (ExpressionDropdownVM.StringValue == string.Empty)
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Translated.StrExpressionUndefined, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }

            try
            {
                var expressionEvaluator = new ExpressionEvaluator();
                // Parses with validation on; any exception from parsing is shown by the catch
                // below with its message.
                expressionEvaluator.Parse(ExpressionDropdownVM.StringValue, true);

                foreach(var variable in expressionEvaluator.Variables)
                {
                    // Each variable must equal the Text of some entry in the column list, or
                    // validation fails and names that variable.
                    if (!_columnListModel.Any(c => c.Text.Equals(variable)))
                    {
                        DialogService.ShowAlert(CoreLoc.Translated.strError, string.Format(CoreLoc.Translated.StrVariableUndefinedFormat, variable), AlertButtons.Ok, AlertIcons.Error);
                        return false;
                    }
                }

                // Rewrites the dropdown text with names replaced by keys, the reverse of the
                // constructor's mapping; a repeated name makes ToDictionary throw and ends in the
                // catch.
                var lookupDict = _formulaColumns.ToDictionary(c => c.Name, c => c.ColumnKey);
                ExpressionDropdownVM.StringValue = expressionEvaluator.GenerateExpression(false, lookupDict);
            }
            catch (Exception e)
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, e.Message, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return CoreLoc.Translated.StrFormula;
        }
        #endregion Public Methods

        #region Commands

        /// <summary>
        /// Always enabled; closes the popup, which also clears the dropdown selection.
        /// </summary>
        public IBBCommand HideAutoCompleteDropdownCommand => _hideAutoCompleteDropdownCommand ?? ( _hideAutoCompleteDropdownCommand = new RelayCommand<object>(HideAutoCompleteDropdown, arg => true ) );

        private void HideAutoCompleteDropdown( object arg )
        {
            IsPopupOpen = false;
        }

        #endregion Commands
    }
}
