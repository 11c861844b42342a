/*
 * Holds which part of a workbook ApplyPageSettings converts: a mode, a list of sheet names and a
 * range string. GetSheetSelection builds one from a single name. A null or empty name gives
 * AllSheets with an empty list; any other name gives SelectedSheets with just that name, and both
 * results have an empty range.
 */
using System;
using System.Collections.Generic;


namespace Mirilix.DistilleryMS.Excel
{

    /// <summary>
    /// This class serves as a struct to hold a 'full' worksheet selection
    /// </summary>
    public class SheetSelection
    {
        public WhatToSave WhatToSave { get; set; }

        /// <summary>
        /// Used as the print area only in SelectedRange mode, where it applies to each selected
        /// sheet.
        /// </summary>
        public string SelectedRange { get; set; }

        /// <summary>
        /// Matched by exact name with Contains. Both selection modes read it, so it must be
        /// non-null for them.
        /// </summary>
        public List<string> SelectedSheets { get; set; }

        public SheetSelection(WhatToSave whatToSave, List<string> selectedSheets, string selectedRange)
        {
            WhatToSave = whatToSave;
            SelectedSheets = selectedSheets;
            SelectedRange = selectedRange;
        }

        private SheetSelection GetSheetSelection(string sheetString)
        {
            if (String.IsNullOrEmpty(sheetString))
            {
                return new SheetSelection(WhatToSave.AllSheets, new List<string>(), "");
            }
            return new SheetSelection(WhatToSave.SelectedSheets, new List<string> { sheetString }, "");
        }
    }
}
