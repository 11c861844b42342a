/*
 * Exposes the Excel-export preferences as bindable properties: dropdown lists for worksheet mode,
 * thousands separator and decimal symbol, plus several flags. The constructor copies the stored
 * values from Keg into these properties. UpdateSettings writes them back. Choosing the per-page
 * worksheet mode turns on EnableCombineTables, which raises a change notification only when its
 * value flips.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelExportExcelViewModel : WindowViewModel
    {
        private readonly List<DropDownItem<WorkbookSettingsEnu>> _worksheetsItems = new()
        {
            new DropDownItem<WorkbookSettingsEnu>(WorkbookSettingsEnu.SingleWorksheet, CoreLoc.Translated.StrSingleWorksheet),
            new DropDownItem<WorkbookSettingsEnu>(WorkbookSettingsEnu.WorksheetPerPage, CoreLoc.Translated.StrWorksheetPerPage)
        };
        public List<DropDownItem<WorkbookSettingsEnu>> WorksheetsItems => _worksheetsItems;

        private DropDownItem<WorkbookSettingsEnu> _worksheetsSelectedItem;
        public DropDownItem<WorkbookSettingsEnu> WorksheetsSelectedItem
        {
            get => _worksheetsSelectedItem;
            set
            {
                // EnableCombineTables is true only when the chosen item equals, by ==, the
                // WorksheetPerPage entry of this list. Any other choice, including null, leaves it
                // false.
                EnableCombineTables = value == _worksheetsItems.Find(item=>item.Value == WorkbookSettingsEnu.WorksheetPerPage);
                _worksheetsSelectedItem = value;
            }
        }

        public bool IncludeNonTableContent { get; set; }

        public bool CombineTables { get; set; }

        private bool _enableCombineTables;
        public bool EnableCombineTables
        {
            get => _enableCombineTables;
            private set
            {
                // An unchanged value returns early, so no redundant PropertyChanged event is
                // raised.
                if (_enableCombineTables == value)
                {
                    return;
                }

                _enableCombineTables = value;

                this.RaisePropertyChanged();
            }
        }

        public bool AutomaticallyDetectNumbers { get; set; }

        private readonly List<DropDownItem<ThousandsEnu>> _thousandsItems = new()
        {
            new DropDownItem<ThousandsEnu>(ThousandsEnu.Comma, CoreLoc.Translated.StrComma),
            new DropDownItem<ThousandsEnu>(ThousandsEnu.Period, CoreLoc.Translated.StrPeriod),
            new DropDownItem<ThousandsEnu>(ThousandsEnu.None, CoreLoc.Translated.StrNone1)
        };
        public List<DropDownItem<ThousandsEnu>> ThousandsSeparatorItems => _thousandsItems;
        public DropDownItem<ThousandsEnu> ThousandsSeparatorSelectedItem { get; set; }

        private readonly List<DropDownItem<SymbolEnu>> _symbolsItems = new()
        {
            new DropDownItem<SymbolEnu>(SymbolEnu.Comma, CoreLoc.Translated.StrComma),
            new DropDownItem<SymbolEnu>(SymbolEnu.Period, CoreLoc.Translated.StrPeriod)
        };
        public List<DropDownItem<SymbolEnu>> DecimalSymbolItems => _symbolsItems;
        public DropDownItem<SymbolEnu> DecimalSymbolSelectedItem { get; set; }

        public PreferencePanelExportExcelViewModel() : base()
        {
            LoadSettings();
        }

        private void LoadSettings()
        {
            // This assigns through the property rather than the field, so EnableCombineTables also
            // starts out matching the stored worksheet mode.
            WorksheetsSelectedItem = _worksheetsItems.Find(item => item.Value == Keg.ExportExcelWorksheetMode);

            IncludeNonTableContent = Keg.ExportExcelIncludeNonTableContent;
            CombineTables = Keg.ExportExcelCombineTables;
            AutomaticallyDetectNumbers = Keg.ExportAutoDetectSeparator;

            // Find returns null when the stored value matches no item, leaving that dropdown
            // without a selection.
            ThousandsSeparatorSelectedItem = _thousandsItems.Find(item => item.Value == Keg.ExportExcelThousandsSeparator);
            DecimalSymbolSelectedItem = _symbolsItems.Find(item => item.Value == Keg.ExportExcelDecimalSymbol);
        }

        /// <summary>
        /// Every selected dropdown item must be non-null here, since each one's Value is read.
        /// </summary>
        public void UpdateSettings()
        {
            // The worksheet mode is written regardless of EnableCombineTables, and so is
            // CombineTables below.
            Keg.ExportExcelWorksheetMode = WorksheetsSelectedItem.Value;
            Keg.ExportExcelIncludeNonTableContent = IncludeNonTableContent;
            Keg.ExportExcelCombineTables = CombineTables;

            Keg.ExportAutoDetectSeparator = AutomaticallyDetectNumbers;
            Keg.ExportExcelThousandsSeparator = ThousandsSeparatorSelectedItem.Value;
            Keg.ExportExcelDecimalSymbol = DecimalSymbolSelectedItem.Value;
        }
    }
}
