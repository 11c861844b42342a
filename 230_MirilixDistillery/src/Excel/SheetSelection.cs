using System.Collections.Generic;

namespace Mirilix.Distillery.Excel
{
    /// <summary>
    /// Only the value that matches WhatToSave is read; the other fields may be null.
    /// </summary>
    public enum WhatToSave { SelectedSheets, AllSheets, SelectedRange };
    /// <summary>
    /// Selection of all sheets of a worksheet to be printed
    /// </summary>
    public class SheetSelection
    {
        /// <summary>
        /// Specifies whether the selected sheets, all sheets or only a range of a single 
        /// sheet should be saved
        /// </summary>
        public WhatToSave WhatToSave { get; set; }

        /// <summary>
        /// Range of cells to be saved (only used when WhatToSave is WhatToSave.SelectedRange)
        /// </summary>
        public string SelectedRange { get; set; }

        /// <summary>
        /// List of the selected sheet's names (only used when WhatToSave is WhatToSave.SelectedSheets)
        /// </summary>
        public List<string> SelectedSheets { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="whatToSave">Specifies whether the selected sheets, all sheets or only a range of a single 
        /// sheet should be saved</param>
        /// <param name="selectedSheets">List of the selected sheet's names</param>
        /// <param name="selectedRange">Range of cells to be saved</param>
        public SheetSelection(WhatToSave whatToSave, List<string> selectedSheets, string selectedRange)
        {
            // The list and range are stored as passed, with no copying or validation.
            WhatToSave = whatToSave;
            SelectedSheets = selectedSheets;
            SelectedRange = selectedRange;
        }
    }
}
