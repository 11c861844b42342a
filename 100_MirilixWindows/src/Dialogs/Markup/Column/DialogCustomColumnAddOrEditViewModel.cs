using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Columns;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// the view model associated with the ColumnAddEdit MarkupDialog
    /// </summary>
    public class DialogCustomColumnAddOrEditViewModel : WindowViewModel
    {
        #region Inner Class

        /// <summary>
        /// an item that represents a BSIColumnItemType in a dropdown
        /// </summary>
        public class BSIColumnItemTypeItem
        {
            /// <summary>
            /// Wraps the enum so the dropdown can show a translated label through ToString.
            /// </summary>
            private BSIColumnItem.BSIColumnItemType _type;

            /// <summary>
            /// ctor for the item class.
            /// </summary>
            /// <param name="pType"></param>
            public BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType pType)
            {
                this._type = pType;
            }

            /// <summary>
            /// The string representation of this class's stored BSIColumnItemType
            /// </summary>
            public override string ToString()
            {
                switch (_type)
                {
                    case BSIColumnItem.BSIColumnItemType.Checkmark:
                        return CoreLoc.Translated.StrCheckmark;
                    case BSIColumnItem.BSIColumnItemType.Choice:
                        return CoreLoc.Translated.StrAcroformRadioButtonChoiceName;
                    case BSIColumnItem.BSIColumnItemType.Date:
                        return CoreLoc.Translated.StrColumnDate;
                    case BSIColumnItem.BSIColumnItemType.Formula:
                        return CoreLoc.Translated.StrFormula;
                    case BSIColumnItem.BSIColumnItemType.Number:
                        return CoreLoc.Translated.StrFieldNumber;
                    case BSIColumnItem.BSIColumnItemType.Text:
                    // Text and any type not listed share the text-box label. The constructor's
                    // matching by string depends on this.
                    default:
                        return CoreLoc.Translated.StrAcroformTextBoxName;
                }
            }

            /// <summary>
            /// The BSIColumnItemType stored in this class.
            /// </summary>
            public BSIColumnItem.BSIColumnItemType Type
            {
                get
                {
                    return _type;
                }
            }
        }

        /// <summary>
        /// an item that represents a BSIColumnItemNumberCurrency in a dropdown
        /// </summary>
        public class CurrencySymbolItem
        {
            BSIColumnItemNumeric.BSIColumnItemNumberCurrency m_eCurrency;

            /// <summary>
            /// ctor for the item class.
            /// </summary>
            /// <param name="pCurrency"></param>
            public CurrencySymbolItem(BSIColumnItemNumeric.BSIColumnItemNumberCurrency pCurrency)
            {
                m_eCurrency = pCurrency;
            }

            /// <summary>
            /// The BSIColumnItemNumberCurrency stored inside this class.
            /// </summary>
            public BSIColumnItemNumeric.BSIColumnItemNumberCurrency Currency
            {
                get
                {
                    return m_eCurrency;
                }
            }

            /// <summary>
            /// The string representation of this class's stored BSIColumnItemNumberCurrency
            /// </summary>
            public override string ToString()
            {
                string strValue = BSIColumnItemNumeric.LookupName(m_eCurrency);
                string strSymb = BSIColumnItemNumeric.LookupSymbol(m_eCurrency);
                // Shows the name followed by the symbol in parentheses. For example, name N and
                // symbol S give "N (S)".
                return string.Format("{0} ({1})", strValue, strSymb);
            }
        }

        /// <summary>
        /// an item that represents a BSIColumnItemDateDefaultStyle in a dropdown
        /// </summary>
        public class DefaultStyleItem
        {
            BSIColumnItemDate.BSIColumnItemDateDefaultStyle m_eStyle;

            /// <summary>
            /// ctor for the item class.
            /// </summary>
            /// <param name="pStyle"></param>
            public DefaultStyleItem(BSIColumnItemDate.BSIColumnItemDateDefaultStyle pStyle)
            {
                m_eStyle = pStyle;
            }

            /// <summary>
            /// The BSIColumnItemDateDefaultStyle stored inside this class.
            /// </summary>
            public BSIColumnItemDate.BSIColumnItemDateDefaultStyle Style
            {
                get { return m_eStyle; }
            }

            /// <summary>
            /// The string representation of this class's stored BSIColumnItemDateDefaultStyle
            /// </summary>
            public override string ToString()
            {
                switch (m_eStyle)
                {
                    case BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None:
                        return CoreLoc.Translated.StrBlendModeNone;
                    case BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current:
                        return CoreLoc.Translated.StrCurrent;
                    case BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom:
                        return CoreLoc.Translated.StrCustom;
                    // Unknown styles show the same label as NoDefault.
                    default:
                        return CoreLoc.Translated.StrBlendModeNone;
                }
            }
        }

        #endregion

        private Dictionary<string, string> _data;
        private readonly IEntitlementService _entitlementService;
        private string _title, _columnName;
        private IEnumerable<DropDownItem<BSIColumnItemTypeItem>> _columnTypes;
        private DropDownItem<BSIColumnItemTypeItem> _selectedColumnType;

        #region Child view models

        /// <summary>
        /// ViewModel for the "checkmark" type column (static text with width controls)
        /// </summary>
        public CustomColumnTypes.CustomColumnCheckmarkMarkup CustomColumnCheckmark { get; }

        /// <summary>
        /// ViewModel for the "number" type column (text with validation options)
        /// </summary>
        public CustomColumnTypes.CustomColumnNumberMarkup CustomColumnNumber { get; }

        /// <summary>
        /// ViewModel for the "formula" type column (text with formula validation)
        /// </summary>
        public CustomColumnTypes.CustomColumnFormulaMarkup CustomColumnFormula { get; }

        /// <summary>
        /// ViewModel for the "date" type column (text with date format and default options)
        /// </summary>
        public CustomColumnTypes.CustomColumnDateMarkup CustomColumnDate { get; }

        /// <summary>
        /// ViewModel for the "choice" type column (list of choices to select from)
        /// </summary>
        public CustomColumnTypes.CustomColumnChoiceMarkup CustomColumnChoice { get; }

        /// <summary>
        /// ViewModel for the "text" type column (text with width control)
        /// </summary>
        public CustomColumnTypes.CustomColumnTextMarkup CustomColumnText { get; }

        #endregion

        /// <summary>
        /// A list of all possible column type items that could be added to the dialog.
        /// </summary>
        public readonly IEnumerable<DropDownItem<BSIColumnItemTypeItem>> _allColumnTypes =
            new List<DropDownItem<BSIColumnItemTypeItem>>()
            {
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Checkmark)),
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Choice)),
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Date)),
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Formula)),
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Number)),
                new DropDownItem<BSIColumnItemTypeItem>(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Text)),
            };   

        /// <summary>
        /// View Model constructor.
        /// </summary>
        /// <param name="pText">column name</param>
        /// <param name="pTitle">title of markup</param>
        /// <param name="pType">column type</param>
        /// <param name="pData">column schema data to fetch other properties from</param>
        /// <param name="pFormulaColumns">aliases for columns used in the formula, if the column type is a formula</param>
        /// <param name="pAnalytics">analytics manager passed to the choice column view model</param>
        /// <param name="pColValueRetriever">retrieves the current values of the column</param>
        public DialogCustomColumnAddOrEditViewModel(string pText, string pTitle, BSIColumnItem.BSIColumnItemType pType,
                Dictionary<string, string> pData, List<FormulaColumnAlias> pFormulaColumns, IAnalytics pAnalytics, 
                IEntitlementService entitlementService, IShowMessage messageManager, Func<List<string>> pColValueRetriever=null)
        {
            // Closing through this command returns Canceled without calling SaveChanges. The
            // caller's dictionary keeps only whatever the children wrote before, and none of the
            // writes from OnOkExecute.
            CleanupClosingCommand = new RelayCommand<object>(e => this.RequestClose(BBDialogResult.Cancel), null);

            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
            // Formula stays in the list when the feature is enabled or when the column being
            // edited is already a formula. This lets an existing formula column still find its own
            // type at the selection step below.
            this._columnTypes = _entitlementService.IsFeatureEnabled("AdvancedMeasurement.Formulas") || pType == BSIColumnItem.BSIColumnItemType.Formula
                ? _allColumnTypes.ToList()
                : _allColumnTypes.Where(i => i.Value.Type != BSIColumnItem.BSIColumnItemType.Formula).ToList();
            this._data = pData;
            this._title = pTitle;
            this._columnName = pText;
            // Starts false on every open. Only a successful Number save in OnOkExecute can set it.
            this.WillAdjustForMinMaxRange = false;
            DropDownItem<BSIColumnItemTypeItem> colType = new DropDownItem<BSIColumnItemTypeItem>(
                new BSIColumnItemTypeItem(pType));
            // The match is by display text, not by reference, because colType is a new instance
            // that no list item would equal. Any type with no case in ToString shows the text-box
            // label, so it selects the Text entry. If two types ever translate to the same string,
            // the first one in the list wins.
            this._selectedColumnType = _columnTypes.FirstOrDefault(x => x.Value.ToString() == colType.Value.ToString());

            // Every child view model is built from the same pData whatever the starting type. This
            // way, switching the type in the dialog always has a populated options panel ready.
            CustomColumnText = new CustomColumnTypes.CustomColumnTextMarkup(pData);
            CustomColumnCheckmark = new CustomColumnTypes.CustomColumnCheckmarkMarkup(pData);
            CustomColumnNumber = new CustomColumnTypes.CustomColumnNumberMarkup(pData, pColValueRetriever);
            CustomColumnFormula = new CustomColumnTypes.CustomColumnFormulaMarkup(pData, pFormulaColumns);
            CustomColumnDate = new CustomColumnTypes.CustomColumnDateMarkup(pData);
            CustomColumnChoice = new CustomColumnTypes.CustomColumnChoiceMarkup(pData, messageManager, pAnalytics);
        }

        /// <summary>
        /// Forces the date format values in the Date column type to re-validate after the date format combobox has been changed
        /// so that things work as intended.
        /// </summary>
        public void ReformatDateTextboxValue()
        {
            // Forwards to the date child view model. The view calls this after the date format
            // combobox changes.
            CustomColumnDate.ReformatDateTextboxValue();
        }

        /// <summary>
        /// command to close window
        /// </summary>
        public IBBCommand CleanupClosingCommand { get; private set; }

        public override string Title
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// The column name.
        /// </summary>
        public string ColumnName
        {
            get { return _columnName; }
            set
            {
                // Raises ColumnName only when the text actually changes, so setting the same value
                // again sends no notification.
                if (_columnName != value)
                {
                    _columnName = value;
                    RaisePropertyChanged("ColumnName");
                }
            }
        }
         
        /// <summary>
        /// Verifies part of a name to ensure each character is part of a valid subset.
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        private bool ValidateName(string pName)
        {
            // Only letters, digits (including non-Latin ones, per char.IsLetterOrDigit), space and
            // the listed punctuation pass. For example, "Cost (net)" passes, while "A/B" and "A_B"
            // fail. A null name would throw here, so OnOkExecute checks for null or empty first.
            foreach (char c in pName)
            {
                if (!(char.IsLetterOrDigit(c) ||
                    c == ' ' || c == '(' || c == ')' || c == '#' || c == ':' || c == ';' || c == '-' ||
                    c == '[' || c == ']' || c == '{' || c == '}' || c == '|' || c == '\'' || c == '.' ||
                    c == '*' || c == '+' || c == ','))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the changed column data to the reference dictionary
        /// </summary>
        private bool SaveChanges()
        {
            // Dispatches to the child view model of the selected type only. The other children's
            // edits are discarded even though they were all built from the same data.
            bool SaveFailure;
            switch (SelectedColumnType.Value.Type)
            {
                case BSIColumnItem.BSIColumnItemType.Text:
                    SaveFailure = CustomColumnText.SaveTextData(_data);
                    break;
                case BSIColumnItem.BSIColumnItemType.Choice:
                    SaveFailure = CustomColumnChoice.SaveChoiceData(_data);
                    break;
                case BSIColumnItem.BSIColumnItemType.Number:
                    SaveFailure = CustomColumnNumber.SaveNumberData(_data);
                    break;
                case BSIColumnItem.BSIColumnItemType.Formula:
                    SaveFailure = CustomColumnFormula.SaveFormulaData(_data);
                    break;
                case BSIColumnItem.BSIColumnItemType.Date:
                    SaveFailure = CustomColumnDate.SaveDateData(_data);
                    break;
                case BSIColumnItem.BSIColumnItemType.Checkmark:
                    SaveFailure = CustomColumnCheckmark.SaveCheckmarkData(_data);
                    break;
                default:
                    SaveFailure = false;
                    break;
            }

            return SaveFailure;
        }

        /// <summary>
        /// valdiates and stores user modifications into the column
        /// </summary>
        /// <param name="arg">unused</param>
        protected override void OnOkExecute(object arg)
        {
            // Only null and "" are refused. A name made only of spaces passes both this check and
            // ValidateName.
            if (String.IsNullOrEmpty(ColumnName))
            {
                MessageBoxViewModel messageBox = new MessageBoxViewModel(CoreLoc.Translated.strError,
                    CoreLoc.Translated.ErrStrColumnNameIsRequired, AlertButtons.Ok, AlertIcons.Error);
                messageBox.DialogService.ShowModal(messageBox);
                return;
            }
            else if (!ValidateName(ColumnName))
            {
                MessageBoxViewModel message = new MessageBoxViewModel(CoreLoc.Translated.strError,
                    CoreLoc.Translated.ErrStrTheChosenNameContainsInvalidCharacters, AlertButtons.Ok, AlertIcons.Error);
                message.DialogService.ShowModal(message);
                return;
            }

            // OnOkExecute stops here whenever SaveChanges returns false. The default case also
            // returns false, so a type without a case never gets past this point. The dialog then
            // stays open with Name and Subtype unwritten.
            if (!SaveChanges())
            {
                return;
            }

            // This is copied only for Number columns and only after a successful save. Every other
            // type keeps the false set in the constructor.
            if (SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Number)
            {
                WillAdjustForMinMaxRange = CustomColumnNumber.WillAdjustForMinMaxRange;
            }

            // Name and Subtype are written only after the type-specific save has passed, so a
            // rejected save never changes them. _data is the caller's dictionary, passed in by
            // reference, so these writes are what the caller reads back through Data.
            _data["Name"] = ColumnName;
            
            //write out the type of column based on the value
            switch (SelectedColumnType.Value.Type)
            {
                // These literal strings are what gets stored. They do not follow the enum names,
                // so renaming an enum member leaves the stored Subtype unchanged.
                case BSIColumnItem.BSIColumnItemType.Checkmark:
                    _data["Subtype"] = "Checkmark";
                    break;
                case BSIColumnItem.BSIColumnItemType.Choice:
                    _data["Subtype"] = "Choice";
                    break;
                case BSIColumnItem.BSIColumnItemType.Date:
                    _data["Subtype"] = "Date";
                    break;
                case BSIColumnItem.BSIColumnItemType.Formula:
                    _data["Subtype"] = "Formula";
                    break;
                case BSIColumnItem.BSIColumnItemType.Number:
                    _data["Subtype"] = "Number";
                    break;
                case BSIColumnItem.BSIColumnItemType.Text:
                    _data["Subtype"] = "Text";
                    break;
            }

            // Runs only after Name and Subtype are in _data, so anything the base class triggers
            // sees the final values.
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// The column types.
        /// </summary>
        public IEnumerable<DropDownItem<BSIColumnItemTypeItem>> ColumnTypes
        {
            get { return _columnTypes; }
            set
            {
                // The comparison is by reference, so assigning a new list with the same items
                // still raises ColumnTypes.
                if (_columnTypes != value)
                {
                    _columnTypes = value;
                    RaisePropertyChanged("ColumnTypes");
                }
            }
        }

        /// <summary>
        /// The selected column type.
        /// </summary>
        public DropDownItem<BSIColumnItemTypeItem> SelectedColumnType
        {
            get { return _selectedColumnType; }
            set
            {
                if (_selectedColumnType != value)
                {
                    _selectedColumnType = value;
                    RaisePropertyChanged("SelectedColumnType");
                    // Each visibility flag depends on SelectedColumnType, so all of them are
                    // raised together; otherwise the previous type's panel would stay shown.
                    RaisePropertyChanged("TextOptionsVisible");
                    RaisePropertyChanged("CheckmarkOptionsVisible");
                    RaisePropertyChanged("ChoiceOptionsVisible");
                    RaisePropertyChanged("DateOptionsVisible");
                    RaisePropertyChanged("FormulaOptionsVisible");
                    RaisePropertyChanged("NumberOptionsVisible");
                }
            }
        }

        /// <summary>
        /// reference to data dictionary of the column that was being loaded into the dialog.
        /// </summary>
        public Dictionary<string, string> Data
        {
            get { return _data; }
        }

        /// <summary>
        /// returns true if column type is "text", and false otherwise
        /// </summary>
        public bool TextOptionsVisible
        {
            // Reads SelectedColumnType without a null check. It relies on the constructor always
            // finding a match, which holds as long as the list contains the type passed in.
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Text; }
        }

        /// <summary>
        /// returns true if column type is "checkmark", and false otherwise
        /// </summary>
        public bool CheckmarkOptionsVisible
        {
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Checkmark; }
        }

        /// <summary>
        /// returns true if column type is "choice", and false otherwise
        /// </summary>
        public bool ChoiceOptionsVisible
        {
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Choice; }
        }

        /// <summary>
        /// returns true if column type is "date", and false otherwise
        /// </summary>
        public bool DateOptionsVisible
        {
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Date; }
        }

        /// <summary>
        /// returns true if column type is "formula", and false otherwise
        /// </summary>
        public bool FormulaOptionsVisible
        {
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Formula; }
        }

        /// <summary>
        /// returns true if column type is "number", and false otherwise
        /// </summary>
        public bool NumberOptionsVisible
        {
            get { return SelectedColumnType.Value.Type == BSIColumnItem.BSIColumnItemType.Number; }
        }

        /// <summary>
        /// whether or not the min/max range would be corrected to the min/max fraction bounds due to the user selecting a smaller max range
        /// </summary>
        public bool WillAdjustForMinMaxRange { get; set; }
    }
}
