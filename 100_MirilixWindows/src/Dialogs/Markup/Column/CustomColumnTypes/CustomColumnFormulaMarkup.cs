/*
 * Backs the formula settings of a custom column: an expression, a number format, a currency,
 * decimal places and a totals flag, all exposed as change-notifying properties. The constructor
 * fills the fixed option lists and builds a three-group tree of names that can be inserted.
 * LoadData then copies the stored string entries into the fields. While the user edits,
 * SearchFilter narrows the tree and SelectedNode appends a picked name to the expression.
 * SaveFormulaData writes the selections back under the same dictionary keys and checks that every
 * variable in the expression names a known column before storing the converted expression.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Columns;
using static DradeZa.Columns.BSIColumnItemNumeric;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
    public class CustomColumnFormulaMarkup : WeakPropertyChangedNotifier
    {
        /// <summary>
        /// IntializeFormulaExpressions replaces this with a new collection, while
        /// ApplyFormulaFilter only refills the existing one in place. SearchFilter raises a change
        /// for Groups in both cases.
        /// </summary>
        private ObservableCollection<ShortcutTreeNode> _groups;
        /// <summary>
        /// Supplies the Variables branch of the tree and the key/name maps used to convert the
        /// expression on load and on save.
        /// </summary>
        private readonly List<FormulaColumnAlias> _formulaColumns;
        private readonly List<DropDownItem<BSIColumnItemNumberFormat>> _allFormulaFormatOptions = new List<DropDownItem<BSIColumnItemNumberFormat>>()
        {
            new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Normal),
            new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Percentage),
            new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Currency)
        }; 

        /// <summary>
        /// The decimal choices run from 0 to 6. The constructor and LoadData select from this list
        /// by value, so a stored precision is matched only inside that range.
        /// </summary>
        private readonly List<DropDownItem<int>> _allDecimalPlaceOptions = new List<DropDownItem<int>>()
        {
            new DropDownItem<int>(0),
            new DropDownItem<int>(1),
            new DropDownItem<int>(2),
            new DropDownItem<int>(3),
            new DropDownItem<int>(4),
            new DropDownItem<int>(5),
            new DropDownItem<int>(6)
        };
        
        /// <summary>
        /// The heading texts are captured once, at construction. Groups are found, and heading
        /// nodes recognised, by comparing Display against these strings, so the three values must
        /// differ.
        /// </summary>
        private string Variables = CoreLoc.Translated.StrVariables;
        private string Constants = CoreLoc.Translated.StrConstants;
        private string Functions = CoreLoc.Translated.StrFunctions;

        private IEnumerable<DropDownItem<BSIColumnItemNumberFormat>> _formulaFormatOptions;
        private bool _includeInTotalsFormula;
        private bool _currencyFormulaEnabled;
        private string _expression;
        private string _searchFilter;

        private DropDownItem<int> _selectedFormulaDecimalPlace;
        private DropDownItem<BSIColumnItemNumberFormat> _selectedFormulaFormatOption;

        private DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem> _selectedFormulaCurrencyOption;
        private List<DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>> _currencyOptions;

        private ShortcutTreeNode _selectedNode;

        public CustomColumnFormulaMarkup(Dictionary<string, string> pData, List<FormulaColumnAlias> pFormulaColumns)
        {
            _formulaColumns = pFormulaColumns;
            _formulaFormatOptions = _allFormulaFormatOptions;
            _includeInTotalsFormula = true;
            // The defaults are 2 decimal places and the first format option, Normal.
            _selectedFormulaDecimalPlace = _allDecimalPlaceOptions.First(x => x.Value == 2);
            _selectedFormulaFormatOption = _allFormulaFormatOptions.First();

            // Enum values are visited in the order GetEnumValues returns them, and that order
            // becomes the drop-down order.
            var currencyValues = typeof(BSIColumnItemNumberCurrency).GetEnumValues();
            foreach (var currencyValue in currencyValues)
            {
                var currencyOption = (BSIColumnItemNumberCurrency)currencyValue;
                switch (currencyOption)
                {
                    // These five currencies get no option. A stored value naming one of them finds
                    // no match in LoadData, so the earlier currency selection is kept.
                    case BSIColumnItemNumberCurrency.Bitcoin:
                    case BSIColumnItemNumberCurrency.Etherium:
                    case BSIColumnItemNumberCurrency.GreatBritishPound:
                    case BSIColumnItemNumberCurrency.CambodianRiel:
                    case BSIColumnItemNumberCurrency.NoSymbol:
                        break;
                    default:
                        {
                            var item = new DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem(currencyOption);
                            // The list is created when the first currency passes the filter above.
                            if (_currencyOptions == null)
                            {
                                _currencyOptions = new List<DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>>();
                            }
                            _currencyOptions.Add(new DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>(item));
                            break;
                        }
                }
            }
            // Order matters here: the tree needs _formulaColumns, and LoadData needs
            // _currencyOptions for its Dollar default, so both are filled before these calls.
            IntializeFormulaExpressions();
            LoadData(pData);
        }

        public void LoadData(Dictionary<string, string> pData)
        {
            // Stored expressions refer to columns by Key. Parsing and regenerating with a
            // Key-to-Name map produces the text the user edits. If parsing throws, or ToDictionary
            // throws on two columns sharing a Key, the empty catch keeps the stored text
            // unchanged.
            if (pData.TryGetValue("Expression", out var expression))
            {

                try
                {
                    var parser = new ExpressionEvaluator();
                    parser.Parse(expression, false);
                    expression = parser.GenerateExpression(true, _formulaColumns.ToDictionary(c => c.Key, c => c.Name));

                }
                catch
                {
                }
                _expression = expression;
            }

            if (pData.TryGetValue("Format", out var format) &&
                !string.IsNullOrEmpty(format))
            {
                // The parsed format is matched against the three entries in
                // _allFormulaFormatOptions.
                var formulaFormat = BSIColumnItemNumber.ParseFormat(format);
                _selectedFormulaFormatOption = _allFormulaFormatOptions.FirstOrDefault(x => x.Value == formulaFormat);

                if (_selectedFormulaFormatOption.Value == BSIColumnItemNumberFormat.Currency)
                {
                    // The currency itself is read from the separate "Currency" entry below. This
                    // branch sets the enabled flag and a Dollar default for when that entry gives no match.
                    _currencyFormulaEnabled = true;
                    _selectedFormulaCurrencyOption = _currencyOptions.FirstOrDefault(x => x.Value.Currency == BSIColumnItemNumberCurrency.Dollar);
                }
            }

            if (pData.TryGetValue("Currency", out var currency) &&
                !string.IsNullOrEmpty(currency))
            {
                var parsedCurrency = BSIColumnItemNumber.ParseCurrency(currency);
                var currencySymbol = new DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem(parsedCurrency);
                // A stored currency with no option, such as one of the excluded values, keeps the
                // earlier selection. That is Dollar when the Format branch set it, or null
                // otherwise.
                _selectedFormulaCurrencyOption =
                    _currencyOptions.FirstOrDefault(x => x.Value.Currency == currencySymbol.Currency) ?? _selectedFormulaCurrencyOption;
            }

            if (pData.TryGetValue("Precision", out var decimalPlaces) &&
                !string.IsNullOrEmpty(decimalPlaces))
            {
                // Text such as "3" selects the option with value 3. Text that is not an integer
                // leaves the default of 2.
                if (int.TryParse(decimalPlaces, out var parsedDecimalPlaces))
                {
                    _selectedFormulaDecimalPlace = _allDecimalPlaceOptions.FirstOrDefault(x => x.Value == parsedDecimalPlaces);
                }
            }

            if (pData.TryGetValue("Totals", out var isIncludeinTotal) &&
                !string.IsNullOrEmpty(isIncludeinTotal))
            {
                // bool.TryParse accepts "True" or "false" in any letter case. Any other text keeps
                // the default of true.
                if (bool.TryParse(isIncludeinTotal, out var parsedIncludeInTotal))
                {
                    _includeInTotalsFormula = parsedIncludeInTotal;
                }
             }
        }

        /// <summary>
        /// ValidateFormulaInputs runs first and writes Format, Currency, Precision and Totals into
        /// pData. Those entries are therefore updated even when the expression check below fails
        /// and false is returned.
        /// </summary>
        public bool SaveFormulaData(Dictionary<string, string> pData)
        {
            if (!ValidateFormulaInputs(pData))
            {
                return false;
            }

            var expression = Expression;
            try
            {
                var parser = new ExpressionEvaluator();
                // Every name the parser reports as a variable must equal some column Name exactly,
                // case included. For example, with columns "Width" and "Height", "[Width]*[Depth]"
                // shows the undefined-expression message and returns false.
                parser.Parse(expression, pFromUI: true);

                for (var i = 0; i < parser.Variables.Count; i++)
                {
                    if (!_formulaColumns.Any(c => c.Name.Equals(parser.Variables[i])))
                    {
                        var tMsg = new MessageBoxViewModel(CoreLoc.Translated.strError,
                           CoreLoc.Translated.StrExpressionUndefined,
                            AlertButtons.Ok, AlertIcons.Error, false, default, BBDialogResult.OK);
                        tMsg.DialogService.ShowModal(tMsg);
                        return false;
                    }
                }

                // This reverses LoadData's conversion: a Name-to-Key map turns the displayed names
                // back into keys before storing. Two columns with the same Name make ToDictionary
                // throw, and the catch below reports that like a parse error.
                expression = parser.GenerateExpression(false, _formulaColumns.ToDictionary(c => c.Name, c => c.Key));
            }
            catch (System.Exception ex)
            {
                var tMsg = new MessageBoxViewModel(CoreLoc.Translated.strError, ex.Message,
                    AlertButtons.Ok, AlertIcons.Error, false, default, BBDialogResult.OK);
                tMsg.DialogService.ShowModal(tMsg);
                return false;
            }

            pData["Expression"] = expression;
            return true;
        }

        /// <summary>
        /// Copies the current selections into pData as strings and returns true on its single path.
        /// Currency is written only for the Currency format; otherwise it is removed, so an entry
        /// from an earlier format does not remain.
        /// </summary>
        public bool ValidateFormulaInputs(Dictionary<string, string> pData)
        {
            var format = SelectedFormulaFormatOption.Value;
             pData["Format"] = format.ToString();

            if (format == BSIColumnItemNumberFormat.Currency)
            {
                // Stores the enum member name, which LoadData reads back through ParseCurrency.
                pData["Currency"] = SelectedFormulaCurrencyOption.Value.Currency.ToString();
            }
            else
            {
                pData.Remove("Currency");
            }

            pData["Precision"] = SelectedFormulaDecimalPlace.Value.ToString();
            // bool.ToString gives "True" or "False", which LoadData's bool.TryParse reads back.
            pData["Totals"] = IncludeInTotalsFormula.ToString();

            return true;
        }

        /// <summary>
        /// Builds a fresh tree with three headings: column names, then ExpressionEvaluator's
        /// constants, then its functions, each sorted. The SearchFilter setter also calls this to
        /// restore the full tree when the filter is cleared.
        /// </summary>
        private void IntializeFormulaExpressions()
        {
            _groups = new ObservableCollection<ShortcutTreeNode>
            {
                new ShortcutTreeNode(Variables),
                new ShortcutTreeNode(CoreLoc.Translated.StrConstants),
                new ShortcutTreeNode(CoreLoc.Translated.StrFunctions)
            };

            foreach (var c in _formulaColumns.OrderBy(x => x.Name))
            {
                // The heading is looked up by its display text, not held in a variable, so it must
                // match the text used when the group was created.
                var node = _groups.FirstOrDefault(x => x.Display == Variables);
                var child = new ShortcutTreeNode(c.Name);

                node.Children.Add(child);
            }

            foreach (var c in ExpressionEvaluator.Constants.OrderBy(x => x))
            {
                var node = _groups.FirstOrDefault(x => x.Display == Constants);
                var child = new ShortcutTreeNode(c);

                node.Children.Add(child);
            }

            foreach (var c in ExpressionEvaluator.Functions.OrderBy(x => x))
            {
                var node = _groups.FirstOrDefault(x => x.Display == Functions);
                var child = new ShortcutTreeNode(c);

                node.Children.Add(child);
            }
        }

        /// <summary>
        /// Keeps the same three group nodes and clears only their children. It then re-adds each
        /// entry whose text contains the filter, comparing after ToLower on both sides. For
        /// example, filter "ab" keeps "Table" and "TAB". Headings stay in place even when they have
        /// no children.
        /// </summary>
        private void ApplyFormulaFilter()
        {
            foreach (var n in _groups)
            {
                n.Children.Clear();
            }

            foreach (var c in _formulaColumns.Where(x => x.Name.ToLower().Contains(_searchFilter.ToLower()))
                .OrderBy(x => x.Name))
            {
                var node = _groups.FirstOrDefault(x => x.Display == Variables);
                var child = new ShortcutTreeNode(c.Name);

                node.Children.Add(child);
            }

            foreach (var c in ExpressionEvaluator.Constants
                .Where(x => x.ToLower().Contains(_searchFilter.ToLower())).OrderBy(x => x))
            {
                var node = _groups.FirstOrDefault(x => x.Display == CoreLoc.Translated.StrConstants);
                var child = new ShortcutTreeNode(c);

                node.Children.Add(child);
            }

            foreach (var c in ExpressionEvaluator.Functions
                .Where(x => x.ToLower().Contains(_searchFilter.ToLower())).OrderBy(x => x))
            {
                var node = _groups.FirstOrDefault(x => x.Display == CoreLoc.Translated.StrFunctions);
                var child = new ShortcutTreeNode(c);

                node.Children.Add(child);
            }
        }

        public ObservableCollection<ShortcutTreeNode> Groups => _groups;
        public List<DropDownItem<int>> DecimalPlaceOptions => _allDecimalPlaceOptions;

        public IEnumerable<DropDownItem<BSIColumnItemNumberFormat>> FormulaFormatOptions
        {
            get => _formulaFormatOptions;
            set
            {
                if (_formulaFormatOptions != value)
                {
                    _formulaFormatOptions = value;
                    RaisePropertyChanged(nameof(FormulaFormatOptions));
                }
            }
        }

        public bool IncludeInTotalsFormula
        {
            get => _includeInTotalsFormula;
            set
            {
                if (_includeInTotalsFormula != value)
                {
                    _includeInTotalsFormula = value;
                    RaisePropertyChanged(nameof(IncludeInTotalsFormula));
                }
            }
        }

        /// <summary>
        /// LoadData and SelectedFormulaFormatOption also change this flag by assigning the field
        /// directly, bypassing this setter.
        /// </summary>
        public bool CurrencyFormulaEnabled
        {
            get => _currencyFormulaEnabled;
            set
            {
                if (_currencyFormulaEnabled != value)
                {
                    _currencyFormulaEnabled = value;
                    RaisePropertyChanged(nameof(CurrencyFormulaEnabled));
                }
            }
        }

        public string Expression
        {
            get => _expression;
            set
            {
                if (_expression != value)
                {
                    _expression = value;
                    RaisePropertyChanged(nameof(Expression));
                }
            }
        }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                if (_searchFilter != value)
                {
                    _searchFilter = value;
                    // A null or empty filter rebuilds the full tree as a new collection. Any other
                    // value filters the current groups in place.
                    if (_searchFilter.IsNullOrEmpty())
                    {
                        IntializeFormulaExpressions();
                    }
                    else
                    {
                        ApplyFormulaFilter();
                    }

                    RaisePropertyChanged(nameof(SearchFilter));
                    RaisePropertyChanged(nameof(Groups));
                }
            }
        }

        public DropDownItem<int> SelectedFormulaDecimalPlace
        {
            get => _selectedFormulaDecimalPlace;
            set
            {
                if (_selectedFormulaDecimalPlace != value)
                {
                    _selectedFormulaDecimalPlace = value;
                    RaisePropertyChanged(nameof(SelectedFormulaDecimalPlace));
                }
            }
        }

        public DropDownItem<BSIColumnItemNumberFormat> SelectedFormulaFormatOption
        {
            get => _selectedFormulaFormatOption;
            set
            {
                if (_selectedFormulaFormatOption != value)
                {
                    _selectedFormulaFormatOption = value;
                    RaisePropertyChanged(nameof(SelectedFormulaFormatOption));

                    // Leaving Currency clears the currency selection and the enabled flag.
                    // Choosing Currency enables it and picks Dollar only if nothing is selected
                    // yet. Both fields are assigned directly, so the two RaisePropertyChanged
                    // calls below are what update the view.
                    if (_selectedFormulaFormatOption.Value != BSIColumnItemNumberFormat.Currency)
                    {
                        _currencyFormulaEnabled = false;
                        _selectedFormulaCurrencyOption = null;
                    }
                    else
                    {
                        _currencyFormulaEnabled = true;
                        if (_selectedFormulaCurrencyOption == null)
                        {
                            _selectedFormulaCurrencyOption = _currencyOptions.FirstOrDefault(x => x.Value.Currency == BSIColumnItemNumberCurrency.Dollar);
                        }
                    }
                    RaisePropertyChanged(nameof(CurrencyFormulaEnabled));
                    RaisePropertyChanged(nameof(SelectedFormulaCurrencyOption));
                }
            }
        }

        public DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem> SelectedFormulaCurrencyOption
        {
            get => _selectedFormulaCurrencyOption;
            set
            {
                if (_selectedFormulaCurrencyOption != value)
                {
                    _selectedFormulaCurrencyOption = value;
                    RaisePropertyChanged(nameof(SelectedFormulaCurrencyOption));
                }
            }
        }

        public List<DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>> CurrencyOptions
        {
            get => _currencyOptions;
            set
            {
                if (_currencyOptions != value)
                {
                    _currencyOptions = value;
                    RaisePropertyChanged(nameof(CurrencyOptions));
                }
            }
        }

        public ShortcutTreeNode SelectedNode
        {
            get => _selectedNode;
            set
            {
                if (_selectedNode != value)
                {
                    _selectedNode = value;
                    // Choosing a heading, or clearing the selection, sets the selection back to
                    // null and leaves the expression alone. A leaf whose text equals a heading
                    // text is treated the same way.
                    if (_selectedNode == null || _selectedNode.Display == Variables || _selectedNode.Display == Functions || _selectedNode.Display == Constants)
                    {
                        _selectedNode = null;
                    }
                    else
                    {
                        // The picked name is appended in brackets after a space. For example,
                        // "[Width] *" followed by a pick of "Height" becomes "[Width] * [Height]".
                        // A null expression concatenates as empty, giving " [Height]". The field
                        // is assigned directly, so Expression is raised below.
                        _expression = _expression + " [" + _selectedNode?.Display + "]";
                    }

                    RaisePropertyChanged(nameof(SelectedNode));
                    RaisePropertyChanged(nameof(Expression));
                }
            }
        }
    }
}
