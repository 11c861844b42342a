namespace Mirilix.DistilleryMS.Excel
{
    /// <summary>
    /// Describes what to save from an Excel document.
    /// </summary>
    public enum WhatToSave
    {
        /// <summary>
        /// All of the seleceted sheets.
        /// </summary>
        SelectedSheets,

        /// <summary>
        /// The whole document.
        /// </summary>
        AllSheets,

        /// <summary>
        /// A range of cells.
        /// </summary>
        SelectedRange,
    }
}

namespace Mirilix.DistilleryMS.PowerPoint
{
    /// <summary>
    /// Describes what to save from a PowerPoint document.
    /// </summary>
    public enum WhatToSave
    {
        /// <summary>
        /// The active silde
        /// </summary>
        ActiveSlide,

        /// <summary>
        /// All slides.
        /// </summary>
        AllSheets,

        /// <summary>
        /// A selection of shapes.
        /// </summary>
        Selection,
    }
}
